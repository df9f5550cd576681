using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Common.Views;

namespace DALSAFEN.Eval.Sine.Views
{
	/// <summary>
	///     Interaction logic for SineProfileView.xaml
	/// </summary>
	public partial class SineProfileView : BaseView
	{
		public SineProfileView()
		{
			InitializeComponent();
		}

		public SineProfileView(ProfileViewModel viewModel)
			: base(viewModel)
		{
			InitializeComponent();
			// This is set after InitializeComponent, so it replaces any DataContext the XAML
			// assigns.
			DataContext = viewModel;
		}
	}
}
