/*
 * Plain container for the acceleration, displacement and velocity of a profile result, with no
 * base class and no change notification, so bound views see values only as they stand when read.
 */
namespace DALSAFEN.Eval.SoR.Data
{
    public class SoRProfileResult
    {
        private double acceleration;
        private double displacement;
        private double velocity;

        /// <summary>
        /// Contructor
        /// </summary>
        public SoRProfileResult()
        {
            // Assigns through the properties; doubles already start at zero, so this only makes
            // the starting state explicit.
            this.Acceleration = 0.0;
            this.Displacement = 0.0;
            this.Velocity = 0.0;
        }

        /// <summary>
        /// Acceleration
        /// </summary>
        public double Acceleration
        {
            get { return acceleration; }
            set { acceleration = value; }
        }

        /// <summary>
        /// Displacement
        /// </summary>
        public double Displacement
        {
            get { return displacement; }
            set { displacement = value; }
        }

        /// <summary>
        /// Velocity
        /// </summary>
        public double Velocity
        {
            get { return velocity; }
            set { velocity = value; }
        }
    }
}
