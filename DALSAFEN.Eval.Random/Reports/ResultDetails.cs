/*
 * Builds a fixed snapshot of a random-vibration test result for reporting. The constructor copies
 * values from a RandomViewModel and SystemData into readonly fields and derives amplifier and
 * vibrator impedances, an optimum transformer ratio and tap voltage, coupling text, and the span
 * of the vibrator's test frequencies. The properties return those stored values, so later edits to
 * the view model's numbers do not show here. ToString joins everything into one summary line. It
 * still reads IsCustomerVersion from the held view model when it runs, and hides the impedance and
 * optimum figures when that flag is set.
 */
using System.Linq;
using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Random.ViewModels;

namespace DALSAFEN.Eval.Random.Reports
{
    public class ResultDetails
    {
        readonly RandomViewModel _randomViewModel;
        readonly Units _units;
        readonly string _vibratorDescription;
        readonly string _amplifierDescription;
        readonly string _trunnionType;
        readonly double _userLoad;
        readonly double _vibratorImpedance;
        readonly double _amplifierImpedance;
        readonly double _optimumTap;
        readonly double _optimumRatio;
        readonly int _fieldLevel;
        readonly string _coupling;
        readonly string _txRatio;
        readonly double _requiredVolts;
        readonly double _availableVolts;
        readonly double _requiredAmps;
        readonly double _availableAmps;
        readonly double _requiredVelocity;
        readonly double _availableVelocity;
        readonly double _requiredForce;
        readonly double _availableForce;
        readonly double _requiredAcceleration;
        readonly double _availableAcceleration;
        readonly double _requiredDisplacement;
        readonly double _availableDisplacement;
        readonly string _dataSpectrum;
        readonly string _profileBand;
        readonly double _crestFactor;
        readonly double _lfRollOff;

        public ResultDetails(RandomViewModel randomViewModel, SystemData systemData)
        {
            _randomViewModel = randomViewModel;
            _units = randomViewModel.Units;
            _vibratorDescription = systemData.Vibrator.Description;
            // Appends the amplifier's TotalKVA with one decimal, e.g. "X (12.5 KVA)".
            _amplifierDescription = string.Format("{0} ({1:0.0} KVA)", systemData.Amplifier.Description, systemData.Amplifier.TotalKVA);
            _trunnionType = randomViewModel.IsIsolatedTrunnion ? "Isolated" : "Non-Isolated";
            _userLoad = randomViewModel.UserLoad;
            _fieldLevel = randomViewModel.FieldLevel;
            // Amplifier impedance is nominal random volts over maximum random amps, e.g. 100 V /
            // 50 A = 2 ohms.
            _amplifierImpedance = systemData.Amplifier.NomRandomVolts2_3 / systemData.Amplifier.MaxRandomAmps;
            // Vibrator impedance is the required voltage over the required current for this test,
            // taken from the view model's totals.
            _vibratorImpedance = randomViewModel.TotalVoltage / randomViewModel.TotalCurrent;
            // Reads the properties, so it must run after the two impedance fields are set. It
            // equals sqrt(Zvib / Zamp). For example, Zamp 2 and Zvib 8 give 1 / sqrt(0.25) = 2,
            // which the report shows as "2.00:1".
            _optimumRatio = 1 / System.Math.Sqrt(AmplifierImpedance / VibratorImpedance);
            // Depends on the ratio set just above. A ratio of 2 with 100 nominal sine volts gives
            // a 200 V tap.
            _optimumTap = OptimumRatio * systemData.Amplifier.NomSineVolts;
            // Only a ratio exactly equal to 1.0 counts as direct coupling. Any other value,
            // however close, is treated as transformer coupling.
            var isDirectCoupling = systemData.Amplifier.Ratio.Equals(1.0);
            _coupling = isDirectCoupling ? "Direct" : "Indirect (Txfmr)";
            // For direct coupling _txRatio stays null. String concatenation in ToString then
            // prints nothing after "Tx Ratio: ".
            if (!isDirectCoupling)
            {
                // With ratio 2.5 and TapVolts 80, this gives "2.50:1 (80.0% tap)".
                _txRatio = string.Format("{0:0.00}:1 ({1:0.0}% tap)", systemData.Amplifier.Ratio, randomViewModel.TapVolts);
            }
            // Each "required" value comes from the view model's Total* property and each
            // "available" value from its matching Max* property.
            _requiredVolts = randomViewModel.TotalVoltage;
            _availableVolts = randomViewModel.MaxVoltage;
            _requiredAmps = randomViewModel.TotalCurrent;
            _availableAmps = randomViewModel.MaxCurrent;
            _requiredForce = randomViewModel.TotalForce;
            _availableForce = randomViewModel.MaxForce;
            _requiredVelocity = randomViewModel.TotalVelocity;
            _availableVelocity = randomViewModel.MaxVelocity;
            _requiredAcceleration = randomViewModel.TotalAcceleration;
            _availableAcceleration = randomViewModel.MaxAcceleration;
            _requiredDisplacement = randomViewModel.TotalDisplacement;
            _availableDisplacement = randomViewModel.MaxDisplacement;

            // Min and Max each scan FrequencyData. If Frequency is a non-nullable type, an empty
            // sequence makes them throw. The bounds use default formatting, e.g. "5 to 2000 Hz".
            var minFreq = systemData.Vibrator.TestData.FrequencyData.Min(x => x.Frequency);
            var maxFreq = systemData.Vibrator.TestData.FrequencyData.Max(x => x.Frequency);
            _dataSpectrum = string.Format("{0} to {1} Hz", minFreq, maxFreq);
            // The direct cast throws InvalidCastException if the profile is another view-model
            // type. A null profile passes the cast and then fails on the next line.
            var profile = (RandomProfileViewModel) randomViewModel.ProfileViewModel;
            _profileBand = profile.FrequencyBand;
            _crestFactor = profile.CrestFactor;
            _lfRollOff = profile.LfRollOff;
        }

