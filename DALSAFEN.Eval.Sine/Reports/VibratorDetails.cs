using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Sine.ViewModels;

namespace DALSAFEN.Eval.Sine.Reports
{
	/// <summary>
	/// This holds the shaker's ratings converted into the display units chosen at construction.
	/// Changing the units afterwards does not convert the stored values again.
	/// </summary>
	public class VibratorDetails
	{
		public VibratorDetails(SineViewModel sineViewModel, SystemData systemData)
		{
			this.m_units = sineViewModel.Units;
			this.m_description = systemData.Vibrator.Description;
			this.m_trunnionType = (sineViewModel.IsIsolatedTrunnion ? Resources.Lookup.tE1kD1vbB(44493691 ^ 44491763) : Resources.Lookup.tE1kD1vbB(-536809036 ^ -536806948));
			// The stored ratings are divided by the unit factors for force, distance and speed.
			// Acceleration is multiplied by its factor instead, so a new unit factor has to follow
			// the same direction as the one it sits beside.
			this.m_shockForce = systemData.Vibrator.ShockForce / this.Units.Strength;
			this.m_shockAcceleration = systemData.Vibrator.ShockAcceleration * this.Units.MpsOrGn;
			this.m_shockDisplacement = systemData.Vibrator.ShockDisplacement / this.Units.Distance;
			this.m_shockForceFactor = systemData.Vibrator.ShockForceFactor;
			this.m_shockVelocityFactor = systemData.Vibrator.ShockVelocityFactor;
			this.m_shockMidBandMinZ = systemData.Vibrator.ShockMidBandMinZ;
			this.m_shockArmatureAmps = systemData.Vibrator.ShockArmatureAmps;
			this.m_randomArmatureAmps = systemData.Vibrator.RandomArmatureAmps;
			this.m_sineDisplacement = systemData.Vibrator.SineDisplacement / this.Units.Distance;
			this.m_sineVelocity = systemData.Vibrator.FullFieldVelocity / this.Units.Speed;
			this.m_lowFieldVelocity = systemData.Vibrator.LowFieldVelocity / this.Units.Speed;
			// Payload, armature mass and body mass are passed through with no unit conversion.
			this.m_maxPayLoad = systemData.Vibrator.MaxPayLoad;
			this.m_armatureMass = systemData.Vibrator.ArmatureMass;
			this.m_bodyMass = systemData.Vibrator.BodyMass;
		}

		public Units Units
		{
			get
			{
				return this.m_units;
			}
		}

		public string Description
		{
			get
			{
				return this.m_description;
			}
		}

		public string TrunnionType
		{
			get
			{
				return this.m_trunnionType;
			}
		}

		public double ShockForce
		{
			get
			{
				return this.m_shockForce;
			}
		}

		public double ShockAcceleration
		{
			get
			{
				return this.m_shockAcceleration;
			}
		}

		public double ShockDisplacement
		{
			get
			{
				return this.m_shockDisplacement;
			}
		}

		public double ShockForceFactor
		{
			get
			{
				return this.m_shockForceFactor;
			}
		}

		public double ShockVelocityFactor
		{
			get
			{
				return this.m_shockVelocityFactor;
			}
		}

		public double ShockMidBandMinZ
		{
			get
			{
				return this.m_shockMidBandMinZ;
			}
		}

		public double ShockArmatureAmps
		{
			get
			{
				return this.m_shockArmatureAmps;
			}
		}

		public double RandomArmatureAmps
		{
			get
			{
				return this.m_randomArmatureAmps;
			}
		}

		public double SineDisplacement
		{
			get
			{
				return this.m_sineDisplacement;
			}
		}

		public double SineVelocity
		{
			get
			{
				return this.m_sineVelocity;
			}
		}

		public double LowFieldVelocity
		{
			get
			{
				return this.m_lowFieldVelocity;
			}
		}

		public double MaxPayLoad
		{
			get
			{
				return this.m_maxPayLoad;
			}
		}

		public double ArmatureMass
		{
			get
			{
				return this.m_armatureMass;
			}
		}

		public double BodyMass
		{
			get
			{
				return this.m_bodyMass;
			}
		}

		private readonly Units m_units;

		private readonly string m_description;

		private readonly string m_trunnionType;

		private readonly double m_shockForce;

		private readonly double m_shockAcceleration;

		private readonly double m_shockDisplacement;

		private readonly double m_shockForceFactor;

		private readonly double m_shockVelocityFactor;

		private readonly double m_shockMidBandMinZ;

		private readonly double m_shockArmatureAmps;

		private readonly double m_randomArmatureAmps;

		private readonly double m_sineDisplacement;

		private readonly double m_sineVelocity;

		private readonly double m_lowFieldVelocity;

		private readonly double m_maxPayLoad;

		private readonly double m_armatureMass;

		private readonly double m_bodyMass;
	}
}
