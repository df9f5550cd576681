/*
 * One editable sine segment: a frequency, a segment type, and three amplitudes. Setting any
 * amplitude above zero first zeroes the other two, so each segment is driven by a single quantity.
 * Each setter reports its change through the base class's SetValue.
 */
using DALSAFEN.Eval.Common.Data;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Sine.Data
{
	public class ProfileData : NotifyPropertyChangedBase, ISineData
	{
		public ProfileData() : this(0.0, 0.0, 0.0, 0.0)
		{
		}

		/// <summary>
		/// The fields are set directly, so values given here skip the one-amplitude rule. The
		/// segment type starts as Const_Ampl.
		/// </summary>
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
				// The other two are zeroed before the new value is stored. For example, with
				// velocity 5, setting acceleration to 2 gives displacement 0, velocity 0 and
				// acceleration 2. Setting 0 or a negative value leaves the others as they are.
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
