using System;
using System.Globalization;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Data;
using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Common.Data;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Sine.ViewModels;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Sine.Reports
{
	/// <summary>
	/// This is a read-only snapshot of one evaluation. Every value is copied out of the view model
	/// and system data at construction, so later edits to the profile or to the system selection do
	/// not change a report that already exists.
	/// </summary>
	public class SystemEvaluation
	{
		/// <summary>
		/// Both arguments, and the view model's Units and ProfileViewModel, must not be null,
		/// because every member is read here with no check.
		/// </summary>
		public SystemEvaluation(SineViewModel sineViewModel, SystemData systemData)
		{
			this.m_units = sineViewModel.Units;
			this.m_vibratorDescription = systemData.Vibrator.Description;
			this.m_amplifierDescription = string.Format(Resources.Lookup.tE1kD1vbB(-(1665512423) ^ -1665514413), systemData.Amplifier.Description, systemData.Amplifier.TotalKVA);
			this.m_trunnionType = (sineViewModel.IsIsolatedTrunnion ? Resources.Lookup.tE1kD1vbB(-277698275 >> 6 ^ -4341204) : Resources.Lookup.tE1kD1vbB(-(2057161264) ^ -2057159240));
			this.m_userTestLoad = sineViewModel.UserLoad;
			this.m_fieldLevel = sineViewModel.FieldLevel;
			// A ratio of exactly 1.0 is treated as direct coupling. Any other value, even one that
			// differs only by rounding such as 0.9999, counts as transformer coupling and fills in
			// the ratio and tap voltage text.
			bool direct = systemData.Amplifier.Ratio.Equals(1.0);
			this.m_coupling = (direct ? Resources.Lookup.tE1kD1vbB(1196837496 ^ 1196835496) : Resources.Lookup.tE1kD1vbB((-1804866340 + 116879409) ^ -1687988821));
			// With direct coupling the transformer ratio is never assigned and stays null, and
			// ToString then shows it as an empty string.
			if (!direct)
			{
				this.m_txRatio = string.Format(Resources.Lookup.tE1kD1vbB(~-1378002534 ^ 1378004629), systemData.Amplifier.Ratio, sineViewModel.TapVolts);
			}
			this.m_requiredForce = sineViewModel.TotalForce;
			this.m_requiredVelocity = sineViewModel.TotalVelocity;
			this.m_requiredAcceleration = sineViewModel.TotalAcceleration;
			this.m_requiredDisplacement = sineViewModel.TotalDisplacement;
			this.m_forcePercent = sineViewModel.ForcePercent;
			this.m_velocityPercent = sineViewModel.VelocityPercent;
			this.m_accelerationPercent = sineViewModel.AccelerationPercent;
			this.m_displacementPercent = sineViewModel.DisplacementPercent;
			this.m_frequencyBand = sineViewModel.ProfileViewModel.FrequencyBand;
			// The payload check compares the raw user load with the shaker's limit before the
			// percentage check, so in the finished message the payload warning always comes first.
			// A load equal to the limit passes without a warning.
			if (sineViewModel.UserLoad > systemData.Vibrator.MaxPayLoad)
			{
				this.m_errorMessage = this.ErrorMessage + string.Format(Resources.Lookup.tE1kD1vbB(634586341 ^ 634588629), systemData.Vibrator.MaxPayLoad);
			}
			// Any one of force, velocity, acceleration or displacement above 80 percent of
			// capacity adds the overload text, so a test running at 80.0 exactly is not flagged
			// and one at 80.01 is. When the payload warning was already added, a separator is put
			// in before the overload text so the two messages do not run together.
			if (this.VelocityPercent > 80.0 || this.ForcePercent > 80.0 || this.AccelerationPercent > 80.0 || this.DisplacementPercent > 80.0)
			{
				string errorMessage = this.ErrorMessage;
				if (errorMessage != null)
				{
					this.m_errorMessage = errorMessage + Resources.Lookup.tE1kD1vbB(-(1911724112) ^ -1911724926);
				}
				this.m_errorMessage = this.ErrorMessage + Resources.Lookup.tE1kD1vbB(-1146206401 ^ -1146204439);
			}
		}

		public Units Units
		{
			get
			{
				return this.m_units;
			}
		}

		public string VibratorDescription
		{
			get
			{
				return this.m_vibratorDescription;
			}
		}

		public string AmplifierDescription
		{
			get
			{
				return this.m_amplifierDescription;
			}
		}

		public string TrunnionType
		{
			get
			{
				return this.m_trunnionType;
			}
		}

		public double UserTestLoad
		{
			get
			{
				return this.m_userTestLoad;
			}
		}

		public int FieldLevel
		{
			get
			{
				return this.m_fieldLevel;
			}
		}

		public string Coupling
		{
			get
			{
				return this.m_coupling;
			}
		}

		public string TxRatio
		{
			get
			{
				return this.m_txRatio;
			}
		}

		public double RequiredVelocity
		{
			get
			{
				return this.m_requiredVelocity;
			}
		}

		public double RequiredForce
		{
			get
			{
				return this.m_requiredForce;
			}
		}

		public double RequiredAcceleration
		{
			get
			{
				return this.m_requiredAcceleration;
			}
		}

		public double RequiredDisplacement
		{
			get
			{
				return this.m_requiredDisplacement;
			}
		}

		public double ForcePercent
		{
			get
			{
				return this.m_forcePercent;
			}
		}

		public double VelocityPercent
		{
			get
			{
				return this.m_velocityPercent;
			}
		}

		public double AccelerationPercent
		{
			get
			{
				return this.m_accelerationPercent;
			}
		}

		public double DisplacementPercent
		{
			get
			{
				return this.m_displacementPercent;
			}
		}

		public string FrequencyBand
		{
			get
			{
				return this.m_frequencyBand;
			}
		}

		public string ErrorMessage
		{
			get
			{
				return this.m_errorMessage;
			}
		}

		/// <summary>
		/// This builds the plain text form of the report: first the system setup, then the required
		/// values with their units, then the share of each capacity used, and finally any warnings.
		/// When there is no warning the error message is null, and Concat treats it as empty.
		/// </summary>
		public override string ToString()
		{
			return string.Concat(new string[]
			{
				Resources.Lookup.tE1kD1vbB(-1030420454 ^ -1030420648),
				this.VibratorDescription,
				Resources.Lookup.tE1kD1vbB(~-270932894 ^ 270930255),
				this.AmplifierDescription,
				Resources.Lookup.tE1kD1vbB(285147291 ^ 285149805),
				string.Format(Resources.Lookup.tE1kD1vbB(-(1312214927) ^ -1312212109), this.TrunnionType, Resources.Lookup.tE1kD1vbB(874459371 ^ 874462123), this.UserTestLoad, Resources.Lookup.tE1kD1vbB(-(1665512423) ^ -1665511637)),
				Resources.Lookup.tE1kD1vbB(-922444866 ^ -922445684),
				this.Coupling,
				Resources.Lookup.tE1kD1vbB(-536809036 ^ -536806664),
				this.TxRatio,
				Resources.Lookup.tE1kD1vbB(-1892015231 + 1158680680 ^ -733335333),
				string.Format(Resources.Lookup.tE1kD1vbB(-43200364 ^ -43196640), this.FieldLevel, Resources.Lookup.tE1kD1vbB(461580783 << 4 ^ -1204642366)),
				Resources.Lookup.tE1kD1vbB(-210657025 ^ -210653417),
				this.FrequencyBand,
				Resources.Lookup.tE1kD1vbB(-(-921991063) ^ 921986959),
				string.Format(Resources.Lookup.tE1kD1vbB(~-270932894 ^ 270928845), new object[]
				{
					Resources.Lookup.tE1kD1vbB(-1349262222 ^ -1349259458),
					this.RequiredDisplacement,
					this.Units.Displacement,
					Resources.Lookup.tE1kD1vbB(-1349262222 ^ -1349261504)
				}),
				string.Format(Resources.Lookup.tE1kD1vbB(476465768 << 2 ^ 1905867026), new object[]
				{
					Resources.Lookup.tE1kD1vbB(~-1378002534 ^ 1378004265),
					this.RequiredVelocity,
					this.Units.Velocity,
					Resources.Lookup.tE1kD1vbB(44493691 ^ 44492873)
				}),
				string.Format(Resources.Lookup.tE1kD1vbB(1819508188 << 6 ^ 484402698), new object[]
				{
					Resources.Lookup.tE1kD1vbB(163874902 ^ 163873562),
					this.RequiredAcceleration,
					this.Units.Acceleration,
					Resources.Lookup.tE1kD1vbB(-1661486565 ^ -1661486807)
				}),
				string.Format(Resources.Lookup.tE1kD1vbB(1757481369 ^ 1757485299), new object[]
				{
					Resources.Lookup.tE1kD1vbB(874459371 ^ 874462123),
					this.RequiredForce,
					this.Units.Force,
					Resources.Lookup.tE1kD1vbB(~53984105 ^ -53983324)
				}),
				Resources.Lookup.tE1kD1vbB(1968283790 ^ 1968284604),
				string.Format(Resources.Lookup.tE1kD1vbB(-336250400 ^ -336251788), new object[]
				{
					this.Units.Displacement,
					Resources.Lookup.tE1kD1vbB(506882272 ^ 506883060),
					this.DisplacementPercent,
					Resources.Lookup.tE1kD1vbB(-1778141006 << 1 ^ 738685526)
				}),
				string.Format(Resources.Lookup.tE1kD1vbB(-1030420454 ^ -1030420964), new object[]
				{
					this.Units.Velocity,
					Resources.Lookup.tE1kD1vbB(-(-1226987186) ^ 1226989054),
					this.VelocityPercent,
					Resources.Lookup.tE1kD1vbB(-(-17037155) ^ 17036369)
				}),
				string.Format(Resources.Lookup.tE1kD1vbB(-(223594822) ^ -223594284), new object[]
				{
					this.Units.Acceleration,
					Resources.Lookup.tE1kD1vbB(~1870529007 ^ -1870531236),
					this.AccelerationPercent,
					Resources.Lookup.tE1kD1vbB(-1916172380 ^ -1222033903 ^ 987806343)
				}),
				string.Format(Resources.Lookup.tE1kD1vbB(37035625 >> 1 ^ 18514410), new object[]
				{
					this.Units.Force,
					Resources.Lookup.tE1kD1vbB(38506825 ^ 38509061),
					this.ForcePercent,
					Resources.Lookup.tE1kD1vbB(-(-2105636283) ^ 2105636489)
				}),
				Resources.Lookup.tE1kD1vbB(217975285 ^ 217975495),
				this.ErrorMessage
			});
		}

		private readonly Units m_units;

		private readonly string m_vibratorDescription;

		private readonly string m_amplifierDescription;

		private readonly string m_trunnionType;

		private readonly double m_userTestLoad;

		private readonly int m_fieldLevel;

		private readonly string m_coupling;

		private readonly string m_txRatio;

		private readonly double m_requiredVelocity;

		private readonly double m_requiredForce;

		private readonly double m_requiredAcceleration;

		private readonly double m_requiredDisplacement;

		private readonly double m_forcePercent;

		private readonly double m_velocityPercent;

		private readonly double m_accelerationPercent;

		private readonly double m_displacementPercent;

		private readonly string m_frequencyBand;

		private readonly string m_errorMessage;
	}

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

namespace DALSAFEN.Eval.Sine.Data
{
	[ValueConversion(typeof(double), typeof(string))]
	public class DoubleToStringFormatConverter : IValueConverter
	{
		/// <summary>
		/// Zero, negative and NaN values all give an empty cell, so an unset profile value shows as
		/// blank rather than 0. When no format is passed as the parameter, a default format is
		/// used.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			string format = parameter as string ?? Resources.Lookup.tE1kD1vbB(-1146206401 ^ -1146202493);
			double number = System.Convert.ToDouble(value);
			if (!(number > 0.0))
			{
				return string.Empty;
			}
			return number.ToString(format);
		}

		/// <summary>
		/// Text that parses as a number becomes a double, using the current thread culture rather
		/// than the culture argument. One special text maps to NaN and an empty box maps to 0.0.
		/// Any other text is returned unchanged, which lets the binding report a conversion error.
		/// </summary>
		public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
		{
			double result;
			// A null value throws here, because ToString is called on it.
			if (double.TryParse(value.ToString(), out result))
			{
				return result;
			}
			if (object.Equals(value, Resources.Lookup.tE1kD1vbB(-277698275 >> 6 ^ -4334746)))
			{
				return double.NaN;
			}
			if (object.Equals(value, string.Empty))
			{
				return 0.0;
			}
			return value;
		}
	}
}

