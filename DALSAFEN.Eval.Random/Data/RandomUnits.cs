/*
 * Extends Units with a PSD unit label for general, imperial and metric units. Each SetTo method
 * sets the label first, then calls the base method, then rebuilds the graph's Y-axis title and
 * tracker format from the label.
 */
using System;
using DALSAFEN.Eval.Common;

namespace DALSAFEN.Eval.Random.Data
{
    internal sealed class RandomUnits : Units
    {
        private string m_psd;

        public RandomUnits()
        {
            // A new instance starts in general units, so PSD is never null after construction.
            SetToGeneral();
        }
        
        public string PSD
        {
            get { return m_psd; }
            private set { m_psd = value; OnPropertyChanged("PSD"); }
        }

        public override void  SetToGeneral()
{
 	        PSD = "G2 / Hz";
            base.SetToGeneral();
            // Runs after the base call, so the title and tracker format that depend on PSD are
            // written last.
            UpdateGraphTracker();
        }

        public override void SetToImperial()
        {
            // Imperial acceleration is shown in gn, as the PSD values are then g^2/Hz.
            PSD = "gn^2/Hz";
            base.SetToImperial();
            UpdateGraphTracker();
        }

        public override void SetToMetric()
        {
            PSD = "(m/s/s)^2/Hz";
            base.SetToMetric();
            UpdateGraphTracker();
        }

        private void UpdateGraphTracker()
        {
            YAxisTitle = string.Format("Power Spectral Density ({0})", PSD);
            // The unit label is appended straight after the [Frequency] field, and {0} and {1} are
            // left in place as format placeholders.
            TrackerFormat = "{1}{0}[PSD]{1}{0}[Frequency]" + PSD;
        }
    }
}
