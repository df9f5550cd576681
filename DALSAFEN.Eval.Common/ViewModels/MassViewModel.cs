/*
 * Holds five mass components, keeps TotalMass equal to their sum, and saves or restores the
 * components as attributes of a Mass XML element. The sum is recomputed by a handler on the
 * model's own PropertyChanged event, so it follows every property change, including the
 * assignments FromXml makes.
 */
using System.Xml.Linq;

using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Common.ViewModels
{
    public class MassViewModel : ViewModelBase
    {
        private double m_totalMass;
        private double m_testLoad;
        private double m_fixture;
        private double m_slipTable;
        private double m_headExpander;
        private double m_otherMass;
        private readonly ISyncCommand m_closeCommand;

        public MassViewModel()
        {
            m_closeCommand = new DelegateCommand(OnCloseView);
            // The components are zeroed before the handler is subscribed, so these assignments do
            // not trigger it; TotalMass keeps its default of 0, which already equals the sum.
            TestLoad = 0;
            Fixture = 0;
            SlipTable = 0;
            HeadExpander = 0;
            Other = 0;
            PropertyChanged += MassViewModel_PropertyChanged;
        }

        public ISyncCommand Close
        {
            get
            {
                return m_closeCommand;
            }
        }

        public double TestLoad
        {
            get
            {
                return m_testLoad;
            }

            set
            {
                SetValue(ref m_testLoad, value, nameof(TestLoad));
            }
        }

        public double Fixture
        {
            get
            {
                return m_fixture;
            }

            set
            {
                SetValue(ref m_fixture, value, nameof(Fixture));
            }
        }

        public double SlipTable
        {
            get
            {
                return m_slipTable;
            }

            set
            {
                SetValue(ref m_slipTable, value, nameof(SlipTable));
            }
        }

        public double HeadExpander
        {
            get
            {
                return m_headExpander;
            }
            set
            {
                SetValue(ref m_headExpander, value, nameof(HeadExpander));
            }
        }

        public double Other
        {
            get
            {
				return m_otherMass;
            }
            set
            {
                SetValue(ref m_otherMass, value, nameof(Other));
            }
        }

        /// <summary>
        /// Publicly settable, but any later property change overwrites it with the component sum.
        /// ToXml does not write it.
        /// </summary>
        public double TotalMass
        {
            get
            {
                return m_totalMass;
            }
            set
            {
                SetValue(ref m_totalMass, value, nameof(TotalMass));
            }
        }

        public XElement ToXml()
        {
            // The outer XElement constructor copies the inner element, giving a single element
            // named Mass that carries the five components as attributes and no total.
            var output = new XElement(new XElement("Mass"));
            output.SetAttributeValue("HeadExpander", HeadExpander);
            output.SetAttributeValue("SlipTable", SlipTable);
            output.SetAttributeValue("TestLoad", TestLoad);
            output.SetAttributeValue("Fixture", Fixture);
            output.SetAttributeValue("Other", Other);
            return output;
        }

        public void FromXml(XElement xml)
        {
            // Each assignment that raises PropertyChanged recomputes TotalMass, so the loaded
            // components end up reflected in the sum.
            HeadExpander = xml.GetAttributeValue<double>("HeadExpander");
            SlipTable = xml.GetAttributeValue<double>("SlipTable");
            TestLoad = xml.GetAttributeValue<double>("TestLoad");
            Fixture = xml.GetAttributeValue<double>("Fixture");
            Other = xml.GetAttributeValue<double>("Other");
        }

        /// <summary>
        /// Reads the backing fields directly and runs for every property name, including TotalMass
        /// itself, so an outside assignment to TotalMass that raises the event is replaced by the
        /// sum. For example, TestLoad 10, Fixture 2.5 and the others 0 give 12.5.
        /// </summary>
        private void MassViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            TotalMass = m_testLoad + m_fixture + m_slipTable + m_headExpander + m_otherMass;
        }
    }
}
