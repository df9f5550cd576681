/*
 * Snapshots a shock test setup into a read-only report. The constructor copies and formats values
 * from the shock view model and the system data once, get-only properties expose them, and
 * ToString lays them out as multi-line text. Later changes to either source do not show up in the
 * report. The constructor also builds ErrorMessage, first from a payload check and then from an 80
 * percent limit check, so the order of those two blocks decides the wording.
 */
using System;

namespace DALSAFEN.Eval.Shock.Reports
{
    public class SystemEvaluation
    {
        private readonly DALSAFEN.Eval.Common.Units _units;

        private readonly string _vibratorDescription;

        private readonly string _amplifierDescription;

        private readonly string _trunnionType;

        private readonly double _userTestLoad;

        private readonly int _fieldLevel;

        private readonly string _coupling;

        private readonly string _txRatio;

        private readonly double _profileAcceleration;

        private readonly double _profileDisplacement;

        private readonly double _prePostPercent;

        private readonly double _pulseDuration;

        private readonly string _mainPulseType;

        private readonly string _prePostPulseType;

        private readonly double _displacementPercent;

        private readonly double _voltagePercent;

        private readonly double _currentPercent;

        private readonly double _forcePercent;

        private readonly double _velocityPercent;

        private readonly double _accelerationPercent;

        /// <summary>
        /// Stays null when neither check in the constructor fires; otherwise holds the payload
        /// warning, the danger-zone warning, or both joined by " - ".
        /// </summary>
        private readonly string _errorMessage;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SystemEvaluation" /> class.
        /// </summary>
        /// <param name="shockViewModel">Shock view model</param>
        /// <param name="systemData">System Data</param>
        public SystemEvaluation(DALSAFEN.Eval.Shock.ViewModels.ShockViewModel shockViewModel, DALSAFEN.Eval.Data.SystemData systemData)
        {
            // ReSharper disable once PossibleNullReferenceException
            _units = shockViewModel.Units;

            _vibratorDescription = systemData.Vibrator.Description;

            // Yields text such as "<description>, 40 KVA" when TotalKVA is 40.
            _amplifierDescription =
                $"{systemData.Amplifier.Description}, {systemData.Amplifier.TotalKVA} KVA";

            _trunnionType = shockViewModel.IsIsolatedTrunnion ? "Isolated" : "Non-Isolated";

            _userTestLoad = shockViewModel.UserLoad;

            _fieldLevel = shockViewModel.FieldLevel;

            // Exact double comparison: a ratio of 1.0 counts as direct, while 0.999 or 1.001 takes
            // the transformer branch.
            var isDirect = systemData.Amplifier.Ratio.Equals(1.0);

            _coupling = isDirect ? "Direct Coupling" : "Transformer Coupling";

            // For direct coupling _txRatio stays null, which the report's interpolation renders as
            // empty text, so the coupling line ends with a trailing space.
            if (!isDirect)
            {
                _txRatio = $"{systemData.Amplifier.Ratio}, {shockViewModel.TapVolts} Volts";
            }

            _profileDisplacement = shockViewModel.TotalDisplacement;

            _profileAcceleration = shockViewModel.TotalAcceleration;

            _pulseDuration = shockViewModel.PulseDuration;

            _prePostPercent = shockViewModel.PrePostPercent;

            _mainPulseType = shockViewModel.MainPulse.ToString();

            _prePostPulseType = shockViewModel.PrePostPulse.ToString();

            _displacementPercent = shockViewModel.DisplacementPercent;

            _voltagePercent = shockViewModel.VoltagePercent;

            _currentPercent = shockViewModel.CurrentPercent;

            _forcePercent = shockViewModel.ForcePercent;

            _velocityPercent = shockViewModel.VelocityPercent;

            _accelerationPercent = shockViewModel.AccelerationPercent;

            // Compares the raw UserLoad with the raw MaxPayLoad, with no Units conversion; for
            // example, 120 against 100 sets the payload message. ErrorMessage is still null here,
            // so the concatenation yields just the literal.
            if (shockViewModel.UserLoad > systemData.Vibrator.MaxPayLoad)
            {
                _errorMessage = ErrorMessage +
                                $"User Load Exceeds Rated Values, Max Payload is {systemData.Vibrator.MaxPayLoad}";
            }

            // Reads the percentage properties, which return the fields assigned above, so those
            // assignments must stay before this check. The limit is strict: exactly 80 does not
            // trigger it, 80.1 does.
            if (VoltagePercent > 80 || CurrentPercent > 80 || VelocityPercent > 80 || ForcePercent > 80
                || AccelerationPercent > 80 || DisplacementPercent > 80)
            {
                // When a payload message is already present, a separator is appended, giving "...
                // Max Payload is 100 - System is in Danger Zone"; otherwise null plus the literal
                // gives "System is in Danger Zone!".
                if (ErrorMessage != null) _errorMessage = ErrorMessage + " - System is in Danger Zone";
                else
                _errorMessage = ErrorMessage + "System is in Danger Zone!";
            }
        }

        public DALSAFEN.Eval.Common.Units Units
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
            get { return _userTestLoad; }
        }

        public int FieldLevel
        {
            get { return _fieldLevel; }
        }

        public string Coupling
        {
            get { return _coupling; }
        }

        /// <summary>
        /// Null when the amplifier ratio is exactly 1.0.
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

        public double PrePostPercent
        {
            get { return _prePostPercent; }
        }

        public double PulseDuration
        {
            get { return _pulseDuration; }
        }

        public string MainPulseType
        {
            get { return _mainPulseType; }
        }

        public string PrePostPulseType
        {
            get { return _prePostPulseType; }
        }

        public double DisplacementPercent
        {
            get { return _displacementPercent; }
        }

        public double VoltagePercent
        {
            get { return _voltagePercent; }
        }

        public double CurrentPercent
        {
            get { return _currentPercent; }
        }

        public double ForcePercent
        {
            get { return _forcePercent; }
        }

        public double VelocityPercent
        {
            get { return _velocityPercent; }
        }

        public double AccelerationPercent
        {
            get { return _accelerationPercent; }
        }

        public string ErrorMessage
        {
            get { return _errorMessage; }
        }

        /// <summary>
        /// Builds the text report with a verbatim interpolated string, so its line breaks and the
        /// spaces after each percentage are part of the output. Only the voltage, current and force
        /// percentages are printed; the displacement, velocity and acceleration percentages are
        /// reachable only through their properties. The final line prints "* * " even when
        /// ErrorMessage is null.
        /// </summary>
        public override string ToString()
        {
            return
                $@"Vibrator Description: {VibratorDescription}
Amplifier Description: {AmplifierDescription}
{TrunnionType} Trunnion with {
                        UserTestLoad
                    } Load.
{Coupling} {TxRatio}
Field Level: {FieldLevel}%
Profile Shock Acceleration {
                        ProfileAcceleration
                    } {
                        Units.Acceleration
                    }
Profile Duration: {PulseDuration} ms - {MainPulseType} - {PrePostPercent} % Additional - {PrePostPulseType}
Profile Shock Displacement: {
                        ProfileDisplacement
                    } {Units.Displacement}

Percent of Maximum Voltage:{VoltagePercent}     
Percent of Maximum Current:{CurrentPercent}     
Percent of Maximum Force ({Units.Force}):{ForcePercent}     

* * {ErrorMessage}";
        }
    }
}
