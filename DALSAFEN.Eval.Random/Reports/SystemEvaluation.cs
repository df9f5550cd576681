/*
 * Builds a read-only snapshot of a random-vibration system check from the view model and the
 * system data. Every value is copied once in the constructor, which also builds an error message
 * from the payload, power and field-level checks. The get-only properties expose the snapshot, and
 * ToString joins them into a plain-text report.
 */
using System;
using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Random.ViewModels;

namespace DALSAFEN.Eval.Random.Reports
{
    public class SystemEvaluation
    {
        private readonly Units _units;
        private readonly string _vibratorDescription;
        private readonly string _amplifierDescription;
        private readonly string _trunnionType;
        private readonly double _userLoad;
        private readonly string _coupling;
        private readonly string _txRatio;
        private readonly double _profileAcceleration;
        private readonly double _profileDisplacement;
        private readonly string _profileSpetrum;
        private readonly double _profileCrestFactor;
        private readonly double _profileLfRollOff;
        private readonly int _fieldLevel;
        private readonly double _voltagePercent;
        private readonly double _currentPercent;
        private readonly double _velocityPercent;
        private readonly double _forcePercent;
        private readonly double _accelerationPercent;
        private readonly double _displacementPercent;
        private readonly string _errorMessage;

        /// <summary>
        /// Casts ProfileViewModel to RandomProfileViewModel, so an InvalidCastException is thrown
        /// if it is another type. Ratio is compared with 1 exactly: a ratio of exactly 1 is treated
        /// as direct coupling, and any other value as indirect.
        /// </summary>
        public SystemEvaluation(RandomViewModel randomViewModel, SystemData systemData)
        {
            _units = randomViewModel.Units;

            _vibratorDescription = systemData.Vibrator.Description;
            _amplifierDescription = String.Format("{0}, {1} KVA", systemData.Amplifier.Description, systemData.Amplifier.TotalKVA);
            _trunnionType = randomViewModel.IsIsolatedTrunnion ? "Isolated" : "Single";
            _userLoad = randomViewModel.UserLoad;
            _fieldLevel = randomViewModel.FieldLevel;

            var isDirectCoupled = systemData.Amplifier.Ratio.Equals(1);
            _coupling = isDirectCoupled ? "Direct" : "Indirect";

            // For direct coupling _txRatio stays null, and the report then shows an empty Tx
            // Ratio.
            if (!isDirectCoupled)
            {
                _txRatio = String.Format("{0} Tap = {1}", systemData.Amplifier.Ratio, randomViewModel.TapVolts);
            }

            var profileViewModel = (RandomProfileViewModel)randomViewModel.ProfileViewModel;
            _profileSpetrum = profileViewModel.FrequencyBand;
            _profileCrestFactor = profileViewModel.CrestFactor;
            _profileLfRollOff = profileViewModel.LfRollOff;
            _profileDisplacement = randomViewModel.TotalDisplacement;
            _profileAcceleration = randomViewModel.TotalAcceleration;
            _voltagePercent = randomViewModel.VoltagePercent;
            _currentPercent = randomViewModel.CurrentPercent;
            _velocityPercent = randomViewModel.VelocityPercent;
            _forcePercent = randomViewModel.ForcePercent;
            _accelerationPercent = randomViewModel.AccelerationPercent;
            _displacementPercent = randomViewModel.DisplacementPercent;

            // The payload check uses a strict greater-than, so a load equal to MaxPayLoad passes.
            if (randomViewModel.UserLoad > systemData.Vibrator.MaxPayLoad)
            {
                _errorMessage += String.Format("\nLoad Exceeds Vibrator Max Payload ({0})", systemData.Vibrator.MaxPayLoad);
            }
            // Reads the percentage properties, so this check must run after the fields above are
            // assigned. Any one value above 80 trips it, and exactly 80 passes.
            if (VoltagePercent > 80 || CurrentPercent > 80 || VelocityPercent > 80 || ForcePercent > 80 || AccelerationPercent > 80 || DisplacementPercent > 80)
            {
                _errorMessage += "\nSystem Exceeds 80% Power";
            }
            // By this point ErrorMessage is non-null after any payload or power failure.
            if (ErrorMessage != null)
            {
                 // Appended only after a payload or power message. A field-level failure alone
                 // does not add it because that check comes afterwards. For example, a load over
                 // the payload with 85% voltage gives "\nLoad Exceeds Vibrator Max Payload
                 // (…)\nSystem Exceeds 80% Power\nSystem will not produce required levels".
                 _errorMessage += "\nSystem will not produce required levels";
            }
            // Checked last and on its own: a field level of 90 with no other fault leaves only
            // "\nField Level < 100%".
            if (FieldLevel < 100)
            {
                 _errorMessage += "\nField Level < 100%";
            }
        }

