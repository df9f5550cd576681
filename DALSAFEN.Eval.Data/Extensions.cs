/*
 * Typed DataRow readers that return a default value instead of throwing when the row is null, the
 * column is missing or the cell holds another type. HasColumn guards every reader before the cell
 * is touched.
 */
using System;
using System.Data;
using System.Linq;

namespace DALSAFEN.Eval.Data
{
    public static class Extensions
    {
        public static double GetDouble(this DataRow row, string column)
        {
            // The type test does not convert, so a cell holding a long or DBNull returns 0.0 and
            // not its numeric value.
            if (row.HasColumn(column) && row[column] is double)
            {
                return (double)row[column];
            }
            return 0.0;
        }

        public static long GetLong(this DataRow row, string column)
        {
            if (row.HasColumn(column) && row[column] is long)
            {
                return (long)row[column];
            }
            return 0;
        }

        public static string GetString(this DataRow row, string column)
        {
            if (row.HasColumn(column) && row[column] is string)
            {
                return (string)row[column];
            }
            return string.Empty;
        }

        public static T GetEnumString<T>(this DataRow row, string column)
        {
            var value = (row.HasColumn(column) && row[column] is string) ? (string)row[column] : string.Empty;
            // Enum.IsDefined needs an exact, case-sensitive member name, so "red" for a member Red
            // falls through to default(T), as does any non-enum T.
            if (typeof(T).IsEnum && Enum.IsDefined(typeof(T), value))
            {
                return (T)Enum.Parse(typeof(T), value);
            }
            return default(T);
        }

        public static bool GetBool(this DataRow row, string column)
        {
            // Only a nonzero long cell is true; missing, DBNull or other-typed cells are false.
            return row.HasColumn(column) && row[column] is long && ((long)row[column] != 0);
        }

        public static DateTime GetDateTime(this DataRow row, string column)
        {
            if (row.HasColumn(column) && row[column] is DateTime)
            {
                return ((DateTime)row[column]);
            }
            return default(DateTime);
        }

        private static bool HasColumn(this DataRow row, string column)
        {
            return row != null && row.Table.Columns.Contains(column);
        }
    }
}
