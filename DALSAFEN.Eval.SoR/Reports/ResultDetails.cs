using System.Linq;
using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.SoR.ViewModels;

// ReSharper disable once CheckNamespace

namespace DALSAFEN.Eval.SoR.Reports
{
    // The details of a result
    public class ResultDetails
    {
        // The sor view model
        private readonly SoRViewModel el;

        // The units
        private readonly Units em;

        // The vibrator description
        private readonly string en;

        // The amplifier description
        private readonly string eo;

        // The trunnion type
        private readonly string ep;

        // The user load
        private readonly double eq;

        // The vibrator impedance
        private readonly double er;

        // The amplifier impedance
        private readonly double es;

        // The optimum tap
        private readonly double et;

        // The optimum ratio
        private readonly double eu;

        // The field level
        private readonly int ev;

        // The coupling
        private readonly string ew;

        // The tx ratio
        private readonly string ex;

        // The required volts
        private readonly double ey;

        // The available volts
        private readonly double ez;

        // The required amps
        private readonly double fa;

        // The available amps
        private readonly double fb;

        // The required velocity
        private readonly double fc;

        // The available velocity
        private readonly double fe;

        // The required force
        private readonly double ff;

        // The available force
        private readonly double fg;

        // The required acceleration
        private readonly double fh;

        // The available acceleration
        private readonly double fi;

        // The required displacement
        private readonly double fj;

        // The available displacement
        private readonly double fk;

        // The data spectrum
        private readonly string fl;

        // The profile band
        private readonly string fm;

        // The frequency delta
        private readonly double fn;

        // The crest factor
        private readonly double fo;

        // The low frequency roll-off
        private readonly double fp;
        // Creates the result details from the view model and system data
        public ResultDetails(SoRViewModel sorViewModel, global::DALSAFEN.Eval.Data.SystemData systemData)
        {
            // Order matters here: OptimumRatio reads AmplifierImpedance and VibratorImpedance, so
            // es and er must be set before eu, and OptimumTap reads OptimumRatio, so eu must be
            // set before et. Moving these assignments would silently read zero. Ratio is
            // 1/sqrt(amp/vib); with amplifier impedance 4 and vibrator impedance 1 it is 1/sqrt(4)
            // = 0.5, and with NomSineVolts 100 the tap is 0.5 * 100 = 50. A TotalCurrent or
            // MaxRandomAmps of zero gives Infinity or NaN in these double divisions rather than an
            // exception. Coupling counts as needed only when Ratio is not exactly 1.0; when it is,
            // ex stays null and TxRatio prints as empty. Min and Max throw
            // InvalidOperationException if FrequencyData is empty, and the profile cast throws
            // InvalidCastException if ProfileViewModel is not a SoRProfileViewModel.
            el = sorViewModel; em = sorViewModel.Units; en = systemData.Vibrator.Description; eo = $"{systemData.Amplifier.Description} {systemData.Amplifier.TotalKVA} KVA"; ep = sorViewModel.IsIsolatedTrunnion ? "Isolated" : "Non-Isolated"; eq = sorViewModel.UserLoad; ev = sorViewModel.FieldLevel; es =
                systemData.Amplifier.NomRandomVolts2_3 / systemData.Amplifier.MaxRandomAmps; er = sorViewModel.TotalVoltage / sorViewModel.TotalCurrent; eu = 1/System.Math.Sqrt(AmplifierImpedance/VibratorImpedance); et = OptimumRatio*systemData.Amplifier.NomSineVolts; var needCoupling = !systemData.Amplifier.Ratio.Equals(1.0);ew = !needCoupling ? "None Selected" : "Yes"; if (needCoupling){ex = $"{systemData.Amplifier.Ratio}:1    Taps: {sorViewModel.TapVolts}";}ey = sorViewModel.TotalVoltage; ez = sorViewModel.MaxVoltage; fa = sorViewModel.TotalCurrent; fb = sorViewModel.MaxCurrent; ff = sorViewModel.TotalForce; fg = sorViewModel.MaxForce; fc = sorViewModel.TotalVelocity; fe = sorViewModel.MaxVelocity; fh = sorViewModel.TotalAcceleration; fi = sorViewModel.MaxAcceleration; fj = sorViewModel.TotalDisplacement; fk = sorViewModel.MaxDisplacement; var minFreq = systemData.Vibrator.TestData.FrequencyData.Min(x => x.Frequency); var maxFreq = systemData.Vibrator.TestData.FrequencyData.Max(x => x.Frequency);fl = $"{minFreq} Hz to {maxFreq} Hz"; var profile = (SoRProfileViewModel)sorViewModel.ProfileViewModel;fn = profile.FrequencyDelta; fm = profile.FrequencyBand; fo = profile.CrestFactor; fp = profile.LfRollOff;}
        // The Sor view model
        public SoRViewModel SorViewModel => el;
        // The units
        public Units Units => em;
        // The vibrator description
        public string VibratorDescription => en;
        // The amplifier description
        public string AmplifierDescription => eo;
        // The trunnion type
        public string TrunnionType => ep;
        // The user test load
        public double UserTestLoad => eq;
        // The vibrator impedance
        public double VibratorImpedance => er;
        // The amplifier impedance
        public double AmplifierImpedance => es;
        // The optimum tap
        public double OptimumTap => et;
        // The optimum ratio
        public double OptimumRatio => eu;
        // The field level
        public int FieldLevel => ev;
        // The coupling
        public string Coupling => ew;
        // The tx ratio
        public string TxRatio => ex;
        // The required volts
        public double RequiredVolts => ey;
        // The available volts
        public double AvailableVolts => ez;
        // The required amps
        public double RequiredAmps => fa;
        // The available amps
        public double AvailableAmps => fb;
        // The required velocity
        public double RequiredVelocity => fc;
        // The available velocity
        public double AvailableVelocity => fe;
        // The required force
        public double RequiredForce => ff;
        // The available force
        public double AvailableForce => fg;
        // The required acceleration
        public double RequiredAcceleration => fh;
        // The available acceleration
        public double AvailableAcceleration => fi;
        // The required displacement
        public double RequiredDisplacement => fj;
        // The available displacement
        public double AvailableDisplacement => fk;
        // The data spectrum
        public string DataSpectrum => fl;
        // The profile band
        public string ProfileBand => fm;
        // The frequency delta
        public double FrequencyDelta => fn;
        // The crest factor
        public double CrestFactor => fo;
        // The low frequency roll-off
        public double LfRollOff => fp;

