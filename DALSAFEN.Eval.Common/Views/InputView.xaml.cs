/*
 * Dialog for an InputViewModel; BaseView joins the window to the view model's events.
 */
using DALSAFEN.Eval.Common.ViewModels;

namespace DALSAFEN.Eval.Common.Views
{
    /// <summary>
    /// Interaction logic for InputView.xaml
    /// </summary>
    public partial class InputView : BaseView
    {
        #region ctor
        public InputView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The same view model is the XAML's binding source; the parameterless constructor leaves
        /// both unset.
        /// </summary>
        public InputView(InputViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
        #endregion
    }
}
