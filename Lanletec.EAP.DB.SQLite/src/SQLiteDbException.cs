using System;

namespace Lanletec.EAP.DB.SQLite
{
    /// <summary>
    /// SQLite数据库异常类。
    /// </summary>
    public class SQLiteDbException : Exception
    {
        /// <summary>
        /// 构造器。
        /// </summary>
        public SQLiteDbException()
        {
        }

        /// <summary>
        /// 带异常提示消息的构造器。
        /// </summary>
        /// <param name="message">异常提示消息。</param>
        public SQLiteDbException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// 带异常提示消息和异常对象的构造器。
        /// </summary>
        /// <param name="message">异常提示消息。</param>
        /// <param name="innerException">异常对象。</param>
        public SQLiteDbException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
