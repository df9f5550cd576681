/*
 * Runs raw SQL strings against one SQLite file and returns the results as a DataTable, an
 * affected-row count, a scalar string or one delimited string per row. Each async query method
 * runs on a thread-pool task and reuses the instance's connection or creates it from the stored
 * connection string. It opens the connection if it is not open, executes the statement, and in
 * finally disposes and nulls the connection unless maintain is true. Passing maintain=true keeps
 * one open connection across consecutive calls until CloseConnection or a later call with
 * maintain=false releases it. Exceptions derived from SystemException are swallowed and turned
 * into an empty table, -1, an empty string or an empty list. Each synchronous method blocks on its
 * async counterpart.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace DALSAFEN.Eval.Data
{
    /// <summary>
    /// An instance holds one fixed connection string and at most one live connection, which every
    /// query method reads and replaces.
    /// </summary>
    public class SQLiteDatabase
    {
        #region Constructors

        public SQLiteDatabase(string path, bool writable = false)
        {
            // A relative path is resolved against the entry assembly's folder, so "data\x.db" next
            // to an exe in C:\app becomes C:\app\data\x.db; with no entry assembly the directory
            // is empty and the path stays relative to the current directory.
            if (!Path.IsPathRooted(path))
            {
                path = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location) ?? string.Empty, path);
            }

            m_dbConnectionStr = "Data Source=" + path + ";Version=3;";
            // Unless writable is true, the connection string opens the file read-only, so write
            // statements fail and return their error values.
            if (!writable)
            {
                m_dbConnectionStr += "Read Only=True;";
            }
        }

        #endregion

        #region Methods

        public DataTable GetDataTable(string sql, bool maintain = false)
        {
            // The call blocks the caller until the async version completes; because it runs inside
            // Task.Run, the awaited continuations do not need the caller's synchronization
            // context.
            return Task.Run(() => GetDataTableAsync(sql, maintain)).GetAwaiter().GetResult();
        }
        public async Task<DataTable> GetDataTableAsync(string sql, bool maintain = false)
        {
            return await Task.Run(async () =>
            {
                var dt = new DataTable();

                try
                {
                    // A connection left open by an earlier maintain=true call is reused here;
                    // otherwise a new one is built from the stored string.
                    m_dbConnection = m_dbConnection ?? new SQLiteConnection(m_dbConnectionStr);
                    using (var cmd = new SQLiteCommand(sql, m_dbConnection))
                    {
                        // A connection that is not Open, for example Closed or Broken, is closed
                        // first so that OpenAsync starts from a clean closed state.
                        if (!m_dbConnection.State.HasFlag(ConnectionState.Open))
                        {
                            m_dbConnection.Close();
                            await m_dbConnection.OpenAsync();
                        }
                        dt.Load(await cmd.ExecuteReaderAsync());
                    }
                }
                catch (SystemException)
                {
                    // return blank result on error
                }
                finally
                {
                    // Finally also runs after a swallowed error, so with maintain=false the
                    // connection is always released; with maintain=true it stays open even after a
                    // failure.
                    if (!maintain)
                    {
                        m_dbConnection?.Dispose();
                        m_dbConnection = null;
                    }
                }

                return dt;
            }).ConfigureAwait(false);
        }

        public int ExecuteNonQuery(string sql, bool maintain = false)
        {
            return Task.Run(() => ExecuteNonQueryAsync(sql, maintain)).GetAwaiter().GetResult();
        }
        public async Task<int> ExecuteNonQueryAsync(string sql, bool maintain = false)
        {
            return await Task.Run(async () =>
            {
                // A result of -1 marks failure; ClearTableAsync relies on this value to report
                // false.
                var i = -1;
                try
                {
                    m_dbConnection = m_dbConnection ?? new SQLiteConnection(m_dbConnectionStr);
                    using (var cmd = new SQLiteCommand(sql, m_dbConnection))
                    {
                        if (!m_dbConnection.State.HasFlag(ConnectionState.Open))
                        {
                            m_dbConnection.Close();
                            await m_dbConnection.OpenAsync();
                        }
                        i = await cmd.ExecuteNonQueryAsync();
                    }
                }
                catch (SystemException)
                {
                    i = -1;
                }
                finally
                {
                    if (!maintain)
                    {
                        m_dbConnection?.Dispose();
                        m_dbConnection = null;
                    }
                }

                return i;
            }).ConfigureAwait(false);
        }

        public string ExecuteScalar(string sql, bool maintain = false)
        {
            return Task.Run(() => ExecuteScalarAsync(sql, maintain)).GetAwaiter().GetResult();
        }
        public async Task<string> ExecuteScalarAsync(string sql, bool maintain = false)
        {
            return await Task.Run(async () =>
            {
                var str = string.Empty;
                try
                {
                    m_dbConnection = m_dbConnection ?? new SQLiteConnection(m_dbConnectionStr);
                    using (var cmd = new SQLiteCommand(sql, m_dbConnection))
                    {
                        if (!m_dbConnection.State.HasFlag(ConnectionState.Open))
                        {
                            m_dbConnection.Close();
                            await m_dbConnection.OpenAsync();
                        }
                        // A missing row, a NULL value and a failure all yield an empty string,
                        // because DBNull converts to "" and null falls back to string.Empty.
                        str = (await cmd.ExecuteScalarAsync())?.ToString() ?? string.Empty;
                    }
                }
                catch (SystemException)
                {
                    str = string.Empty;
                }
                finally
                {
                    if (!maintain)
                    {
                        m_dbConnection?.Dispose();
                        m_dbConnection = null;
                    }
                }
                return str;
            }).ConfigureAwait(false);
        }

        public ReadOnlyCollection<string> GetListResults(string sql, bool maintain = false)
        {
            return Task.Run(() => GetListResultsAsync(sql, maintain)).GetAwaiter().GetResult();
        }
        public async Task<ReadOnlyCollection<string>> GetListResultsAsync(string sql, bool maintain = false)
        {
            return await Task.Run(async () =>
            {
                var results = new List<string>();
                try
                {
                    m_dbConnection = m_dbConnection ?? new SQLiteConnection(m_dbConnectionStr);
                    using (var cmd = new SQLiteCommand(sql, m_dbConnection))
                    {
                        if (!m_dbConnection.State.HasFlag(ConnectionState.Open))
                        {
                            m_dbConnection.Close();
                            await m_dbConnection.OpenAsync();
                        }
                        using (var dbReader = await cmd.ExecuteReaderAsync())
                        {
                            // Every column of a row is joined with ';', and a NULL column formats
                            // as empty text.
                            var count = dbReader.FieldCount;
                            while (dbReader.Read())
                            {
                                string result = string.Empty;
                                for (int i = 0; i < count; i++)
                                {
                                    result += string.Format("{0};", dbReader[i]);
                                }
                                // TrimEnd strips all trailing semicolons, so a row (1, 'abc',
                                // NULL) becomes "1;abc;;" and then "1;abc", which drops empty
                                // trailing columns.
                                result = result.TrimEnd(';');
                                results.Add(result);
                            }
                        }
                    }
                }
                catch (SystemException)
                {
                }
                finally
                {
                    if (!maintain)
                    {
                        m_dbConnection?.Dispose();
                        m_dbConnection = null;
                    }
                }
                // Rows read before an exception stay in the list, so a failure can return a
                // partial result.
                return results.AsReadOnly();
            }).ConfigureAwait(false);
        }

        public async Task<int> UpdateAsync(string tableName, Dictionary<string, string> data, string where, bool maintain = false)
        {
            var values = string.Empty;
            foreach (var val in data)
            {
                // Only values are quoted, with embedded single quotes doubled ({name: "O'Neil"}
                // gives " name = 'O''Neil'"); a null value becomes ''. Keys, table name and the
                // where text are inserted as given.
                values += string.Format(" {0} = '{1}',", val.Key, val.Value?.Replace("'", "''"));
            }
            values = values.TrimEnd(',');
            // The where argument is required text; the statement is built as UPDATE t SET a = 'x',
            // b = 'y' WHERE <where>.
            return await ExecuteNonQueryAsync(string.Concat("UPDATE ", tableName, " SET ", values, " WHERE ", where, "; "), maintain);
        }

        public async Task<int> InsertAsync(string tableName, Dictionary<string, string> data, bool maintain = false)
        {
            var columns = string.Empty;
            var values = string.Empty;
            foreach (var val in data)
            {
                // Columns and values are built in the dictionary's enumeration order, so each key
                // lines up with its value.
                columns += string.Format("{0},", val.Key);
                values += string.Format("'{0}',", val.Value?.Replace("'", "''"));
            }
            columns = columns.TrimEnd(',');
            values = values.TrimEnd(',');
            return await ExecuteNonQueryAsync(string.Concat("INSERT INTO ", tableName, "(", columns, ") VALUES(", values, "); "), maintain);
        }

        /// <summary>
        /// LAST_INSERT_ROWID is tracked per connection, so it must run on the same connection as
        /// the INSERT and before that connection is disposed; this is why both commands share
        /// ds.m_dbConnection.
        /// </summary>
        private async Task<int> InsertAsync(string tableName, string columns, string values, SQLiteDatabase ds, Ref<int> rowid, bool maintain = false)
        {
            // If the INSERT or the rowid query throws, the catch falls through to return -1 and
            // rowid.Value is left untouched.
            int i = -1;

            string command = string.Concat("INSERT INTO ", tableName, "(", columns, ") VALUES(", values, "); ");
            try
            {
                ds.m_dbConnection = ds.m_dbConnection ?? new SQLiteConnection(ds.m_dbConnectionStr);
                using (var cmd = new SQLiteCommand(command, ds.m_dbConnection))
                {
                    using (var getLastRowId = new SQLiteCommand("SELECT LAST_INSERT_ROWID()", ds.m_dbConnection))
                    {
                        if (!ds.m_dbConnection.State.HasFlag(ConnectionState.Open))
                        {
                            ds.m_dbConnection.Close();
                            await ds.m_dbConnection.OpenAsync();
                        }
                        i = await cmd.ExecuteNonQueryAsync();
                        // The 64-bit rowid from SQLite is converted to int.
                        rowid.Value = Convert.ToInt32(await getLastRowId.ExecuteScalarAsync());
                        // Returning from inside try still runs finally, so the connection is
                        // released here unless maintain is true.
                        return i;
                    }
                }
            }
            catch (SystemException)
            {
            }
            finally
            {
                if (!maintain)
                {
                    ds.m_dbConnection?.Dispose();
                    ds.m_dbConnection = null;
                }
            }

            return -1;
        }

        /// <summary>
        /// Same quoting rules as the other InsertAsync; the rowid of the new row is written to
        /// rowid.Value, and the affected count (1 on success, -1 on failure) is returned.
        /// </summary>
        public async Task<int> InsertAsync(string tableName, Dictionary<string, string> data, Ref<int> rowid, bool maintain = false)
        {
            var columns = string.Empty;
            var values = string.Empty;
            foreach (var val in data)
            {
                columns += string.Format("{0},", val.Key);
                values += string.Format("'{0}',", val.Value?.Replace("'", "''"));
            }
            columns = columns.TrimEnd(',');
            values = values.TrimEnd(',');

            return await Task.Run(() => InsertAsync(tableName, columns, values, this, rowid, maintain)).ConfigureAwait(false);
        }

        public async Task<int> DeleteAsync(string tableName, string where, bool maintain = false)
        {
            // Only rows matching where are deleted; to empty a whole table, ClearTableAsync is
            // used.
            return await ExecuteNonQueryAsync(string.Concat("DELETE FROM ", tableName, " WHERE ", where, "; "), maintain);
        }

        /// <summary>
        /// Clears all tables in database; database size unchanged
        /// </summary>
        public async Task<bool> ClearDatabaseAsync()
        {
            try
            {
                // Clear all tables in the database
                foreach (DataRow r in (await GetDataTableAsync("SELECT name FROM sqlite_master WHERE type='table' AND name NOT LIKE 'sqlite_%';", true)).Rows)
                {
                    // The bool from ClearTableAsync is not checked, so the method returns true
                    // whenever the loop completes, even if some DELETEs failed.
                    await ClearTableAsync(r["name"].ToString(), true);
                }
                CloseConnection();
                return true;
            }
            catch (SystemException)
            {
                return false;
            }
        }
  
        public async Task<bool> ClearTableAsync(string table, bool maintain = false)
        {
            // DELETE without WHERE removes every row; the result is false only when
            // ExecuteNonQueryAsync reports -1.
            return await ExecuteNonQueryAsync(string.Concat("DELETE FROM ", table), maintain) != -1;
        }

        /// <summary>
        /// Closes and releases the connection to the database.
        /// A new connection is opened by the next query.
        /// </summary>
        public void CloseConnection()
        {
            // A null connection counts as Closed; a connection that exists but is already Closed
            // is left in place rather than disposed.
            if ((m_dbConnection?.State ?? ConnectionState.Closed) != ConnectionState.Closed)
            {
                m_dbConnection?.Dispose();
                m_dbConnection = null;
            }
        }
        #endregion

        #region Fields

        /// <summary>
        /// Fixed at construction; it carries the resolved path and, unless writable, the read-only
        /// flag.
        /// </summary>
        private readonly string m_dbConnectionStr;
        /// <summary>
        /// Null means that the next query creates a fresh connection; it is non-null between calls
        /// only after a maintain=true call.
        /// </summary>
        private SQLiteConnection m_dbConnection; // per instance, so that multiple SQLiteDatabase objects don't share the same SQLiteConnection object

        #endregion
    }

}
