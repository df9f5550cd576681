/*
 * Hosts the shock reports window and binds it to the given ReportsViewModel, which is also passed
 * to BaseView.
 */
using DALSAFEN.Eval.Common.Views;
using DALSAFEN.Eval.Common.ViewModels;

namespace DALSAFEN.Eval.Shock.Views {
    /// <summary>
    /// Interaction logic for ShockReportsView.xaml
    /// </summary>
    public partial class ShockReportsView : BaseView {
        #region ctor
        /// <summary>
        /// Leaves DataContext unset and passes no view model to BaseView.
        /// </summary>
        public ShockReportsView() {
            InitializeComponent();
        }

        public ShockReportsView(ReportsViewModel viewModel)
            : base(viewModel) {
            InitializeComponent();

            DataContext = viewModel;
        }       
        #endregion
    }
}
