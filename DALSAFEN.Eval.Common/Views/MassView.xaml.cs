/*
 * Dialog for a MassViewModel; BaseView joins the window to the view model's events.
 */
using DALSAFEN.Eval.Common.ViewModels;

namespace DALSAFEN.Eval.Common.Views
{
    /// <summary>
    /// Interaction logic for MassView.xaml
    /// </summary>
    public partial class MassView : BaseView
    {
        #region ctor
        public MassView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The same view model is the XAML's binding source; the parameterless constructor leaves
        /// both unset.
        /// </summary>
        public MassView(MassViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
        #endregion
    }
}
