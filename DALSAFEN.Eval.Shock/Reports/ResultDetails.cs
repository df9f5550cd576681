/*
 * Builds a text report of a shock test setup from a shock view model and system data. The
 * constructor copies the required and available electrical and motion values, and works out the
 * impedances, optimum tap and ratio, coupling text, total duration and an optimum-system line. It
 * stores all of these in get-only properties. ToString then joins them into a multi-line report,
 * and drops the impedance, ratio and optimum-system lines when the view model is marked as the
 * customer version. Every value except IsCustomerVersion is fixed at construction, so later
 * changes to the view model do not show up in the report.
 */
using System;
using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Shock.ViewModels;

namespace DALSAFEN.Eval.Shock.Reports
{
    public class ResultDetails
    {
        public ResultDetails(ShockViewModel shockViewModel, SystemData systemData)
        {
            this.ShockViewModel = shockViewModel;
            this.Units = shockViewModel.Units;

            this.VibratorDescription = systemData.Vibrator.Description;
            this.AmplifierDescription = string.Format("DWA-{0} \u2013 {1} kVA", systemData.Amplifier.Description, systemData.Amplifier.TotalKVA);
            this.TrunnionType = this.ShockViewModel.IsIsolatedTrunnion ? "ISOLATED" : "NON-ISOLATED";

            this.UserTestLoad = this.ShockViewModel.UserLoad;
            this.FieldLevel = this.ShockViewModel.FieldLevel;
            // Amplifier impedance is its maximum output voltage over its maximum shock current;
            // for example, 100 V / 50 A gives 2 Ω.
            this.AmplifierImpedance = systemData.Amplifier.MaxOutputVolts / systemData.Amplifier.MaxShockAmps;
            // Vibrator impedance comes from the total voltage and total current the test needs, so
            // it describes this load rather than a fixed rating.
            this.VibratorImpedance = this.ShockViewModel.TotalVoltage / this.ShockViewModel.TotalCurrent;
            // This equals the square root of vibrator over amplifier impedance; for example,
            // amplifier 2 Ω and vibrator 8 Ω give 1/sqrt(0.25) = 2. With NomSineVolts of 100, the
            // optimum tap is 200 V.
            this.OptimumRatio = 1.0 / Math.Sqrt(this.AmplifierImpedance / this.VibratorImpedance);
            this.OptimumTap = this.OptimumRatio * systemData.Amplifier.NomSineVolts;

            // The exact comparison means only a ratio of precisely 1.0 counts as direct coupled;
            // any other value, even one very close to 1.0, is reported as transformer coupled.
            var isCoupled = systemData.Amplifier.Ratio.Equals(1.0);
            this.Coupling = isCoupled ? "DIRECT COUPLED" : "TRANSFORMER COUPLED";
            // TxRatio stays null for direct coupling, and ToString's concatenation turns that null
            // into an empty line.
            if (!isCoupled)
            {
                this.TxRatio = string.Format("TRANSFORMER RATIO : {0} \u2013 {1:0.0} VOLTS OUTPUT", systemData.Amplifier.Ratio, this.ShockViewModel.TapVolts);
            }

            this.RequiredVolts = this.ShockViewModel.TotalVoltage;
            this.AvailableVolts = this.ShockViewModel.MaxVoltage;
            this.RequiredAmps = this.ShockViewModel.TotalCurrent;
            this.AvailableAmps = this.ShockViewModel.MaxCurrent;

            this.RequiredForce = this.ShockViewModel.TotalForce;
            this.AvailableForce = this.ShockViewModel.MaxForce;
            this.RequiredVelocity = this.ShockViewModel.TotalVelocity;
            this.AvailableVelocity = this.ShockViewModel.MaxVelocity;
            this.RequiredAcceleration = this.ShockViewModel.TotalAcceleration;
            this.AvailableAcceleration = this.ShockViewModel.MaxAcceleration;
            this.RequiredDisplacement = this.ShockViewModel.TotalDisplacement;
            this.AvailableDisplacement = this.ShockViewModel.MaxDisplacement;

            this.PulseDuration = this.ShockViewModel.PulseDuration;
            this.PrePulseDuration = this.ShockViewModel.PrePulseDuration;
            this.PrePostPercent = this.ShockViewModel.PrePostPercent;
            this.MainPulseType = this.ShockViewModel.MainPulse.ToString();
            this.PrePostPulseType = this.ShockViewModel.PrePostPulse.ToString();

            // The pre/post pulse time is counted twice around the main pulse; for example, an 11
            // ms pulse with 3 ms pre-pulse gives 11 + 2 × 3 = 17 ms.
            this.TotalDuration = this.PulseDuration + this.PrePulseDuration * 2;

            // Nominal sine volts are scaled by the square root of the vibrator's minimum mid-band
            // impedance over the amplifier impedance (MaxOutputVolts / MaxShockAmps), which
            // mirrors how OptimumTap is built from the load impedance.
            var optimumSysForce = systemData.Amplifier.NomSineVolts * Math.Sqrt(systemData.Vibrator.ShockMidBandMinZ * systemData.Amplifier.MaxShockAmps / systemData.Amplifier.MaxOutputVolts);
            // This follows the same square-root scaling, but uses the module count over the
            // amplifier's minimum impedance in place of its shock rating.
            var optimumSysI = Math.Sqrt(systemData.Vibrator.ShockMidBandMinZ * systemData.Amplifier.TotalModules / systemData.Amplifier.MinImpedance) * systemData.Amplifier.NomSineVolts;

            // The leading line break places this text on its own line in the report. The "0."
            // format prints the current rounded to a whole number with no decimals.
            this.OptimumSysTap = string.Format("\r\nOPTIMUM SYSTEM PARAMETERS : FORCE {0:0.00} VOLTS ACROSS I = {1:0.}",
                optimumSysForce, optimumSysI);
        }

