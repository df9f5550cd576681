/*
 * Code-behind for the modal window that MessageBox.ShowDialog builds, where dependency properties
 * carry the image, message, hyperlink text and chosen result. Setting Message resizes the window
 * to the measured text width. Button clicks record a Result and close the window, and a hyperlink
 * click opens the link through the shell. The window starts topmost, drops that flag after its
 * first render, and reactivates its owner when it closes.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Text.RegularExpressions;

namespace DALSAFEN.WPF.Styles
{
    public partial class MessageBoxView : ChromeWindow
    {
        #region Dependency properties
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(ImageSource), typeof(MessageBoxView), new UIPropertyMetadata(null));

        /// <summary>
        /// The change callback resizes the window whenever Message gets a new value. It does not
        /// fire for the empty default, so an unset message leaves the width as it was.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(MessageBoxView), new UIPropertyMetadata(string.Empty, (dlg, e) => ((MessageBoxView)dlg).Resize()));

        public static readonly DependencyProperty HyperlinkProperty =
            DependencyProperty.Register("Hyperlink", typeof(string), typeof(MessageBoxView), new UIPropertyMetadata(string.Empty));

        /// <summary>
        /// Defaults to OK, so a window closed without any button click reports OK.
        /// </summary>
        public static readonly DependencyProperty ResultProperty =
            DependencyProperty.Register("Result", typeof(MessageBoxResult), typeof(MessageBoxView), new UIPropertyMetadata(MessageBoxResult.OK));
        #endregion

        public MessageBoxView()
            : base()
        {
            this.InitializeComponent();
            // Starts topmost so the dialog opens above other windows; OnContentRendered clears the
            // flag again.
            Topmost = true;
        }

        #region Class properties
        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public string Hyperlink
        {
            get { return (string)GetValue(HyperlinkProperty); }
            set { SetValue(HyperlinkProperty, value); }
        }

        public MessageBoxResult Result
        {
            get { return (MessageBoxResult)GetValue(ResultProperty); }
            set { SetValue(ResultProperty, value); }
        }
        #endregion

        protected override void OnContentRendered(EventArgs e)
        {
            // window topmost property must be turned off otherwise other windows will always be
            // behind the message box window
            this.Topmost = false;
            base.OnContentRendered(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            // the default behaviour of a dialog is to return ownership to
            // the Owner window after it has been closed. However since we
            // are setting Topmost to true on this dialog, the parent window
            // usually ends up hidden behind its child when the dialog is closed.
            // This workaround fixes this problem.
            Owner?.Activate();
            base.OnClosed(e);
        }

        /// <summary>
        /// Measures the text as rendered with the font family, style, weight, stretch and size of
        /// the element named text, at this window's DPI, with no width limit.
        /// </summary>
        private Size MeasureString(string candidate)
        {
            var formattedText = new FormattedText(
                candidate,
                System.Globalization.CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(text.FontFamily, text.FontStyle, text.FontWeight, text.FontStretch),
                text.FontSize,
                Brushes.Black, new NumberSubstitution(), TextFormattingMode.Ideal, VisualTreeHelper.GetDpi(this).PixelsPerDip);

            return new Size(formattedText.Width, formattedText.Height);
        }

        #region Event handlers
        /// <summary>
        /// Shared click handler for the four buttons. It maps the sender to its result, treats any
        /// other sender as Cancel, and then closes the window, which lets ShowDialog in MessageBox
        /// return.
        /// </summary>
        private void Btn_OnClick(object sender, RoutedEventArgs e)
        {

            if (object.Equals(sender, this.Btn_OK))
            {
                this.Result = MessageBoxResult.OK;
            }
            else if (object.Equals(sender, this.Btn_Cancel))
            {
                this.Result = MessageBoxResult.Cancel;
            }
            else if (object.Equals(sender, this.Btn_Yes))
            {
                this.Result = MessageBoxResult.Yes;
            }
            else if (object.Equals(sender, this.Btn_No))
            {
                this.Result = MessageBoxResult.No;
            }
            else
            {
                this.Result = MessageBoxResult.Cancel;
            }
            this.Close();
        }
        #endregion
        
        /// <summary>
        /// Sets the window width to the message's measured width, capped at 450, plus 120. Example:
        /// a width of 300 gives 420, while 800 is capped to 450 and gives 570.
        /// </summary>
        private void Resize()
        {
            var desiredWidth = MeasureString(this.Message).Width;
            if (desiredWidth > 450.0)
            {
                desiredWidth = 450;
            }

            this.Width = desiredWidth + 120.0;
        }

        #region Event handlers
        private void Hyperlink_OnRequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                String link = e.Uri.ToString();
                // Any link text containing an @ is treated as an e-mail address and gets a mailto:
                // prefix, so the shell opens a mail client.
                if (Regex.IsMatch(link, "@"))
                {
                    link = "mailto:" + link;
                }
                // UseShellExecute makes the system open the link with its registered handler.
                // Handled is set only after a successful start, so a SystemException leaves it
                // unset.
                Process.Start(new ProcessStartInfo(link) { UseShellExecute = true });
                e.Handled = true;
            }
            catch (SystemException)
            {
                //Whatever we've done, the best we can do now is just to swallow
                //this request silently
            }
        }
        #endregion
    }
}