        /// <summary>
        /// Unlike the other properties, this returns the live view model rather than a copied
        /// value.
        /// </summary>
        public RandomViewModel RandomViewModel { get { return _randomViewModel; } }
        public Units Units { get { return _units; } }
        public string VibratorDescription { get { return _vibratorDescription; } }
        public string AmplifierDescription { get { return _amplifierDescription; } }
        public string TrunnionType { get { return _trunnionType; } }
        public double UserTestLoad { get { return _userLoad; } }
        public double VibratorImpedance { get { return _vibratorImpedance; } }
        public double AmplifierImpedance { get { return _amplifierImpedance; } }
        public double OptimumTap { get { return _optimumTap; } }
        public double OptimumRatio { get { return _optimumRatio; } }
        public int FieldLevel { get { return _fieldLevel; } }
        public string Coupling { get { return _coupling; } }
        public string TxRatio { get { return _txRatio; } }
        public double RequiredVolts { get { return _requiredVolts; } }
        public double AvailableVolts { get { return _availableVolts; } }
        public double RequiredAmps { get { return _requiredAmps; } }
        public double AvailableAmps { get { return _availableAmps; } }
        public double RequiredVelocity { get { return _requiredVelocity; } }
        public double AvailableVelocity { get { return _availableVelocity; } }
        public double RequiredForce { get { return _requiredForce; } }
        public double AvailableForce { get { return _availableForce; } }
        public double RequiredAcceleration { get { return _requiredAcceleration; } }
        public double AvailableAcceleration { get { return _availableAcceleration; } }
        public double RequiredDisplacement { get { return _requiredDisplacement; } }
        public double AvailableDisplacement { get { return _availableDisplacement; } }
        public string DataSpectrum { get { return _dataSpectrum; } }
        public string ProfileBand { get { return _profileBand; } }
        public double CrestFactor { get { return _crestFactor; } }
        public double LfRollOff { get { return _lfRollOff; } }

        /// <summary>
        /// Sections are separated by "; ". In the customer version both impedance and optimum parts
        /// become empty, but the separators around them remain. Field level appears twice: once in
        /// the trunnion group and once as the user selection.
        /// </summary>
        public override string ToString()
        {
            return "Vibrator Description: " + VibratorDescription +
                   ", Amplifier Description: " + AmplifierDescription +
                   ("; (TrunnionType: " + string.Format("{0}, Field_Level: {1}%, UserTestLoad: {2}, userTestLoad = {3}", TrunnionType, FieldLevel, UserTestLoad, Units.Mass)) +
                   "); Coupling: " + Coupling +
                   ", Tx Ratio: " + TxRatio +
                   "; " +
                   (!RandomViewModel.IsCustomerVersion ? string.Format("Vibrator Impedance: {0:0.00}{1}, Optimum Tap: {2:0.0}{3}", VibratorImpedance, " Ohms", OptimumTap, " V") : "") +
                   (!RandomViewModel.IsCustomerVersion ? string.Format(", Amplifier Impedance: {0:0.00}{1}, Optimum Ratio: {2:0.00}{3}", AmplifierImpedance, " Ohms", OptimumRatio, ":1") : "") +
                   "; " +
                   string.Format("{0} Required: {1:0.00}{2}{3:0.00}{4}", "Volts", RequiredVolts, ", Available: ", AvailableVolts, ", ") +
                   string.Format("{0} Required: {1:0.00}{2}{3:0.00}{4}", "Amps", RequiredAmps, ", Available: ", AvailableAmps, ", ") +
                   string.Format("Force ({0}){1}{2:0.00}{3}{4:0.00}{5}", Units.Force, " Required: ", RequiredForce, ", Available: ", AvailableForce, ", ") +
                   string.Format("Velocity ({0}){1}{2:0.00}{3}{4:0.00}{5}", Units.Velocity, " Required: ", RequiredVelocity, ", Available: ", AvailableVelocity, ", ") +
                   string.Format("Acceleration ({0}){1}{2:0.00}{3}{4:0.00}{5}", Units.Acceleration, " Required: ", RequiredAcceleration, ", Available: ", AvailableAcceleration, ", ") +
                   string.Format("Displacement ({0}){1}{2:0.00}{3}{4:0.00}{5}", Units.Displacement, " Required: ", RequiredDisplacement, ", Available: ", AvailableDisplacement, "") +
                   ", Data Spectrum = " + DataSpectrum + 
                   ", Profile Band = " + ProfileBand + 
                   "" +
                   string.Format(", User selected {0}: {1}{2} ", "field_level", FieldLevel, "%") +
                   string.Format(";  Profile {0} = {1}{2}", "CrestFactor", CrestFactor, ", ") +
                   string.Format("Profile {0} = {1}", "LfRollOff", LfRollOff) +
                   (FieldLevel < 100 ? ",  Field Level Reduction" : "");
        }
    }
}
