using System;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.SoR.ViewModels;

namespace DALSAFEN.Eval.SoR.Reports
{
    #region SystemEvaluation

    /// <summary>
    /// Snapshot of a sine-on-random setup taken once at construction; every value is copied into
    /// readonly fields, so later edits to the view model do not change this report.
    /// </summary>
    public class SystemEvaluation
    {
        #region Fields

        private readonly SoRViewModel fv;
        private readonly Common.Units fw;

        private readonly string fx;
        private readonly string fy;
        private readonly string fz;
        private readonly double ga;
        private readonly string gb;
        private readonly string gc;
        private readonly double gd;
        private readonly double ge;
        private readonly double gf;
        private readonly string gg;
        private readonly double gh;
        private readonly double gi;
        private readonly double gj;
        private readonly int gk;
        private readonly double gl;
        private readonly double gm;
        private readonly double gn;
        private readonly double go;
        private readonly double gp;
        private readonly double gq;
        private readonly string gr;

        public SystemEvaluation( SoRViewModel sorViewModel, SystemData systemData )
        {
            fv = sorViewModel;
            fw = sorViewModel.Units;

            fx = systemData.Vibrator.Description;
            fy = $"{systemData.Amplifier.Description} ({systemData.Amplifier.TotalKVA} KVA)";
            fz = sorViewModel.IsIsolatedTrunnion ? "Isolated Trunnion" : "Non-Isolated Trunnion";
            ga = sorViewModel.UserLoad;

            gk = sorViewModel.FieldLevel;
            // Exact equality with 1.0: any other ratio, even one a rounding step away, is reported
            // as transformer drive.
            var direct = systemData.Amplifier.Ratio.Equals( 1.0 );
            gb = direct ? "Direct drive" : "Driven via a transformer";
            // The ratio text is only built for transformer drive; with direct drive TxRatio stays
            // null and ToString prints an empty line in its place.
            if ( !direct )
            {
                gc = $"1 : {systemData.Amplifier.Ratio} ({sorViewModel.TapVolts}V tap)";
            }

            // Hard cast: throws InvalidCastException if the profile view model is not a
            // SoRProfileViewModel.
            var profile = ( SoRProfileViewModel )sorViewModel.ProfileViewModel;
            gg = profile.FrequencyBand;
            gh = profile.CrestFactor;
            gi = profile.LfRollOff;
            gj = profile.FrequencyDelta;

            ge = sorViewModel.TotalVelocity;
            gd = sorViewModel.TotalDisplacement;
            gf = sorViewModel.TotalAcceleration;
            gl = sorViewModel.VoltagePercent;
            gm = sorViewModel.CurrentPercent;
            gn = sorViewModel.VelocityPercent;
            go = sorViewModel.ForcePercent;
            gp = sorViewModel.AccelerationPercent;
            gq = sorViewModel.DisplacementPercent;

            if ( sorViewModel.UserLoad > systemData.Vibrator.MaxPayLoad )
            {
                // ErrorMessage is still null here, and concatenating null yields an empty string,
                // so this line starts the message.
                gr = ErrorMessage + $"Maximum Test Load {systemData.Vibrator.MaxPayLoad} {Units.Mass} Exceeded\r\n";
            }

            // These properties read fields set just above, so the percentages must be assigned
            // before this check. A value of exactly 80.0 does not trigger the warning.
            if ( VoltagePercent > 80.0 || CurrentPercent > 80.0 || VelocityPercent > 80.0
                                       || ForcePercent > 80.0 || AccelerationPercent > 80.0 || DisplacementPercent > 80.0 )
            {
                // A blank line separates this warning from an earlier one only when one exists.
                // Since gr is built with +=, a null start simply begins the text.
                if ( ErrorMessage != null )
                {
                    gr += "\r\n";
                }

                gr += "Maximum Sine Drive Exceeded (80%)\r\n";
            }

            // At this point the message may already hold earlier warnings, so a blank line is
            // added before the resonance notice when needed.
            if ( ErrorMessage != null )
            {
                gr += "\r\n";
            }

            // Added unconditionally, so ErrorMessage is never null once construction finishes.
            gr += "System Resonance Data not loaded\r\n";
            // FieldLevel is compared against 100; any lower value gets a note.
            if ( FieldLevel < 100 )
            {
                gr += "Field Level less than system maximum\r\n";
            }
        }

        #endregion Fields

        #region Properties

        public SoRViewModel SorViewModel => fv;

        public Common.Units Units => fw;

        public string VibratorDescription => fx;

        public string AmplifierDescription => fy;

        public string TrunnionType => fz;

        public double UserTestLoad => ga;

        public string Coupling => gb;

        public string TxRatio => gc;

        public double ProfileDisplacement => gd;

        public double ProfileVelocity => ge;

        public double ProfileAcceleration => gf;

        public string ProfileSpectrum => gg;

        public double ProfileCrestFactor => gh;

        public double ProfileLfRollOff => gi;

        public double ProfileFrequencyDelta => gj;

        public int FieldLevel => gk;

        public double VoltagePercent => gl;

        public double CurrentPercent => gm;

        public double VelocityPercent => gn;

        public double ForcePercent => go;

        public double AccelerationPercent => gp;

        public double DisplacementPercent => gq;

        public string ErrorMessage => gr;

        #endregion Properties

        #region Implementation of Object

        /// <summary>
        /// Fixed-order plain-text layout with CRLF line ends. N1 and F2 use the current culture, so
        /// the decimal separator follows the machine locale. In the percentage lines, the unit
        /// (argument 0) is placed after the label (argument 1) by index order.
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
