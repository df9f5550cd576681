namespace DALSAFEN.Eval.Common.Data
{
    /// <summary>
    /// Structure to hold parameter vs. frequency graph date
    /// </summary>
    public struct GraphData
    {
        #region Constructor

        /// <summary>
        /// constructor with frequency and acceleration chart data
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="acceleration"></param>
        public GraphData(double frequency, double acceleration)
        {
            // Each point pairs one frequency with one Y value for the plot series.
            Frequency = frequency;
            Acceleration = acceleration;
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Frequency
        /// </summary>
        public double Frequency { get; }

        /// <summary>
        /// Acceleration
        /// </summary>
        public double Acceleration { get; }
        #endregion
    }
}
