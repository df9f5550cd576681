// Stand-in for System.Windows.Interactivity (the Blend behaviours library), which no package registry
// serves. It holds only the members that DALSAFEN.MVVM's InvokeCommandActionArgs uses: the object the
// action is attached to, and the Invoke that runs when its trigger fires.
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    /// <summary>An action attached to a dependency object and run by a trigger.</summary>
    public abstract class TriggerAction<T> : Animatable where T : DependencyObject
    {
        /// <summary>The object the action is attached to.</summary>
        protected T AssociatedObject { get; private set; }

        /// <summary>Attaches the action to an object.</summary>
        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = (T)dependencyObject;
        }

        /// <summary>Does the work of the action.</summary>
        protected abstract void Invoke(object parameter);

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }
}
