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

        private readonly double gs;
        private readonly double gt;
        private readonly double gu;
        private readonly double gv;
        private readonly double gw;
        private readonly double gx;
        private readonly double gy;
        private readonly double gz;
        private readonly double ha;
        private readonly double hb;
        private readonly double hc;
        private readonly double hd;
        private readonly double he;
        private readonly double hf;
        private readonly double hg;
        private readonly string hh;
        private readonly int hi;

        public VibratorDetails( SoRViewModel soRViewModel, SystemData systemData )
        {
            // Min, Max and the later Max calls throw InvalidOperationException on an empty
            // ExpandedFrequencyData.
            var minFrequency = soRViewModel.ExpandedFrequencyData.Min( x => x.Frequency );
            var maxFrequency = soRViewModel.ExpandedFrequencyData.Max( x => x.Frequency );

            hh = $"{systemData.Vibrator.Description} " +
                          $"from {minFrequency} to {maxFrequency} Hz";

            gs = systemData.Vibrator.ArmatureMass;
            gt = systemData.Vibrator.TestData.TestLoadMass;
            gu = systemData.Vibrator.TestData.Acceleration;
            // These derived values read properties backed by fields set on the lines above, so the
            // assignment order matters.
            gv = ArmatureMass + TestLoadMass;
            gw = AccelerationDva * TotalMass;

            var sumOfAmpsSquares = 0.0;
            var sumOfVoltsSquares = 0.0;
            foreach ( var item in soRViewModel.ExpandedFrequencyData )
            {
                sumOfAmpsSquares += Math.Pow( item.Amps, 2 );
                sumOfVoltsSquares += Math.Pow( item.Volts, 2 );
            }

            // RMS over all points, for example amps 3 and 4 give sqrt((9+16)/2) ≈ 3.54. With an
            // empty list, the earlier Min call has already thrown.
            var items = soRViewModel.ExpandedFrequencyData.Count;
            gy = Math.Sqrt( sumOfAmpsSquares / items );
            gx = Math.Sqrt( sumOfVoltsSquares / items );

            // Volts times amps divided by 1000 gives kVA, for example 100 V × 50 A gives 5.0.
            gz = SoRVoltage * SoRCurrent / 1000.0;
            ha = SoRVoltage / SoRCurrent;
            // Divides by sqrt(2), converting a peak force to RMS.
            hb = AccelerationDva * TotalMass * ( 1.0 / Math.Sqrt( 2.0 ) );
            // A zero TotalMass, or a zero RMS current or voltage below, gives Infinity or NaN
            // rather than an exception, because this is double division.
            hc = SoRForce / TotalMass;
            hd = SoRAccel / SoRCurrent;
            he = SoRAccel / SoRVoltage;
            var maxAmps = soRViewModel.ExpandedFrequencyData.Max( x => x.Amps );
            var maxVolts = soRViewModel.ExpandedFrequencyData.Max( x => x.Volts );
            // The highest measured volts is taken as the velocity reference, scaled by 1000
            // relative to the test-data velocity.
            hf = maxVolts / systemData.Vibrator.TestData.Velocity * 1000;
            hg = soRViewModel.Units.GnToMs * AccelerationDva * TotalMass / maxAmps;

            hi = soRViewModel.FieldLevel;
        }

        #endregion Fields

        #region Properties

        public double ArmatureMass => gs;

        public double TestLoadMass => gt;

        public double AccelerationDva => gu;

        public double TotalMass => gv;

        public double SineForce => gw;

        public double SoRVoltage => gx;

        public double SoRCurrent => gy;

        public double SoRKVA => gz;

        public double SoRImpedance => ha;

        public double SoRForce => hb;

        public double SoRAccel => hc;

        public double SoRAccelAmps => hd;

        public double SoRAccelVolts => he;

        public double VelocityFactor => hf;
        public double ForceFactor => hg;

        public string Description => hh;

        public int FieldLevel => hi;

        #endregion Properties
    }

    #endregion VibratorDetails
}
