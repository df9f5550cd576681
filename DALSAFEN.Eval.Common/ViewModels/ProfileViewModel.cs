/*
 * Base for profile editors, holding the values bound to the current row, the selection and
 * validity flags, and commands whose row and graph actions are left to subclasses. Saving and
 * opening profiles and copying, saving or exporting the report are built here on the abstract
 * VerifyProfile, ToXml and FromXml. The report text is whatever ToString returns for the instance.
 * Subclasses must set ProfileFileFilter and ReportFileFilter before those commands run, because
 * the file dialogs receive them.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Xml.Linq;
using DALSAFEN.Eval.Common.Data;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Common.ViewModels
{
	public abstract class ProfileViewModel : ViewModelBase
	{
		private int m_selectedIndex;
		private string m_description;
		private string m_frequencyBand;
		private double m_displacement;
		private double m_velocity;
		private double m_acceleration;
		private bool m_profileValid;
		private readonly ISyncCommand m_insertRow;
		private readonly ISyncCommand m_deleteRow;
		private readonly ISyncCommand m_displayGraph;
		private readonly ISyncCommand m_clearProfile;
		private readonly ISyncCommand m_saveProfile;
		private readonly ISyncCommand m_openProfile;
		private readonly ISyncCommand m_saveReport;
		private readonly ISyncCommand m_copyReport;
		private readonly ISyncCommand m_exportReport;
		/// <summary>
		/// Unlike the bound properties, Units, both filters and LoadingProfile raise no change
		/// notification, and only subclasses can assign them.
		/// </summary>
		private Units m_units;
		private string m_profileFileFilter;
		private string m_reportFileFilter;
		private bool m_loadingProfile;

		public ISyncCommand InsertRow => m_insertRow;

		public ISyncCommand DeleteRow => m_deleteRow;

		public ISyncCommand DisplayGraph => m_displayGraph;

		public ISyncCommand ClearProfile => m_clearProfile;

		public ISyncCommand SaveProfile => m_saveProfile;


		public ISyncCommand OpenProfile => m_openProfile;


		public ISyncCommand SaveReport => m_saveReport;

		public ISyncCommand CopyReport => m_copyReport;

		public ISyncCommand ExportReport => m_exportReport;

		public int SelectedIndex
		{
			get => m_selectedIndex;

			set => SetValue(ref m_selectedIndex, value);
		}

		public string FrequencyBand
		{
			get => m_frequencyBand;
			set => SetValue(ref m_frequencyBand, value);
		}


		public string Description
		{
			get => m_description;
			set => SetValue(ref m_description, value);
		}

		public double Displacement
		{
			get => m_displacement;

			set => SetValue(ref m_displacement, value);
		}

		public double Velocity
		{
			get => m_velocity;

			set => SetValue(ref m_velocity, value);
		}

		public double Acceleration
		{
			get => m_acceleration;

			set => SetValue(ref m_acceleration, value);
		}

		public bool ProfileValid
		{
			get => m_profileValid;

			set => SetValue(ref m_profileValid, value);
		}

		public Units Units
		{
			get => m_units;
			protected set => m_units = value;
		}

		protected string ProfileFileFilter
		{
			get => m_profileFileFilter;
			set => m_profileFileFilter = value;
		}

		protected string ReportFileFilter
		{
			get => m_reportFileFilter;
			set => m_reportFileFilter = value;
		}

		protected bool LoadingProfile
		{
			get => m_loadingProfile;
			set => m_loadingProfile = value;
		}
		//// THIS IS THE REGION FOR CHILD CLASS IMPLEMENTATION

		/// <summary>
		/// Creates a new instance of the <see cref="ProfileViewModel"/> class.
		/// </summary>
		protected ProfileViewModel()
		{
			m_insertRow = new DelegateCommand(DoInsertRow);
			m_deleteRow = new DelegateCommand(DoDeleteRow);
			m_displayGraph = new DelegateCommand(DoDisplayGraph);
			m_clearProfile = new DelegateCommand(DoClearProfile);
			m_saveProfile = new DelegateCommand(DoSaveProfile);
			m_openProfile = new DelegateCommand(DoOpenProfile);
			m_saveReport = new DelegateCommand(DoSaveReport);
			m_copyReport = new DelegateCommand(DoCopyReport);
			m_exportReport = new DelegateCommand(DoExportReport);

			// -1 means no row is selected when the view first binds.
			SelectedIndex = -1;
		}

		public abstract void FromXml(XElement xml);

		public abstract XElement ToXml();

		protected abstract void DoInsertRow();

		protected abstract void DoDeleteRow();

		protected abstract void DoDisplayGraph();

		protected abstract void DoClearProfile();

		protected abstract bool VerifyProfile();

		protected void DoSaveProfile()
		{
			// Nothing is written when validation fails, so an invalid profile never reaches the
			// save dialog.
			if (!VerifyProfile())
			    return;

			var dialogService = new DialogService(ProfileFileFilter);
			dialogService.ShowSaveFileDialog(ToXml().ToString());
		}

		protected void DoOpenProfile()
		{
			var dialogService = new DialogService(ProfileFileFilter);
			// Malformed XML raises XmlException, which is a SystemException, so it is caught here
			// along with SystemExceptions thrown by the subclass's FromXml. Any other exception
			// type propagates to the command's caller.
			if (dialogService.ShowOpenFileDialog(out var input))
			{
				try
				{
					FromXml(XDocument.Parse(input).Root);
				}
				catch (SystemException)
				{
					OnShowErrorMessage("Improperly formatted profile.  Not Loaded: " + dialogService.FileName);
				}
			}
		}

		protected void DoCopyReport()
		{
			// The clipboard receives the same ToString text that DoSaveReport writes and
			// DoExportReport sends to Word, and only after the profile validates.
			if (VerifyProfile())
				Clipboard.SetText(this.ToString());
		}

		protected void DoSaveReport()
		{
			if (VerifyProfile())
			{
				var dialogService = new DialogService(ReportFileFilter);
				dialogService.ShowSaveFileDialog(this.ToString());
			}
		}

		protected void DoExportReport()
		{
			if (!VerifyProfile())
			    return;

			// These are declared outside the try so the finally block can release whichever COM
			// objects were created before a failure.
			Microsoft.Office.Interop.Word._Application objWord = null;
			Microsoft.Office.Interop.Word._Document objDoc = null;

			try
			{
			    Type objWordClass;

			    // The class type is resolved from this CLSID at run time and instantiated through
			    // Activator, and the result is cast to the Word Application interface.
			    var classTypeWord = Guid.Parse("000209FF-0000-0000-C000-000000000046");
						
			    objWordClass = Marshal.GetTypeFromCLSID(classTypeWord); 

			    objWord = Activator.CreateInstance(objWordClass) as Microsoft.Office.Interop.Word.Application;
			    // The application is made visible before a document is added. Nothing here closes
			    // the document or quits Word, so the user is left with an open window holding the
			    // report.
			    objWord.Visible = true;

			    objDoc = objWord.Documents.Add();
			    objDoc.Activate();

			    // The plain-text style is applied before the text is inserted, and the font is set
			    // afterward over the whole content, so all inserted text ends up in 11-point
			    // Courier New.
			    objDoc.Content.Style = Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStylePlainText;
			    objDoc.Content.Text = this.ToString();

			    objDoc.Content.Font.Name = "Courier New";
			    objDoc.Content.Font.Size = 11;
			}
			catch (Exception ex)
			{
			    // A failed class lookup, a null cast result or any Word error ends up here and is
			    // shown to the user instead of propagating.
			    OnShowErrorMessage("Error : Word Program Not Answer!  Returns:" + ex.Message);
			}
			finally
			{
			    // FinalReleaseComObject drops the runtime wrappers' references. It does not close
			    // the document or quit the application.
			    if (objDoc != null)
			        Marshal.FinalReleaseComObject(objDoc);

			    if (objWord != null)
			        Marshal.FinalReleaseComObject(objWord);
			}
		}
	}
}
