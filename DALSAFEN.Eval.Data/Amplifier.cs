/*
 * Loads one Amplifier row by id and rescales its ratings to an installed kVA and an output tap
 * voltage. Each constructor that takes an id stores the id and the two targets, then queries at
 * once. Update replaces the targets and queries the same id again. LoadData fills every public
 * property from the row and sets the inherited DataValid flag, which is false when the row is
 * missing or reading it throws.
 */
using System;

namespace DALSAFEN.Eval.Data
{
    /// <summary>
    /// Amplifier ratings scaled from one Amplifier row to the installed kVA and the chosen output
    /// tap voltage.
    /// </summary>
    public class Amplifier : SystemDatabase
    {
        /// <summary>
        /// Kept so Update can query the same row again; the parameterless constructor leaves it 0
        /// and runs no query.
        /// </summary>
        private readonly long m_amplifierId;
        /// <summary>
        /// A value of zero or less for either target means the row's own TotalKVA or MaxOutputVolts
        /// is used unscaled.
        /// </summary>
        private double m_totalKVA;
        private double m_tapVolts;
        #region Properties

        public string Description { get; private set; }
        public double MaxOutputVolts { get; private set; }
        public double RegulationSlope { get; private set; }
        public double NomSineVolts { get; private set; }
        public double NomRandomVolts2_3 { get; private set; }
        public double NomRandomVolts3_0 { get; private set; }
        public bool Modular { get; private set; }
        public double MaxSineAmps { get; private set; }
        public double MaxRandomAmps { get; private set; }
        public double MaxShockAmps { get; private set; }
        public double MinImpedance { get; private set; }
        public double TotalKVA { get; private set; }
        public double Ratio { get; private set; }
        public double TotalModules { get; private set; }
        #endregion
        public Amplifier()
        {
        }
        public Amplifier(long amplifierId) : this(amplifierId, 0.0, 0.0)
        {
        }

        public Amplifier(long amplifierId, double totalKVA) : this(amplifierId, totalKVA, 0.0)
        {
        }

        public Amplifier(long amplifierId, double totalKVA, double tapVolts)
        {
            m_tapVolts = tapVolts;
            m_totalKVA = totalKVA;
            m_amplifierId = amplifierId;
            SelectAmplifier(amplifierId);
        }
        public void Update(double totalKVA, double tapVolts)
        {
            m_tapVolts = tapVolts;
            m_totalKVA = totalKVA;
            SelectAmplifier(m_amplifierId);
        }

        private void SelectAmplifier(long amplifierId)
        {
            LoadData(Database.GetDataTable(string.Format("SELECT * from Amplifier Where AmplifierId = {0}", amplifierId), false));
        }

        private void LoadData(System.Data.DataTable table)
        {
            try
            {
                // An empty result throws here, and the catch turns that into DataValid false,
                // leaving the properties at their earlier values.
                var dr = table.Rows[0];
                if (m_tapVolts > 0.0)
                {
                    // Example: a 50 V tap on a row rated at 100 MaxOutputVolts gives Ratio 0.5.
                    Ratio = m_tapVolts / dr.GetDouble("MaxOutputVolts");
                }
                else
                {
                    Ratio = 1.0;
                }
                // Example: 20 installed kVA on a row rated at 10 kVA gives 2, which is also stored
                // as TotalModules.
                double kvaRatio = m_totalKVA > 0.0 ? m_totalKVA / dr.GetDouble("TotalKVA") : 1.0;
                Description = dr.GetString("Description");
                TotalKVA = m_totalKVA > 0 ? m_totalKVA : dr.GetDouble("TotalKVA");
                // Current scales up with kvaRatio and inversely with Ratio, so a row value of 30
                // with kvaRatio 2 and Ratio 0.5 gives 120.
                MaxSineAmps = dr.GetDouble("MaxSineAmps") * kvaRatio / Ratio;
                MaxRandomAmps = dr.GetDouble("MaxRandomAmps") * kvaRatio / Ratio;
                MaxShockAmps = dr.GetDouble("MaxShockAmps") * kvaRatio / Ratio;
                NomSineVolts = dr.GetDouble("SineRefAmpl") * Ratio;
                NomRandomVolts2_3 = dr.GetDouble("RandRefAmpl2Ohm") * Ratio;
                NomRandomVolts3_0 = dr.GetDouble("RandRefAmpl3Ohm") * Ratio;
                MaxOutputVolts = dr.GetDouble("MaxOutputVolts") * Ratio;
                // Voltages scale linearly with Ratio but the slope scales with its square, so
                // Ratio 0.5 multiplies it by 0.25.
                RegulationSlope = dr.GetDouble("RegulationSlope") * Math.Pow(Ratio, 2.0);
                MinImpedance = dr.GetDouble("MinImpedance");
                Modular = (dr.GetLong("Modular") != 0);
                TotalModules = kvaRatio;
            }
            catch (SystemException)
            {
                DataValid = false;
                return;
            }
            DataValid = true;
        }

    }
}
