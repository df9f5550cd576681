/*
 * When the trigger fires, runs a command with the trigger's event parameter, taking the bound
 * Command if one is set and otherwise looking up an ICommand property named CommandName on the
 * element the action is attached to.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;


namespace DALSAFEN.WPF.MVVM
{
    public class InvokeCommandActionArgs : TriggerAction<DependencyObject>
    {
        private string m_commandName;
        public string CommandName
        {
            get { this.ReadPreamble(); return m_commandName; }
            set
            {
                // Only a real change goes through the Freezable write steps, which reject writes
                // to a frozen instance and signal the change to listeners.
                if (CommandName != value)
                {
                    WritePreamble();
                    m_commandName = value;
                    WritePostscript();
                }
            }
        }

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeCommandActionArgs), new UIPropertyMetadata(null));
        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                this.SetValue(CommandProperty, value);
            }
        }

        protected override void Invoke(object parameter)
        {
            if (AssociatedObject != null)
            {
                ICommand command = ResolveCommand();
                // The command runs only if CanExecute accepts the same parameter, so a disabled
                // command is skipped silently.
                if (command != null && command.CanExecute(parameter))
                {
                    command.Execute(parameter);
                }
            }
        }

        private ICommand ResolveCommand()
        {
            if (Command != null)
                return Command;

            ICommand result = null;

            if (AssociatedObject != null)
            {
                foreach (PropertyInfo info in AssociatedObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // The name match is exact and case-sensitive; if nothing matches, the result
                    // stays null and Invoke does nothing.
                    if (typeof(ICommand).IsAssignableFrom(info.PropertyType) && String.Equals(info.Name, CommandName, StringComparison.Ordinal))
                    {
                        result = (ICommand)info.GetValue(AssociatedObject, null);
                    }
                }
            }

            return result;
        }
    }
}
