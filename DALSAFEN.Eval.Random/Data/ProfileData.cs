/*
 * Holds one point of a random vibration profile: a frequency, a PSD value and a slope. Each setter
 * passes its field by reference to SetValue together with the property name.
 */
using System;
using DALSAFEN.Eval.Common.Data;
using DALSAFEN.MVVM;

namespace DALSAFEN.Eval.Random.Data
{
    public class ProfileData : NotifyPropertyChangedBase, IRandomData
    {
        private double m_frequency;
        private double m_psd;
        private double m_slope;

        /// <summary>
        /// Gives an all-zero point by chaining to the three-argument constructor.
        /// </summary>
        public ProfileData()
            : this(0, 0, 0)
        {

        }

        /// <summary>
        /// Slope is set to 0 when only frequency and PSD are given.
        /// </summary>
        public ProfileData(double frequency, double psd)
            : this(frequency, psd, 0)
        {
        }

        /// <summary>
        /// Writes the fields directly rather than through the setters, so SetValue is not called
        /// while the object is being built.
        /// </summary>
        public ProfileData (double frequency, double psd, double slope)
	    {
            m_frequency = frequency;
            m_psd = psd;
            m_slope = slope;
	    }

        public double Frequency
        {
            get { return m_frequency; }
            set { SetValue<double>(ref m_frequency, value, "Frequency"); }
        }

        public double PSD
        {
            get { return m_psd; }
            set { SetValue<double>(ref m_psd, value, "PSD"); }
        }

        public double Slope
        {
            get { return m_slope; }
            set { SetValue<double>(ref m_slope, value, "Slope"); }
        }
    }
}
