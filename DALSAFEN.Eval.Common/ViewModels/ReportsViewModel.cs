/*
 * Base for the evaluation report window. It builds SystemPerformance and AmplifierDetails from the
 * main view model and the system data, and copies the units, expanded frequency data and version
 * flags. The selected tab drives CanStoreReport and CanDisplayPlot. Save, copy and Word export all
 * take their text from the abstract GetReportText, while the graph command plots voltage and
 * current against frequency.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using DALSAFEN.Eval.Common.Data;
using DALSAFEN.Eval.Common.Reports;
using DALSAFEN.Eval.Common.Views;
using DALSAFEN.Eval.Data;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Common.ViewModels
{
	public abstract class ReportsViewModel : ViewModelBase
	{
		/// <summary>
		/// These are the tab indices that SelectedIndex is compared with to decide which actions
		/// are enabled.
		/// </summary>
		protected const int SystemPerformanceTab = 0;
		protected const int ResultDetailsTab = 1;
		protected const int VibratorDetailsTab = 2;
		protected const int AmplifierDetailsTab = 3;
		protected const int SystemEvaluationTab = 4;
		protected const string ReportFileFilter = "Evaluation Report|*.rep";

		private readonly ISyncCommand m_close;
		private readonly ISyncCommand m_save;
		private readonly ISyncCommand m_copy;
		private readonly ISyncCommand m_export;
		private readonly ISyncCommand m_graph;
		private readonly Units m_units;
		private readonly ReadOnlyCollection<ExpandedFrequencyData> m_frequencyData;
		private readonly bool m_isCustomerVersion;

		private int m_selectedIndex;
		private bool m_canStoreReport;
		private bool m_canDisplayPlot;
		private bool m_development;
		private SystemPerformance m_systemPerformance;
		private AmplifierDetails m_amplifierDetails;

		/// <summary>
		/// Initializes a new instance of the <see cref="ReportsViewModel"/> class.
		/// </summary>
		protected ReportsViewModel()
		{
			m_close = new DelegateCommand(OnCloseView);
			m_save = new DelegateCommand(DoSaveReport);
			m_export = new DelegateCommand(DoExportReport);
			m_copy = new DelegateCommand(DoCopyReport);
			m_graph = new DelegateCommand(DoFrequencyPlot);

			// Assigning through the property, not the field, also sets CanStoreReport to true and
			// CanDisplayPlot to false for the initial tab.
			SelectedIndex = SystemEvaluationTab; // default to most useful report
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ReportsViewModel"/> class.
		/// </summary>
		protected ReportsViewModel(MainViewModel viewModel, SystemData systemData) : this()
		{
			// The chained constructor has already created the commands and selected the evaluation
			// tab before these assignments run.
			SystemPerformance = new SystemPerformance(viewModel, systemData);
			AmplifierDetails = new AmplifierDetails(systemData);

			m_units = viewModel.Units;
			m_frequencyData = viewModel.ExpandedFrequencyData;
			Development = viewModel.Development;
			m_isCustomerVersion = viewModel.IsCustomerVersion;
		}

		public ISyncCommand Close => m_close;

		public ISyncCommand Save => m_save;

		public ISyncCommand Export => m_export;

		public ISyncCommand Copy => m_copy;

		public ISyncCommand Graph => m_graph;

		public Units Units => m_units;

		public ReadOnlyCollection<ExpandedFrequencyData> FrequencyData => m_frequencyData;

		public bool IsCustomerVersion => m_isCustomerVersion;

		public bool Development
		{
			get => m_development;
			protected set => m_development = value;
		}

		public SystemPerformance SystemPerformance
		{
			get => m_systemPerformance;
			protected set => m_systemPerformance = value;
		}

		public AmplifierDetails AmplifierDetails
		{
			get => m_amplifierDetails;
			protected set => m_amplifierDetails = value;
		}

		/// <summary>
		/// Returns 0 when IsCustomerVersion is true and 24 otherwise. It is computed on each read
		/// and raises no change notification.
		/// </summary>
		public int HideIfCustomerRow => IsCustomerVersion ? 0 : 24;

		public int SelectedIndex
		{
			get => m_selectedIndex;

			set
			{
				// Both flags are updated before the index is stored, even when the index is
				// unchanged. For example, value 2 gives CanStoreReport false and CanDisplayPlot
				// true, while value 1 or 4 gives the reverse.
				CanStoreReport = (value == ResultDetailsTab || value == SystemEvaluationTab);
				CanDisplayPlot = (value == VibratorDetailsTab);

				SetValue(ref m_selectedIndex, value);
			}
		}

		public bool CanStoreReport
		{
			get => m_canStoreReport;
			set => SetValue(ref m_canStoreReport, value);
		}

		public bool CanDisplayPlot
		{
			get => m_canDisplayPlot;
			set => SetValue(ref m_canDisplayPlot, value);
		}

		//// THIS IS THE REGION FOR CHILD CLASS IMPLEMENTATION

		protected abstract string GetReportText();

		private void DoCopyReport()
		{
			Clipboard.SetText(GetReportText());
		}

		private void DoSaveReport()
		{
			var dialogService = new DialogService(ReportFileFilter);
			dialogService.ShowSaveFileDialog(GetReportText());
		}

		/// <summary>
		/// This is the same COM export sequence as the profile editor's, but its content comes from
		/// GetReportText and it runs no validation first.
		/// </summary>
		private void DoExportReport()
		{
			Microsoft.Office.Interop.Word._Application objWord = null;
			Microsoft.Office.Interop.Word._Document objDoc = null;

			try
			{
				Type objWordClass;

				var classTypeWord = Guid.Parse("000209FF-0000-0000-C000-000000000046");

				objWordClass = Marshal.GetTypeFromCLSID(classTypeWord);
				// The object is created from the CLSID above and cast to the Word Application
				// interface. A null result makes the next line throw into the catch block.
				objWord = Activator.CreateInstance(objWordClass) as Microsoft.Office.Interop.Word.Application;
				objWord.Visible = true;

				objDoc = objWord.Documents.Add();
				objDoc.Activate();

				objDoc.Content.Style = Microsoft.Office.Interop.Word.WdBuiltinStyle.wdStylePlainText;
				objDoc.Content.Text = GetReportText();

				objDoc.Content.Font.Name = "Courier New";
				objDoc.Content.Font.Size = 11;
			}
			catch (Exception ex)
			{
				OnShowErrorMessage("Error : Word Program Not Answer!  Returns:" + ex.Message);
			}
			finally
			{
				// Releasing drops the runtime wrappers only, so the visible Word window with the
				// report stays open.
				if (objDoc != null)
					Marshal.FinalReleaseComObject(objDoc);

				if (objWord != null)
					Marshal.FinalReleaseComObject(objWord);
			}
		}

		private void DoFrequencyPlot()
		{
			// Both series are lazy Select projections over the same points, one pairing frequency
			// with volts and the other with amps, so they are enumerated only when consumed.
			var inputs = FrequencyData.Select(pd => new GraphData(pd.Frequency, pd.Volts));
			var outputs = FrequencyData.Select(pd => new GraphData(pd.Frequency, pd.Amps));

			var viewModel = new LogGraphViewModel(inputs, outputs, "Vibrator Response", new ElectricUnits()) { ShowTolerances = false };
			// The graph is opened modally, and tolerance display is turned off for this electrical
			// response.
			OnShowView(new LogGraphView(viewModel), modal: true);
		}
	}
}
