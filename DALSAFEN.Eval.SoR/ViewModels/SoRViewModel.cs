/*
 * Specializes the shared main view model for SoR profiles. The constructor sets up SoR units, the
 * project file filter and a SoR profile view model that shares those units. After the profile
 * dialog, or after a project is loaded, roll-off and crest factor are copied from that profile
 * view model; only the dialog path then recalculates. Limit checking compares the profile's
 * frequency range, field level and payload against the system and builds one combined message. The
 * requirement calculation pairs system and profile points at quarter-hertz resolution, while
 * AdjustForField scales one point's volts and amps by field level in four frequency bands.
 */
using System;
using System.Linq;
using System.Windows;

using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Common.ViewModels;
using DALSAFEN.Eval.Common.Views;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.SoR.Data;
using DALSAFEN.Eval.SoR.Views;

namespace DALSAFEN.Eval.SoR.ViewModels
{
    /// <summary>
    /// Implements the <see cref="MainViewModel" /> class for the Eval.SoR module.
    /// </summary>
    public class SoRViewModel : MainViewModel
    {
        #region Fields

        /// <summary>
        /// Only DoDefineProfile and DoOpenProject set these values, by copying them from the SoR
        /// profile view model.
        /// </summary>
        private double m_lfRollOff;
        private double m_crestFactor;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SoRViewModel"/> class.
        /// </summary>
        public SoRViewModel()
        {
            ProfileType = ProfileType.SoR;
            ProjectFileFilter = "SoR Project files (*.vco)|*.vco";
            Units = new SoRUnits();
            // The profile view model receives the same Units object, so both work in one unit
            // system.
            ProfileViewModel = new SoRProfileViewModel(Units);
            // This text stays until CheckProfileLimits runs with a valid system.
            ErrorMessage = "System not defined.";
        }

        #endregion

        #region Normal Properties

        /// <summary>
        /// Gets the low frequency roll off.
        /// </summary>
        /// <value>The low frequency roll off.</value>
        public double LfRollOff
        {
            get { return m_lfRollOff; }
            private set { SetValue(ref m_lfRollOff, value, "LfRollOff"); }
        }