namespace DALSAFEN.Eval.Sine.Data
{
	public struct ExpandedProfileData
	{
		public ExpandedProfileData(double frequency, double acceleration, double velocity, double displacement)
		{
			this.m_frequency = frequency;
			this.m_acceleration = acceleration;
			this.m_velocity = velocity;
			this.m_displacement = displacement;
		}

		public double Frequency
		{
			get
			{
				return this.m_frequency;
			}
		}

		public double Acceleration
		{
			get
			{
				return this.m_acceleration;
			}
		}

		public double Velocity
		{
			get
			{
				return this.m_velocity;
			}
		}

		public double Displacement
		{
			get
			{
				return this.m_displacement;
			}
		}

		private readonly double m_frequency;

		private readonly double m_acceleration;

		private readonly double m_velocity;

		private readonly double m_displacement;
	}
}

namespace DALSAFEN.Eval.Sine.Data
{
	/// <summary>
	/// Holds FrequencyValidationRule's static RequestValue event outside the WPF ValidationRule, so
	/// the profile view model subscribes to it without loading WPF.
	/// </summary>
	public static class FrequencyRequest
	{
		/// <summary>
		/// The static event uses a compare-and-swap loop so that handlers can be added or removed
		/// from several threads without losing updates. Because it is static, subscribers stay
		/// reachable until they remove themselves.
		/// </summary>
		public static event EventHandler<EventArgs> RequestValue
		{
			add
			{
				EventHandler<EventArgs> eventHandler = FrequencyRequest.m_requestValue;
				EventHandler<EventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref FrequencyRequest.m_requestValue, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
			remove
			{
				EventHandler<EventArgs> eventHandler = FrequencyRequest.m_requestValue;
				EventHandler<EventArgs> eventHandler2;
				do
				{
					eventHandler2 = eventHandler;
					EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, value);
					eventHandler = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref FrequencyRequest.m_requestValue, value2, eventHandler2);
				}
				while (eventHandler != eventHandler2);
			}
		}

