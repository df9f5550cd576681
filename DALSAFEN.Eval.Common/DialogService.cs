/*
 * Wraps the WPF open and save file dialogs. The whole chosen file is read or written as UTF-8
 * text, and failures are reported through Helper.ShowMessage. FileName keeps the path most
 * recently chosen in either dialog. Filter can be changed between calls.
 */
using Microsoft.Win32;
using System;
using System.IO;
using System.Text;
using System.Windows;

using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Common
{
	public class DialogService
	{
        /// <summary>
        /// The default filter offers only .txt files, with no All Files entry.
        /// </summary>
        public DialogService()
        {
            this.Filter = "Text Documents(*.txt)|*.txt";
        }

        /// <summary>
        /// The filter must be "Label|pattern" pairs. For example, "CSV(*.csv)|*.csv" becomes
        /// "CSV(*.csv)|*.csv|All Files(*.*)|*.*".
        /// </summary>
        public DialogService(string filter)
        {
            this.Filter = filter + "|All Files(*.*)|*.*";
        }

        private string fileName;
        public string FileName
        {
            get { return fileName; }
            private set { fileName = value; }
        }

        private string filter;
        public string Filter
        {
            get { return filter; }
            set { filter = value; }
        }

        public bool ShowOpenFileDialog(out string contents)
        {
			OpenFileDialog dlg = new OpenFileDialog() { Filter = this.Filter };
			// ShowDialog returns bool?, so comparing with true treats both cancel (false) and null
			// as no choice.
			if (dlg.ShowDialog() == true)
			{
				try
				{
					// Set before reading, so FileName holds the chosen path even when the read
					// fails.
					this.FileName = dlg.FileName;
					contents = File.ReadAllText(this.FileName, Encoding.UTF8);
					return true;
				}
				catch (SystemException)
				{
					ShowMessage("Couldn't load file: " + dlg.FileName, ShowMessageIcon.Error);
				}
			}
			// Cancel and failure both give null contents with false, so callers must check the
			// return value first.
			contents = null;
			return false;
		}

        public bool ShowSaveFileDialog(string contents)
        {
			SaveFileDialog dlg = new SaveFileDialog() {Filter = this.Filter};
			if (dlg.ShowDialog() == true)
			{
				try
				{
					this.FileName = dlg.FileName;
					File.WriteAllText(this.FileName, contents, Encoding.UTF8);
					return true;
				}
				catch (SystemException)
				{
					ShowMessage("An error occurred saving: " + dlg.FileName, ShowMessageIcon.Error);
				}
			}
			return false;
        }

        public bool ShowMessage(string message, ShowMessageIcon icon)
        {
            return Helper.ShowMessage(new ShowMessageEventArgs(message, icon));
        }

        public bool ShowMessage(ShowMessageEventArgs e)
        {
            return Helper.ShowMessage(e);
        }
    }
}
