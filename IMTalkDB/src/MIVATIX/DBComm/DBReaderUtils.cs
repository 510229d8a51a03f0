/*
 * Static helpers that read one column of the reader's current row by column name. Each typed
 * getter finds the column with GetOrdinal and returns a default when the value is DBNull, or the
 * typed value otherwise. The overloads without a default use null for strings, 0 for short, int
 * and long, and NaN for float and double. The reader must already sit on a row, that is, after
 * Read has returned true.
 */
using System;
using System.Text;
using System.Data.SQLite;

namespace MIVATIX.DBComm
{
    public class DBReaderUtils
    {
        /// <summary>
        /// 取得reader某个位置的字符串值
        /// </summary>
        /// <param name="name">字段名</param>
        public static string GetString(SQLiteDataReader reader, string name)
        {
            return GetString(reader, name, null);
        }

        /// <summary>
        /// 取得reader某个位置的字符串值
        /// </summary>
        /// <param name="name">字段名</param>
        /// <param name="defaultValue">当值为空时的默认值</param>
        public static string GetString(SQLiteDataReader reader, string name, string defaultValue)
        {
            // The column index is looked up on every call, not cached, so reading many rows
            // repeats the name lookup.
            int order = reader.GetOrdinal(name);
            return reader.IsDBNull(order) ? defaultValue : reader.GetString(order);
        }

        /// <summary>
        /// 取得reader某个位置的short类型值
        /// </summary>
        /// <param name="name">字段名</param>
        public static short GetShort(SQLiteDataReader reader, string name)
        {
            return GetShort(reader, name, 0);
        }

        /// <summary>
        /// 取得reader某个位置的short类型值
        /// </summary>
        /// <param name="name">字段名</param>
        /// <param name="defaultValue">当值为空时的默认值</param>
        public static short GetShort(SQLiteDataReader reader, string name, short defaultValue)
        {
            int order = reader.GetOrdinal(name);
            // Only DBNull is replaced: a NULL column with defaultValue 5 gives 5, while a stored 0
            // gives 0.
            return reader.IsDBNull(order) ? defaultValue : reader.GetInt16(order);
        }

        /// <summary>
        /// 取得reader某个位置的int类型值
        /// </summary>
        /// <param name="name">字段名</param>
        public static int GetInt(SQLiteDataReader reader, string name)
        {
            // Defaulting to 0 means a NULL column and a stored 0 look the same to the caller.
            return GetInt(reader, name, 0);
        }

        /// <summary>
        /// 取得reader某个位置的int类型值
        /// </summary>
        /// <param name="name">字段名</param>
        /// <param name="defaultValue">当值为空时的默认值</param>
        public static int GetInt(SQLiteDataReader reader, string name, int defaultValue)
        {
            int order = reader.GetOrdinal(name);
            return reader.IsDBNull(order) ? defaultValue : reader.GetInt32(order);
        }

        /// <summary>
        /// 取得reader某个位置的long类型值
        /// </summary>
        /// <param name="name">字段名</param>
        public static long GetLong(SQLiteDataReader reader, string name)
        {
            // Same 0 default as GetInt, so NULL and 0 cannot be told apart.
            return GetLong(reader, name, 0);
        }

        /// <summary>
        /// 取得reader某个位置的long类型值
        /// </summary>
        /// <param name="name">字段名</param>
        /// <param name="defaultValue">当值为空时的默认值</param>
        public static long GetLong(SQLiteDataReader reader, string name, long defaultValue)
        {
            int order = reader.GetOrdinal(name);
            return reader.IsDBNull(order) ? defaultValue : reader.GetInt64(order);
        }

        /// <summary>
        /// 取得reader某个位置的float类型值
        /// </summary>
        /// <param name="name">字段名</param>
        public static float GetFloat(SQLiteDataReader reader, string name)
        {
            // NaN marks a NULL column; test for it with float.IsNaN, since NaN never equals itself
            // and == NaN is always false.
            return GetFloat(reader, name, Single.NaN);
        }

        /// <summary>
        /// 取得reader某个位置的float类型值
        /// </summary>
        /// <param name="name">字段名</param>
        /// <param name="defaultValue">当值为空时的默认值</param>
        public static float GetFloat(SQLiteDataReader reader, string name, float defaultValue)
        {
            int order = reader.GetOrdinal(name);
            return reader.IsDBNull(order) ? defaultValue : reader.GetFloat(order);
        }

        /// <summary>
        /// 取得reader某个位置的浮点类型值
        /// </summary>
        /// <param name="name">字段名</param>
        public static double GetDouble(SQLiteDataReader reader, string name)
        {
            // Same NaN rule as GetFloat; check the result with double.IsNaN.
            return GetDouble(reader, name, Double.NaN);
        }

        /// <summary>
        /// 取得reader某个位置的浮点类型值
        /// </summary>
        /// <param name="name">字段名</param>
        /// <param name="defaultValue">当值为空时的默认值</param>
        public static double GetDouble(SQLiteDataReader reader, string name, double defaultValue)
        {
            int order = reader.GetOrdinal(name);
            return reader.IsDBNull(order) ? defaultValue : reader.GetDouble(order);
        }

        /// <summary>
        /// 取得reader某个位置的日期时间值
        /// </summary>
        /// <param name="name">字段名</param>
        public static DateTime GetDateTime(SQLiteDataReader reader, string name)
        {
            // Unlike the other getters there is no DBNull check and no default overload, so a NULL
            // column goes straight to GetDateTime.
            int order = reader.GetOrdinal(name);
            return reader.GetDateTime(order);
        }

    }
}
