/*
 * Reports dialog of the random tab. It takes any ReportsViewModel, such as RandomReportsViewModel,
 * which BaseView joins to the window's events and which the XAML binds to.
 */
using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Common.Views;

namespace DALSAFEN.Eval.Random.Views
{
    /// <summary>
    /// Interaction logic for RandomReportsView.xaml
    /// </summary>
    public partial class RandomReportsView : BaseView
    {
        public RandomReportsView()
        {
            InitializeComponent();
        }

        public RandomReportsView(ReportsViewModel viewModel)
            : base(viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }
    }
}
