/*
 * Creates or upgrades a SQLite database file from versioned SQL scripts held in XML text. Build
 * parses the XML given to the constructor into one DBConfig, holding a DBSqlItem (version plus
 * SQL) for each db element. _BuildDbConfig then opens the file and, in one transaction, runs each
 * item whose version string is not yet in TS_VER and records that version. It commits at the end,
 * or rolls back and rethrows on failure. Build finishes by copying the connection string it used
 * into DBHandle.retConn, so the constructor must come first and Build second.
 */
using System;
using System.Collections.Generic;

using System.Xml;
using Lanletec.EAP.DB.SQLite;
using System.Data.SQLite;
using MIVATIX.DBComm;
using IMTalkDB.Properties;

namespace IMTalkDB
{
    public class DBBuilder
    {
        /// <summary>
        /// Holds XML content, not a path: _ParseDbConfigFile hands it to LoadXml, which parses
        /// text.
        /// </summary>
        private string _DbConfigFileName;
        /// <summary>
        /// Written only by _BuildDbConfig; when the XML has no db elements it is never set, and
        /// Build then publishes null.
        /// </summary>
        private string _ConnectionStr;

        public string DbName
        {
            get { return _dbName; }
            set { _dbName = value; }
        }

        public string ConnectionStr
        {
            get { return _ConnectionStr; }
            set { _ConnectionStr = value; }
        }
        private string _dbName = "imtalkdb.db";//文件名
        /// <summary>
        /// Holds the script text read from the embedded resource through Resources.dbConfig when
        /// this class is first used.
        /// </summary>
        public static string dbconfigxml = Resources.dbConfig;
        /// <summary>
        /// Full file path from the last Build call; it is set before parsing because each DBConfig
        /// is given it.
        /// </summary>
        private string dbname;//数据文件全路径
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dbConfigFileName">数据库配置XML内容</param>
        public DBBuilder(string dbConfigFileName)
        {
            this._DbConfigFileName = dbConfigFileName;
        }
        /// <summary>
        /// 根据配置文件，创建数据库
        /// </summary>
        /// <param name="_dbname">数据库文件全路径</param>
        public void Build(string _dbname)
        {
            dbname = _dbname;
            // The parser returns exactly one config, so the loop runs once, and the item check
            // skips the database entirely when the XML has no db elements.
            List<DBConfig> dbConfigs = _ParseDbConfigFile(_DbConfigFileName);
            if (dbConfigs != null && dbConfigs.Count > 0 )
            {
                foreach (DBConfig config in dbConfigs)
                {
                    if (config.Items != null && config.Items.Count > 0)
                    {
                        _BuildDbConfig(config, dbname);
                    }
                }
            }
            DBHandle.retConn = _ConnectionStr;
        }

