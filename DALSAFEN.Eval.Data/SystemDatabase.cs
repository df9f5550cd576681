/*
 * Base for the database-backed records. Its constructor creates an SQLiteDatabase named System
 * before any derived constructor body runs, and derived classes report load success through
 * DataValid, which defaults to false.
 */
using System.Data.SQLite;

namespace DALSAFEN.Eval.Data
{
    ///<summary>
    /// Interface for accessing the system data
    ///</summary>
    public abstract class SystemDatabase
    {

        private bool dataValid;

        private SQLiteDatabase database;

        protected SystemDatabase()
        {
            Database = new SQLiteDatabase("System", false);
        }

        #region prop
        public bool DataValid { get => dataValid; protected set => dataValid = value; }

        protected SQLiteDatabase Database { get => database; private set => database = value; }

        #endregion
    }
}
