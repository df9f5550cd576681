/*
 * Dialog for an AboutViewModel; BaseView joins the window to the view model's events.
 */
using DALSAFEN.Eval.Common.ViewModels;

namespace DALSAFEN.Eval.Common.Views
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : BaseView
    {
        #region ctor
        public AboutView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The same view model is the XAML's binding source; the parameterless constructor leaves
        /// both unset.
        /// </summary>
        public AboutView(AboutViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
        #endregion
    }
}
