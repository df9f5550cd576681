using System;
using System.Windows;

namespace DALSAFEN.MVVM
{
    /// <summary>
    /// The EventArgs structure that accompanies the ShowQuestion events on the
    /// IShowMessage interface.
    /// </summary>
    public class ShowMessageEventArgs : EventArgs
    {
        private readonly string message;
        private readonly ShowMessageIcon icon;
        private readonly MessageBoxResult defaultResult;
        private bool result;

        /// <summary>
        /// Initializes a new instance of the <see cref="DALSAFEN.MVVM.ShowMessageEventArgs"/> class.
        /// </summary>
        /// <param name="message">Message text to display.</param>
        /// <param name="icon">Icon to display next to the message.</param>
        public ShowMessageEventArgs(string message, ShowMessageIcon icon)
        {
            this.message = message;
            this.icon = icon;
            // Starts as true, so if no view handles the event the caller sees an accepted result.
            this.Result = true;
            // Plain messages default to OK; only questions pass Yes or No through the other
            // constructor.
            this.defaultResult = MessageBoxResult.OK;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DALSAFEN.MVVM.ShowMessageEventArgs"/> class.
        /// </summary>
        /// <param name="message">Message text to display.</param>
        /// <param name="icon">Icon to display next to the message.</param>
        /// <param name="defaultResult">The default response to show to the user.</param>
        public ShowMessageEventArgs(string message, ShowMessageIcon icon, MessageBoxResult defaultResult)
        {
            this.message = message;
            this.icon = icon;
            this.Result = true;
            this.defaultResult = defaultResult;
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message
        {
            get { return this.message; }
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>The icon.</value>
        public ShowMessageIcon Icon
        {
            get { return this.icon; }
        }

        /// <summary>
        /// Gets the default.
        /// </summary>
        /// <value>The default.</value>
        public MessageBoxResult Default
        {
            get { return this.defaultResult; }
        }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>The result.</value>
        public bool Result
        {
            get { return this.result; }
            // The only writable member; the view sets it from the user's answer before the raising
            // method reads it.
            set { this.result = value; }
        }
    }

    /// <summary>
    /// The EventArgs structure that accompanies the ShowView events on the
    /// IShowView interface.
    /// </summary>
    public class ShowViewEventArgs : EventArgs
    {
        private readonly Window view;
        private readonly bool modal;

        /// <summary>
        /// Initializes a new instance of the <see cref="DALSAFEN.MVVM.ShowViewEventArgs"/> class.
        /// </summary>
        /// <param name="view">WPF view (or window) to display.</param>
        /// <param name="modal">True to display the view as modal; otherwise, false.</param>
        public ShowViewEventArgs(Window view, bool modal = true)
        {
            // The window is passed through as given; the view that handles ShowView decides how to
            // show it.
            this.view = view;
            // True by default, so a caller must pass false on purpose to get a non-modal window.
            this.modal = modal;
        }

        /// <summary>
        /// Gets a WPF view (or window) to display.
        /// </summary>
        /// <value>The view.</value>
        public Window View
        {
            get { return this.view; }
        }

        /// <summary>
        /// Gets true to display the view as modal; otherwise, false.
        /// </summary>
        /// <value>The modal.</value>
        public bool Modal
        {
            get { return this.modal; }
        }
    }
}
