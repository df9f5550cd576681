/*
 * Code-behind for the system performance report tab, a user control whose layout is declared in
 * XAML.
 */
using System.Windows.Controls;


namespace DALSAFEN.Eval.Common.Reports
{
    /// <summary>
    /// Interaction logic for SystemPerformanceTab.xaml
    /// </summary>
    public partial class SystemPerformanceTab : UserControl
    {
        #region Constructor
        public SystemPerformanceTab()
        {
            // Builds the elements declared in the XAML; the constructor does nothing else.
            InitializeComponent();
        }
        #endregion
    }
}