		internal static EventHandler<EventArgs> m_requestValue;
	}

	public class FrequencyValidationRule : ValidationRule
	{
		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			// This expects a BindingGroup whose first item is a ProfileData. Any other first item
			// gives a null reference.
			ProfileData profileData = ((BindingGroup)value).Items[0] as ProfileData;
			// NaN from the converter means a value was asked for. The frequency is reset to 0 and
			// subscribers are told, and the rule still always reports success.
			if (double.IsNaN(profileData.Frequency))
			{
				profileData.Frequency = 0.0;
				// The handler is read from the field twice here, once in the null check and once
				// in the call.
				if (FrequencyRequest.m_requestValue != null)
				{
					FrequencyRequest.m_requestValue(this, EventArgs.Empty);
				}
			}
			return ValidationResult.ValidResult;
		}
	}
}

namespace DALSAFEN.Eval.Sine.Data
{
	/// <summary>
	/// One profile row. Acceleration, velocity and displacement are exclusive: setting any one of
	/// them to a positive value clears the other two. This means a row carries at most one positive
	/// amplitude.
	/// </summary>
	public class ProfileData : NotifyPropertyChangedBase, ISineData
	{
		/// <summary>
		/// A new row starts with every value at zero and a constant-amplitude segment.
		/// </summary>
		public ProfileData() : this(0.0, 0.0, 0.0, 0.0)
		{
		}

