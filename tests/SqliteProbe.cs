using System.Data.SQLite;
using Xunit;
public class SqliteProbe { [Fact] public void Opens() { using var c = new SQLiteConnection("Data Source=:memory:"); c.Open(); using var cmd = new SQLiteCommand("select sqlite_version()", c); Assert.NotNull(cmd.ExecuteScalar()); } }
