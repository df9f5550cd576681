using System.Windows;
using System.Windows.Controls;
using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Sine.ViewModels;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Sine.Views
{
	/// <summary>
	///     Interaction logic for SineView.xaml, the sine tab of the main window.
	/// </summary>
	public partial class SineView : UserControl
	{
		/// <summary>
		///     The main window's tab creates the view with its own view model.
		/// </summary>
		public SineView() : this(new SineViewModel())
		{
		}

		public SineView(SineViewModel viewModel)
		{
			InitializeComponent();
			DataContext = viewModel;
			viewModel.ShowView += SineView_ShowView;
			viewModel.ShowMessage += SineView_ShowMessage;
		}

		private void SineView_ShowView(object sender, ShowViewEventArgs e)
		{
			e.View.Owner = Application.Current.MainWindow;
			e.View.ShowDialog();
		}

		private void SineView_ShowMessage(object sender, ShowMessageEventArgs e)
		{
			Helper.ShowMessage(e);
		}

		/// <summary>
		///     Keeps a selection made from code, such as an opened project's system, in view.
		/// </summary>
		private void SystemList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if(e.AddedItems.Count > 0)
				((ListBox)sender).ScrollIntoView(e.AddedItems[0]);
		}
	}
}