		public ProfileData(double frequency, double acceleration, double velocity, double displacement)
		{
			this.m_frequency = frequency;
			this.m_acceleration = acceleration;
			this.m_velocity = velocity;
			this.m_displacement = displacement;
			this.m_segmentType = SegmentType.Const_Ampl;
		}

		public double Frequency
		{
			get
			{
				return this.m_frequency;
			}
			set
			{
				base.SetValue<double>(ref this.m_frequency, value, Resources.Lookup.tE1kD1vbB(-(-17037155) ^ 17032875));
			}
		}

		public double Acceleration
		{
			get
			{
				return this.m_acceleration;
			}
			set
			{
				// The others are cleared before this value is stored. Their setters only clear
				// when the value is positive, so setting 0 here does not recurse back into this
				// setter.
				if (value > 0.0)
				{
					this.Displacement = 0.0;
					this.Velocity = 0.0;
				}
				base.SetValue<double>(ref this.m_acceleration, value, Resources.Lookup.tE1kD1vbB((-1950710009 + 741124583) ^ -1209589456));
			}
		}

		public double Displacement
		{
			get
			{
				return this.m_displacement;
			}
			set
			{
				if (value > 0.0)
				{
					this.Acceleration = 0.0;
					this.Velocity = 0.0;
				}
				base.SetValue<double>(ref this.m_displacement, value, Resources.Lookup.tE1kD1vbB(-536809036 ^ -536813490));
			}
		}

