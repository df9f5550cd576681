/*
 * Loads one vibrator's specification row together with the test data linked to it. Construction by
 * id runs SelectVibrator, whose LoadData copies every column, derives ShockForceCoefficients, and
 * then builds a TestData for the same vibrator, which runs its own query. A SystemException while
 * reading leaves DataValid false. On success DataValid mirrors the test data's flag, so a vibrator
 * without a usable test record counts as invalid.
 */
using System;
using System.Data;
using System.Data.SQLite;

namespace DALSAFEN.Eval.Data
{
    ///<summary>
    /// Vibrator specs from the database
    ///</summary>
    public class Vibrator : SystemDatabase
    {

        private string description;

        private double armatureMass;

        private double armatureDiameter;

        private double armatureResonance;

        private double sineDisplacement;

        private double maxPayLoad;

        private double bodyMass;

        private double fullFieldVelocity;

        private double lowFieldVelocity;

        private double shockForce;

        private double shockAcceleration;

        private double shockDisplacement;

        private double shockVelocityFactor;

        private double shockForceFactor;

        private double shockMidBandMinZ;

        private double shockArmatureAmps;

        private double randomArmatureAmps;

        private double shockForceGradient;

        private double shockForceIntercept;

        /// <summary>
        /// Set to true only when both the shock force gradient and the intercept read from the row
        /// are above zero.
        /// </summary>
        private bool shockForceCoefficients;

        private TestData testData;


        #region Constructors

        /// <summary>
        /// Empty placeholder: no query runs, so TestData stays null and DataValid stays false.
        /// Callers must check DataValid before reading TestData.
        /// </summary>
        public Vibrator()
        {
        }

        public Vibrator(long vibratorId)
        {
            SelectVibrator(vibratorId);
        }

        #endregion

        #region prop

        public string Description { get => description; private set => description = value; }

        public double ArmatureMass { get => armatureMass; private set => armatureMass = value; }

        public double ArmatureDiameter { get => armatureDiameter; private set => armatureDiameter = value; }

        public double ArmatureResonance { get => armatureResonance; private set => armatureResonance = value; }

        public double SineDisplacement { get => sineDisplacement; private set => sineDisplacement = value; }

        public double MaxPayLoad { get => maxPayLoad; private set => maxPayLoad = value; }

        public double BodyMass { get => bodyMass; private set => bodyMass = value; }

        public double FullFieldVelocity { get => fullFieldVelocity; private set => fullFieldVelocity = value; }

        public double LowFieldVelocity { get => lowFieldVelocity; private set => lowFieldVelocity = value; }

        public double ShockForce { get => shockForce; private set => shockForce = value; }

        public double ShockAcceleration { get => shockAcceleration; private set => shockAcceleration = value; }

        public double ShockDisplacement { get => shockDisplacement; private set => shockDisplacement = value; }

        public double ShockVelocityFactor { get => shockVelocityFactor; private set => shockVelocityFactor = value; }

        public double ShockForceFactor { get => shockForceFactor; private set => shockForceFactor = value; }

        public double ShockMidBandMinZ { get => shockMidBandMinZ; private set => shockMidBandMinZ = value; }

        public double ShockArmatureAmps { get => shockArmatureAmps; private set => shockArmatureAmps = value; }

        public double RandomArmatureAmps { get => randomArmatureAmps; private set => randomArmatureAmps = value; }

        public double ShockForceGradient { get => shockForceGradient; private set => shockForceGradient = value; }

        public double ShockForceIntercept { get => shockForceIntercept; private set => shockForceIntercept = value; }

        public bool ShockForceCoefficients { get => shockForceCoefficients; private set => shockForceCoefficients = value; }

        public TestData TestData { get => testData; private set => testData = value; }
        #endregion

        private void SelectVibrator(long vibratorId)
        {
            // LIMIT 1 keeps at most one row, and an unknown id gives an empty table.
            string query = $"SELECT * FROM Vibrator WHERE [VibratorId] = {vibratorId} LIMIT 1";

            LoadData(Database.GetDataTable(query, false));
        }

        private void LoadData(DataTable table)
        {
            try
            {
                // For an id with no row, Rows[0] throws IndexOutOfRangeException and the catch
                // marks the vibrator invalid.
                var row = table.Rows[0];

                Description = row.GetString("Description");
                ArmatureMass = row.GetDouble("ArmatureMass");
                ArmatureDiameter = row.GetDouble("ArmatureDiameter");
                ArmatureResonance = row.GetDouble("ArmatureResonance");
                SineDisplacement = row.GetDouble("SineDisplacement");
                MaxPayLoad = row.GetDouble("MaxPayLoad");
                BodyMass = row.GetDouble("BodyMass");
                FullFieldVelocity = row.GetDouble("FullFieldVelocity");
                LowFieldVelocity = row.GetDouble("LowFieldVelocity");
                ShockForce = row.GetDouble("ShockForce");
                ShockAcceleration = row.GetDouble("ShockAcceleration");
                ShockDisplacement = row.GetDouble("ShockDisplacement");
                ShockVelocityFactor = row.GetDouble("ShockVelocityFactor");
                ShockForceFactor = row.GetDouble("ShockForceFactor");
                ShockMidBandMinZ = row.GetDouble("ShockMidBandMinZ");
                ShockArmatureAmps = row.GetDouble("ShockArmatureAmps");
                RandomArmatureAmps = row.GetDouble("RandomArmatureAmps");
                ShockForceGradient = row.GetDouble("ShockForceGradient");
                ShockForceIntercept = row.GetDouble("ShockForceIntercept");
                // For example, a gradient of 0.5 with an intercept of 0 gives false. Both values
                // must be strictly positive, so a zero or negative value in either column turns
                // the flag off.
                ShockForceCoefficients = ShockForceGradient > 0 && ShockForceIntercept > 0;
                // Built last, so any earlier read failure skips it and TestData stays null.
                // TestData handles its own SystemExceptions, so a bad test record shows up only in
                // its DataValid.
                TestData = new TestData(row.GetLong("VibratorId"));

            }
            catch (SystemException)
            {
                // Fields read before the failure keep their values, and the later ones stay at
                // their defaults.
                DataValid = false;
                return;
            }

            // Reached only after a complete read, so TestData is non-null here.
            DataValid = TestData.DataValid;

        }
    }
}
