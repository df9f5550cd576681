/*
 * Builds the shock reports screen. The constructor makes three report objects from the same shock
 * view model and system data, and wires a Matrix command that opens a matrix view for that view
 * model. GetReportText gives the text of whichever report tab is selected.
 */
using System.Windows;

using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Shock.Reports;
using DALSAFEN.Eval.Shock.Views;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Shock.ViewModels
{
    public class ShockReportsViewModel : ReportsViewModel
    {
        public ISyncCommand Matrix { get; }
        public ResultDetails ResultDetails { get; }
        public VibratorDetails VibratorDetails { get; }
        public SystemEvaluation SystemEvaluation { get; }

        public ShockReportsViewModel(ShockViewModel shockViewModel, SystemData systemData)
            : base(shockViewModel, systemData)
        {
            ResultDetails = new ResultDetails(shockViewModel, systemData);
            VibratorDetails = new VibratorDetails(shockViewModel, systemData);
            SystemEvaluation = new SystemEvaluation(shockViewModel, systemData);
            Matrix = new DelegateCommand(() => DoMatrix(shockViewModel));
        }

        protected override string GetReportText()
        {
            var reportText = string.Empty;
            // Only the result-details and system-evaluation tabs produce text, from each report's
            // ToString; any other index, including one showing VibratorDetails, falls through and
            // returns the empty string.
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

        void DoMatrix(ShockViewModel shockViewModel)
        {
            // A new matrix view model and view are built each time the command runs, always from
            // the shock view model captured when this reports view model was constructed.
            var matrixVM = new ShockMatrixViewModel(shockViewModel);
            var matrixView = new ShockMatrixView(matrixVM);
            OnShowView(matrixView, true);
        }
    }
}