        public Units Units
        {
            get { return _units; }
        }

        public string VibratorDescription
        {
            get { return _vibratorDescription; }
        }

        public string AmplifierDescription
        {
            get { return _amplifierDescription; }
        }

        public string TrunnionType
        {
            get { return _trunnionType; }
        }

        public double UserTestLoad
        {
            get { return _userLoad; }
        }

        public string Coupling
        {
            get { return _coupling; }
        }

        /// <summary>
        /// Null for direct coupling.
        /// </summary>
        public string TxRatio
        {
            get { return _txRatio; }
        }

        public double ProfileAcceleration
        {
            get { return _profileAcceleration; }
        }

        public double ProfileDisplacement
        {
            get { return _profileDisplacement; }
        }

        public string ProfileSpectrum
        {
            get { return _profileSpetrum; }
        }

        public double ProfileCrestFactor
        {
            get { return _profileCrestFactor; }
        }

        public double ProfileLfRollOff
        {
            get { return _profileLfRollOff; }
        }

        public int FieldLevel
        {
            get { return _fieldLevel; }
        }

        public double VoltagePercent
        {
            get { return _voltagePercent; }
        }

        public double CurrentPercent
        {
            get { return _currentPercent; }
        }

        public double VelocityPercent
        {
            get { return _velocityPercent; }
        }

        public double ForcePercent
        {
            get { return _forcePercent; }
        }

        public double AccelerationPercent
        {
            get { return _accelerationPercent; }
        }

        public double DisplacementPercent
        {
            get { return _displacementPercent; }
        }

        /// <summary>
        /// Null when no check failed. Otherwise each message starts with a newline, so the text
        /// begins with "\n".
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
        }

        /// <summary>
        /// This is a plain-text version of the report. The Force through Displacement lines give
        /// the percentage, then the unit in parentheses.
        /// </summary>
        public override string ToString()
        {
            // Concatenation treats a null TxRatio or ErrorMessage as empty, so "Errors: " stands
            // alone when nothing failed. When errors exist, the first message starts on a new
            // line. Voltage and current carry no unit.
            return "System Summary"
                + "\nVibrator: " + VibratorDescription
                + "\nAmplifier: " + AmplifierDescription
                + String.Format("\nTrunnion: {0}, User Load: {1} {2}", TrunnionType, UserTestLoad, Units.Mass)
                + "\nCoupling: " + Coupling
                + "\nTx Ratio: " + TxRatio
                + String.Format("\nProfile RMS Acceleration: {0} {1}", ProfileAcceleration, Units.Acceleration)
                + String.Format("\nProfile RMS Displacement: {0} {1} (0-pk)", ProfileDisplacement, Units.Displacement)
                + "\nSpectrum: " + ProfileSpectrum
                + String.Format("\nCrest Factor: {0}", ProfileCrestFactor)
                + String.Format("\nLF Rolloff: {0} dB/oct", ProfileLfRollOff)
                + String.Format("\nField Level: {0} %", FieldLevel)
                + "\nPercent Rated Power"
                + String.Format("\nVoltage: {0} %", VoltagePercent)
                + String.Format("\nCurrent: {0} %", CurrentPercent)
                + String.Format("\nForce: {0} % ({1})", ForcePercent, Units.Force)
                + String.Format("\nVelocity: {0} % ({1})", VelocityPercent, Units.Velocity)
                + String.Format("\nAcceleration: {0} % ({1})", AccelerationPercent, Units.Acceleration)
                + String.Format("\nDisplacement: {0} % ({1})", DisplacementPercent, Units.Displacement)
                + "\nErrors: " + ErrorMessage;
        }
    }
}
