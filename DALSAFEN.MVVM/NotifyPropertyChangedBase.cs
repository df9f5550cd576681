using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DALSAFEN.MVVM.Annotations;

namespace DALSAFEN.MVVM
{
    /// <summary>
    /// Provides a helper base class for objects that want to support property changed notifications.
    /// </summary>
    public class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        #region INotifyPropertyChanged

        /// <summary>
        /// The property changed handler.
        /// </summary>
        private PropertyChangedEventHandler m_propertyChanged;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // The lock-free compare-exchange loop lets threads subscribe at the same time without
            // losing a handler: if the field changed after it was read, the combine is retried.
            add
            {
                PropertyChangedEventHandler handler;
                PropertyChangedEventHandler newHandler;

                do
                {
                    handler = m_propertyChanged;
                    newHandler = (PropertyChangedEventHandler)Delegate.Combine(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref m_propertyChanged, newHandler, handler) != handler);
            }
            remove
            {
                PropertyChangedEventHandler handler;
                PropertyChangedEventHandler newHandler;

                do
                {
                    handler = m_propertyChanged;
                    // Removing a handler that was never added leaves the list unchanged, and the
                    // loop still ends.
                    newHandler = (PropertyChangedEventHandler)Delegate.Remove(handler, value);
                }
                while (System.Threading.Interlocked.CompareExchange(ref m_propertyChanged, newHandler, handler) != handler);
            }
        }
        #endregion

        /// <summary>
        /// propety of whether to suppress or property changed notifications
        /// </summary>
        private bool m_suspendPropertyChanged;

        /// <summary>
        /// Gets or sets a value indicating whether [suspend property changed] notifications
        /// </summary>
        /// <value><c>true</c> if [suspend property changed]; otherwise, <c>false</c>.</value>
        
        public bool SuspendPropertyChanged
        {
            // While true, OnPropertyChanged sends nothing, and changes made then are not replayed
            // when it is set back to false.
            get { return m_suspendPropertyChanged; }
            set { m_suspendPropertyChanged = value; }
        }

        /// <summary>
        /// Compares the current and new values for a given property. If the value has changed,
        /// raises the PropertyChanged event.
        /// </summary>
        /// <typeparam name="T">The type of the variable to check.</typeparam>
        /// <param name="oldValue">The value of the variable.</param>
        /// <param name="newValue">The value to be set.</param>
        /// <param name="propertyName">The name of the property to use when broadcasting changes.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void SetValue<T>(ref T oldValue, T newValue, [CallerMemberName] string propertyName = null)
        {
            // Object.Equals handles nulls on both sides and calls the type's Equals, so a
            // reference type that does not override Equals is compared by reference.
            if (Object.Equals(oldValue, newValue))
            {
                return;
            }

            // The field is written before the event fires, so handlers reading the property see
            // the new value.
            oldValue = newValue;
            // The field is updated even while notifications are suspended; only the event is
            // skipped.
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">The name of the property to use when broadcasting changes.</param>
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (!SuspendPropertyChanged)
            {
                // Copied to a local, so a handler removed on another thread between the null check
                // and the call cannot cause a NullReferenceException.
                PropertyChangedEventHandler handler = m_propertyChanged;

                if (handler != null)
                {
                    // A null or empty property name tells WPF that all properties have changed.
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
    }
}
