/*
 * Code-behind for the amplifier details report tab, a user control whose layout is declared in
 * XAML.
 */
using System.Windows.Controls;


namespace DALSAFEN.Eval.Common.Reports
{
    /// <summary>
    /// Interaction logic for AmplifierDetailsTab.xaml
    /// </summary>
    public partial class AmplifierDetailsTab : UserControl
    {
        #region Constructor
        public AmplifierDetailsTab()
        {
            // Builds the elements declared in the XAML; the constructor does nothing else.
            InitializeComponent();
        }
        #endregion
    }
}
