/*
 * View model of the random reports dialog. It builds the result details, vibrator details and
 * system evaluation from one random view model and one system data, and gives the base class the
 * text of the selected tab.
 */
using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Random.Reports;

namespace DALSAFEN.Eval.Random.ViewModels
{
    public class RandomReportsViewModel : ReportsViewModel
    {
        private readonly ResultDetails m_resultDetails;
        private readonly VibratorDetails m_vibratorDetails;
        private readonly SystemEvaluation m_systemEvaluation;

        public RandomReportsViewModel(RandomViewModel randomViewModel, SystemData systemData)
            : base(randomViewModel, systemData)
        {
            // All three are built here, so each tab keeps the object made at construction.
            m_resultDetails = new ResultDetails(randomViewModel, systemData);
            m_vibratorDetails = new VibratorDetails(randomViewModel, systemData);
            m_systemEvaluation = new SystemEvaluation(randomViewModel, systemData);
        }

        public ResultDetails ResultDetails { get { return m_resultDetails; } }
        public VibratorDetails VibratorDetails { get { return m_vibratorDetails; } }
        public SystemEvaluation SystemEvaluation { get { return m_systemEvaluation; } }

        protected override string GetReportText()
        {
            // Only the result details and system evaluation tabs have report text.
            switch (SelectedIndex)
            {
                case ResultDetailsTab:
                    return ResultDetails.ToString();
                case SystemEvaluationTab:
                    return SystemEvaluation.ToString();
                // The vibrator details tab, and any other index, give an empty string.
                default:
                    return string.Empty;
            }
        }
    }
}
