/*
 * Runs lookups against the Eval.cfg SQLite configuration: model name lists, name-to-id lookups,
 * and frequency tables per vibrator. Each query method opens its own SQLiteDatabase, so calls
 * share no connection state. A typical chain resolves a vibrator model to its id, then
 * GetFrequencyTableName turns that id into a table name, and GetFrequencyData reads that table's
 * rows into FrequencyData values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DALSAFEN.Eval.Data
{
    public class CommonQueries
    {
        public string GetDatabaseVersion()
        {
            var db = new SQLiteDatabase("Eval.cfg", false);
            return db.ExecuteScalar("SELECT Version FROM Applications WHERE Name = 'Eval'", false);
        }

        public int GetVibratorId(string vibrator)
        {
            var db = new SQLiteDatabase("Eval.cfg", false);
            // An unmatched model gives an empty or null result, which becomes id 0; a non-numeric
            // result would make Int32.Parse throw FormatException.
            string results = db.ExecuteScalar("SELECT Id FROM Vibrators WHERE Model = '" + EscapeLiteral(vibrator) + "';", false);
            return Int32.Parse(string.IsNullOrEmpty(results) ? "0" : results);
        }

        public int GetAmplifierId(string amplifier)
        {
            var db = new SQLiteDatabase("Eval.cfg", false);
            string results = db.ExecuteScalar("SELECT Id FROM Amplifiers WHERE Model = '" + EscapeLiteral(amplifier) + "';", false);
            return Int32.Parse(string.IsNullOrEmpty(results) ? "0" : results);
        }

        public int GetSystemId(string system)
        {
            var db = new SQLiteDatabase("Eval.cfg", false);
            string results = db.ExecuteScalar("SELECT Id FROM Systems WHERE Model = '" + EscapeLiteral(system) + "';", false);
            return Int32.Parse(string.IsNullOrEmpty(results) ? "0" : results);
        }

        public ReadOnlyCollection<string> GetVibratorList()
        {
            var db = new SQLiteDatabase("Eval.cfg", false);
            return db.GetListResults("SELECT Model FROM Vibrators ORDER BY Model;", false);
        }

        public ReadOnlyCollection<string> GetAmplifierList()
        {
            var db = new SQLiteDatabase("Eval.cfg", false);
            return db.GetListResults("SELECT Model FROM Amplifiers ORDER BY Model;", false);
        }

        public ReadOnlyCollection<string> GetSystemList()
        {
            var db = new SQLiteDatabase("Eval.cfg", false);
            return db.GetListResults("SELECT Model FROM Systems ORDER BY Model;", false);
        }

        public ReadOnlyCollection<string> GetVibratorAmplifierList()
        {
            var db = new SQLiteDatabase("Eval.cfg", false);
            // Each entry is a vibrator model and an amplifier model joined by a colon, one per
            // pairing in VibratorAmplifierSets; with no ORDER BY, the order is whatever SQLite
            // returns.
            return db.GetListResults("SELECT v.Model || ':' || a.Model FROM Vibrators v INNER JOIN VibratorAmplifierSets va ON v.Id=va.VibratorId INNER JOIN Amplifiers a ON a.Id=va.AmplifierId;", false);
        }
        public string GetFrequencyTableName(long vibratorId)
        {
            var db = new SQLiteDatabase("Eval.cfg", false);
            // The id is numeric, so it is formatted straight into the SQL; the returned name is
            // the form that GetFrequencyData takes.
            return db.ExecuteScalar(string.Format("SELECT FreqTable FROM Vibrators WHERE Id = {0};", vibratorId), false);
        }

        /// <summary>
        /// freqTabelName is put into the SQL unescaped as the table and column prefix, so it must name
        /// an existing table with Frequency, &lt;name&gt;_Volts and &lt;name&gt;_Amps columns.
        /// </summary>
        public IReadOnlyList<FrequencyData> GetFrequencyData(string freqTabelName)
        {
            var db = new SQLiteDatabase("Eval.cfg", false);
            System.Data.DataTable table = db.GetDataTable(string.Format("SELECT Frequency as frequency, {0}_Volts as volts, {0}_Amps as amps FROM {0};", freqTabelName), false);
            var result = new List<FrequencyData>();
            foreach (System.Data.DataRow dr in table.Rows)
            {
                // The columns are aliased to lower-case names in the query so these lookups match,
                // and NULL cells arrive as DBNull, which FrequencyData turns into 0.0.
                result.Add(new FrequencyData(dr["frequency"], dr["volts"], dr["amps"]));
            }
            return result;
        }

        /// <summary>
        /// Doubles each single quote so a model name stays inside its SQL string literal, so 5'x
        /// becomes 5''x; null is treated as an empty string.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
    }
}
