using System.Windows;
using System.Windows.Input;

[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace DALSAFEN.WPF.Styles
{
    /// <summary>
    /// A window that draws its own chrome (title bar with icon, title and caption buttons) from the
    /// theme's ChromeWindow style.
    /// </summary>
    public class ChromeWindow : Window
    {
        static ChromeWindow()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ChromeWindow),
                new FrameworkPropertyMetadata(typeof(ChromeWindow)));
        }

        public ChromeWindow()
        {
            CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (s, e) => SystemCommands.CloseWindow(this)));
            CommandBindings.Add(new CommandBinding(SystemCommands.MaximizeWindowCommand,
                (s, e) => WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized,
                (s, e) => e.CanExecute = ResizeMode == ResizeMode.CanResize || ResizeMode == ResizeMode.CanResizeWithGrip));
        }
    }
}
