/*
 * Builds INSERT and UPDATE text from an object's public properties by reflection, using each
 * property name as a column name. The public builders write each value as a quoted literal,
 * formatted with ToString and passed through EscapeValue, so numbers also go in as strings. The
 * internal WrapUpdateSql(Type, ...) writes @Name placeholders instead and leaves the values to be
 * bound by its caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace MIVATIX.DBComm
{
    public class DBSQLStatement
    {

        /// <summary>
        /// 根据对象包装插入的sql语句,此种方法暂时只支持单表操作，对象的属性类型必须为int,string类型
        /// </summary>
        public static string WrapInsertSql(object obj, string tableName)
        {
            Type type = obj.GetType();

            string sql = "insert into {0} ({1}) values({2})";
            StringBuilder fieldString = new StringBuilder();
            StringBuilder valueString = new StringBuilder();

            PropertyInfo[] properities = type.GetProperties();
            foreach (PropertyInfo info in properities)
            {
                // Columns and values are appended in the same loop, so they stay paired whatever
                // order GetProperties returns. For example, UID=7 and RSV=it's give insert into T
                // (UID,RSV) values('7','it''s') once Trim drops the trailing commas.
                fieldString.AppendFormat("{0},", info.Name);
                valueString.AppendFormat("'{0}',", EscapeValue(info.GetValue(obj, null)));
            }
            
            return string.Format(sql, tableName, fieldString.ToString().Trim(new char[] { ',' }), valueString.ToString().Trim(new char[] { ',' }));
        }

        /// <summary>
        /// 根据对象包装插入的sql语句,此种方法暂时只支持单表操作，对象的属性类型必须为int,string类型
        /// </summary>
        public static string WrapInsertSql<T>(object obj, string tableName)
        {
            // Gives the same text as the non-generic overload; the columns come from obj's runtime
            // type.
            Type type = obj.GetType();

            string sql = "insert into {0} ({1}) values({2})";
            StringBuilder fieldString = new StringBuilder();
            StringBuilder valueString = new StringBuilder();

            PropertyInfo[] properities = type.GetProperties();
            foreach (PropertyInfo info in properities)
            {
                fieldString.AppendFormat("{0},", info.Name);
                valueString.AppendFormat("'{0}',", EscapeValue(info.GetValue(obj, null)));
            }

            return string.Format(sql, tableName, fieldString.ToString().Trim(new char[] { ',' }), valueString.ToString().Trim(new char[] { ',' }));
        }

        /// <summary>
        /// 根据对象包装更新的sql语句,此种方法暂时只支持单表操作，对象的属性类型必须为int,string类型
        /// </summary>
        /// <param name="type">对象类型</param>
        /// <param name="tableName">表名</param>
        /// <param name="field">where条件的名字为field，当成id来使用时，可以传"id"，当见对象中含有id属性，系统会自动把id更新为对象中的值</param>
        internal static string WrapUpdateSql(Type type, string tableName, string field)
        {
            string sql = "update {0} set {1} where {2}";
            StringBuilder fieldString = new StringBuilder();

            PropertyInfo[] properities = type.GetProperties();
            foreach (PropertyInfo info in properities)
            {
                // The comparison is case-sensitive. The matching property moves to the WHERE
                // clause as a parameter and leaves the SET list, so field SESSIONID with
                // properties SESSIONID and ISTOP gives update T set ISTOP=@ISTOP where
                // SESSIONID=@SESSIONID. If no property matches, field is used unchanged as the
                // WHERE text.
                if (String.Compare(info.Name, field, false) == 0)
                {
                    field = info.Name + "=@" + info.Name;
                }
                else
                {
                    fieldString.AppendFormat("{0}=@{0},", info.Name);
                }
            }

            return string.Format(sql, tableName, fieldString.ToString().Trim(new char[] { ',' }), field);
        }

        /// <summary>
        /// 根据对象包装更新的sql语句,此种方法暂时只支持单表操作，对象的属性类型必须为int,string类型
        /// </summary>
        /// <param name="obj">对象</param>
        /// <param name="tableName">表名</param>
        /// <param name="whereFields">where条件的名字集合</param>
        public static string WrapUpdateSql(object obj, string tableName, string[] whereFields)
        {
            Type type = obj.GetType();

            string sql = "update {0} set {1} where {2}";
            StringBuilder fieldString = new StringBuilder();
            StringBuilder whereString = new StringBuilder();

            PropertyInfo[] properities = type.GetProperties();
            string name;
            foreach (PropertyInfo info in properities)
            {
                name = info.Name;
                // Array.IndexOf matches names exactly, and several where fields are joined with
                // and.
                if( Array.IndexOf(whereFields, name)>=0)
                {
                    if (whereString.Length > 0)
                    {
                        whereString.Append(" and ");                        
                    }
                    whereString.Append(name + "='" + EscapeValue(info.GetValue(obj, null)) + "'");
                }
                else
                {
                    fieldString.Append(name + "='" + EscapeValue(info.GetValue(obj, null)) + "' , ");
                }                    
            }
            // Each SET entry ends in "' , ". Remove drops the final space and Trim drops the
            // comma, so B='x' , becomes B='x' with one trailing space. If every property is a
            // where field, the builder is empty, Remove gets index -1 and throws
            // ArgumentOutOfRangeException.
            fieldString = fieldString.Remove(fieldString.Length - 1, 1);
            return string.Format(sql, tableName, fieldString.ToString().Trim(new char[] { ',' }), whereString.ToString());
        }

        private static string EscapeValue(object value)
        {
            // null turns into an empty string, so a null property is written as '' rather than
            // NULL. Doubling each quote keeps it inside the literal.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

    }
}
