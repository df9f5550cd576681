/*
 * Hosts the shock matrix window: it binds the window to a ShockMatrixViewModel and gives that
 * model the VisualGrid element, which the model's copy and export commands render to the
 * clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using DALSAFEN.Eval.Common.Views;
using DALSAFEN.Eval.Shock.ViewModels;
using DALSAFEN.Eval.Common.Properties;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Shock.Views {
    /// <summary>
    /// Interaction logic for ShockMatrixView.xaml
    /// </summary>
    public partial class ShockMatrixView : BaseView {
        #region ctor
        public ShockMatrixView() {
            InitializeComponent();
        }

        public ShockMatrixView(ShockMatrixViewModel viewModel)
            : base(viewModel) {
            InitializeComponent();

            DataContext = viewModel;

            // Must run after InitializeComponent, which creates VisualGrid.
            viewModel.VisualGrid = VisualGrid;
        }
        #endregion
    }
}
