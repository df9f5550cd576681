/*
 * Loads the test record linked to a vibrator, together with the frequency data named by that
 * record. The constructor runs the query, and LoadData copies the row's values and then fetches
 * the frequency table named in TableName. DataValid becomes true only when a row is found and the
 * frequency list is non-empty.
 */
using System;
using System.Data;
using System.Data.SQLite;

namespace DALSAFEN.Eval.Data
{
    ///<summary>
    /// Test Data
    ///</summary>
    public class TestData : SystemDatabase
    {

        private string frequencyTable;

        private double testLoadMass;

        private double displacement;

        private double velocity;

        private double acceleration;

        private System.Collections.Generic.IReadOnlyList<FrequencyData> frequencyData;

        #region Constructors

        public TestData(long vibratorId)
        {
            SelectTestData(vibratorId);
        }

        #endregion

        #region prop

        public string FrequencyTable { get => frequencyTable; private set => frequencyTable = value; }

        public double TestLoadMass { get => testLoadMass; private set => testLoadMass = value; }

        public double Displacement { get => displacement; private set => displacement = value; }

        public double Velocity { get => velocity; private set => velocity = value; }

        public double Acceleration { get => acceleration; private set => acceleration = value; }

        public System.Collections.Generic.IReadOnlyList<FrequencyData> FrequencyData { get => frequencyData; private set => frequencyData = value; }

        #endregion

        private void SelectTestData(long vibratorId)
        {
            // The subquery resolves the vibrator's TestId, so a missing vibrator row or test row
            // gives an empty table.
            string query =
                $"SELECT * FROM Test WHERE [TestId] = (SELECT TestId From Vibrator WHERE [VibratorId] = {vibratorId}) LIMIT 1";

            LoadData(Database.GetDataTable(query, false));

        }

        private void LoadData(DataTable table)
        {
            try
            {
                // An empty table makes Rows[0] throw IndexOutOfRangeException, which the
                // SystemException catch handles.
                var row = table.Rows[0];

                FrequencyTable = row.GetString("TableName");
                TestLoadMass = row.GetDouble("Mass");
                Displacement = row.GetDouble("Displacement");
                Velocity = row.GetDouble("Velocity");
                Acceleration = row.GetDouble("Acceleration");

                // Depends on FrequencyTable being set just above, because it names the table to
                // read.
                FrequencyData = new CommonQueries().GetFrequencyData(FrequencyTable);

                // An empty list is raised as a SystemException so that it shares the catch path
                // and marks the data invalid.
                if (FrequencyData.Count == 0) throw new SystemException();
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
