/*
 * Derives vibrator drive figures from the expanded frequency data and the vibrator's test data.
 * The constructor computes RMS voltage and current over all frequency points. It then derives
 * power, impedance and per-amp and per-volt acceleration, and uses peak amps and volts for the
 * velocity and force factors. Each value is computed once and exposed through get-only properties.
 */
using System;
using System.Linq;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Random.ViewModels;

namespace DALSAFEN.Eval.Random.Reports
{
    public class VibratorDetails
    {
        private readonly double _armatureMass;
        private readonly double _testLoadMass;
        private readonly double _amplitude;
        private readonly double _totalMass;
        private readonly double _sineForce;
        private readonly double _randomVoltage;
        private readonly double _randomCurrent;
        private readonly double _randomKVA;
        private readonly double _randomImpedance;
        private readonly double _randomForce;
        private readonly double _randomAccel;
        private readonly double _randomAccelAmps;
        private readonly double _randomAccelVolts;
        private readonly double _velocityFactor;
        private readonly double _forceFactor;
        private readonly string _description;
        private readonly int _fieldLevel;

        public VibratorDetails(RandomViewModel randomViewModel, SystemData systemData)
        {
            // Min and Max throw on empty data, so an empty set fails here rather than dividing by
            // a zero count below.
            var minFrequency = randomViewModel.ExpandedFrequencyData.Min(x => x.Frequency);
            var maxFrequency = randomViewModel.ExpandedFrequencyData.Max(x => x.Frequency);

            _description = systemData.Vibrator.Description + " " + String.Format("Stinger {0} to {1} Hz", minFrequency, maxFrequency);
            _armatureMass = systemData.Vibrator.ArmatureMass;
            _testLoadMass = systemData.Vibrator.TestData.TestLoadMass;
            _amplitude = systemData.Vibrator.TestData.Acceleration;
            // Must come before _sineForce, because SineForce reads TotalMass through its property.
            _totalMass = ArmatureMass + TestLoadMass;
            _sineForce = AccelerationDva * TotalMass;

            // RMS over all points: for amps 3 and 4, sqrt((9 + 16) / 2) ≈ 3.54.
            var ampsSum = 0d;
            var voltsSum = 0d;
            foreach (var data in randomViewModel.ExpandedFrequencyData)
            {
                ampsSum += Math.Pow(data.Amps, 2);
                voltsSum += Math.Pow(data.Volts, 2);
            }
            var freqCount = randomViewModel.ExpandedFrequencyData.Count;
            _randomCurrent = Math.Sqrt(ampsSum / freqCount);
            _randomVoltage = Math.Sqrt(voltsSum / freqCount);
            // Divides volt-amps by 1000: 100 V at 50 A gives 5.
            _randomKVA = RandomVoltage * RandomCurrent / 1000.0;
            _randomImpedance = RandomVoltage / RandomCurrent;
            // The sine force divided by √2.
            _randomForce = AccelerationDva * TotalMass * (1 / Math.Sqrt(2));
            // Mass cancels, leaving AccelerationDva / √2. A total mass of 0 gives 0 / 0, which is
            // NaN.
            _randomAccel = RandomForce / TotalMass;
            // A zero RMS current or voltage yields Infinity or NaN here, not an exception.
            _randomAccelAmps = RandomAccel / RandomCurrent;
            _randomAccelVolts = RandomAccel / RandomVoltage;

            // Peak values over all points, not the RMS values used above.
            var amps = randomViewModel.ExpandedFrequencyData.Max(x => x.Amps);
            var volts = randomViewModel.ExpandedFrequencyData.Max(x => x.Volts);
            // Peak volts per unit of test velocity, scaled by 1000.
            _velocityFactor = (volts / systemData.Vibrator.TestData.Velocity) * 1000;
            // Sine force scaled by Units.GnToMs, then divided by peak amps.
            _forceFactor = (randomViewModel.Units.GnToMs * AccelerationDva * TotalMass) / amps;

            _fieldLevel = randomViewModel.FieldLevel;
        }

        public double ArmatureMass
        {
            get { return _armatureMass; }
        }

        public double TestLoadMass
        {
            get { return _testLoadMass; }
        }

        public double AccelerationDva
        {
            get { return _amplitude; }
        }

        public double TotalMass
        {
            get { return _totalMass; }
        }

        public double SineForce
        {
            get { return _sineForce; }
        }

        public double RandomVoltage
        {
            get { return _randomVoltage; }
        }

        public double RandomCurrent
        {
            get { return _randomCurrent; }
        }

        public double RandomKVA
        {
            get { return _randomKVA; }
        }

        public double RandomImpedance
        {
            get { return _randomImpedance; }
        }

        public double RandomForce
        {
            get { return _randomForce; }
        }

        public double RandomAccel
        {
            get { return _randomAccel; }
        }

        public double RandomAccelAmps
        {
            get { return _randomAccelAmps; }
        }

        public double RandomAccelVolts
        {
            get { return _randomAccelVolts; }
        }

        public double VelocityFactor
        {
            get { return _velocityFactor; }
        }

        public double ForceFactor
        {
            get { return _forceFactor; }
        }

        public string Description
        {
            get { return _description; }
        }

        public int FieldLevel
        {
            get { return _fieldLevel; }
        }
    }
}
