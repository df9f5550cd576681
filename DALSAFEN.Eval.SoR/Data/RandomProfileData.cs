/*
 * Holds one point of a random profile as frequency, PSD and slope, each raising change
 * notification through SetValue when assigned. The shorter constructors chain to the
 * three-argument one, with zero for any value left out.
 */
using System.Xml.Serialization;
using DALSAFEN.MVVM;

using DALSAFEN.Eval.Common.Data;

namespace DALSAFEN.Eval.SoR.Data
{
    public class RandomProfileData : NotifyPropertyChangedBase, IRandomData
    {
        private double m_frequency;
        private double m_psd;
        private double m_slope;

        public RandomProfileData()
            : this(0, 0, 0)
        {
        }

        public RandomProfileData(double frequency, double psd)
            : this(frequency, psd, 0)
        {
        }

        /// <summary>
        /// Writes the fields directly, so construction raises no property-changed events.
        /// </summary>
        public RandomProfileData(double frequency, double psd, double slope)
        {
            m_frequency = frequency;
            m_psd = psd;
            m_slope = slope;
        }

        public double Frequency
        {
            get { return m_frequency; }
            // The property name is passed as a string, so renaming a property means updating this
            // text too.
            set { this.SetValue(ref m_frequency, value, "Frequency"); }
        }

        public double PSD
        {
            get { return m_psd; }
            set { this.SetValue(ref m_psd, value, "PSD"); }
        }

        public double Slope
        {
            get { return m_slope; }
            set { this.SetValue(ref m_slope, value, "Slope"); }
        }
    }
}
