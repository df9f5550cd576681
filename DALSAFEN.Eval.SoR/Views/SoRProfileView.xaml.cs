/*
 * Guards the closing of the SoR profile dialog. If there is no dialog result yet, the user must
 * confirm leaving without saving. Once a result is set, closing is blocked if any generated row in
 * the run points or SoR profile grid has a validation error. A menu handler refreshes both grids.
 */
namespace DALSAFEN.Eval.SoR.Views
{
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using global::DALSAFEN.Eval.Common;
    using global::DALSAFEN.Eval.Common.ViewModels;
    using global::DALSAFEN.Eval.Common.Views;
    using ViewModels;

    /// <summary>
    /// Interaction logic for SoRProfileView.xaml
    /// </summary>
    public partial class SoRProfileView : BaseView
    {
        #region Constructors 

        public SoRProfileView()
        {
            InitializeComponent();
        }

        public SoRProfileView(ProfileViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        #endregion

        protected override void OnClosing(CancelEventArgs e)
        {
            if (DataContext is ProfileViewModel && !DialogResult.HasValue)
            {
                // Closing is cancelled unless the user answers yes, and the grid checks below are
                // skipped on this path.
                e.Cancel = !Helper.ShowWarningYesNo(@"Do you wish to exit WITHOUT saving and/or running the SoR algorithm?", true);
                base.OnClosing(e);
                return;
            }
            // ContainerFromItem gives null for rows that have not been generated, so only existing
            // rows are checked.
            if (RandomProfileGrid.Items.Cast<object>().Select(item => RandomProfileGrid.ItemContainerGenerator.ContainerFromItem(item)).Where(row => row != null).Any(Validation.GetHasError))
            {
                Helper.ShowError(@"There are Run Points validation errors");
                e.Cancel = true;
            }
            else if (SoRProfileGrid.Items.Cast<object>().Select(item => SoRProfileGrid.ItemContainerGenerator.ContainerFromItem(item)).Where(row => row != null).Any(Validation.GetHasError))
            {
                // This grid is checked only when the run points grid has no errors, so at most one
                // message appears.
                Helper.ShowError(@"There are SoR Profile validation errors");
                e.Cancel = true;
            }
            base.OnClosing(e);
        }

        private void ProfileGrid_MenuItem_OnClick(object sender, RoutedEventArgs e)
        {
            // Any SystemException from refreshing is ignored and the grids stay as they were.
            try
            {
                RandomProfileGrid.Items.Refresh();
                SoRProfileGrid.Items.Refresh();
            }
            catch (System.SystemException)
            {
            }
        }


    }
}
