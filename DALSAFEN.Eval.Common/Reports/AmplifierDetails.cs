using System;
using System.Globalization;
using DALSAFEN.Eval.Data;


namespace DALSAFEN.Eval.Common.Reports
{
    /// <summary>
    /// Data structure holding configuration details of the amplifier
    /// </summary>
    public class AmplifierDetails 
    {
        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public AmplifierDetails() {}

        /// <summary>
        /// Constructor with system data
        /// </summary>
        /// <param name="systemData"></param>
        public AmplifierDetails(SystemData systemData)
        {
            // Fixed text shown on the report; it does not depend on the system data.
            Note = "See Instruction Manual for complete discussion of amplifier specifications";
    #region AmplifierDescription
            // Uses the current UI culture, so the kVA figure is formatted with the user's decimal
            // separator.
            Description = string.Format(CultureInfo.CurrentUICulture, "Amplifier Description: {0}  ({1} kVA)", 
                systemData.Amplifier.Description,
                systemData.Amplifier.TotalKVA);
            // Any ratio other than exactly 1 counts as an autotransformer; the comparison is
            // exact, so a stored 0.9999 would still read as autotransformer.
            var isAutoTx = !systemData.Amplifier.Ratio.Equals(1d);
            // Coupling and TxRatio are derived from the same flag, so the ratio text is empty
            // exactly when the coupling reads "Direct".
            Coupling = isAutoTx ? "Autotransformer" : "Direct";
            // The ratio is concatenated with the current culture's default number format, unlike
            // Description, which uses the UI culture.
            TxRatio = isAutoTx ?
                string.Concat("Autotransformer Ratio: ",
                    systemData.Amplifier.Ratio) :
                string.Empty;
    #endregion

            // The numeric amplifier limits below are copied as stored, with no unit conversion,
            // unlike the figures in SystemPerformance.
            MinImpedance = systemData.Amplifier.MinImpedance;
            MaxOutputVolts = systemData.Amplifier.MaxOutputVolts;
            RegulationSlope = systemData.Amplifier.RegulationSlope;
            MaxSineAmps = systemData.Amplifier.MaxSineAmps;
            MaxRandomAmps = systemData.Amplifier.MaxRandomAmps;
            MaxShockAmps = systemData.Amplifier.MaxShockAmps;
            NomSineVolts = systemData.Amplifier.NomSineVolts;
            NomRandomVolts2_3 = systemData.Amplifier.NomRandomVolts2_3;
            NomRandomVolts3_0 = systemData.Amplifier.NomRandomVolts3_0;
            TotalKVA = systemData.Amplifier.TotalKVA;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Note record
        /// </summary>
        public string Note { get; private set; }

        /// <summary>
        /// Amplifier description
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Coupling type
        /// </summary>
        public string Coupling { get; private set; }

        /// <summary>
        /// Transformer ratio
        /// </summary>
        public string TxRatio { get; private set; }

        /// <summary>
        /// Minimum impedance
        /// </summary>
        public double MinImpedance { get; private set; }

        /// <summary>
        /// Maximum output voltage
        /// </summary>
        public double MaxOutputVolts { get; private set; }

        /// <summary>
        /// Regulation slope
        /// </summary>
        public double RegulationSlope { get; private set; }

        /// <summary>
        /// Maximum sine current
        /// </summary>
        public double MaxSineAmps { get; private set; }

        /// <summary>
        /// Maximum random current
        /// </summary>
        public double MaxRandomAmps { get; private set; }

        /// <summary>
        /// Maximum shock current
        /// </summary>
        public double MaxShockAmps { get; private set; }

        /// <summary>
        /// Nominal sine voltage
        /// </summary>
        public double NomSineVolts { get; private set; }

        /// <summary>
        /// Nominal random voltage (2.3 CF)
        /// </summary>
        public double NomRandomVolts2_3 { get; private set; }

        /// <summary>
        /// Nominal Random voltage (3.0 CF)
        /// </summary>
        public double NomRandomVolts3_0 { get; private set; }

        /// <summary>
        /// Total power available from the amplifier
        /// </summary>
        public double TotalKVA { get; private set; }
        #endregion
    }
}
