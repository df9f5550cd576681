/*
 * Holds a prompt text and a numeric value for an input dialog, and exposes a Close command that
 * closes the view only when the value is not negative; otherwise it raises an error message and
 * the dialog stays open.
 */
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Common.ViewModels
{
    public class InputViewModel : ViewModelBase
    {
        private string m_text;
        private double m_value;
        private readonly ISyncCommand m_closeCommand;

        public InputViewModel()
        {
            m_closeCommand = new DelegateCommand(DoCloseView);
        }

        public InputViewModel(string text)
            : this()
        {
            Text = text;
            Value = 0;
        }

        public InputViewModel(string text, double value)
            : this()
        {
            Text = text;
            Value = value;
        }

        public ISyncCommand Close
        {
            get
            {
                return m_closeCommand;
            }
        }

        public string Text
        {
            get
            {
                return m_text;
            }
            set
            {
                SetValue(ref m_text, value, nameof(Text));
            }
        }

        public double Value
        {
            get
            {
                return m_value;
            }
            set
            {
                SetValue(ref m_value, value, nameof(Value));
            }
        }

        private void DoCloseView()
        {
            // Zero passes, so a dialog built from text alone, whose Value starts at 0, can close
            // unchanged; a value of -1 shows the error and returns before OnCloseView is reached.
            if (Value < 0)
            {
                OnShowErrorMessage("Value must be >= 0");
                return;
            }

            OnCloseView();
        }
    }
}
