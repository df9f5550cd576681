/*
 * Extends the shared Units class with a PSD unit label and keeps the graph's y-axis title and
 * tracker text in line with it. Each SetTo method sets PSD, calls the base version, then rebuilds
 * the graph text from the new PSD. The constructor starts in general units.
 */
namespace DALSAFEN.Eval.SoR.Data
{
    internal sealed class SoRUnits : DALSAFEN.Eval.Common.Units
    {
        private string m_psd;

        public SoRUnits()
        {
            this.SetToGeneral();
        }

        public string PSD
        {
            get{return m_psd;}
            // Private setter, so PSD changes only through the SetTo methods, each raising
            // PropertyChanged for it.
            private set
            {
                m_psd = value;
                this.OnPropertyChanged("PSD");
            }
        }

        public override void SetToGeneral()
        {
            PSD = "g^2/Hz";

            base.SetToGeneral();
            // Runs after the base call, so these two values are the last the method writes.
            this.UpdateGraphTracker();
        }

        public override void SetToImperial()
        {
            PSD = "inches^2/s^3";

            base.SetToImperial();
            this.UpdateGraphTracker();
        }

        public override void SetToMetric()
        {
            PSD = "m^2/s^3";

            base.SetToMetric();
            this.UpdateGraphTracker();
        }

        private void UpdateGraphTracker()
        {
            // In metric units this gives "Random PSD (m^2/s^3)" and "PSD: m^2/s^3".
            base.YAxisTitle = "Random PSD (" + PSD + ")";
            base.TrackerFormat = "PSD: " + PSD;
        }
    }
}
