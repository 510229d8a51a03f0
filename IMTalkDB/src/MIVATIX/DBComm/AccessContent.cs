/*
 * Offers static one-call database access. Read and ReadList open a reader for the SQL text through
 * AccessExc, map rows with AccessOperation and dispose the reader once mapping ends, while the
 * write methods forward straight to AccessOperation and return its success flag.
 */
using System.Collections.Generic;
using MIVATIX.DBComm;
using System.Data.SQLite;


namespace MIVATIX.DBComm
{
    public class AccessContent
    {
        /// <summary>
        /// Maps only the first row; default(T) comes back when the query returns none.
        /// </summary>
        public static T Read<T>(string sql)
        {
            using (System.Data.SQLite.SQLiteDataReader reader = AccessExc.getDbDataReader(sql))
            {
                return AccessOperation.Read<T>(reader);
            }            
           
        }

        public static List<T> ReadList<T>(string sql)
        {          
            using (System.Data.SQLite.SQLiteDataReader reader = AccessExc.getDbDataReader(sql))
            {
                return AccessOperation.ReadList<T>(reader);
            }              
        }

        public static bool InsertList<T>(List<T> objlist, string tablename) 
        {
            return AccessOperation.InsertList<T>(objlist, tablename);
        }
        
        public static bool Insert(object obj, string tableName) 
        {  
            return AccessOperation.Insert(obj, tableName);
        }

        public static bool Delete(string sql) 
        {
            return AccessOperation.Delete(sql); 
        }

        public static bool Update(object obj, string tablename, string[] wheres) 
        {
            return AccessOperation.Updae(obj, tablename, wheres); 
        }
    }
}
