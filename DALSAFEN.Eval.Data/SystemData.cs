/*
 * Loads one vibration test system as a single joined row of System, Amplifier and Vibrator, and
 * exposes its ratings. The id constructor stores the profile type and then runs SelectSystem,
 * which passes the result table to LoadData. LoadData copies the columns, picks the kVA column and
 * tap voltage for the profile, and builds the Vibrator and Amplifier from the row. DataValid ends
 * true only when the row loads and both parts report valid data.
 */
using System;
using System.Data;
using System.Data.SQLite;

namespace DALSAFEN.Eval.Data
{
    public class SystemData : SystemDatabase
    {

        private Vibrator vibrator;

        private Amplifier amplifier;

        private double sineTapVolts;

        private double randomTapVolts;

        private double shockTapVolts;

        private double sineForce;

        private double sineAcceleration;

        private double sineVelocity;

        private double randomForce;

        private double randomAcceleration;

        private double randomVelocity;

        private double shockForce;

        private double powerRequirements;

        private string description;

        private double totalKVA;

        /// <summary>
        /// Fixed at construction. It decides which kVA column LoadData reads and which tap voltage
        /// GetProfileTapVolts returns, and it is Undefined when the parameterless constructor is
        /// used.
        /// </summary>
        private readonly ProfileType profileType;
        #region Constructors
        /// <summary>
        /// Builds an empty placeholder with default parts. No query runs, so DataValid keeps its
        /// default false and every rating stays 0.
        /// </summary>
        public SystemData()
        {
            Amplifier = new Amplifier();
            Vibrator = new Vibrator();
            profileType = ProfileType.Undefined;
        }

        public SystemData(int systemId, ProfileType profileType)
        {
            // Must be assigned before SelectSystem, because LoadData reads ProfileType to choose
            // the kVA column and the amplifier's tap voltage.
            this.profileType = profileType;
            SelectSystem(systemId);
        }

        #endregion
        #region prop

        public Vibrator Vibrator { get => vibrator; set => vibrator = value; }

        public Amplifier Amplifier { get => amplifier; set => amplifier = value; }

        public double SineTapVolts { get => sineTapVolts; private set => sineTapVolts = value; }

        public double RandomTapVolts { get => randomTapVolts; private set => randomTapVolts = value; }

        public double ShockTapVolts { get => shockTapVolts; private set => shockTapVolts = value; }

        public double SineForce { get => sineForce; private set => sineForce = value; }

        public double SineAcceleration { get => sineAcceleration; private set => sineAcceleration = value; }

        public double SineVelocity { get => sineVelocity; private set => sineVelocity = value; }

        public double RandomForce { get => randomForce; private set => randomForce = value; }

        public double RandomAcceleration { get => randomAcceleration; private set => randomAcceleration = value; }

        public double RandomVelocity { get => randomVelocity; private set => randomVelocity = value; }

        public double ShockForce { get => shockForce; private set => shockForce = value; }

        public double PowerRequirements { get => powerRequirements; private set => powerRequirements = value; }

        public string Description { get => description; private set => description = value; }

        public double TotalKVA { get => totalKVA; private set => totalKVA = value; }

        private ProfileType ProfileType => profileType;

        #endregion

        /// <summary>
        /// Sine maps to SineTapVolts, Random and SoR both map to RandomTapVolts, and Shock maps to
        /// ShockTapVolts. Undefined or any other value gives 0.
        /// </summary>
        public double GetProfileTapVolts()
        {
            switch (ProfileType)
            {
                case ProfileType.Sine:
                    return SineTapVolts;
                case ProfileType.Random:
                    return RandomTapVolts;
                case ProfileType.SoR:
                    return RandomTapVolts;
                case ProfileType.Shock:
                    return ShockTapVolts;
                default:
                    return 0;
            }
        }

        private void SelectSystem(int systemId)
        {
            // The inner joins drop a system whose amplifier or vibrator row is missing, which
            // leaves the table empty.
            string systemQuery = $"SELECT  System.*, Amplifier.*, Vibrator.* FROM System " +
                                 $"INNER JOIN Amplifier ON System.[AmplifierId] = Amplifier.[AmplifierId] " +
                                 $"INNER JOIN Vibrator ON System.[VibratorId] = Vibrator.[VibratorId] " +
                                 $"WHERE System.[SystemId] = {systemId}  LIMIT 1";

            LoadData(Database.GetDataTable(systemQuery, false));

        }

        private void LoadData(DataTable table)
        {
            try
            {
                // An empty table makes Rows[0] throw IndexOutOfRangeException, which is a
                // SystemException, so a missing system ends in the catch below.
                var row = table.Rows[0];

                // For example, a Shock profile reads ShockKVA, while Sine, Random, SoR and
                // Undefined all read ContinuousKVA.
                TotalKVA = row.GetDouble(ProfileType == ProfileType.Shock ? "ShockKVA" : "ContinuousKVA");
                Description = row.GetString("Description");
                SineTapVolts = row.GetDouble("SineTapVolts");
                RandomTapVolts = row.GetDouble("RandomTapVolts");
                ShockTapVolts = row.GetDouble("ShockTapVolts");
                SineForce = row.GetDouble("SineForce");
                SineAcceleration = row.GetDouble("SineAcceleration");
                SineVelocity = row.GetDouble("SineVelocity");
                RandomForce = row.GetDouble("RandomForce");
                RandomAcceleration = row.GetDouble("RandomAcceleration");
                RandomVelocity = row.GetDouble("RandomVelocity");
                ShockForce = row.GetDouble("ShockForce");
                PowerRequirements = row.GetDouble("PowerRequirements");
                Vibrator = new Vibrator(row.GetLong("VibratorId"));
                // Must run after TotalKVA and the tap-volt fields are set, because the amplifier
                // is built from both values.
                Amplifier = new Amplifier(row.GetLong("AmplifierId"), TotalKVA, GetProfileTapVolts());

            }
            catch (SystemException)
            {
                DataValid = false;

                // With the id constructor both parts start null, so after an early failure they
                // are replaced by empty defaults that callers can still read.
                if (Amplifier == null)
                {
                    Amplifier = new Amplifier();
                }

                if (Vibrator == null)
                {
                    Vibrator = new Vibrator();
                }

                return;
            }

            // The vibrator's flag also depends on its own test data, so a missing test record
            // makes the whole system invalid.
            DataValid = Vibrator.DataValid && Amplifier.DataValid;

        }
    }
}
