/*
 * Holds an immutable frequency, voltage and current triple for one row of a frequency table. The
 * object constructor takes raw DataRow cells, and the double constructor takes values that are
 * already typed.
 */
using System;

namespace DALSAFEN.Eval.Data
{
    public struct FrequencyData
    {
        private readonly double m_frequency;
        private readonly double m_volts;
        private readonly double m_amps;

        public FrequencyData(double frequency, double volts, double amps)
        {
            m_frequency = frequency;
            m_volts = volts;
            m_amps = amps;
        }

        public FrequencyData(object frequency, object volts, object amps)
        {
            // DBNull becomes 0.0, and any other value is unboxed directly, so a boxed long or
            // string throws InvalidCastException instead of converting.
            this.m_frequency = frequency != DBNull.Value ? (double)frequency : 0.0;
            this.m_volts = volts != DBNull.Value ? (double)volts : 0.0;
            this.m_amps = amps != DBNull.Value ? (double)amps : 0.0;
        }

        public double Frequency
        {
            get { return m_frequency; }
        }

        public double Volts
        {
            get { return m_volts; }
        }

        public double Amps
        {
            get { return m_amps; }
        }
    }
}
