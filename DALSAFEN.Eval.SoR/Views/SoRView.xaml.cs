/*
 * Hosts the SoR tab content and turns its view model's requests into UI actions. Requested views
 * open as modal dialogs owned by the main window, and messages go to the shared helper. Selecting
 * an item in the system list scrolls it into view.
 */
namespace DALSAFEN.Eval.SoR.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Xml.Serialization;
    using global::DALSAFEN.Eval.Common;
    using global::DALSAFEN.Eval.Data;
    using global::DALSAFEN.MVVM;
    using Microsoft.Win32;
    using ViewModels;

    /// <summary>
    /// Interaction logic for SoRView.xaml
    /// </summary>
    public partial class SoRView : UserControl
    {
        /// <summary>
        /// For the main window's tab, which creates the view in XAML with its own view model.
        /// </summary>
        public SoRView()
            : this(new SoRViewModel())
        {
        }

        public SoRView(SoRViewModel viewModel)
        {
            this.InitializeComponent();
            this.DataContext = viewModel;
            viewModel.ShowView += this.SoRView_ShowView;
            viewModel.ShowMessage += this.SoRView_ShowMessage;
        }

        private void SoRView_ShowView(object sender, ShowViewEventArgs e)
        {
            e.View.Owner = Application.Current.MainWindow;
            // ShowDialog blocks until the dialog closes, so the view model call that raised the
            // event does not return before then.
            e.View.ShowDialog();
        }

        private void SoRView_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            Helper.ShowMessage(e);
        }

        private void SystemList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first newly selected item is scrolled to. A change that only removes items
            // is ignored.
            if (e.AddedItems.Count > 0)
            {
                ((ListBox)sender).ScrollIntoView(e.AddedItems[0]);
            }
        }
    }
}
