/*
 * Dialog for editing a random profile. It takes any ProfileViewModel, which BaseView joins to the
 * window's events and which the XAML binds to.
 */
using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Common.Views;

namespace DALSAFEN.Eval.Random.Views
{
    /// <summary>
    /// Interaction logic for RandomProfileView.xaml
    /// </summary>
    public partial class RandomProfileView : BaseView
    {
        public RandomProfileView()
        {
            InitializeComponent();
        }

        public RandomProfileView(ProfileViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
