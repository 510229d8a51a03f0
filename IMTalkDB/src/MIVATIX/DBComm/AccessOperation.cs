/*
 * Maps SQLite query rows to objects by reflection and turns objects into write statements. Each
 * row becomes a new instance whose public properties are filled from columns of the same name,
 * read through DBReaderUtils according to the property's CLR type. ReadList and its generic form
 * call the single-row Read repeatedly, each call advancing the shared reader by one row, until it
 * reports no row. Inserts, updates and deletes build or take SQL text and hand it to AccessExc,
 * returning its bool result.
 */
using System.Data.SQLite;

namespace MIVATIX.DBComm
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;

    public class AccessOperation
    {
        /// <summary>
        /// Advances the reader by one row. Only if a row exists is a T created through its public
        /// parameterless constructor and every public property set from its column; otherwise
        /// default(T), which is null for classes, is returned and nothing is created.
        /// </summary>
        public static T Read<T>(System.Data.SQLite.SQLiteDataReader reader)
        {
            if (reader.Read())
            {
                T tobj = Activator.CreateInstance<T>();
                PropertyInfo[] infos = typeof(T).GetProperties();
                foreach (PropertyInfo pInfo in infos)
                {
                    object obj2 = ReadProperty(reader, pInfo);
                    pInfo.SetValue(tobj, obj2, null);
                }
                return tobj;
            }
            return default(T);
        }
        /// <summary>
        /// Builds a List of itemType at runtime with MakeGenericType, so callers get a properly
        /// typed list behind IList, then adds one object per remaining row until Read returns null.
        /// </summary>
        public static IList ReadList(System.Data.SQLite.SQLiteDataReader reader, System.Type itemType)
        {
            Type type = typeof(List<>);
            IList list = (IList)Activator.CreateInstance(type.MakeGenericType(new Type[] { itemType }));
            while (true)
            {
                object item = Read(reader, itemType);
                if (item == null)
                {
                    break;
                }
                list.Add(item);
            }
            return list;
        }
        /// <summary>
        /// Collects rows in reader order; the loop ends when Read&lt;T&gt; returns null, which for
        /// a class type marks the end of the rows.
        /// </summary>
        public static List<T> ReadList<T>(System.Data.SQLite.SQLiteDataReader reader)
        {
            List<T> list = new List<T>();
            while (true)
            {
                T item = Read<T>(reader);
                if (item == null)
                {
                    break;
                }
                list.Add(item);
            }
            return list;
        }
        private static DbType ConvertTypeForPrepareParam(PropertyInfo pInfo)
        {
            Type propertyType = pInfo.PropertyType;
            if (propertyType == typeof(string))
            {
                return DbType.String;
            }
            if (propertyType == typeof(float))
            {
                return DbType.Single;
            }
            if (propertyType == typeof(int))
            {
                return DbType.Int32;
            }
            if (propertyType == typeof(DateTime))
            {
                return DbType.DateTime;
            }
            if (propertyType.IsEnum)
            {
                return DbType.Int32;
            }
            return DbType.String;
        }
        private static object ConvertTypeForSetParam(PropertyInfo pInfo, object obj)
        {
            Type propertyType = pInfo.PropertyType;
            if (propertyType == typeof(string))
            {
                object o = pInfo.GetValue(obj, null);
                if (o == null)
                {
                    return "";
                }
                return o;
            }
            if (propertyType == typeof(float))
            {
                return pInfo.GetValue(obj, null);
            }
            if (propertyType == typeof(int))
            {
                return pInfo.GetValue(obj, null);
            }
            if (propertyType == typeof(DateTime))
            {
                object time = pInfo.GetValue(obj, null);
                if (time == null)
                {
                    return new DateTime(2000, 1, 1);
                }
                return time;
            }
            if (propertyType.IsEnum)
            {
                return (int)pInfo.GetValue(obj, null);
            }
            return null;
        }
        public static object Read(System.Data.SQLite.SQLiteDataReader reader, System.Type type)
        {
            if (reader.Read())
            {
                PropertyInfo[] infos = type.GetProperties();
                object tobj = Activator.CreateInstance(type);
                foreach (PropertyInfo pInfo in infos)
                {
                    object obj2 = ReadProperty(reader, pInfo);
                    pInfo.SetValue(tobj, obj2, null);
                }
                return tobj;
            }
            return null;
        }

        /// <summary>
        /// Looks up the column whose name equals the property name and picks the DBReaderUtils
        /// getter by the property's exact type. Types outside string, double, float, long, short,
        /// int, DateTime and enums, such as bool or nullable ints, yield null.
        /// </summary>
        private static object ReadProperty(System.Data.SQLite.SQLiteDataReader reader, PropertyInfo propertyInfo)
        {
            Type propertyType = propertyInfo.PropertyType;
            string columnName = propertyInfo.Name;
            if (propertyType == typeof(string))
            {
                return DBReaderUtils.GetString(reader, columnName);
            }
            if (propertyType == typeof(double))
            {
                return DBReaderUtils.GetDouble(reader, columnName);
            }
            if (propertyType == typeof(float))
            {
                return DBReaderUtils.GetFloat(reader, columnName);
            }
            if (propertyType == typeof(long))
            {
                return DBReaderUtils.GetLong(reader, columnName);
            }
            if (propertyType == typeof(short))
            {
                return DBReaderUtils.GetShort(reader, columnName);
            }
            if (propertyType == typeof(int))
            {
                return DBReaderUtils.GetInt(reader, columnName);
            }
            if (propertyType == typeof(DateTime))
            {
                return DBReaderUtils.GetDateTime(reader, columnName);
            }
            if (propertyType.IsEnum)
            {
                // Enums are stored as integers: a column value of 2 becomes the string "2", which
                // Enum.Parse turns into the enum value 2.
                return Enum.Parse(propertyType, DBReaderUtils.GetInt(reader, columnName).ToString(), false);
            }
            return null;
        }
        /// <summary>
        /// Builds the statement from obj and tableName with DBSQLStatement.WrapInsertSql and runs
        /// it through AccessExc.ExeSql, whose bool is returned.
        /// </summary>
        public static bool Insert(object obj, string tableName)
        {
            string sql = DBSQLStatement.WrapInsertSql(obj, tableName);
            return AccessExc.ExeSql(sql);
        }
        /// <summary>
        /// Builds one statement per item in list order and passes them all to AccessExc.ExeSqlList
        /// in a single call, so the result reflects the whole batch; an empty list passes an empty
        /// batch.
        /// </summary>
        public static bool InsertList<T>(List<T> objList, string tablename)
        {
            List<string> list = new List<string>();
            for (int i = 0; i < objList.Count; i++)
            {
                list.Add(DBSQLStatement.WrapInsertSql<T>(objList[i], tablename));
            }
            return AccessExc.ExeSqlList(list);
        }
        public static bool Delete(string sql)
        {
            return AccessExc.ExeSql(sql);
        }
        /// <summary>
        /// Builds the statement from obj, tableName and whereFields via
        /// DBSQLStatement.WrapUpdateSql, then runs it with AccessExc.ExeSql and returns its result.
        /// </summary>
        public static bool Updae(object obj, string tableName, string[] whereFields)
        {
            string sql = DBSQLStatement.WrapUpdateSql(obj, tableName, whereFields);
            return AccessExc.ExeSql(sql);
        }
    }
}