        /// <summary>
        /// Builds the plain text report, one labelled line per value, with the required figure
        /// always before the available one.
        /// </summary>
        public override string ToString()
        {
            // string.Concat treats a null entry as empty, so a null TxRatio leaves the label with
            // no value. Numbers are formatted with the current culture. Fixture Weight is always
            // printed as "0". In the customer version the impedance, tap and ratio lines are left
            // out and the abort note is added at the end. The derating note appears only when
            // FieldLevel is below 100, which is printed as a fraction of 100. The label padding
            // differs from line to line to line up the Required and Available columns, so changing
            // one label's length means adjusting its padding to keep the columns aligned.
            return string.Concat(new[]
            {
                "Vibrator: ", VibratorDescription,
                "\nAmplifier: ", AmplifierDescription,
                "\n", string.Format("Trunnion: {0}    Fixture Weight: {1}    Customer Load: {2}{3}", TrunnionType, "0", UserTestLoad, "\n"),
                "Coupling: ", Coupling,
                "\nTxRatio: ", TxRatio,
                "\n",
                !SorViewModel.IsCustomerVersion ? string.Format("Vibrator Impedance: {0}{1}Optimum Tap: {2}{3}", VibratorImpedance, "    ", OptimumTap, "\n") : "",
                !SorViewModel.IsCustomerVersion ? string.Format("Amplifier Impedance: {0}{1}Optimum Ratio: {2}{3}", AmplifierImpedance, "       ", OptimumRatio, "\n") : "",
                "\n",
                string.Format("Volts{0}Required: V {1}{2}Available: V {3}{4}", "    ", RequiredVolts, "       ", AvailableVolts, "\n"),
                string.Format("Amps{0}Required: A {1}{2}Available: A {3}{4}", "    ", RequiredAmps, "       ", AvailableAmps, "\n"),
                string.Format("Force{1}Required: {0} {2}{3}Available: {0} {4}{5}", Units.Force, "    ", RequiredForce, "    ", AvailableForce, "\n"),
                string.Format("Velocity{1}Required: {0} {2}{3}Available: {0} {4}{5}", Units.Velocity, "  ", RequiredVelocity, "    ", AvailableVelocity, "\n"),
                string.Format("Accel{1}Required: {0} {2}{3}Available: {0} {4}{5}", Units.Acceleration, "     ", RequiredAcceleration, "    ", AvailableAcceleration, "\n"),
                string.Format("Displace{1}Required: {0} {2}{3}Available: {0} {4}{5}", Units.Displacement, "  ", RequiredDisplacement, "    ", AvailableDisplacement, "\n"),
                "\nData Spectrum: ", DataSpectrum,
                "\nProfile Band: ", ProfileBand,
                "\n",
                string.Format("Field Level:{0}{1}/100{2}", " ", FieldLevel, "\n"),
                string.Format("Frequency Delta:{0}{1}{2}", "    ", FrequencyDelta, "\n"),
                string.Format("Crest Factor:{0}{1}{2}", " ", CrestFactor, "\n"),
                string.Format("Low Freq Roll-off:{0}{1}{2}", " ", LfRollOff, "\n"),
                "\n",
                FieldLevel < 100 ? "Derated due to the smallest of voltage, \ncurrent, force or the reduction of 4 dB/octave to the LF knee.\n" : "",
                SorViewModel.IsCustomerVersion ? "Abort position has been applied." : ""
            });
        }
    }
}
