using System.Windows;
using System.Windows.Controls;

namespace DALSAFEN.WPF.Styles
{
    /// <summary>
    /// A button of a window's chrome area (title bar); it takes no keyboard focus, so clicking it
    /// leaves the focus in the window's content.
    /// </summary>
    public class CaptionButton : Button
    {
        static CaptionButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(CaptionButton),
                new FrameworkPropertyMetadata(typeof(CaptionButton)));
            UIElement.FocusableProperty.OverrideMetadata(typeof(CaptionButton), new FrameworkPropertyMetadata(false));
        }
    }
}
