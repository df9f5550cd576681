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
        private readonly SoRViewModel _sorViewModel;

        // The units
        private readonly Units _units;

        // The vibrator description
        private readonly string _vibratorDescription;

        // The amplifier description
        private readonly string _amplifierDescription;

        // The trunnion type
        private readonly string _trunnionType;

        // The user load
        private readonly double _userTestLoad;

        // The vibrator impedance
        private readonly double _vibratorImpedance;

        // The amplifier impedance
        private readonly double _amplifierImpedance;

        // The optimum tap
        private readonly double _optimumTap;

        // The optimum ratio
        private readonly double _optimumRatio;

        // The field level
        private readonly int _fieldLevel;

        // The coupling
        private readonly string _coupling;

        // The tx ratio
        private readonly string _txRatio;

        // The required volts
        private readonly double _requiredVolts;

        // The available volts
        private readonly double _availableVolts;

        // The required amps
        private readonly double _requiredAmps;

        // The available amps
        private readonly double _availableAmps;

        // The required velocity
        private readonly double _requiredVelocity;

        // The available velocity
        private readonly double _availableVelocity;

        // The required force
        private readonly double _requiredForce;

        // The available force
        private readonly double _availableForce;

        // The required acceleration
        private readonly double _requiredAcceleration;

        // The available acceleration
        private readonly double _availableAcceleration;

        // The required displacement
        private readonly double _requiredDisplacement;

        // The available displacement
        private readonly double _availableDisplacement;

        // The data spectrum
        private readonly string _dataSpectrum;

        // The profile band
        private readonly string _profileBand;

        // The frequency delta
        private readonly double _frequencyDelta;

        // The crest factor
        private readonly double _crestFactor;

        // The low frequency roll-off
        private readonly double _lfRollOff;
        // Creates the result details from the view model and system data
        public ResultDetails(SoRViewModel sorViewModel, global::DALSAFEN.Eval.Data.SystemData systemData)
        {
            // Order matters here: OptimumRatio reads AmplifierImpedance and VibratorImpedance, so
            // both impedances must be set before the ratio, and OptimumTap reads OptimumRatio, so the ratio must be
            // set before the tap. Moving these assignments would silently read zero. Ratio is
            // 1/sqrt(amp/vib); with amplifier impedance 4 and vibrator impedance 1 it is 1/sqrt(4)
            // = 0.5, and with NomSineVolts 100 the tap is 0.5 * 100 = 50. A TotalCurrent or
            // MaxRandomAmps of zero gives Infinity or NaN in these double divisions rather than an
            // exception. Coupling counts as needed only when Ratio is not exactly 1.0; when it is,
            // _txRatio stays null and TxRatio prints as empty. Min and Max throw
            // InvalidOperationException if FrequencyData is empty, and the profile cast throws
            // InvalidCastException if ProfileViewModel is not a SoRProfileViewModel.
            _sorViewModel = sorViewModel; _units = sorViewModel.Units; _vibratorDescription = systemData.Vibrator.Description; _amplifierDescription = $"{systemData.Amplifier.Description} {systemData.Amplifier.TotalKVA} KVA"; _trunnionType = sorViewModel.IsIsolatedTrunnion ? "Isolated" : "Non-Isolated"; _userTestLoad = sorViewModel.UserLoad; _fieldLevel = sorViewModel.FieldLevel; _amplifierImpedance =
                systemData.Amplifier.NomRandomVolts2_3 / systemData.Amplifier.MaxRandomAmps; _vibratorImpedance = sorViewModel.TotalVoltage / sorViewModel.TotalCurrent; _optimumRatio = 1/System.Math.Sqrt(AmplifierImpedance/VibratorImpedance); _optimumTap = OptimumRatio*systemData.Amplifier.NomSineVolts; var needCoupling = !systemData.Amplifier.Ratio.Equals(1.0);_coupling = !needCoupling ? "None Selected" : "Yes"; if (needCoupling){_txRatio = $"{systemData.Amplifier.Ratio}:1    Taps: {sorViewModel.TapVolts}";}_requiredVolts = sorViewModel.TotalVoltage; _availableVolts = sorViewModel.MaxVoltage; _requiredAmps = sorViewModel.TotalCurrent; _availableAmps = sorViewModel.MaxCurrent; _requiredForce = sorViewModel.TotalForce; _availableForce = sorViewModel.MaxForce; _requiredVelocity = sorViewModel.TotalVelocity; _availableVelocity = sorViewModel.MaxVelocity; _requiredAcceleration = sorViewModel.TotalAcceleration; _availableAcceleration = sorViewModel.MaxAcceleration; _requiredDisplacement = sorViewModel.TotalDisplacement; _availableDisplacement = sorViewModel.MaxDisplacement; var minFreq = systemData.Vibrator.TestData.FrequencyData.Min(x => x.Frequency); var maxFreq = systemData.Vibrator.TestData.FrequencyData.Max(x => x.Frequency);_dataSpectrum = $"{minFreq} Hz to {maxFreq} Hz"; var profile = (SoRProfileViewModel)sorViewModel.ProfileViewModel;_frequencyDelta = profile.FrequencyDelta; _profileBand = profile.FrequencyBand; _crestFactor = profile.CrestFactor; _lfRollOff = profile.LfRollOff;}
        // The Sor view model
        public SoRViewModel SorViewModel => _sorViewModel;
        // The units
        public Units Units => _units;
        // The vibrator description
        public string VibratorDescription => _vibratorDescription;
        // The amplifier description
        public string AmplifierDescription => _amplifierDescription;
        // The trunnion type
        public string TrunnionType => _trunnionType;
        // The user test load
        public double UserTestLoad => _userTestLoad;
        // The vibrator impedance
        public double VibratorImpedance => _vibratorImpedance;
        // The amplifier impedance
        public double AmplifierImpedance => _amplifierImpedance;
        // The optimum tap
        public double OptimumTap => _optimumTap;
        // The optimum ratio
        public double OptimumRatio => _optimumRatio;
        // The field level
        public int FieldLevel => _fieldLevel;
        // The coupling
        public string Coupling => _coupling;
        // The tx ratio
        public string TxRatio => _txRatio;
        // The required volts
        public double RequiredVolts => _requiredVolts;
        // The available volts
        public double AvailableVolts => _availableVolts;
        // The required amps
        public double RequiredAmps => _requiredAmps;
        // The available amps
        public double AvailableAmps => _availableAmps;
        // The required velocity
        public double RequiredVelocity => _requiredVelocity;
        // The available velocity
        public double AvailableVelocity => _availableVelocity;
        // The required force
        public double RequiredForce => _requiredForce;
        // The available force
        public double AvailableForce => _availableForce;
        // The required acceleration
        public double RequiredAcceleration => _requiredAcceleration;
        // The available acceleration
        public double AvailableAcceleration => _availableAcceleration;
        // The required displacement
        public double RequiredDisplacement => _requiredDisplacement;
        // The available displacement
        public double AvailableDisplacement => _availableDisplacement;
        // The data spectrum
        public string DataSpectrum => _dataSpectrum;
        // The profile band
        public string ProfileBand => _profileBand;
        // The frequency delta
        public double FrequencyDelta => _frequencyDelta;
        // The crest factor
        public double CrestFactor => _crestFactor;
        // The low frequency roll-off
        public double LfRollOff => _lfRollOff;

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
