/*
 * Dialog for a SlopeViewModel; BaseView joins the window to the view model's events.
 */
using DALSAFEN.Eval.Common.ViewModels;

namespace DALSAFEN.Eval.Common.Views
{
    /// <summary>
    /// Interaction logic for SlopeView.xaml
    /// </summary>
    public partial class SlopeView : BaseView
    {
        #region ctor
        public SlopeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The same view model is the XAML's binding source; the parameterless constructor leaves
        /// both unset.
        /// </summary>
        public SlopeView(SlopeViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
        #endregion
    }
}
