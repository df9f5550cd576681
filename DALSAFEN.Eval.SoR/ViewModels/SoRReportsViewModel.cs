/*
 * Holds the three SoR report sections and exposes them for binding; each section is built from the
 * same SoR view model and system data that the base reports view model receives. When the base
 * asks for report text, the selected tab index picks the section whose ToString output is
 * returned.
 */
namespace DALSAFEN.Eval.SoR.ViewModels
{
    using Common.ViewModels;
    using global::DALSAFEN.Eval.Data;
    using Reports;
    using SoRReports = global::DALSAFEN.Eval.SoR.Reports;

    public class SoRReportsViewModel : ReportsViewModel
    {
        #region Fields (3) 
        
        private readonly ResultDetails resultDetails;
        private readonly VibratorDetails vibratorDetails;
        private readonly SystemEvaluation systemEvaluation;

        #endregion

        #region Constructors (1) 
        
        public SoRReportsViewModel(SoRViewModel sorViewModel, SystemData systemData)
            : base(sorViewModel, systemData)
        {
            // All three sections are constructed from the same two arguments.
            vibratorDetails = new VibratorDetails(sorViewModel, systemData);
            systemEvaluation = new SystemEvaluation(sorViewModel, systemData);
            resultDetails = new ResultDetails(sorViewModel, systemData);
        }

        #endregion

        #region Properties (3) 

        public ResultDetails ResultDetails
        {
            get { return resultDetails; }
        }

        public VibratorDetails VibratorDetails
        {
            get { return vibratorDetails; }
        }


        /// <summary>
        /// The alias qualifies the return type because the property itself is named
        /// SystemEvaluation.
        /// </summary>
        public SoRReports.SystemEvaluation SystemEvaluation
        {
            get { return systemEvaluation; }
        }


        #endregion

        #region Methods (1) 

        // Protected Methods (1) 

        protected override string GetReportText()
        {
            var reportText = string.Empty;
            // Only the result details and system evaluation tabs produce text; any other selected
            // index returns the empty string.
            switch (SelectedIndex)
            {
                case ResultDetailsTab:
                    reportText = ResultDetails.ToString();
                    break;
                case SystemEvaluationTab:
                    reportText = SystemEvaluation.ToString();
                    break;

            }
            return reportText;
        }

        #endregion
    }
}
