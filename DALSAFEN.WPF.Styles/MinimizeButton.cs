using System.Windows;

namespace DALSAFEN.WPF.Styles
{
    /// <summary>
    /// Represents a window button, typically used in the chrome area (title bar),
    /// which the user clicks to minimize the window.
    /// </summary>
    public class MinimizeButton : CaptionButton
    {
        /// <summary>
        /// Points the default style key at this type, so the theme's MinimizeButton style is
        /// applied rather than the base button style.
        /// </summary>
        static MinimizeButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(MinimizeButton),
                new FrameworkPropertyMetadata(typeof(MinimizeButton)));
        }

        /// <summary>
        /// Called when this type of button is clicked.
        /// Minimizes the specified application window.
        /// </summary>
        protected override void OnClick()
        {
            // The base click runs first, so its Click event and command fire before the window is
            // minimized.
            base.OnClick();

            Window window = Window.GetWindow(this);

            // A button outside any window, such as in a popup or not yet loaded, does nothing.
            if (window != null)
            {
                SystemCommands.MinimizeWindow(window);

            }
        }
    }
}
