/*
 * Read-only frequency with its acceleration, velocity and displacement. The values are fixed at
 * construction, and a default instance holds zero in all four.
 */
namespace DALSAFEN.Eval.Sine.Data
{
	public struct ExpandedProfileData
	{
		/// <summary>
		/// The arguments are stored as given, with no checks and without ProfileData's rule that
		/// one amplitude zeroes the others.
		/// </summary>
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
