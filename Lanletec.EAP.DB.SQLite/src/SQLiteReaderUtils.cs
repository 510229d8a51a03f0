/*
 * Reads one typed column of the current row by column name and substitutes a default when the
 * column holds database NULL. Each getter resolves the name to an ordinal with GetOrdinal and
 * checks IsDBNull before calling the typed reader method, so a NULL never reaches the typed
 * conversion. The shorter overloads fix the defaults: null for strings, 0 for the integer types,
 * NaN for float and double, and DateTime.MinValue for dates. SQLiteDBUtils.ReadProperty calls
 * these shorter forms when it fills objects.
 */
using System;
using System.Text;
using System.Data.SQLite;

namespace Lanletec.EAP.DB.SQLite
{
    /// <summary>
    /// SQLite读取器辅助类。
    /// </summary>
    public class SQLiteReaderUtils
    {
        #region SQLiteReader 取值

        /// <summary>
        /// 获取指定列的字符串值，如果为数据库空值，返回null。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <returns>指定列的字符串值，如果为数据库空值，返回null。</returns>
        public static string GetString(SQLiteDataReader reader, string name)
        {
            // A null default lets callers tell a NULL column apart from a stored empty string.
            return GetString(reader, name, null);
        }

        /// <summary>
        /// 获取指定列的字符串值，如果为数据库空值，返回默认值。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <param name="defaultValue">默认值。</param>
        /// <returns>指定列的字符串值，如果为数据库空值，返回默认值。</returns>
        public static string GetString(SQLiteDataReader reader, string name, string defaultValue)
        {
            // The ordinal is resolved on every call, so reading many rows repeats the name lookup
            // for each of them.
            int ordinal = reader.GetOrdinal(name);

            // IsDBNull is checked first so that defaultValue, not the typed getter, handles a NULL
            // column.
            if (reader.IsDBNull(ordinal))
            {
                return defaultValue;
            }

            return reader.GetString(ordinal);
        }

        /// <summary>
        /// 获取指定列的Int16的值，如果为数据库空值，返回0。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <returns>指定列的Int16的值，如果为数据库空值，返回0。</returns>
        public static short GetShort(SQLiteDataReader reader, string name)
        {
            // With the default of 0, NULL cannot be told apart from a stored 0; pass another
            // defaultValue when that difference matters.
            return GetShort(reader, name, 0);
        }

        /// <summary>
        /// 获取指定列的Int16的值，如果为数据库空值，返回默认值。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <param name="defaultValue">默认值。</param>
        /// <returns>指定列的Int16的值，如果为数据库空值，返回默认值。</returns>
        public static short GetShort(SQLiteDataReader reader, string name, short defaultValue)
        {
            int ordinal = reader.GetOrdinal(name);

            if (reader.IsDBNull(ordinal))
            {
                return defaultValue;
            }

            // Non-NULL values go through the reader's own Int16 conversion.
            return reader.GetInt16(ordinal);
        }

        /// <summary>
        /// 获取指定列的Int32的值，如果为数据库空值，返回0。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <returns>指定列的Int32的值，如果为数据库空值，返回0。</returns>
        public static int GetInt(SQLiteDataReader reader, string name)
        {
            // ReadProperty also uses this path for enum properties, so a NULL enum column becomes
            // the enum value 0.
            return GetInt(reader, name, 0);
        }

        /// <summary>
        /// 获取指定列的Int32的值，如果为数据库空值，返回默认值。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <param name="defaultValue">默认值。</param>
        /// <returns>指定列的Int32的值，如果为数据库空值，返回默认值。</returns>
        public static int GetInt(SQLiteDataReader reader, string name, int defaultValue)
        {
            int ordinal = reader.GetOrdinal(name);

            if (reader.IsDBNull(ordinal))
            {
                return defaultValue;
            }

            return reader.GetInt32(ordinal);
        }

        /// <summary>
        /// 获取指定列的Int64的值，如果为数据库空值，返回0。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <returns>指定列的Int64的值，如果为数据库空值，返回0。</returns>
        public static long GetLong(SQLiteDataReader reader, string name)
        {
            // The default is 0, as with the other integer getters.
            return GetLong(reader, name, 0);
        }

        /// <summary>
        /// 获取指定列的Int64的值，如果为数据库空值，返回默认值。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <param name="defaultValue">默认值。</param>
        /// <returns>指定列的Int64的值，如果为数据库空值，返回默认值。</returns>
        public static long GetLong(SQLiteDataReader reader, string name, long defaultValue)
        {
            int ordinal = reader.GetOrdinal(name);

            if (reader.IsDBNull(ordinal))
            {
                return defaultValue;
            }

            return reader.GetInt64(ordinal);
        }

        /// <summary>
        /// 获取指定列的Float的值，如果为数据库空值，返回float.NaN。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <returns>指定列的Float的值，如果为数据库空值，返回float.NaN。</returns>
        public static float GetFloat(SQLiteDataReader reader, string name)
        {
            // NaN never equals itself, so callers must test the result with float.IsNaN rather
            // than comparing it with float.NaN.
            return GetFloat(reader, name, float.NaN);
        }

        /// <summary>
        /// 获取指定列的Float的值，如果为数据库空值，返回默认值。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <param name="defaultValue">默认值。</param>
        /// <returns>指定列的Float的值，如果为数据库空值，返回默认值。</returns>
        public static float GetFloat(SQLiteDataReader reader, string name, float defaultValue)
        {
            int ordinal = reader.GetOrdinal(name);

            if (reader.IsDBNull(ordinal))
            {
                return defaultValue;
            }

            return reader.GetFloat(ordinal);
        }

        /// <summary>
        /// 获取指定列的Double的值，如果为数据库空值，返回double.NaN。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <returns>指定列的Double的值，如果为数据库空值，返回double.NaN。</returns>
        public static double GetDouble(SQLiteDataReader reader, string name)
        {
            // Uses the same NaN convention as GetFloat; test the result with double.IsNaN.
            return GetDouble(reader, name, double.NaN);
        }

        /// <summary>
        /// 获取指定列的Double的值，如果为数据库空值，返回默认值。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <param name="defaultValue">默认值。</param>
        /// <returns>指定列的Double的值，如果为数据库空值，返回默认值。</returns>
        public static double GetDouble(SQLiteDataReader reader, string name, double defaultValue)
        {
            int ordinal = reader.GetOrdinal(name);

            if (reader.IsDBNull(ordinal))
            {
                return defaultValue;
            }

            return reader.GetDouble(ordinal);
        }

        /// <summary>
        /// 获取指定列的日期时间的值，如果为数据库空值，返回DateTime.MinValue。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <returns>指定列的日期时间的值，如果为数据库空值，返回DateTime的最小值。</returns>
        public static DateTime GetDateTime(SQLiteDataReader reader, string name)
        {
            // DateTime.MinValue marks a NULL column, so comparing against it detects an absent
            // date.
            return GetDateTime(reader, name, DateTime.MinValue);
        }

        /// <summary>
        /// 获取指定列的日期时间的值，如果为数据库空值，返回默认值。
        /// </summary>
        /// <param name="reader">数据库读取器。</param>
        /// <param name="name">指定列的名称。</param>
        /// <param name="defaultValue">默认值。</param>
        /// <returns>指定列的日期时间的值，如果为数据库空值，返回默认值。</returns>
        public static DateTime GetDateTime(SQLiteDataReader reader, string name, DateTime defaultValue)
        {
            int ordinal = reader.GetOrdinal(name);

            if (reader.IsDBNull(ordinal))
            {
                return defaultValue;
            }

            return reader.GetDateTime(ordinal);
        }

        #endregion
    }
}