		public double Velocity
		{
			get
			{
				return this.m_velocity;
			}
			set
			{
				if (value > 0.0)
				{
					this.Acceleration = 0.0;
					this.Displacement = 0.0;
				}
				base.SetValue<double>(ref this.m_velocity, value, Resources.Lookup.tE1kD1vbB(-1981476008 >> 6 ^ -30964133));
			}
		}

		public SegmentType SegmentType
		{
			get
			{
				return this.m_segmentType;
			}
			set
			{
				base.SetValue<SegmentType>(ref this.m_segmentType, value, Resources.Lookup.tE1kD1vbB(~1870529007 ^ -1870533574));
			}
		}

		private double m_acceleration;

		private double m_displacement;

		private double m_velocity;

		private double m_frequency;

		private SegmentType m_segmentType;
	}
}

namespace DALSAFEN.Eval.Sine.Data
{
	/// <summary>
	/// These are the sine units. Every switch between unit systems also rebuilds the graph axis
	/// title and the tracker text, so the labels match the new acceleration, velocity and
	/// displacement units.
	/// </summary>
	internal sealed class SineUnits : Units
	{
		public SineUnits()
		{
			// This calls an overridable method from the constructor. The class is sealed, so the
			// override that runs is always this one.
			this.SetToGeneral();
		}

		public override void SetToGeneral()
		{
			base.SetToGeneral();
			this.UpdateGraphTracker();
		}

		public override void SetToImperial()
		{
			base.SetToImperial();
			this.UpdateGraphTracker();
		}

		public override void SetToMetric()
		{
			base.SetToMetric();
			this.UpdateGraphTracker();
		}

		private void UpdateGraphTracker()
		{
			base.YAxisTitle = Resources.Lookup.tE1kD1vbB(-(1198495015) ^ -1198491491) + base.Acceleration + Resources.Lookup.tE1kD1vbB(-1672059600 ^ -1672054956);
			base.TrackerFormat = string.Concat(new string[]
			{
				Resources.Lookup.tE1kD1vbB(-210657025 ^ -210652529),
				base.Acceleration,
				Resources.Lookup.tE1kD1vbB(-1354475795 + -405776651 ^ -1760247998),
				base.Velocity,
				Resources.Lookup.tE1kD1vbB(-1527528380 + 1480547135 ^ -46985923),
				base.Displacement,
				Resources.Lookup.tE1kD1vbB(37035625 >> 1 ^ 18521552)
			});
		}
	}
}