        /// <summary>
        /// Kept so that ToString can read IsCustomerVersion when it runs, not only when the object
        /// is built.
        /// </summary>
        public ShockViewModel ShockViewModel { get; }

        public Units Units { get; }

        public string VibratorDescription { get; }

        public string AmplifierDescription { get; }

        public string TrunnionType { get; }

        public double UserTestLoad { get; }

        public double VibratorImpedance { get; }

        public double AmplifierImpedance { get; }

        public double OptimumTap { get; }

        public double OptimumRatio { get; }

        public int FieldLevel { get; }

        public string Coupling { get; }

        /// <summary>
        /// Null when the amplifier is direct coupled.
        /// </summary>
        public string TxRatio { get; }

        public double RequiredVolts { get; }

        public double AvailableVolts { get; }

        public double RequiredAmps { get; }

        public double AvailableAmps { get; }

        public double RequiredVelocity { get; }

        public double AvailableVelocity { get; }

        public double RequiredForce { get; }

        public double AvailableForce { get; }

        public double RequiredAcceleration { get; }

        public double AvailableAcceleration { get; }

        public double RequiredDisplacement { get; }

        public double AvailableDisplacement { get; }

        public double PulseDuration { get; }

        public double PrePostPercent { get; }

        public string MainPulseType { get; }

        public string PrePostPulseType { get; }

        public double PrePulseDuration { get; }

        public double TotalDuration { get; }

        public string OptimumSysTap { get; }

        /// <summary>
        /// Formats with "0.0" print one decimal and those with "0." print whole numbers. The force,
        /// acceleration and displacement lines put the unit string at index 0 but print it last.
        /// Velocity shows only the required value. The three IsCustomerVersion checks decide
        /// whether the internal tuning lines appear.
        /// </summary>
        public override string ToString()
        {
            return "[Test specification]       : " + VibratorDescription +
                       "\r\n[System rating]            : " + AmplifierDescription +
                       "\r\n[Trunnion mounting]        : " +
                       string.Format("{0}{1}{2:0.0}{3}", TrunnionType, "\r\n[User free-load]           : ", UserTestLoad, " kgf") +
                       "\r\n" + Coupling +
                       "\r\n" + TxRatio +
                       "\r\n" +
                       (!ShockViewModel.IsCustomerVersion ? string.Format("[Vibrator impedance]      : {0:0.0} \u03A9{1}{2:0.0}{3}", VibratorImpedance, ",\tOPTIMUM TAP setting = ", OptimumTap, " Volts") : "") +
                       (!ShockViewModel.IsCustomerVersion ? string.Format("\r\n[Amplifier impedance]     : {0:0.0} \u03A9{1}{2:0.0}{3}", AmplifierImpedance, ",\tOPTIMUM RATIO = ", OptimumRatio, "") : "") +
                       "\r\n\r\nINSTANTANEOUS PARAMETERS:\r\n" +
                       string.Format("{0}{1:0.}{2}{3:0.}{4}", "\t[CURRENT] : Required = ", RequiredAmps, ", Available = ", AvailableAmps, "\tAmps") +
                       string.Format("{0}{1:0.}{2}{3:0.}{4}", "\r\n\t[VOLTAGE] : Required = ", RequiredVolts, ", Available = ", AvailableVolts, "\tVolts") +
                       string.Format("{1}{2:0.0}{3}{4:0.0}{5}{0}", Units.Force, "\r\n\t[FORCE] : Required = ", RequiredForce, ", Available = ", AvailableForce, "\t") +
                       string.Format("{1}{2:0.0}{3}{4:0.0}{5}{0}", Units.Acceleration, "\r\n\t[ACCELERATION] : Required = ", RequiredAcceleration, ", Available = ", AvailableAcceleration, "\t") +
                       string.Format("{1}{2:0.0}{3}{4:0.0}{5}{0}", Units.Displacement, "\r\n\t[DISPLACEMENT] : Required = ", RequiredDisplacement, ", Available = ", AvailableDisplacement, "\t") +
                       "\r\n" +
                       string.Format("{1}{2:0.0}{3}{0}", Units.Velocity, "\t[VELOCITY] : Required = ", RequiredVelocity, "\t") +
                       string.Format("{0}{1:0.00}{2}{3}{4}", "\r\n\r\n\t[PRIMARY PULSE] : Duration = ", PulseDuration, " ms,\tShape = ", MainPulseType, "\r\n") +
                       string.Format("{0}{1:0.00}{2}{3},\tPercentage = {4:0.}{5}", "\t[ALTERNATE PULSE] : PrePost duration = ", PrePulseDuration, " ms,\tShape = ", PrePostPulseType, PrePostPercent, "") +
                       string.Format("{0}{1:0.}{2}", "\r\n\t[TOTAL DURATION] : = ", TotalDuration, " ms") +
                       string.Format("{0}{1}{2}", "\r\n\r\n[System tap, Field : ", FieldLevel, "]\r\nSet function generator amplitude to 7.2 volts max.") +
                       (!ShockViewModel.IsCustomerVersion ? "\r\n\r\n[Shock Go Level : 4.0]" + OptimumSysTap + "\r\n" : "");
        }
    }
}
