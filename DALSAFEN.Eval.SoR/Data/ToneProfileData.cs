/*
 * Holds one tone as a frequency pair and an acceleration pair, raising change notification through
 * SetValue. Setting Frequency1 or Acceleration1 fills in its partner while that partner is zero or
 * negative. Every constructor chains to the four-argument one, which assigns through the
 * properties, so those fill-ins run during construction too.
 */
using System.Xml.Serialization;
using DALSAFEN.MVVM;

using DALSAFEN.Eval.Common.Data;

namespace DALSAFEN.Eval.SoR.Data
{
    public class ToneProfileData : NotifyPropertyChangedBase, IToneData
    {
        private double m_frequency1;
        private double m_frequency2;
        private double m_acceleration1;
        private double m_acceleration2;
        
        public ToneProfileData()
            : this(0, 0, 0, 0)
        {
        }

        /// <summary>
        /// Builds a band one unit wide: (100, 2) gives frequencies 100 and 101 and both
        /// accelerations 2.
        /// </summary>
        public ToneProfileData(double frequency, double acceleration)
            : this(frequency, frequency + 1, acceleration, acceleration)
        {
        }

        /// <summary>
        /// First values are set before second ones, so passed second values replace any filled-in
        /// default: with all zeros Frequency2 briefly becomes 1, then is set back to 0.
        /// </summary>
        public ToneProfileData(double frequency1, double frequency2, double acceleration1, double acceleration2)
        {
            this.Frequency1 = frequency1;
            this.Frequency2 = frequency2;
            this.Acceleration1 = acceleration1;
            this.Acceleration2 = acceleration2;
        }

        public double Frequency1
        {
            get { return m_frequency1; }
            set
            {
                this.SetValue(ref m_frequency1, value, "Frequency1");
                // Once Frequency2 is positive, later Frequency1 changes leave it alone; Frequency1
                // 50 with Frequency2 0 gives Frequency2 51.
                if (this.Frequency2 <= 0)
                {
                    this.Frequency2 = this.Frequency1 + 1;
                }
            }
        }

        public double Frequency2
        {
            get { return m_frequency2; }
            set { this.SetValue(ref m_frequency2, value, "Frequency2"); }
        }

        /// <summary>
        /// A non-positive Acceleration2 is pulled up to match.
        /// </summary>
        public double Acceleration1
        {
            get { return m_acceleration1; }
            set
            {
                this.SetValue(ref m_acceleration1, value, "Acceleration1");
                // Unlike frequency, no offset is added, so both accelerations end equal.
                if (this.Acceleration2 <= 0)
                {
                    this.Acceleration2 = this.Acceleration1;
                }
            }
        }

        public double Acceleration2
        {
            get { return m_acceleration2; }
            set { this.SetValue(ref m_acceleration2, value, "Acceleration2"); }
        }
    }
}
