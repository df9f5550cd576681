using System;
using System.ComponentModel;
using System.Windows.Input;

namespace DALSAFEN.MVVM
{
    /// <summary>
    /// Provides common behavior for view model implementations.
    /// </summary>
    /// <remarks>
    /// This class behaves as a <see cref="NotifyPropertyChangedBase"/> (which means it implements the
    /// <see cref="PropertyChanged"/> event), and it provides infrastructure and points of extension for
    /// raising the <see cref="ShowMessage"/> and <see cref="ShowView"/> events.
    /// </remarks>
    public class ViewModelBase : NotifyPropertyChangedBase
    {
        public event EventHandler<ShowMessageEventArgs> ShowMessage;

        public event EventHandler<ShowViewEventArgs> ShowView;

        public event EventHandler<EventArgs> CloseView;

        protected ViewModelBase()
        {
        }

        /// <summary>
        /// Only stored here; nothing in this class reads or sets it, so the dialog's own code has
        /// to decide what it means.
        /// </summary>
        private bool cancelled;

        /// <summary>
        /// Gets or sets if the viewmodel operation has been cancelled- for dialog boxes to
        /// indicate that the OK operation should not proceed
        /// </summary>
        public bool Cancelled
        {
            get { return this.cancelled; }
            set { this.cancelled = value; }
        }

        /// <summary>
        /// Gets or sets whether the cursor should indicate that the program is busy
        /// </summary>
        public bool IndicateBusy
        {
            // Reads the cursor override shared by the whole application, so another view model
            // setting it also makes this return true.
            get { return Mouse.OverrideCursor != null; }
            // Setting false clears any override, including one set by some other code.
            set { Mouse.OverrideCursor = value ? Cursors.Wait : null; }
        }

        /// <summary>
        /// This is a hook that will be called when the WPF code tries to close the window directly through hooking up the
        /// Closing event on the window through XAML.
        ///
        /// Use this hook to put any code in the code behind that should happen before the MVVM code makes a callback.
        /// </summary>
        /// <param name="e"></param>
        public virtual void ViewClosing(CancelEventArgs e)
        {
        }

        /// <summary>
        /// This fires the associated event
        /// </summary>
        protected void OnCloseView()
        {
            // With no view subscribed, nothing happens and the view model stays open.
            this.CloseView?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// This fires the associated event
        /// </summary>
        protected void OnShowErrorMessage(string message)
        {
            this.ShowMessage?.Invoke(this, new ShowMessageEventArgs(message, ShowMessageIcon.Error));
        }

        /// <summary>
        /// This fires the associated event
        /// </summary>
        protected void OnShowWarningMessage(string message)
        {
            this.ShowMessage?.Invoke(this, new ShowMessageEventArgs(message, ShowMessageIcon.Warning));
        }

        /// <summary>
        /// This fires the associated event
        /// </summary>
        protected void OnShowInfoMessage(string message)
        {
            this.ShowMessage?.Invoke(this, new ShowMessageEventArgs(message, ShowMessageIcon.Information));
        }

        /// <summary>
        /// This fires the associated event
        /// </summary>
        protected bool OnShowQuestion(string question, bool defaultYes = true)
        {
            // The default answer only tells the view which button to highlight; it does not change
            // the result returned when no view handles the event.
            System.Windows.MessageBoxResult defResult = defaultYes ? System.Windows.MessageBoxResult.Yes : System.Windows.MessageBoxResult.No;
            var eventArgs = new ShowMessageEventArgs(question, ShowMessageIcon.Question, defResult);

            // Handlers run synchronously, so the view has to set Result before it returns for the
            // answer to be read below.
            this.ShowMessage?.Invoke(this, eventArgs);

            // Returns true when nobody is subscribed, because the event args start with Result set
            // to true.
            return eventArgs.Result;
        }

        /// <summary>
        /// This fires the associated event
        /// </summary>
        protected void OnShowView(System.Windows.Window view, bool modal = true)
        {
            this.ShowView?.Invoke(this, new ShowViewEventArgs(view, modal));
        }
    }
}
