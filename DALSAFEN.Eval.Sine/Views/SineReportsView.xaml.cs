using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Common.Views;

namespace DALSAFEN.Eval.Sine.Views
{
	/// <summary>
	///     Interaction logic for SineReportsView.xaml
	/// </summary>
	public partial class SineReportsView : BaseView
	{
		public SineReportsView()
		{
			InitializeComponent();
		}

		public SineReportsView(ReportsViewModel viewModel)
			: base(viewModel)
		{
			InitializeComponent();
			// This is set after InitializeComponent, so it replaces any DataContext the XAML
			// assigns.
			DataContext = viewModel;
		}
	}
}
