namespace DALSAFEN.Eval.Common.Data
{
    /// <summary>
    /// Electric units of measurement
    /// <see cref="Units"/>
    /// <see cref="MetricUnits"/>
    /// <see cref="EnglishUnits"/>
    /// </summary>
    internal sealed class ElectricUnits : Units
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public ElectricUnits()
        {
            // Tracker values are shown with three decimals, and the Y axis is labelled as
            // impedance in ohms.
            TrackerFormat = "F3";
            YAxisTitle = "Z (ohms)";
        }
        #endregion
    }
}
