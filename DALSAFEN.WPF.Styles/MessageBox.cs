/*
 * Presents messages in the library's own MessageBoxView window, using the same parameter and
 * result types as the WPF message box. Every public Show overload fills in defaults and funnels
 * into one of two core overloads: one picks the owner itself and the other takes it from the
 * caller. The core overloads move the call onto the application's dispatcher thread when needed.
 * ShowDialog then builds the view, maps the image and button choices onto it, picks a default
 * button through SetDefaultButton, and blocks until the user closes the window. The view's Result
 * is what every overload returns.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace DALSAFEN.WPF.Styles
{
    public static class MessageBox
    {
        #region Show overloads
        
        /// <summary>
        /// Overloads without an owner or hyperlink pass a null hyperlink and default to an OK
        /// button, no image and MessageBoxResult.None. The core overload then chooses the owner.
        /// </summary>
        public static MessageBoxResult Show(string message, string caption)
        {
            return Show(message, null, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
        }
        
        public static MessageBoxResult Show(string message, string caption, MessageBoxButton buttons)
        {
            return Show(message, null, caption, buttons, MessageBoxImage.None, MessageBoxResult.None);
        }

        
        public static MessageBoxResult Show(string message, string caption, MessageBoxButton buttons, MessageBoxImage image)
        {
            return Show(message, null, caption, buttons, image, MessageBoxResult.None);
        }

        
        public static MessageBoxResult Show(string message, string caption, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return Show(message, null, caption, buttons, image, defaultResult);
        }
        #endregion

        #region Show overloads including hyperlink parameter
        
        public static MessageBoxResult Show(string message, string hyperlink, string caption)
        {
            return Show(message, hyperlink, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
        }
        
        public static MessageBoxResult Show(string message, string hyperlink, string caption, MessageBoxButton buttons)
        {
            return Show(message, hyperlink, caption, buttons, MessageBoxImage.None, MessageBoxResult.None);
        }

        
        public static MessageBoxResult Show(string message, string hyperlink, string caption, MessageBoxButton buttons, MessageBoxImage image)
        {
            return Show(message, hyperlink, caption, buttons, image, MessageBoxResult.None);
        }

        
        public static MessageBoxResult Show(string message, string hyperlink, string caption, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            // Without a running Application or dispatcher, nothing is shown and the caller's
            // defaultResult comes back as if it had been chosen.
            if (Application.Current == null || Application.Current.Dispatcher == null) return defaultResult;

            // When the caller is already on the dispatcher thread, the dialog is shown directly.
            if (Application.Current.Dispatcher.Thread.ManagedThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                return ShowDialog(GetActiveWindow(), message, hyperlink, caption, buttons, image, defaultResult);
            }
            // From any other thread, Invoke runs the dialog on the dispatcher thread and blocks
            // the caller until it closes, handing back the lambda's result. GetActiveWindow is
            // called inside the lambda so the window list is read on that thread.
            return Application.Current.Dispatcher.Invoke(() =>
            {
                return ShowDialog(GetActiveWindow(), message, hyperlink, caption, buttons, image, defaultResult);
            });
        }
        #endregion

        #region Show overloads including owner window parameter
        
        /// <summary>
        /// These overloads never search for an active window. A null owner is passed through
        /// unchanged, and the dialog is then centred on the screen.
        /// </summary>
        public static MessageBoxResult Show(Window owner, string message, string caption)
        {
            return Show(owner, message, null, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
        }
        
        public static MessageBoxResult Show(Window owner, string message, string caption, MessageBoxButton buttons)
        {
            return Show(owner, message, null, caption, buttons, MessageBoxImage.None, MessageBoxResult.None);
        }

        
        public static MessageBoxResult Show(Window owner, string message, string caption, MessageBoxButton buttons, MessageBoxImage image)
        {
            return Show(owner, message, null, caption, buttons, image, MessageBoxResult.None);
        }

        
        public static MessageBoxResult Show(Window owner, string message, string caption, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            return Show(owner, message, null, caption, buttons, image, defaultResult);
        }
        #endregion

        #region Show overloads including owner window parameter and hyperlink parameter
        
        public static MessageBoxResult Show(Window owner, string message, string hyperlink, string caption)
        {
            return Show(owner, message, hyperlink, caption, MessageBoxButton.OK, MessageBoxImage.None, MessageBoxResult.None);
        }
        
        public static MessageBoxResult Show(Window owner, string message, string hyperlink, string caption, MessageBoxButton buttons)
        {
            return Show(owner, message, hyperlink, caption, buttons, MessageBoxImage.None, MessageBoxResult.None);
        }

        
        public static MessageBoxResult Show(Window owner, string message, string hyperlink, string caption, MessageBoxButton buttons, MessageBoxImage image)
        {
            return Show(owner, message, hyperlink, caption, buttons, image, MessageBoxResult.None);
        }

        
        public static MessageBoxResult Show(Window owner, string message, string hyperlink, string caption, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult)
        {
            // This uses the same thread check and marshalling as the ownerless core overload, but
            // keeps the given owner as is.
            if (Application.Current == null || Application.Current.Dispatcher == null) return defaultResult;

            if (Application.Current.Dispatcher.Thread.ManagedThreadId == System.Threading.Thread.CurrentThread.ManagedThreadId)
            {
                return ShowDialog(owner, message, hyperlink, caption, buttons, image, defaultResult);
            }
            return Application.Current.Dispatcher.Invoke(() =>
            {
                return ShowDialog(owner, message, hyperlink, caption, buttons, image, defaultResult);
            });
        }
        #endregion

        /// <summary>
        /// Builds, configures and modally shows the view, then returns its Result. It must run on
        /// the dispatcher thread, which both core overloads ensure.
        /// </summary>
        private static MessageBoxResult ShowDialog(Window owner, string message, string hyperlink, string caption, MessageBoxButton buttons, MessageBoxImage image, MessageBoxResult defaultResult)
        {

            // Null texts become empty strings. Assigning a new Message fires the view's
            // property-changed callback, which resizes the window to fit the text.
            var dlg = new MessageBoxView
            {
                Owner = owner,
                Message = message ?? string.Empty,
                Hyperlink = hyperlink ?? string.Empty,
                Title = caption ?? string.Empty
            };
            // With a hyperlink, the message gets a trailing line break. Reassigning Message this
            // way triggers another resize.
            if (!string.IsNullOrEmpty(hyperlink))
            {
                dlg.Message += Environment.NewLine;
            }
            // An owner centres the dialog over it; otherwise the dialog is centred on the screen,
            // as happens when GetActiveWindow finds nothing.
            dlg.WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            // In the WPF enum, Error and Stop share Hand's value, Warning shares Exclamation's,
            // and Information shares Asterisk's, so those names land in the same cases. Any other
            // value leaves Image at its null default.
            switch (image)
            {
                case MessageBoxImage.None:
                    dlg.Image = null;
                    break;
                case MessageBoxImage.Hand:
                    dlg.Image = new BitmapImage(new Uri("pack://application:,,,/DALSAFEN.WPF.Styles;component/Global/Icons/Error_64x64.png"));
                    break;
                case MessageBoxImage.Question:
                    dlg.Image = new BitmapImage(new Uri("pack://application:,,,/DALSAFEN.WPF.Styles;component/Global/Icons/Question_64x64.png"));
                    break;
                case MessageBoxImage.Exclamation:
                    dlg.Image = new BitmapImage(new Uri("pack://application:,,,/DALSAFEN.WPF.Styles;component/Global/Icons/Warning_64x64.png"));
                    break;
                case MessageBoxImage.Asterisk:
                    dlg.Image = new BitmapImage(new Uri("pack://application:,,,/DALSAFEN.WPF.Styles;component/Global/Icons/Info_64x64.png"));
                    break;
            }

            // Each case sets which buttons are visible and which one Escape activates through
            // IsCancel. A value outside these four leaves the buttons as the view's markup defines
            // them.
            switch (buttons)
            {
                case MessageBoxButton.OK:
                    // With only OK shown, OK also acts as the cancel button, so Escape closes the
                    // dialog through Btn_OnClick with Result OK.
                    dlg.Btn_OK.IsCancel = true;
                    dlg.Btn_Cancel.IsCancel = false;
                    dlg.Btn_OK.Visibility = Visibility.Visible;
                    dlg.Btn_Cancel.Visibility = Visibility.Collapsed;
                    dlg.Btn_Yes.Visibility = Visibility.Collapsed;
                    dlg.Btn_No.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.OKCancel:
                    dlg.Btn_Cancel.IsCancel = true;
                    dlg.Btn_OK.Visibility = Visibility.Visible;
                    dlg.Btn_Cancel.Visibility = Visibility.Visible;
                    dlg.Btn_Yes.Visibility = Visibility.Collapsed;
                    dlg.Btn_No.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButton.YesNoCancel:
                    dlg.Btn_Cancel.IsCancel = true;
                    dlg.Btn_OK.Visibility = Visibility.Collapsed;
                    dlg.Btn_Cancel.Visibility = Visibility.Visible;
                    dlg.Btn_Yes.Visibility = Visibility.Visible;
                    dlg.Btn_No.Visibility = Visibility.Visible;
                    break;
                case MessageBoxButton.YesNo:
                    // Yes/No offers no cancel choice, and Cancel is explicitly not the cancel
                    // button, so Escape does not answer with Cancel.
                    dlg.Btn_Cancel.IsCancel = false;
                    dlg.Btn_OK.Visibility = Visibility.Collapsed;
                    dlg.Btn_Cancel.Visibility = Visibility.Collapsed;
                    dlg.Btn_Yes.Visibility = Visibility.Visible;
                    dlg.Btn_No.Visibility = Visibility.Visible;
                    break;
            }
            // An override cursor, such as a wait cursor set by the caller, would otherwise show
            // over the dialog too. It is cleared while the dialog is open and restored after it
            // closes.
            Cursor overrideCursor = Mouse.OverrideCursor;
            if (overrideCursor != null)
            {
                Mouse.OverrideCursor = null;
            }
            // The default button has to be chosen before ShowDialog, because ShowDialog does not
            // return until the window closes.
            SetDefaultButton(dlg, buttons, defaultResult);
            dlg.Topmost = true;
            // Blocks here in a nested message loop until a button click or another close ends the
            // dialog.
            dlg.ShowDialog();
            if (overrideCursor != null)
            {
                Mouse.OverrideCursor = overrideCursor;
            }
            // Returns the Result set by Btn_OnClick, or the view's registered default if no button
            // was clicked.
            return dlg.Result;
        }

        /// <summary>
        /// Sets IsDefault on at most one button, so Enter activates it. A requested default applies
        /// only when its button belongs to the chosen set. Example: No with YesNoCancel sets
        /// Btn_No, while Cancel with YesNo matches no branch and sets nothing here.
        /// </summary>
        private static void SetDefaultButton(MessageBoxView dlg, MessageBoxButton buttons, MessageBoxResult defaultResult)
        {
            if (defaultResult == MessageBoxResult.OK)
            {
                if (buttons == MessageBoxButton.OK || buttons == MessageBoxButton.OKCancel)
                {
                    dlg.Btn_OK.IsDefault = true;
                    return;
                }
            }
            if (defaultResult == MessageBoxResult.Yes)
            {
                if (buttons == MessageBoxButton.YesNo || buttons == MessageBoxButton.YesNoCancel)
                {
                    dlg.Btn_Yes.IsDefault = true;
                    return;
                }
            }
            if (defaultResult == MessageBoxResult.No)
            {
                if (buttons == MessageBoxButton.YesNo || buttons == MessageBoxButton.YesNoCancel)
                {
                    dlg.Btn_No.IsDefault = true;
                    return;
                }
            }
            if (defaultResult == MessageBoxResult.Cancel)
            {
                if (buttons == MessageBoxButton.OKCancel || buttons == MessageBoxButton.YesNoCancel)
                {
                    dlg.Btn_Cancel.IsDefault = true;
                    return;
                }
            }
            // MessageBoxResult.None falls back to the affirmative button: OK for the OK sets and
            // Yes for the Yes/No sets.
            if (defaultResult == MessageBoxResult.None)
            {
                if (buttons == MessageBoxButton.OK || buttons == MessageBoxButton.OKCancel)
                {
                    dlg.Btn_OK.IsDefault = true;
                    return;
                }
            }
            if (defaultResult == MessageBoxResult.None)
            {
                if (buttons == MessageBoxButton.YesNo || buttons == MessageBoxButton.YesNoCancel)
                {
                    dlg.Btn_Yes.IsDefault = true;
                }
            }
        }

        /// <summary>
        /// Finds the owner for dialogs shown without one: the first active window met, otherwise
        /// the main window, which may be null.
        /// </summary>
        private static Window GetActiveWindow()
        {
            try
            {
                // Walks the application's window collection from its end and returns the first
                // window whose IsActive is true.
                foreach (Window window in Application.Current.Windows.OfType<Window>().Reverse())
                {
                    if (window.IsActive) return window;
                }
            }
            catch (SystemException)
            {
                // enumerating the application windows may fail, so we trap here
                // simply to avoid having the app crash
            }
            // With no active window, or after a swallowed exception, the main window becomes the
            // owner. A null result makes ShowDialog centre the dialog on the screen.
            return Application.Current?.MainWindow;
        }
    }
}
