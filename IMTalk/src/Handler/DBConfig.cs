/*
 * Reads the SQL statements of an upgrade XML file in document order and can later delete that
 * file.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace IMTalk.Handler
{
    /// <summary>
    /// 升级后要执行的 SQL：dbConfig.xml 中的 &lt;sql&gt; 元素，按文件顺序。
    /// </summary>
    public class DBConfig
    {
        private string path;

        public List<string> SqlList { get; private set; }

        /// <summary>文件存在并读出时为 true。</summary>
        public bool Load(string file)
        {
            if (!File.Exists(file))
            {
                return false;
            }
            // The path is stored before parsing, so deleteFile removes the file even when Load
            // returned false for malformed XML.
            path = file;
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(file);
            }
            catch (XmlException)
            {
                return false;
            }
            // SqlList stays null until a file parses; a file with no sql elements gives an empty
            // list.
            SqlList = new List<string>();
            foreach (XmlNode node in doc.GetElementsByTagName("sql"))
            {
                SqlList.Add(node.InnerText);
            }
            return true;
        }

        public void deleteFile()
        {
            // Uses the path from the last Load that found its file; before any such Load, path is
            // null and File.Delete throws.
            File.Delete(path);
        }
    }
}
