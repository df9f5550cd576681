/*
 * Derives vibrator figures for the report from the system data and the SoR view model's expanded
 * frequency points. The constructor computes every value once into read-only fields and reads
 * earlier results back through the properties, so the order of assignments matters. The per-point
 * amps and volts become RMS values, which feed kVA, impedance and the per-amp and per-volt
 * acceleration figures. The peak amps and volts give the velocity and force factors.
 */
using System;
using System.Linq;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.SoR.ViewModels;

namespace DALSAFEN.Eval.SoR.Reports
{
    #region VibratorDetails

    public class VibratorDetails
    {
        #region Fields

        private readonly double _armatureMass;
        private readonly double _testLoadMass;
        private readonly double _accelerationDva;
        private readonly double _totalMass;
        private readonly double _sineForce;
        private readonly double _sorVoltage;
        private readonly double _sorCurrent;
        private readonly double _sorKva;
        private readonly double _sorImpedance;
        private readonly double _sorForce;
        private readonly double _sorAccel;
        private readonly double _sorAccelAmps;
        private readonly double _sorAccelVolts;
        private readonly double _velocityFactor;
        private readonly double _forceFactor;
        private readonly string _description;
        private readonly int _fieldLevel;

        public VibratorDetails( SoRViewModel soRViewModel, SystemData systemData )
        {
            // An empty point collection makes Min throw InvalidOperationException here, so the
            // later division by the point count never sees zero.
            var minFrequency = soRViewModel.ExpandedFrequencyData.Min( x => x.Frequency );
            var maxFrequency = soRViewModel.ExpandedFrequencyData.Max( x => x.Frequency );

            _description = $"{systemData.Vibrator.Description} " +
                          $"from {minFrequency} to {maxFrequency} Hz";

            _armatureMass = systemData.Vibrator.ArmatureMass;
            _testLoadMass = systemData.Vibrator.TestData.TestLoadMass;
            _accelerationDva = systemData.Vibrator.TestData.Acceleration;
            // TotalMass has to be assigned before SineForce and the SoR values read it through its
            // property; assigning it later would leave those reads at 0.
            _totalMass = ArmatureMass + TestLoadMass;
            _sineForce = AccelerationDva * TotalMass;

            // Computes RMS as the square root of the mean of the squares. For example, amps of 3
            // and 4 give sqrt(25 / 2) ≈ 3.54.
            var sumOfAmpsSquares = 0.0;
            var sumOfVoltsSquares = 0.0;
            foreach ( var item in soRViewModel.ExpandedFrequencyData )
            {
                sumOfAmpsSquares += Math.Pow( item.Amps, 2 );
                sumOfVoltsSquares += Math.Pow( item.Volts, 2 );
            }

            var items = soRViewModel.ExpandedFrequencyData.Count;
            _sorCurrent = Math.Sqrt( sumOfAmpsSquares / items );
            _sorVoltage = Math.Sqrt( sumOfVoltsSquares / items );

            // For example, 100 V and 20 A give 2.0 kVA and an impedance of 5. Because these are
            // doubles, a zero RMS current makes impedance and the per-amp figure infinite or NaN
            // rather than throwing.
            _sorKva = SoRVoltage * SoRCurrent / 1000.0;
            _sorImpedance = SoRVoltage / SoRCurrent;
            // Scales the sine force by 1/√2. For example, AccelerationDva 10 and TotalMass 5 give
            // SineForce 50, SoRForce ≈ 35.36 and SoRAccel ≈ 7.07, so for non-zero mass SoRAccel
            // equals AccelerationDva / √2.
            _sorForce = AccelerationDva * TotalMass * ( 1.0 / Math.Sqrt( 2.0 ) );
            _sorAccel = SoRForce / TotalMass;
            _sorAccelAmps = SoRAccel / SoRCurrent;
            _sorAccelVolts = SoRAccel / SoRVoltage;
            // The two factors below use the peak values across the points, not the RMS values.
            var maxAmps = soRViewModel.ExpandedFrequencyData.Max( x => x.Amps );
            var maxVolts = soRViewModel.ExpandedFrequencyData.Max( x => x.Volts );
            _velocityFactor = maxVolts / systemData.Vibrator.TestData.Velocity * 1000;
            // The view model's GnToMs conversion is applied to the acceleration-times-mass product
            // before dividing by the peak current.
            _forceFactor = soRViewModel.Units.GnToMs * AccelerationDva * TotalMass / maxAmps;

            _fieldLevel = soRViewModel.FieldLevel;
        }

        #endregion Fields

        #region Properties

        public double ArmatureMass => _armatureMass;

        public double TestLoadMass => _testLoadMass;

        public double AccelerationDva => _accelerationDva;

        public double TotalMass => _totalMass;

        public double SineForce => _sineForce;

        public double SoRVoltage => _sorVoltage;

        public double SoRCurrent => _sorCurrent;

        public double SoRKVA => _sorKva;

        public double SoRImpedance => _sorImpedance;

        public double SoRForce => _sorForce;

        public double SoRAccel => _sorAccel;

        public double SoRAccelAmps => _sorAccelAmps;

        public double SoRAccelVolts => _sorAccelVolts;

        public double VelocityFactor => _velocityFactor;
        public double ForceFactor => _forceFactor;

        public string Description => _description;

        public int FieldLevel => _fieldLevel;

        #endregion Properties
    }

    #endregion VibratorDetails
}
