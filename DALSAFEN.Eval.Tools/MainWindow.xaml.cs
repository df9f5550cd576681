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
            DataContext = new MainWindowViewModel();
            ((MainWindowViewModel)DataContext).VisualGrid = VisualGrid;
            ((MainWindowViewModel)DataContext).ShowMessage += (s, e) => Helper.ShowMessage(e);
            ContentRendered += (s, e) => ((MainWindowViewModel)DataContext).CheckCommandLine();
        }
    }
}
