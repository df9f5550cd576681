/*
 * Tab content of the random evaluation. It binds to a RandomViewModel, opens the dialogs that view
 * model asks for, shows its messages, and passes list selections on as the view model's commands.
 */
using System.Windows;
using System.Windows.Controls;

using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Random.ViewModels;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Random.Views
{
    /// <summary>
    /// Interaction logic for RandomView.xaml
    /// </summary>
    public partial class RandomView : UserControl
    {
        private readonly RandomViewModel m_viewModel;

        /// <summary>
        /// The main window's tab creates the view with its own view model.
        /// </summary>
        public RandomView()
            : this(new RandomViewModel())
        {
        }

        public RandomView(RandomViewModel viewModel)
        {
            InitializeComponent();
            m_viewModel = viewModel;
            DataContext = viewModel;
            viewModel.ShowView += RandomView_ShowView;
            viewModel.ShowMessage += RandomView_ShowMessage;
        }

        private void RandomView_ShowView(object sender, ShowViewEventArgs e)
        {
            // A UserControl is no Window, so its dialogs are owned by the application's main
            // window instead.
            e.View.Owner = Application.Current.MainWindow;
            e.View.ShowDialog();
        }

        private void RandomView_ShowMessage(object sender, ShowMessageEventArgs e)
        {
            Helper.ShowMessage(e);
        }

        private void SystemList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item counts, and it is cast to string, so the list must hold
            // names as strings. The selection is scrolled into view before the command runs.
            if (e.AddedItems.Count > 0)
            {
                ((ListBox)sender).ScrollIntoView(e.AddedItems[0]);
                m_viewModel.SelectSystem.Execute((string)e.AddedItems[0]);
            }
        }

        private void AmplifierList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty AddedItems, as when the selection is cleared, runs no command.
            if (e.AddedItems.Count > 0)
                m_viewModel.SelectAmplifier.Execute((string)e.AddedItems[0]);
        }

        private void VibratorList_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
                m_viewModel.SelectVibrator.Execute((string)e.AddedItems[0]);
        }
    }
}
