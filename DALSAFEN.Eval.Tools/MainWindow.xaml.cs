/*
 * Builds the main window, gives its view model the visual grid and a message display, and defers
 * command-line handling until the content first renders.
 */
using DALSAFEN.Eval.Common;
using DALSAFEN.WPF.Styles;
using System.Windows;

namespace DALSAFEN.Eval.Tools
{
    public partial class MainWindow : ChromeWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            var viewModel = new MainWindowViewModel();
            DataContext = viewModel;
            viewModel.VisualGrid = VisualGrid;
            viewModel.ShowMessage += (s, e) => Helper.ShowMessage(e);
            ContentRendered += (s, e) => viewModel.CheckCommandLine();
        }
    }
}
