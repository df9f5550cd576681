using System.Windows;
using DALSAFEN.MVVM;
using DALSAFEN.Eval.Shock.ViewModels;
using DALSAFEN.Eval.Common;
using System.Windows.Controls;

namespace DALSAFEN.Eval.Shock.Views {
    /// <summary>
    /// Interaction logic for ShockView.xaml
    /// </summary>
    public partial class ShockView : UserControl {
        #region ctor
        /// <summary>
        /// The main window's tab creates the view with its own view model.
        /// </summary>
        public ShockView()
            : this(new ShockViewModel()) {
        }

        public ShockView(ShockViewModel viewModel) {
            InitializeComponent();

            DataContext = viewModel;

            // The view model raises these events to open dialogs and messages without holding a
            // reference to WPF windows.
            viewModel.ShowView += ShockView_ShowView;
            viewModel.ShowMessage += ShockView_ShowMessage;
        }
        #endregion

        #region methods
        ///<summary>
        /// Shows the view
        ///</summary>
        private void ShockView_ShowView(object sender, ShowViewEventArgs e) {
            // Owning the dialog by the main window keeps it in front of it and centred on it.
            e.View.Owner = Application.Current.MainWindow;
            // ShowDialog blocks until the dialog closes, so the raising view model code waits for
            // it.
            e.View.ShowDialog();
        }

        ///<summary>
        /// Shows a message
        ///</summary>
        private void ShockView_ShowMessage(object sender, ShowMessageEventArgs e) {
            Helper.ShowMessage(e);
        }
        #endregion
                
        /// <summary>
        /// Keeps a selection made from code visible; a cleared selection adds no items, so nothing
        /// is scrolled.
        /// </summary>
        private void SystemList_OnSelectionChanged(object sender, SelectionChangedEventArgs e) {
            if (e.AddedItems.Count > 0)
                ((ListBox) sender).ScrollIntoView(e.AddedItems[0]);
        }
    }
}
