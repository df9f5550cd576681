/*
 * Builds a plain-text system evaluation report from an SoR view model and system data. The
 * constructor copies the values it reports into read-only fields at once, so the report is a
 * snapshot of that moment. It also assembles the warning text from payload and drive-level checks.
 * The properties expose the snapshot, and ToString lays it out line by line with unit labels taken
 * from the view model's Units.
 */
using System;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.SoR.ViewModels;

namespace DALSAFEN.Eval.SoR.Reports
{
    #region SystemEvaluation

    public class SystemEvaluation
    {
        #region Fields

        /// <summary>
        /// Kept so that ToString reads IsCustomerVersion when the text is produced, not when the
        /// report is built.
        /// </summary>
        private readonly SoRViewModel _sorViewModel;
        private readonly Common.Units _units;

        private readonly string _vibratorDescription;
        private readonly string _amplifierDescription;
        private readonly string _trunnionType;
        private readonly double _userTestLoad;
        private readonly string _coupling;
        private readonly string _txRatio;
        private readonly double _profileDisplacement;
        private readonly double _profileVelocity;
        private readonly double _profileAcceleration;
        private readonly string _profileSpectrum;
        private readonly double _profileCrestFactor;
        private readonly double _profileLfRollOff;
        private readonly double _profileFrequencyDelta;
        private readonly int _fieldLevel;
        private readonly double _voltagePercent;
        private readonly double _currentPercent;
        private readonly double _velocityPercent;
        private readonly double _forcePercent;
        private readonly double _accelerationPercent;
        private readonly double _displacementPercent;
        /// <summary>
        /// Stays null until the first warning is added; the constructor relies on that null to
        /// decide whether a blank separator line is needed.
        /// </summary>
        private readonly string _errorMessage;

        public SystemEvaluation( SoRViewModel sorViewModel, SystemData systemData )
        {
            _sorViewModel = sorViewModel;
            _units = sorViewModel.Units;

            _vibratorDescription = systemData.Vibrator.Description;
            // For example, a description "X" with TotalKVA 40 gives "X (40 KVA)".
            _amplifierDescription = $"{systemData.Amplifier.Description} ({systemData.Amplifier.TotalKVA} KVA)";
            _trunnionType = sorViewModel.IsIsolatedTrunnion ? "Isolated Trunnion" : "Non-Isolated Trunnion";
            _userTestLoad = sorViewModel.UserLoad;

            _fieldLevel = sorViewModel.FieldLevel;
            // Exact comparison: only a ratio of precisely 1.0 counts as direct drive. Any other
            // ratio, such as 4, selects transformer coupling and a TxRatio of "1 : 4" followed by
            // the view model's tap voltage.
            var direct = systemData.Amplifier.Ratio.Equals( 1.0 );
            _coupling = direct ? "Direct drive" : "Driven via a transformer";
            // For direct drive _txRatio stays null, so ToString prints an empty line in its place.
            if ( !direct )
            {
                _txRatio = $"1 : {systemData.Amplifier.Ratio} ({sorViewModel.TapVolts}V tap)";
            }

            // The cast throws InvalidCastException if the profile view model is not an
            // SoRProfileViewModel.
            var profile = ( SoRProfileViewModel )sorViewModel.ProfileViewModel;
            _profileSpectrum = profile.FrequencyBand;
            _profileCrestFactor = profile.CrestFactor;
            _profileLfRollOff = profile.LfRollOff;
            _profileFrequencyDelta = profile.FrequencyDelta;

            _profileVelocity = sorViewModel.TotalVelocity;
            _profileDisplacement = sorViewModel.TotalDisplacement;
            _profileAcceleration = sorViewModel.TotalAcceleration;
            _voltagePercent = sorViewModel.VoltagePercent;
            _currentPercent = sorViewModel.CurrentPercent;
            _velocityPercent = sorViewModel.VelocityPercent;
            _forcePercent = sorViewModel.ForcePercent;
            _accelerationPercent = sorViewModel.AccelerationPercent;
            _displacementPercent = sorViewModel.DisplacementPercent;

            // The comparison is strictly greater, so a load equal to MaxPayLoad raises no warning.
            // ErrorMessage is still null here, so the concatenation yields just this line.
            if ( sorViewModel.UserLoad > systemData.Vibrator.MaxPayLoad )
            {
                _errorMessage = ErrorMessage + $"Maximum Test Load {systemData.Vibrator.MaxPayLoad} {Units.Mass} Exceeded\r\n";
            }

            // Any single percentage above 80 triggers the warning; a value of exactly 80.0 does
            // not.
            if ( VoltagePercent > 80.0 || CurrentPercent > 80.0 || VelocityPercent > 80.0
                                       || ForcePercent > 80.0 || AccelerationPercent > 80.0 || DisplacementPercent > 80.0 )
            {
                // A blank line separates this warning from an earlier one only when one exists.
                // Since _errorMessage is built with +=, a null start simply begins the text.
                if ( ErrorMessage != null )
                {
                    _errorMessage += "\r\n";
                }

                _errorMessage += "Maximum Sine Drive Exceeded (80%)\r\n";
            }

            // The resonance line below is appended in every case, so ErrorMessage is never null
            // once construction ends.
            if ( ErrorMessage != null )
            {
                _errorMessage += "\r\n";
            }

            _errorMessage += "System Resonance Data not loaded\r\n";
            // A field level below 100 adds its line directly after the previous one, with no blank
            // separator.
            if ( FieldLevel < 100 )
            {
                _errorMessage += "Field Level less than system maximum\r\n";
            }
        }

