using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Sine.Reports;

namespace DALSAFEN.Eval.Sine.ViewModels
{
	/// <summary>
	///     SineReportsViewModel holds the sine reports, each a snapshot taken when it is built.
	/// </summary>
	public class SineReportsViewModel : ReportsViewModel
	{
		private readonly ResultDetails m_resultDetails;
		private readonly VibratorDetails m_vibratorDetails;
		private readonly SystemEvaluation m_systemEvaluation;

		public SineReportsViewModel(SineViewModel sineViewModel, SystemData systemData)
			: base(sineViewModel, systemData)
		{
			m_resultDetails = new ResultDetails(sineViewModel, systemData);
			m_vibratorDetails = new VibratorDetails(sineViewModel, systemData);
			m_systemEvaluation = new SystemEvaluation(sineViewModel, systemData);
		}

		public ResultDetails ResultDetails => m_resultDetails;

		public VibratorDetails VibratorDetails => m_vibratorDetails;

		public SystemEvaluation SystemEvaluation => m_systemEvaluation;

		protected override string GetReportText()
		{
			// Only the result details and system evaluation tabs have text to store.
			switch(SelectedIndex)
			{
				case ResultDetailsTab:
					return ResultDetails.ToString();
				case SystemEvaluationTab:
					return SystemEvaluation.ToString();
				default:
					return string.Empty;
			}
		}
	}
}