        /// <summary>
        /// Gets the crest factor.
        /// </summary>
        /// <value>The crest factor.</value>
        public double CrestFactor
        {
            get { return m_crestFactor; }
            private set { SetValue(ref m_crestFactor, value, "CrestFactor"); }
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Performs the actual show About box.
        /// </summary>
        protected override void DoAboutBox()
        {
            var model = new AboutViewModel(ProfileType);
            OnShowView(new AboutView(model), true);
        }

        /// <summary>
        /// Performs the actual show reports.
        /// </summary>
        protected override void DoShowReports()
        {
            var reportsModel = new SoRReportsViewModel(this, SystemData);
            OnShowView(new SoRReportsView(reportsModel), true);
        }

        /// <summary>
        /// Performs the actual define profile.
        /// </summary>
        protected override void DoDefineProfile()
        {
            OnShowView(new SoRProfileView(base.ProfileViewModel), true);
            // On cancel, roll-off, crest factor and validity keep their previous values and
            // nothing is recalculated.
            if (base.ProfileViewModel.Cancelled) return;

            // This cast relies on the constructor having assigned a SoRProfileViewModel.
            var model = base.ProfileViewModel as SoRProfileViewModel;
            LfRollOff = model.LfRollOff;
            CrestFactor = model.CrestFactor;
            ProfileValid = model.ProfileValid;

            // Recalculation comes after the copies so that it uses the newly accepted profile.
            DoReCalculate();
        }

        /// <summary>
        /// Calls base class for reading project file.
        /// Sets the crest factor and roll off from the profile.
        /// </summary>
        /// <param name="path">Project file path.</param>
        protected override void DoOpenProject(string path)
        {
            // The base call reads the file first, so the profile view model already holds the
            // loaded values when they are copied.
            base.DoOpenProject(path);
            var model = base.ProfileViewModel as SoRProfileViewModel;
            CrestFactor = model.CrestFactor;
            LfRollOff = model.LfRollOff;
        }

        /// <summary>
        /// Checks profiles against system capabilities.
        /// Sets ErrorMessage if profiles are inconsistent.
        /// </summary>
        protected override void CheckProfileLimits()
        {
            // If the system is invalid, the previous message, such as the constructor's text, is
            // left in place.
            if (!SystemValid) return;

            // Resetting to null lets each check below tell whether an earlier message needs a
            // blank-line separator.
            ErrorMessage = null;
            var sorModel = base.ProfileViewModel as SoRProfileViewModel;

            // Min and Max throw on an empty sequence, so both expanded data sets must contain
            // points.
            double profileMinFreq = sorModel.ExpandedProfileData.Min(x => x.Frequency);
            double profileMaxFreq = sorModel.ExpandedProfileData.Max(x => x.Frequency);
            double minFreq = ExpandedFrequencyData.Min(x => x.Frequency);
            double maxFreq = ExpandedFrequencyData.Max(x => x.Frequency);

            // For example, a profile spanning 5–2000 Hz on a system covering 10–2000 Hz fails
            // because 5 < 10.
            if (profileMinFreq < minFreq || profileMaxFreq > maxFreq)
                ErrorMessage = string.Format("The profile exceeds the system capability.\n\nProfile range = {0:0.0} - {1:0.00} Hz.", profileMinFreq, profileMaxFreq);
            if (AllowFieldAdjust && FieldLevel < 100)
            {
                if (ErrorMessage != null)
                    ErrorMessage += "\n\n";
                ErrorMessage += "Field level less than 100% specified.";
            }
            if (UserLoad > SystemData.Vibrator.MaxPayLoad)
            {
                if (ErrorMessage != null)
                    ErrorMessage += "\n\n";
                ErrorMessage += string.Format("Payload exceeds the maximum payload: {0}", SystemData.Vibrator.MaxPayLoad);
            }
            // The success text is used only when no check added a message.
            if (ErrorMessage == null)
                ErrorMessage = "System is defined.";
        }

        /// <summary>
        /// Calculates the requirements.
        /// </summary>
        protected override void CalculateRequirements()
        {
            if (!SystemValid) return;

            double amps = 0.0;
            double volts = 0.0;
            var bodyMass = SystemData.Vibrator.BodyMass;
            // The moving load is the armature mass plus the user payload.
            var load = SystemData.Vibrator.ArmatureMass + UserLoad;
            var model = base.ProfileViewModel as SoRProfileViewModel;
            
            // Both frequencies are rounded to the nearest 0.25 Hz before matching, so 10.1 becomes
            // 10.0 and 10.2 becomes 10.25. Points without a partner are dropped, and duplicate
            // keys yield one row per pair.
            var loadResults =
                from fd in ExpandedFrequencyData
                join pd in model.ExpandedProfileData on
                    Math.Round(fd.Frequency * 4.0) / 4.0 equals Math.Round(pd.Frequency * 4.0) / 4.0
                select new { fd.Frequency, fd.Impedance, fd.ForceFactor, pd.PSD };

            foreach (var point in loadResults)
            {
                // For example, PSD 0.04, load 10 and force factor √2 give 0.2 × 10 / 1 = 2 for
                // this point.
                var amp = (Math.Sqrt(point.PSD) * load) / (point.ForceFactor / Math.Sqrt(2.0));
                var vol = point.Impedance * amp;

                // Squares are summed so that the totals below form a root-sum-square.
                amps += Math.Pow(amp, 2.0);
                volts += Math.Pow(vol, 2.0);
            }

            // sqrt(0.25·x) equals half of sqrt(x), so a squared sum of 16 gives 2 before division
            // by MpsOrGn.
            TotalCurrent = (Math.Sqrt(amps * 0.25)) / Units.MpsOrGn;
            TotalVoltage = (Math.Sqrt(volts * 0.25)) / Units.MpsOrGn;
            // An isolated trunnion scales displacement by 1 + load/body mass, so a load of 20 on a
            // body of 200 gives ×1.1.
            if (IsIsolatedTrunnion)
                TotalDisplacement = model.ExpectedResult.Displacement * (1 + load / bodyMass);
            else
                TotalDisplacement = model.ExpectedResult.Displacement;
            TotalVelocity = model.ExpectedResult.Velocity;
            TotalAcceleration = model.OverallResult.Acceleration;
            // Force is the acceleration divided by MpsOrGn, times the load, then divided by
            // Strength.
            TotalForce = (TotalAcceleration / Units.MpsOrGn) * load / Units.Strength;
        }

        /// <summary>
        /// Adjusts the for field.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>FrequencyData.</returns>
        protected FrequencyData AdjustForField(FrequencyData data)
        {
            var volts = 0.0;
            var amps = 0.0;

            // FieldLevel is a percentage, and at 100 every factor is 1. A level of 0 makes the
            // 1/(FieldLevel/100) factors infinite.
            if (data.Frequency <= 7.0)
            {
                // At 64%, volts scale by 0.8 and amps by (1/0.64)^(1/3) ≈ 1.16.
                volts = data.Volts * Math.Sqrt(FieldLevel / 100.0);
                amps = data.Amps * Math.Pow(1.0 / (FieldLevel / 100.0), 0.333333);
            }
            else if (data.Frequency <= 35.0)
            {
                volts = data.Volts * Math.Sqrt(FieldLevel / 100.0);
                amps = data.Amps * Math.Sqrt(1.0 / (FieldLevel / 100.0));
            }
            else if (data.Frequency <= 120.0)
            {
                // Between 35 and 120 Hz the volts factor rises linearly across the 85 Hz span,
                // from sqrt(f) to sqrt(1/f). At 64%, that is from 0.8 to 1.25 with a gradient of
                // 0.45/85.
                var grad = (Math.Sqrt(1.0 / (FieldLevel / 100.0)) - Math.Sqrt(FieldLevel / 100.0)) / 85.0;
                volts = data.Volts * (Math.Sqrt(FieldLevel / 100.0) + (data.Frequency - 35.0) * grad);
                amps = data.Amps * Math.Sqrt(1.0 / (FieldLevel / 100.0));
            }
            else
            {
                volts = data.Volts * Math.Sqrt(1.0 / (FieldLevel / 100.0));
                amps = data.Amps * Math.Sqrt(1.0 / (FieldLevel / 100.0));
            }
            // A new instance is returned, and the input point is not changed here.
            return new FrequencyData(data.Frequency, volts, amps);
        }
        #endregion
    }
}