        private void _BuildDbConfig(DBConfig dbConfig, string dbname)
        {
            // With path D:\data\imtalkdb.db this gives "Data Source =
            // D:\data\imtalkdb.db;Pooling=true;FailIfMissing=false". FailIfMissing=false lets
            // SQLite create the file when it is absent.
            string str =  "Data Source = " + dbname + ";Pooling=true;FailIfMissing=false";
            _ConnectionStr = str;           
            SQLiteDataBase database = new SQLiteDataBase(str);
            try
            {
                // Scripts run with this transaction, so a failing script also rolls back the
                // scripts applied before it in the same run.
                database.BeginTransaction();
                foreach (DBSqlItem item in dbConfig.Items)
                {
                    // Items run in XML order. The check compares Version.ToString(), so an
                    // attribute "01.2" is stored and matched as "1.2".
                    if (!_HasDbVersion(database, item.Ver.ToString()))
                    {
                        using (SQLiteCommand com = new SQLiteCommand(item.Sql, database.CurrentConnection, database.CurrentTransaction))
                        {
                            com.ExecuteNonQuery();
                        }

                        // The result is ignored. If the insert fails, the version is not recorded
                        // and the same item counts as unapplied on the next Build.
                        UpdateDbVersion(database, item.Ver.ToString());
                    }
                }
                database.CommitTransaction();
            }
            catch
            {
                // Rolls back first and then rethrows, so the caller still sees the original
                // exception.
                database.RollbackTransaction();
                throw;
            }
            finally
            {
                // Runs after commit and after rollback alike.
                database.ReleaseTransaction();
            }
        }
        /// <summary>
        /// 检查版本
        /// </summary>
        /// <param name="db"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        private bool _HasDbVersion(SQLiteDataBase db, string version)
        {
            string strSql = "select VERSION from TS_VER where VERSION = @VERSION";
            try
            {
                using (SQLiteCommand com = new SQLiteCommand(strSql, db.CurrentConnection))
                {
                    SQLiteCommandUtils.Add(com, "@VERSION", version);
                    using (SQLiteDataReader reader = com.ExecuteReader())
                    {
                        return reader.Read();
                    }
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 插入新版本
        /// </summary>
        /// <param name="db"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        private bool UpdateDbVersion(SQLiteDataBase db, string version)
        {

            string strSql = "insert into  TS_VER (VERSION,UPDATE_TIME) values(@VERSION,@UPDATE_TIME)";

            try
            {
                using (SQLiteCommand cmd = new SQLiteCommand(strSql, db.CurrentConnection))
                {
                    cmd.Parameters.AddWithValue("@VERSION", version ?? "");
                    cmd.Parameters.AddWithValue("@UPDATE_TIME", System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    return cmd.ExecuteNonQuery() > 0;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 初始清空库版本
        /// </summary>
        /// <param name="db"></param>
        /// <returns></returns>
        private bool DeleteVersion(SQLiteDataBase db)
        {
            string strSql = "DELETE FROM  TS_VER" ;
            try
            {
                using (SQLiteCommand com = new SQLiteCommand(strSql, db.CurrentConnection))
                {
                    return com.ExecuteNonQuery() > 0;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 解析配置文件，拼成语句用
        /// </summary>
        /// <param name="dbConfigFile"></param>
        /// <returns></returns>
        private List<DBConfig> _ParseDbConfigFile(string dbConfigFile)
        {
            List<DBConfig> configs = new List<DBConfig>();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(dbConfigFile);
            XmlElement root = doc.DocumentElement;
            XmlNodeList list = root.GetElementsByTagName("db");
            DBConfig config = new DBConfig(dbname);
            foreach (XmlNode node in list)
            {
                DBSqlItem item = _ParseDbSqlItem(node as XmlElement);
                config.Items.Add(item);
            }
            configs.Add(config);
            return configs;
        }

        /// <summary>
        /// Builds a config holding just the one item parsed from the given element.
        /// </summary>
        private DBConfig _ParseDbConfig(XmlElement dbElement)
        {
            DBConfig config = new DBConfig(dbname);
            DBSqlItem item = _ParseDbSqlItem(dbElement);
            config.Items.Add(item);
            return config;
        }
        /// <summary>
        /// A missing version attribute throws NullReferenceException, and text that Version cannot
        /// parse throws while the DBSqlItem is built. The element's inner text, including the text
        /// of any child elements, becomes the SQL.
        /// </summary>
        private DBSqlItem _ParseDbSqlItem(XmlElement sqlItemElement)
        {
            string version = sqlItemElement.Attributes["version"].Value;
            string sql = sqlItemElement.InnerText;
            return new DBSqlItem(version, sql);
        }
        /// <summary>
        /// Orders two items by version ascending: 1.2 against 1.10 gives -1, because Version
        /// compares each part as a number.
        /// </summary>
        private int _CompareSqlItem(DBSqlItem itema, DBSqlItem itemb)
        {
            if (itema.Ver > itemb.Ver)
            {
                return 1;
            }
            else if (itema.Ver < itemb.Ver)
            {
                return -1;
            }
            return 0;
        }
    }

    /// <summary>
    /// Describes one target database and its script list; the list is created once and filled by
    /// callers through Items.
    /// </summary>
    internal class DBConfig
    {
        private string _DBFileName;
        public string DBFileName
        {
            get { return _DBFileName; }
        }

        private List<DBSqlItem> _Items = new List<DBSqlItem>();
        internal List<DBSqlItem> Items
        {
            get { return _Items; }
        }

        internal DBConfig(string dbFileName)
        {
            _DBFileName = dbFileName;
        }
    }

    internal class DBSqlItem
    {
        private Version _Ver;
        public Version Ver
        {
            get { return _Ver; }
        }

        private string _Sql;
        public string Sql
        {
            get { return _Sql; }
        }

        /// <summary>
        /// new Version needs at least a major and a minor part, so "1" throws ArgumentException
        /// while "1.2" or "1.2.3" parse.
        /// </summary>
        internal DBSqlItem(string ver, string sql) : this(new Version(ver), sql)
        {
        }

        internal DBSqlItem(Version ver, string sql)
        {
            _Ver = ver;
            _Sql = sql;
        }
    }
}