        #endregion Fields

        #region Properties

        public SoRViewModel SorViewModel => _sorViewModel;

        public Common.Units Units => _units;

        public string VibratorDescription => _vibratorDescription;

        public string AmplifierDescription => _amplifierDescription;

        public string TrunnionType => _trunnionType;

        public double UserTestLoad => _userTestLoad;

        public string Coupling => _coupling;

        public string TxRatio => _txRatio;

        public double ProfileDisplacement => _profileDisplacement;

        public double ProfileVelocity => _profileVelocity;

        public double ProfileAcceleration => _profileAcceleration;

        public string ProfileSpectrum => _profileSpectrum;

        public double ProfileCrestFactor => _profileCrestFactor;

        public double ProfileLfRollOff => _profileLfRollOff;

        public double ProfileFrequencyDelta => _profileFrequencyDelta;

        public int FieldLevel => _fieldLevel;

        public double VoltagePercent => _voltagePercent;

        public double CurrentPercent => _currentPercent;

        public double VelocityPercent => _velocityPercent;

        public double ForcePercent => _forcePercent;

        public double AccelerationPercent => _accelerationPercent;

        public double DisplacementPercent => _displacementPercent;

        public string ErrorMessage => _errorMessage;

        #endregion Properties

        #region Implementation of Object

        /// <summary>
        /// Builds the text only from the properties, so it shows the constructor snapshot apart
        /// from IsCustomerVersion. Numbers follow the current culture: the test load uses one
        /// decimal (N1) and the other values two (F2). In the percentage lines the format indexes
        /// are swapped, so each line reads label, then unit, then the value and a percent sign. The
        /// error text comes after a blank line, and "Show CTL Evaluation" is added only for the
        /// customer version.
        /// </summary>
        public override string ToString()
            => "System Evaluation\r\n" +
               $"Vibrator: {VibratorDescription}\r\n" +
               $"Amplifier: {AmplifierDescription}\r\n" +
               $"{string.Format( "{0}{1}{2:N1} {3}\r\n", TrunnionType, ", Test Load ", UserTestLoad, Units.Mass )}" +
               $"{Coupling}\r\n" +
               $"{TxRatio}\r\n" +
               $"{string.Format( "{0}{1:F2} {2}{3}", "Profile: ", ProfileAcceleration, Units.Acceleration, "\r\n" )}" +
               $"{string.Format( "{0}{1:F2} {2}{3}", "Velocity: ", ProfileVelocity, Units.Velocity, "\r\n" )}" +
               $"{string.Format( "{0}{1:F2} {2}{3}", "Displacement: ", ProfileDisplacement, Units.Displacement, "\r\n" )}" +
               $"Spectrum: {ProfileSpectrum}\r\n" +
               $"{string.Format( "{0}{1:F2}{2}", "CF: ", ProfileCrestFactor, "\r\n" )}" +
               $"{string.Format( "{0}{1:F2}{2}", "LowFreq: ", ProfileLfRollOff, "\r\n" )}" +
               $"{string.Format( "{0}{1:F2}{2}", "Delta: ", ProfileFrequencyDelta, "\r\n" )}" +
               $"{string.Format( "{0}{1}{2}", "FieldLevel: ", FieldLevel, "\r\n" )}" +
               "\r\n" +
               $"{string.Format( "{0}{1:F2}%{2}", "Volts: ", VoltagePercent, "\r\n" )}" +
               $"{string.Format( "{0}{1:F2}%{2}", "Amps: ", CurrentPercent, "\r\n" )}" +
               $"{string.Format( "{1}{0} {2:F2}%{3}", Units.Force, "Force: ", ForcePercent, "\r\n" )}" +
               $"{string.Format( "{1}{0} {2:F2}%{3}", Units.Acceleration, "Accel: ", AccelerationPercent, "\r\n" )}" +
               $"{string.Format( "{1}{0} {2:F2}%{3}", Units.Velocity, "Velocity: ", VelocityPercent, "\r\n" )}" +
               $"{string.Format( "{1}{0} {2:F2}%{3}", Units.Displacement, "Displacement: ", DisplacementPercent, "\r\n" )}" +
               $"\r\n{ErrorMessage}{( SorViewModel.IsCustomerVersion ? "Show CTL Evaluation" : "" )}";

        #endregion Implementation of Object
    }

    #endregion SystemEvaluation
}
