using System;
using DALSAFEN.Eval.Data;


namespace DALSAFEN.Eval.Common.Data
{
    /// <summary>
    /// Class to expand frequency, volts, and amps data
    /// </summary>
    public class ExpandedFrequencyData
    {
        #region Constructor

        /// <summary>
        /// Constructor with applicable data and test save result
        /// </summary>
        /// <param name="freq"></param>
        /// <param name="volts"></param>
        /// <param name="amps"></param>
        /// <param name="testData"></param>
        /// <param name="armatureMass"></param>
        public ExpandedFrequencyData(double freq, double volts, double amps,
            TestData testData, double armatureMass)
        {
            // The inputs are assigned before Calculate because Calculate reads them through the
            // properties.
            Frequency = freq;
            Volts = volts;
            Amps = amps;

            Calculate(testData, armatureMass);
        }

        /// <summary>
        /// Constructor with a point of the test's frequency table and test save result
        /// </summary>
        public ExpandedFrequencyData(FrequencyData frequencyData, TestData testData, double armatureMass)
            : this(frequencyData.Frequency, frequencyData.Volts, frequencyData.Amps, testData, armatureMass)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Test frequency in Hz
        /// </summary>
        public double Frequency { get; }

        /// <summary>
        /// Test voltage
        /// </summary>
        public double Volts { get; }

        /// <summary>
        /// Test amperage

        /// </summary>
        public double Amps { get; }

        /// <summary>
        /// Force factor (m/s2)
        /// </summary>
        public double ForceFactor { get; private set; }

        /// <summary>
        /// Electric impedance (ohms)
        /// </summary>
        public double Impedance { get; private set; }

        /// <summary>
        /// Power (KVA)
        /// </summary>
        public double PowerKVA { get; private set; }
        #endregion

        #region Methods

        /// <summary>
        /// Calculation of intermediate data items
        /// Must use test save file as those units are not influenced by user based preferences
        /// </summary>
        /// <param name="data"></param>
        /// <param name="armatureMass"></param>
        private void Calculate(TestData data, double armatureMass)
        {

            // Test record data (m, vel (m/s), g, load mass) 
            double displacement = data.Displacement; 
            // These limits come from the test record, so they are independent of the user's unit
            // preference.
            double velocity = data.Velocity; 
            double acceleration = data.Acceleration ; 
            double loadMass = data.TestLoadMass; 

            // current data
            double frequency = Frequency; 
            double volts = Volts; 
            double amps = Amps;
 
            // The rationale for these values is in the full SDOF ICSSM data report.
            // SDOF research suggested that this approach was generally valid

            double calcGrms = 0 ; 
            // Frequency where the displacement limit meets the velocity limit, v/(πd); for example
            // 1 m/s and 0.025 m give about 12.7 Hz.
            double corneringFreq = velocity / (Math.PI * displacement); 
            // 9806.65 converts g to mm/s², so the velocity must be in mm/s for this crossover
            // frequency to be in Hz. A zero velocity or displacement makes the result infinite or
            // NaN.
            double topOfLinearRange = 9806.65 * acceleration / (2 * Math.PI * velocity); 
     
            // The non-short-circuit & evaluates both comparisons. Frequencies below 1 Hz match no
            // branch and leave calcGrms at 0, which makes ForceFactor 0.
            if (frequency >= 1 & frequency < corneringFreq)   // First region, below cornering frequency
            { 
                // Displacement-limited region: acceleration grows with f², expressed in g.
                calcGrms = (2 * Math.Pow(Math.PI, 2) * Math.Pow(frequency, 2) * displacement) / 9806.65; 
            } 

            else if (frequency >= corneringFreq & frequency < topOfLinearRange)  // linear range
            { 
              // Velocity-limited region: acceleration equals 2πf·v, converted to g.
              calcGrms = ((2 * Math.PI*frequency)*velocity) / 9806.65; 
            } 
 
          else if (frequency >= topOfLinearRange)   // Above acceleration plateau
            { 
                // Acceleration-limited region: the rated acceleration in g is used directly.
                calcGrms = acceleration; 
            } 
 
            // Total system mass
            double magneticSystemMass = calcGrms * (armatureMass + loadMass);
 
            // Calculate force (m_grms) (f) 
            ForceFactor = magneticSystemMass / amps; 
 
            // Calculate impedence (V/I) (Z) 
            Impedance = volts / amps; 
 
            // Calculate power KVA 
            PowerKVA = volts * amps / 1000; 
 
        }

        #endregion

    }
}
