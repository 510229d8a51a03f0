/*
 * Maps objects to SQLite rows and back by reflection over their public properties, using each
 * property name both as the column name and, with an @ prefix, as the parameter name. Reading
 * advances a SQLiteDataReader one row at a time and fills a new instance through ReadProperty and
 * SQLiteReaderUtils. Writing builds the statement text with the Wrap methods, binds values through
 * AddParameter or through PrepareParameters plus SetParameterValue, and runs the command on the
 * transaction's own connection. The SQLiteDataBase overloads pass that database's
 * CurrentTransaction for the calling thread, so a transaction must have been begun on that thread
 * first. ReadProperty, ConvertTypeForPrepareParam and ConvertTypeForSetParam share one set of
 * supported property types.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SQLite;
using System.Reflection;
using System.Collections;
using System.Data;

namespace Lanletec.EAP.DB.SQLite
{
    /// <summary>
    /// SQLite数据库操作辅助类。
    /// </summary>
    public class SQLiteDBUtils
    {
        #region SQLiteReader Read

        /// <summary>
        /// 读取一行数据，如果具有数据行返回对象，否则返回null。
        /// </summary>
        /// <param name="reader">数据库数据读取器。</param>
        /// <param name="type">将数据行转换成的类型。</param>
        /// <returns>将数据行转换成的类型的对象，如果没有数据行返回null。</returns>
        public static Object Read(SQLiteDataReader reader, Type type)
        {
            // Each call consumes at most one row. When no row is left, it returns null without
            // creating an instance, and ReadList uses that null to detect the end.
            if (reader.Read())
            {
                // Every public property is filled, so the result set needs a column named after
                // each property whose type ReadProperty supports. Activator.CreateInstance needs a
                // public parameterless constructor.
                PropertyInfo[] propertyInfos = type.GetProperties();
                Object obj = Activator.CreateInstance(type);
                foreach (PropertyInfo propertyInfo in propertyInfos)
                {
                    object value = ReadProperty(reader, propertyInfo);
                    // Properties of unsupported types are given the null that ReadProperty returns
                    // for them.
                    propertyInfo.SetValue(obj, value, null);
                }

                return obj;
            }

            return null;
        }

        /// <summary>
        /// 读取一行数据，如果具有数据行返回对象，否则返回null。
        /// </summary>
        /// <typeparam name="T">指定的数据类型。</typeparam>
        /// <param name="reader">数据库数据读取器。</param>
        /// <returns>将数据行转换成的类型的对象，如果没有数据行返回null。</returns>
        public static T Read<T>(SQLiteDataReader reader)
        {
            // Behaves row by row like the Type overload. When no row is left the result is
            // default(T), which is null only when T is a reference type.
            if (reader.Read())
            {
                T result = Activator.CreateInstance<T>();

                PropertyInfo[] propertyInfos = typeof(T).GetProperties();
                foreach (PropertyInfo propertyInfo in propertyInfos)
                {
                    object value = ReadProperty(reader, propertyInfo);
                    propertyInfo.SetValue(result, value, null);
                }

                return result;
            }

            return default(T);
        }

        /// <summary>
        /// 将当前数据连接中当前的数据表读取为对象列表。
        /// </summary>
        /// <param name="reader">数据库数据读取器。</param>
        /// <param name="itemType">将数据行转换成的类型。</param>
        /// <returns>对象列表。</returns>
        public static IList ReadList(SQLiteDataReader reader, Type itemType)
        {
            Type listType = typeof(List<>);
            // MakeGenericType builds List<itemType>, so the returned IList is strongly typed, for
            // example a List<Item> when itemType is Item.
            IList list = (IList)Activator.CreateInstance(listType.MakeGenericType(itemType));

            // Loops until Read reports that the reader is exhausted; an empty result set gives an
            // empty list, not null.
            while (true)
            {
                Object obj = SQLiteDBUtils.Read(reader, itemType);
                if (obj == null)
                {
                    break;
                }
                else
                {
                    list.Add(obj);
                }
            }

            return list;
        }

        /// <summary>
        /// 将当前数据连接中当前的数据表读取为对象列表。
        /// </summary>
        /// <typeparam name="T">对象类型。</typeparam>
        /// <param name="reader">数据库数据读取器。</param>
        /// <returns>对象列表。</returns>
        public static List<T> ReadList<T>(SQLiteDataReader reader)
        {
            List<T> list = new List<T>();
            while (true)
            {
                T item = SQLiteDBUtils.Read<T>(reader);
                // The loop ends when Read<T> returns null, which happens once no row is left and T
                // is a reference type.
                if (item == null)
                {
                    break;
                }
                else
                {
                    list.Add(item);
                }
            }

            return list;
        }

        #endregion

        #region SQLiteDataBase 数据操作

        /// <summary>
        /// 向数据表插入对象。
        /// </summary>
        /// <param name="obj">需要插入的对象。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="database">SQLite数据库类。</param>
        /// <returns>成功插入的行数。</returns>
        public static int Insert(Object obj, string tableName, SQLiteDataBase database)
        {
            // Uses the calling thread's current transaction. If no transaction was begun on this
            // thread, null is passed on and the call fails when it reads trans.Connection.
            return Insert(obj, tableName, database.CurrentTransaction);
        }

        /// <summary>
        /// 向数据表插入对象。
        /// </summary>
        /// <param name="obj">需要插入的对象。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="trans">SQLite事务类。</param>
        /// <returns>成功插入的行数。</returns>
        public static int Insert(Object obj, string tableName, SQLiteTransaction trans)
        {
            // The statement comes from the object's runtime type. For example, an object with Id
            // and Name inserted into table T gives insert into T ('Id','Name') values(@Id,@Name).
            string sql = WrapInsertSql(obj.GetType(), tableName);
            // The command is bound to the transaction's own connection so that the insert takes
            // part in that transaction; the using block disposes the command after it runs.
            using (SQLiteCommand cmd = new SQLiteCommand(sql, trans.Connection, trans))
            {
                // Adds one parameter per public property, under the same @names that the statement
                // text uses.
                AddParameter(cmd, obj);

                // Returns the affected-row count that SQLite reports, which is 1 for a successful
                // single-row insert.
                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 向数据表插入对象列表。
        /// </summary>
        /// <typeparam name="T">插入对象类型。</typeparam>
        /// <param name="list">要插入的对象列表。</param>
        /// <param name="tableName">数据库表名称。</param>
        /// <param name="database">SQLite数据库类。</param>
        /// <returns>成功插入的行数。</returns>
        public static int InsertList<T>(List<T> list, string tableName, SQLiteDataBase database)
        {
            return InsertList(list, tableName, database.CurrentTransaction);
        }

        /// <summary>
        /// 向数据表插入对象列表。
        /// </summary>
        /// <typeparam name="T">插入对象类型。</typeparam>
        /// <param name="list">要插入的对象列表。</param>
        /// <param name="tableName">数据库表名称。</param>
        /// <param name="trans">SQLite事务类。</param>
        /// <returns>成功插入的行数。</returns>
        public static int InsertList<T>(List<T> list, string tableName, SQLiteTransaction trans)
        {
            // A null or empty list returns 0 before the transaction is touched, so no statement is
            // built or run.
            if (list == null || list.Count <= 0)
            {
                return 0;
            }

            Int32 count = 0;
            Type type = typeof(T);
            // The SQL and the parameter types come from the static type T, not from each item's
            // runtime type.
            string sql = WrapInsertSql(type, tableName);
            using (SQLiteCommand cmd = new SQLiteCommand(sql, trans.Connection, trans))
            {
                //准备参数，并且准备语句
                PrepareParameters(cmd, type);
                // The parameters are declared once with their DbTypes and the statement is
                // prepared once. Each item then reuses them, and only the values change per
                // iteration.
                cmd.Prepare();

                foreach (T item in list)
                {
                    // Each existing @Name parameter is looked up and its value overwritten, so
                    // every public property of the item must have a matching parameter prepared
                    // from T.
                    SetParameterValue(cmd, item);
                    // The affected counts of the items are summed, for example three items that
                    // each insert one row give 3.
                    count += cmd.ExecuteNonQuery();
                }

                return count;
            }
        }

        /// <summary>
        /// 向数据表更新对象。
        /// </summary>
        /// <param name="obj">需要更新的对象。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="whereField">更新条件。</param>
        /// <param name="database">SQLite数据库类。</param>
        /// <returns>成功更新的行数。</returns>
        public static int Update(object obj, string tableName, string whereField, SQLiteDataBase database)
        {
            // The single field is wrapped in a one-element array, so this path builds its
            // statement with the string[] form of WrapUpdateSql.
            return Update(obj, tableName, new string[] { whereField }, database.CurrentTransaction);
        }

        /// <summary>
        /// 向数据表更新对象。
        /// </summary>
        /// <param name="obj">需要更新的对象。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="whereField">更新条件。</param>
        /// <param name="trans">SQLite事务类。</param>
        /// <returns>成功更新的行数。</returns>
        public static int Update(object obj, string tableName, string whereField, SQLiteTransaction trans)
        {
            return Update(obj, tableName, new string[] { whereField }, trans);
        }

        /// <summary>
        /// 向数据表更新对象。
        /// </summary>
        /// <param name="obj">需要更新的对象。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="whereFields">更新条件。</param>
        /// <param name="database">SQLite数据库类。</param>
        /// <returns>成功更新的行数。</returns>
        public static int Update(object obj, string tableName, string[] whereFields, SQLiteDataBase database)
        {
            return Update(obj, tableName, whereFields, database.CurrentTransaction);
        }

        /// <summary>
        /// 向数据表更新对象。
        /// </summary>
        /// <param name="obj">需要更新的对象。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="whereFields">更新条件。</param>
        /// <param name="trans">SQLite事务类。</param>
        /// <returns>成功更新的行数。</returns>
        public static int Update(object obj, string tableName, string[] whereFields, SQLiteTransaction trans)
        {
            // Example: a type with Id and Name, whereFields {"Id"} and table T give update T set
            // 'Name'=@Name where Id=@Id.
            string sql = WrapUpdateSql(obj.GetType(), tableName, whereFields);
            using (SQLiteCommand cmd = new SQLiteCommand(sql, trans.Connection, trans))
            {
                // Parameters are added for every property, including the where fields, so the
                // placeholders in both the set clause and the where clause get values.
                AddParameter(cmd, obj);

                return cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// 向数据表更新对象列表。
        /// </summary>
        /// <typeparam name="T">更新对象类型。</typeparam>
        /// <param name="list">要更新的对象列表。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="whereField">更新条件。</param>
        /// <param name="database">SQLite数据库类。</param>
        /// <returns>成功更新的行数。</returns>
        public static int UpdateList<T>(List<T> list, string tableName, string whereField, SQLiteDataBase database)
        {
            return UpdateList(list, tableName, whereField, database.CurrentTransaction);
        }

        /// <summary>
        /// 向数据表更新对象列表。
        /// </summary>
        /// <typeparam name="T">更新对象类型。</typeparam>
        /// <param name="list">要更新的对象列表。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="whereField">更新条件。</param>
        /// <param name="trans">SQLite事务类。</param>
        /// <returns>成功更新的行数。</returns>
        public static int UpdateList<T>(List<T> list, string tableName, string whereField, SQLiteTransaction trans)
        {
            return UpdateList(list, tableName, new string[] { whereField }, trans);
        }

        /// <summary>
        /// 向数据表更新对象列表。
        /// </summary>
        /// <typeparam name="T">更新对象类型。</typeparam>
        /// <param name="list">要更新的对象列表。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="whereFields">更新条件。</param>
        /// <param name="database">SQLite数据库类。</param>
        /// <returns>成功更新的行数。</returns>
        public static int UpdateList<T>(List<T> list, string tableName, string[] whereFields, SQLiteDataBase database)
        {
            return UpdateList(list, tableName, whereFields, database.CurrentTransaction);
        }

        /// <summary>
        /// 向数据表更新对象列表。
        /// </summary>
        /// <typeparam name="T">更新对象类型。</typeparam>
        /// <param name="list">要更新的对象列表。</param>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="whereFields">更新条件。</param>
        /// <param name="trans">SQLite事务类。</param>
        /// <returns>成功更新的行数。</returns>
        public static int UpdateList<T>(List<T> list, string tableName, string[] whereFields, SQLiteTransaction trans)
        {
            // A null or empty list returns 0 without building the command.
            if (list == null || list.Count <= 0)
            {
                return 0;
            }

            Int32 count = 0;
            Type type = typeof(T);
            // As in InsertList, the statement is built from T's properties, prepared once and
            // re-executed with new values for each item.
            string sql = WrapUpdateSql(type, tableName, whereFields);
            using (SQLiteCommand cmd = new SQLiteCommand(sql, trans.Connection, trans))
            {
                //准备参数，并且准备语句
                PrepareParameters(cmd, type);
                cmd.Prepare();

                foreach (T item in list)
                {
                    SetParameterValue(cmd, item);
                    // Sums the rows matched by each item's where clause; an item that matches no
                    // row adds 0.
                    count += cmd.ExecuteNonQuery();
                }

                return count;
            }
        }

        /// <summary>
        /// 清空指定数据表。
        /// </summary>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="database">SQLite数据库类。</param>
        /// <returns>成功更新的行数。</returns>
        public static int ClearTable(string tableName, SQLiteDataBase database)
        {
            return ClearTable(tableName, database.CurrentTransaction);
        }

        /// <summary>
        /// 清空指定数据表。
        /// </summary>
        /// <param name="tableName">数据表名称。</param>
        /// <param name="trans">SQLite事务类。</param>
        /// <returns>成功更新的行数。</returns>
        public static int ClearTable(string tableName, SQLiteTransaction trans)
        {
            // Deletes every row, since there is no where clause, and returns the number of rows
            // removed. The table name is placed into the text exactly as given.
            string sql = string.Format("delete from {0}", tableName);
            using (SQLiteCommand cmd = new SQLiteCommand(sql, trans.Connection, trans))
            {
                return cmd.ExecuteNonQuery();
            }
        }

        #endregion

        #region SQLiteDataBase WrapSql

        /// <summary>
        /// 根据对象类型，生成插入语句。
        /// </summary>
        /// <param name="type">对象类型。</param>
        /// <param name="tableName">数据库表名称。</param>
        /// <returns>插入语句。</returns>
        public static string WrapInsertSql(Type type, string tableName)
        {
            string sqlFormat = @"insert into {0} ({1}) values({2})";

            StringBuilder sbProperties = new StringBuilder();
            StringBuilder sbParameters = new StringBuilder();
            // The column list and the parameter list are built from the same property array in the
            // same loop, so the nth column always pairs with the nth @parameter.
            PropertyInfo[] propertyInfos = type.GetProperties();
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                // Each entry is written with a trailing comma; the final comma is removed below.
                sbProperties.AppendFormat("'{0}',", propertyInfo.Name);
                sbParameters.AppendFormat("@{0},", propertyInfo.Name);
            }

            // Trim(',') strips commas at both ends of each list, so 'Id','Name', becomes
            // 'Id','Name'.
            return string.Format(sqlFormat, tableName,
                sbProperties.ToString().Trim(','),
                sbParameters.ToString().Trim(','));
        }

        /// <summary>
        /// 根据对象类型，生成更新语句。
        /// </summary>
        /// <param name="type">对象类型。</param>
        /// <param name="tableName">数据库表名称。</param>
        /// <param name="field">条件字段的名称。</param>
        /// <returns>更新语句。</returns>
        public static string WrapUpdateSql(Type type, string tableName, string field)
        {
            // Builds an update statement whose where clause tests only the one property named by
            // field.
            string sqlFormat = @"update {0} set {1} where {2}";

            StringBuilder sbSet = new StringBuilder();
            PropertyInfo[] propertyInfos = type.GetProperties();
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                // string.Compare with ignoreCase false needs an exact match, so field "id" does
                // not match property Id.
                if (string.Compare(propertyInfo.Name, field, false) == 0)
                {
                    // The matched property becomes the where condition and is left out of the set
                    // list. For example, field Id on a type with Id and Name gives update T set
                    // Name=@Name where Id=@Id.
                    field = propertyInfo.Name + "=@" + propertyInfo.Name;
                }
                else
                {
                    sbSet.AppendFormat("{0}=@{0},", propertyInfo.Name);
                }
            }

            // If no property matches, field goes after where unchanged, so the caller's text is
            // used as the condition as it is.
            return string.Format(sqlFormat, tableName, sbSet.ToString().Trim(','), field);
        }

        /// <summary>
        /// 根据对象类型，生成更新语句。
        /// </summary>
        /// <param name="type">对象类型。</param>
        /// <param name="tableName">数据库表名称。</param>
        /// <param name="whereFields">条件字段的名称。</param>
        /// <returns>更新语句。</returns>
        public static string WrapUpdateSql(Type type, string tableName, string[] whereFields)
        {
            string sqlFormat = @"update {0} set {1} where {2}";

            StringBuilder sbSet = new StringBuilder();
            StringBuilder sbWhere = new StringBuilder();
            PropertyInfo[] propertyInfos = type.GetProperties();
            string name;
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                name = propertyInfo.Name;
                // Array.IndexOf matches names exactly and case-sensitively. A property listed in
                // whereFields goes only into the where clause, never into the set list.
                if (Array.IndexOf(whereFields, name) >= 0)
                {
                    // Conditions after the first are joined with and, for example Id=@Id and
                    // Code=@Code. They follow property order, not the order of the array.
                    if (sbWhere.Length > 0)
                    {
                        sbWhere.Append(" and ");
                    }
                    sbWhere.AppendFormat("{0}=@{0}", name);
                }
                else
                {
                    // Each set entry starts with a space and puts the column name in single
                    // quotes; that leading space survives the comma trim.
                    sbSet.AppendFormat(" '{0}'=@{0},", name);
                }
            }

            // At least one whereFields entry must name a property; otherwise nothing follows where
            // and the statement is incomplete.
            return string.Format(sqlFormat, tableName, sbSet.ToString().Trim(','), sbWhere.ToString());
        }

        #endregion

        #region SQLiteDataBase SetParameters

        /// <summary>
        /// 准备数据访问类的参数化查询语句中参数。
        /// </summary>
        /// <param name="cmd">数据访问类。</param>
        /// <param name="type">对象类型。</param>
        public static void PrepareParameters(SQLiteCommand cmd, Type type)
        {
            // Declares one typed parameter per public property before Prepare is called;
            // SetParameterValue fills in the values later.
            PropertyInfo[] propertyInfos = type.GetProperties();
            DbType dbType;
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                // The DbType comes from the property type, and unsupported types are declared as
                // String.
                dbType = ConvertTypeForPrepareParam(propertyInfo);
                // The names carry the @ prefix so that they match the placeholders the Wrap
                // methods emit and the lookups in SetParameterValue.
                cmd.Parameters.Add(new SQLiteParameter("@" + propertyInfo.Name, dbType));
            }
        }

        /// <summary>
        /// 设置参数化查询中的参数的值。
        /// </summary>
        /// <param name="cmd">数据访问类。</param>
        /// <param name="obj">对象。</param>
        public static void SetParameterValue(SQLiteCommand cmd, Object obj)
        {
            // Uses the object's runtime properties. Values pass through ConvertTypeForSetParam,
            // and null then becomes DBNull.Value in SQLiteCommandUtils.
            PropertyInfo[] propertyInfos = obj.GetType().GetProperties();
            object value;
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                value = ConvertTypeForSetParam(propertyInfo, obj);
                // Overwrites an existing parameter by name instead of adding one, which lets a
                // prepared command be reused for each item.
                SQLiteCommandUtils.SetParameterValue(cmd, "@" + propertyInfo.Name, value);
            }
        }

        /// <summary>
        /// 向数据访问类添加参数。
        /// </summary>
        /// <param name="cmd">数据访问类。</param>
        /// <param name="obj">对象。</param>
        public static void AddParameter(SQLiteCommand cmd, Object obj)
        {
            // Adds a new parameter for each property; Insert and Update call it once on a freshly
            // created command.
            PropertyInfo[] propertyInfos = obj.GetType().GetProperties();
            object value;
            foreach (PropertyInfo propertyInfo in propertyInfos)
            {
                value = ConvertTypeForSetParam(propertyInfo, obj);
                // Null values are turned into DBNull.Value by SQLiteCommandUtils.Add.
                SQLiteCommandUtils.Add(cmd, "@" + propertyInfo.Name, value);
            }
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 读取属性值。
        /// </summary>
        /// <param name="reader">数据库数据读取器。</param>
        /// <param name="propertyInfo">属性信息。</param>
        /// <returns>属性值。</returns>
        private static object ReadProperty(SQLiteDataReader reader, PropertyInfo propertyInfo)
        {
            // The column is looked up by the property's name, so the result set must contain a
            // column with that name for each supported property.
            Type type = propertyInfo.PropertyType;
            string name = propertyInfo.Name;
            // A NULL column maps to the SQLiteReaderUtils defaults: null for string, NaN for float
            // and double, 0 for the integer types and DateTime.MinValue for DateTime.
            if (type == typeof(string))
            {
                return SQLiteReaderUtils.GetString(reader, name);
            }
            else if (type == typeof(double))
            {
                return SQLiteReaderUtils.GetDouble(reader, name);
            }
            else if (type == typeof(float))
            {
                return SQLiteReaderUtils.GetFloat(reader, name);
            }
            else if (type == typeof(long))
            {
                return SQLiteReaderUtils.GetLong(reader, name);
            }
            else if (type == typeof(short))
            {
                return SQLiteReaderUtils.GetShort(reader, name);
            }
            else if (type == typeof(int))
            {
                return SQLiteReaderUtils.GetInt(reader, name);
            }
            else if (type == typeof(DateTime))
            {
                return SQLiteReaderUtils.GetDateTime(reader, name);
            }
            else if (type.IsEnum)
            {
                // Enums are read as an int and parsed from its decimal text, so a stored 2 becomes
                // the enum value 2. A NULL column reads as 0.
                return Enum.Parse(type, SQLiteReaderUtils.GetInt(reader, name).ToString());
            }

            // Any other property type, such as bool, decimal or a nullable type, gives null
            // without the reader being touched.
            return null;
        }

        /// <summary>
        /// 转化数据类型以便于准备语句时使用。
        /// </summary>
        /// <param name="pInfo">属性信息。</param>
        /// <returns>DB数据类型。</returns>
        private static DbType ConvertTypeForPrepareParam(PropertyInfo pInfo)
        {
            // Follows the same type list as ReadProperty and ConvertTypeForSetParam, so each
            // prepared parameter's DbType matches the value assigned to it later.
            Type type = pInfo.PropertyType;
            if (type == typeof(string))
            {
                return DbType.String;
            }
            else if (type == typeof(float))
            {
                return DbType.Single;
            }
            else if (type == typeof(double))
            {
                return DbType.Double;
            }
            else if (type == typeof(long))
            {
                return DbType.Int64;
            }
            else if (type == typeof(short))
            {
                return DbType.Int16;
            }
            else if (type == typeof(int))
            {
                return DbType.Int32;
            }
            else if (type == typeof(DateTime))
            {
                return DbType.DateTime;
            }
            else if (type.IsEnum)
            {
                // Enums are declared Int32 because ConvertTypeForSetParam passes them as int.
                return DbType.Int32;
            }
            else
            {
                return DbType.String;
            }
        }

        /// <summary>
        /// 转化数据类型以便于设置参数值时使用。
        /// </summary>
        /// <param name="pInfo">属性信息。</param>
        /// <param name="obj">对象。</param>
        /// <returns>属性值。</returns>
        private static object ConvertTypeForSetParam(PropertyInfo pInfo, Object obj)
        {
            Type type = pInfo.PropertyType;
            if (type == typeof(string))
            {
                object value = pInfo.GetValue(obj, null);
                // A null string is written as an empty string, not as NULL, so reading it back
                // gives "" rather than null.
                return value == null ? "" : value;
            }
            else if (type == typeof(float))
            {
                return pInfo.GetValue(obj, null);
            }
            else if (type == typeof(int))
            {
                return pInfo.GetValue(obj, null);
            }
            else if (type == typeof(DateTime))
            {
                object value = pInfo.GetValue(obj, null);
                return value == null ? new DateTime(2000, 1, 1) : value;
            }
            else if (type.IsEnum)
            {
                // The boxed enum is unboxed directly to int. This succeeds only for enums whose
                // underlying type is int; for any other underlying type it throws
                // InvalidCastException.
                return (int)pInfo.GetValue(obj, null);
            }
            else if (type == typeof(double) || type == typeof(long) || type == typeof(short))
            {
                // These values are returned boxed, exactly as read from the property.
                return pInfo.GetValue(obj, null);
            }
            else
            {
                // Only string, float, int, double, long, short, DateTime and enum properties are
                // written; all others are written as null.
                return null;
            }
        }

        #endregion
    }
}
