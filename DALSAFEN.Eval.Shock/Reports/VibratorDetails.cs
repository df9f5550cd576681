/*
 * Captures a vibrator's rated shock, sine and mass figures for display, along with the trunnion
 * type taken from the shock view model. The constructor reads systemData.Vibrator once and stores
 * each value in a read-only field exposed by a get-only property. Force, acceleration,
 * displacement and velocity figures are converted through the view model's Units object, while the
 * factor, MinZ, amp, payload and mass figures are copied unchanged.
 */
#pragma warning disable 1591

namespace DALSAFEN.Eval.Shock.Reports
{
    public class VibratorDetails
    {
        /// <summary>
        /// Same Units object the view model exposes; the conversions in the constructor read it
        /// through the Units property.
        /// </summary>
        private readonly DALSAFEN.Eval.Common.Units _units;

        private readonly string _vibratorDescription;

        private readonly string _trunnionType;

        private readonly double _shockForce;

        private readonly double _shockAcceleration;

        private readonly double _shockDisplacement;

        private readonly double _shockForceFactor;

        private readonly double _shockVelocityFactor;

        private readonly double _minZ;

        private readonly double _shockArmatureAmps;

        private readonly double _randomArmatureAmps;

        private readonly double _sineDisplacement;

        private readonly double _sineVelocity;

        private readonly double _lowFieldVelocity;

        private readonly double _maxPayLoad;

        private readonly double _armatureMass;

        private readonly double _bodyMass;

        /// <summary>
        ///     Initializes a new instance of the <see cref="VibratorDetails" /> class.
        /// </summary>
        /// <param name="shockViewModel">Shock Parent ViewModel</param>
        /// <param name="systemData">System Data</param>
        public VibratorDetails(DALSAFEN.Eval.Shock.ViewModels.ShockViewModel shockViewModel,
            DALSAFEN.Eval.Data.SystemData systemData)
        {
            // ReSharper disable once PossibleNullReferenceException
            _units = shockViewModel.Units;

            _vibratorDescription = systemData.Vibrator.Description;

            _trunnionType = shockViewModel.IsIsolatedTrunnion ? "Isolated" : "Non-Isolated";

            // Units is the property backed by _units, so _units must be assigned before this and
            // the other conversions; a null Units on the view model throws here. The rating is
            // divided, so ShockForce 1000 with Strength 2 gives 500, and a Strength of 0 yields
            // infinity or NaN rather than an exception.
            _shockForce = systemData.Vibrator.ShockForce / Units.Strength;

            // Acceleration is multiplied by MpsOrGn, unlike the other conversions, which divide;
            // for example, 50 with MpsOrGn 2 gives 100.
            _shockAcceleration = systemData.Vibrator.ShockAcceleration * Units.MpsOrGn;

            _shockDisplacement = systemData.Vibrator.ShockDisplacement / Units.Distance;

            _shockForceFactor = systemData.Vibrator.ShockForceFactor;

            _shockVelocityFactor = systemData.Vibrator.ShockVelocityFactor;

            _minZ = systemData.Vibrator.ShockMidBandMinZ;

            _shockArmatureAmps = systemData.Vibrator.ShockArmatureAmps;

            _randomArmatureAmps = systemData.Vibrator.RandomArmatureAmps;

            // Sine displacement uses the same Distance divisor as shock displacement, so the two
            // stay in the same unit.
            _sineDisplacement = systemData.Vibrator.SineDisplacement / Units.Distance;

            // SineVelocity holds the vibrator's FullFieldVelocity; both velocities divide by
            // Speed.
            _sineVelocity = systemData.Vibrator.FullFieldVelocity / Units.Speed;

            _lowFieldVelocity = systemData.Vibrator.LowFieldVelocity / Units.Speed;

            // Payload and masses are stored unscaled, in whatever unit systemData uses, while the
            // force and displacement values above are in Units terms.
            _maxPayLoad = systemData.Vibrator.MaxPayLoad;

            _armatureMass = systemData.Vibrator.ArmatureMass;

            _bodyMass = systemData.Vibrator.BodyMass;
        }

        public DALSAFEN.Eval.Common.Units Units
        {
            get { return _units; }
        }

        public string Description
        {
            get { return _vibratorDescription; }
        }

        public string TrunnionType
        {
            get { return _trunnionType; }
        }

        public double ShockForce
        {
            get { return _shockForce; }
        }

        public double ShockAcceleration
        {
            get { return _shockAcceleration; }
        }

        public double ShockDisplacement
        {
            get { return _shockDisplacement; }
        }

        public double ShockForceFactor
        {
            get { return _shockForceFactor; }
        }

        public double ShockVelocityFactor
        {
            get { return _shockVelocityFactor; }
        }

        /// <summary>
        /// Exposes _minZ, which comes from Vibrator.ShockMidBandMinZ unconverted.
        /// </summary>
        public double ShockMidBandMinZ
        {
            get { return _minZ; }
        }

        public double ShockArmatureAmps
        {
            get { return _shockArmatureAmps; }
        }

        public double RandomArmatureAmps
        {
            get { return _randomArmatureAmps; }
        }

        public double SineDisplacement
        {
            get { return _sineDisplacement; }
        }

        public double SineVelocity
        {
            get { return _sineVelocity; }
        }

        public double LowFieldVelocity
        {
            get { return _lowFieldVelocity; }
        }

        public double MaxPayLoad
        {
            get { return _maxPayLoad; }
        }

        public double ArmatureMass
        {
            get { return _armatureMass; }
        }

        public double BodyMass
        {
            get { return _bodyMass; }
        }
    }
}

#pragma warning restore
