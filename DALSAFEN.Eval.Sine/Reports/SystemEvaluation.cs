/*
 * Builds a read-only summary of a sine vibration test setup from a SineViewModel and a SystemData,
 * then renders it as text. The constructor reads every value once, derives the amplifier,
 * trunnion, coupling and ratio texts, and appends warning text when the load or any rated
 * percentage is too high. The properties only return those stored values. ToString joins resource
 * labels with these values into one report string.
 */
using DALSAFEN.Eval.Common;
using DALSAFEN.Eval.Data;
using DALSAFEN.Eval.Sine.ViewModels;

namespace DALSAFEN.Eval.Sine.Reports
{
	public class SystemEvaluation
	{
		/// <summary>
		/// Every field is assigned only here. The doubles, the int and the strings are read once,
		/// so later changes to the view model or system data do not show in this report.
		/// </summary>
		public SystemEvaluation(SineViewModel sineViewModel, SystemData systemData)
		{
			this.m_units = sineViewModel.Units;
			this.m_vibratorDescription = systemData.Vibrator.Description;
			// The amplifier text is a resource format string filled with the amplifier's
			// description and its TotalKVA, not the bare description.
			this.m_amplifierDescription = string.Format(Resources.Lookup.tE1kD1vbB(-(1665512423) ^ -1665514413), systemData.Amplifier.Description, systemData.Amplifier.TotalKVA);
			// IsIsolatedTrunnion selects one of two resource texts; no other trunnion value is
			// possible.
			this.m_trunnionType = (sineViewModel.IsIsolatedTrunnion ? Resources.Lookup.tE1kD1vbB(-277698275 >> 6 ^ -4341204) : Resources.Lookup.tE1kD1vbB(-(2057161264) ^ -2057159240));
			this.m_userTestLoad = sineViewModel.UserLoad;
			this.m_fieldLevel = sineViewModel.FieldLevel;
			// This is an exact double comparison. A ratio of exactly 1.0 counts as direct; any
			// other value, such as 2.0 or 0.9999, takes the other coupling text and fills TxRatio.
			bool direct = systemData.Amplifier.Ratio.Equals(1.0);
			this.m_coupling = (direct ? Resources.Lookup.tE1kD1vbB(1196837496 ^ 1196835496) : Resources.Lookup.tE1kD1vbB((-1804866340 + 116879409) ^ -1687988821));
			if (!direct)
			{
				// For direct coupling m_txRatio stays null. ToString then adds nothing for it,
				// because string.Concat treats null entries as empty.
				this.m_txRatio = string.Format(Resources.Lookup.tE1kD1vbB(~-1378002534 ^ 1378004629), systemData.Amplifier.Ratio, sineViewModel.TapVolts);
			}
			this.m_requiredForce = sineViewModel.TotalForce;
			this.m_requiredVelocity = sineViewModel.TotalVelocity;
			this.m_requiredAcceleration = sineViewModel.TotalAcceleration;
			this.m_requiredDisplacement = sineViewModel.TotalDisplacement;
			// The four percentages must be stored before the check below, which reads them back
			// through the properties.
			this.m_forcePercent = sineViewModel.ForcePercent;
			this.m_velocityPercent = sineViewModel.VelocityPercent;
			this.m_accelerationPercent = sineViewModel.AccelerationPercent;
			this.m_displacementPercent = sineViewModel.DisplacementPercent;
			this.m_frequencyBand = sineViewModel.ProfileViewModel.FrequencyBand;
			// The comparison is strict, so a user load exactly equal to MaxPayLoad adds no
			// message.
			if (sineViewModel.UserLoad > systemData.Vibrator.MaxPayLoad)
			{
				// At this point ErrorMessage is still null, and null plus a string gives just the
				// formatted payload text.
				this.m_errorMessage = this.ErrorMessage + string.Format(Resources.Lookup.tE1kD1vbB(634586341 ^ 634588629), systemData.Vibrator.MaxPayLoad);
			}
			// One quantity above 80.0 is enough to add the warning. For example, force at 80.0
			// with the others at 50 adds nothing, while force at 80.1 does.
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
		/// The report is one concatenation of resource labels and values. Each required quantity is
		/// formatted with a label, its value, its unit from Units and closing text, and each
		/// percentage with its unit first, then a label, the value and closing text. ErrorMessage
		/// comes last and adds nothing when it is null.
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

		/// <summary>
		/// These are readonly and written only by the constructor, so a SystemEvaluation never
		/// changes after it is built.
		/// </summary>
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

		/// <summary>
		/// This is null unless the payload check or the 80 percent check in the constructor
		/// appended text.
		/// </summary>
		private readonly string m_errorMessage;
	}
}
