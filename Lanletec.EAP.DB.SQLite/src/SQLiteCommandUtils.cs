/*
 * Adds or updates parameters on a SQLiteCommand, sending null as DBNull.Value so that an absent
 * value reaches the database as SQL NULL. The Add overloads append new parameters. The
 * SetParameterValue overloads overwrite the value of a parameter that already exists, and
 * SQLiteDBUtils relies on them when it re-runs one prepared command for each item of a list.
 */
using System;
using System.Data.SQLite;

namespace Lanletec.EAP.DB.SQLite
{
    /// <summary>
    /// SQLite数据库操作命令辅助类。
    /// </summary>
    public class SQLiteCommandUtils
    {
        /// <summary>
        /// 在数据访问类中添加参数。
        /// </summary>
        /// <param name="cmd">数据访问类实例。</param>
        /// <param name="name">参数名称。</param>
        /// <param name="value">参数值。</param>
        public static void Add(SQLiteCommand cmd, string name, object value)
        {
            // Both a C# null and an existing DBNull are normalized to DBNull.Value before the
            // parameter is created.
            if (value == null || value is System.DBNull)
            {
                cmd.Parameters.Add(new SQLiteParameter(name, DBNull.Value));
            }
            else
            {
                cmd.Parameters.Add(new SQLiteParameter(name, value));
            }
        }

        /// <summary>
        /// 设置SQLite数据库参数化查询中的参数的值。
        /// </summary>
        /// <param name="parameter">SQLite参数化查询中的参数。</param>
        /// <param name="value">参数值。</param>
        public static void SetParameterValue(SQLiteParameter parameter, object value)
        {
            // The parameter object keeps its name and DbType; only its Value changes, so a
            // prepared command can run again with new data.
            if (value == null || value is System.DBNull)
            {
                parameter.Value = DBNull.Value;
            }
            else
            {
                parameter.Value = value;
            }
        }

        /// <summary>
        /// 设置SQLite数据库参数化查询中的参数的值。
        /// </summary>
        /// <param name="cmd">数据访问类。</param>
        /// <param name="name">参数名称。</param>
        /// <param name="value">参数值。</param>
        public static void SetParameterValue(SQLiteCommand cmd, string name, object value)
        {
            if (value == null || value is System.DBNull)
            {
                // The indexer looks the parameter up by name, so it must already be in
                // cmd.Parameters, for example added earlier by SQLiteDBUtils.PrepareParameters.
                cmd.Parameters[name].Value = DBNull.Value;
            }
            else
            {
                cmd.Parameters[name].Value = value;
            }
        }

        /// <summary>
        /// 在数据访问类中添加日期和时间参数。
        /// </summary>
        /// <param name="cmd">数据访问类实例。</param>
        /// <param name="name">参数名称。</param>
        /// <param name="datetime">日期和时间参数值。</param>
        public static void Add(SQLiteCommand cmd, string name, DateTime? datetime)
        {
            // A DateTime? without a value is sent as NULL, not as DateTime.MinValue or any other
            // placeholder date.
            if (datetime.HasValue && datetime != null)
            {
                cmd.Parameters.Add(new SQLiteParameter(name, (object)datetime.Value));
            }
            else
            {
                cmd.Parameters.Add(new SQLiteParameter(name, DBNull.Value));
            }
        }

        /// <summary>
        /// 在数据访问类中添加时间跨度参数。
        /// </summary>
        /// <param name="cmd">数据访问类实例。</param>
        /// <param name="name">参数名称。</param>
        /// <param name="timespan">时间跨度类值。</param>
        public static void Add(SQLiteCommand cmd, string name, TimeSpan? timespan)
        {
            if (timespan.HasValue && timespan != null)
            {
                // Durations are stored as total seconds in a double, for example 1 minute 30
                // seconds becomes 90.0 and 500 milliseconds becomes 0.5.
                cmd.Parameters.Add(new SQLiteParameter(name, timespan.Value.TotalSeconds));
            }
            else
            {
                cmd.Parameters.Add(new SQLiteParameter(name, DBNull.Value));
            }
        }
    }
}
