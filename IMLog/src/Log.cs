/*
 * Buffers timestamped UTF-8 log lines in a shared in-memory stream and appends them to one file,
 * rotating that file to a single ".bak" copy once it grows past a size limit. Init decides whether
 * logging is enabled at all: until it sets a non-empty file path, every Debug, Info and Error call
 * returns at once. The public calls funnel through the Write overloads, which format the text,
 * append bytes to the buffer under a lock, and call Flush once the buffer passes the buffer size.
 * All I/O failures during rotation and flushing are swallowed, so logging never throws to callers.
 */
using System;
using System.Text;
using System.IO;
using System.Threading;

namespace IMLog
{
    /// <summary>
    /// Logging - this class buffers log messages in memory and appends them to a log file
    /// </summary>
    public class Log
    {
        #region ** fields

        /// <summary>
        /// Rotation threshold in bytes. It is compared against the file's current length before
        /// each buffered write, so a file can end up somewhat larger than this before it is
        /// renamed.
        /// </summary>
        static int _FILE_SIZE = 10 * 1024 * 1024;//default 10MB
        /// <summary>
        /// Flush threshold in bytes. Write flushes only when the buffered position is strictly
        /// greater than this value.
        /// </summary>
        static int _BUFF_SIZE = 1024;//default 1KB

        public const string DIR_StorageCard = "/Storage Card/";
        public const string DIR_DiskOnChip = "/Disk/";

        /// <summary>
        /// Per-level switches checked on every call after the file-path check. Clearing one
        /// silently drops that level's messages.
        /// </summary>
        public static bool DEBUG = true;
        public static bool INFO = true;
        public static bool ERROR = true;

        /// <summary>
        /// Shared by all threads and guarded by _Lock. Flush sets it to null after a successful
        /// write, and Write recreates it lazily.
        /// </summary>
        static MemoryStream _Buffer = new MemoryStream();
        static object _Lock = new object();

        static string LOG_FILE;

        #endregion

        #region ** properties

        public static int FILE_SIZE { get { return _FILE_SIZE; } }
        public static int BUFF_SIZE { get { return _BUFF_SIZE; } }        

        #endregion

        #region ** methods

        /// <summary>
        /// initialize the Log
        /// </summary>
        /// <param name="dir">the directory to save Log files,can be null</param>
        /// <param name="fileName">the name of the Log file</param>
        /// <param name="fileSize">max file size,default is 10M</param>
        /// <param name="buffSize">buffer size,default is 1K</param>
        public static void Init(string dir, string fileName, int fileSize, int buffSize)
        {
            // A null or empty directory turns logging off by clearing the path, and the size
            // settings are left untouched.
            if (string.IsNullOrEmpty(dir))
            {
                LOG_FILE = null;
                return;
            }

            if (dir.StartsWith(DIR_StorageCard))
            {
                //check storage card
                MakeSureDirectoryExists(dir);
            }
            else if (dir.StartsWith(DIR_DiskOnChip))
            {
                // For the on-chip disk prefix, the directory is created only if the disk root
                // exists. Otherwise Init returns without changing LOG_FILE or the sizes, leaving
                // any earlier configuration in effect.
                if (Directory.Exists(DIR_DiskOnChip))
                {
                    MakeSureDirectoryExists(dir);
                }
                else
                {
                    return;
                }
            }
            else
            {
                MakeSureDirectoryExists(dir);
            }

            // Sizes are applied only once a directory is accepted, just before the path is set.
            _FILE_SIZE = fileSize;
            _BUFF_SIZE = buffSize;

            //set Log file path
            LOG_FILE = Path.Combine(dir, fileName);
        }
        /// <summary>
        /// MakeSureDirectoryExists
        /// </summary>
        static void MakeSureDirectoryExists(string dir)
        {
            // Recurses up to the first existing ancestor, then creates each missing level on the
            // way back down, from the outermost directory to the innermost.
            if (Directory.Exists(dir))
                return;

            string parent = new DirectoryInfo(dir).Parent.FullName;

            MakeSureDirectoryExists(parent);

            Directory.CreateDirectory(dir);
        }

        static void _CheckLogFile()
        {
            try
            {
                if (File.Exists(LOG_FILE) && new FileInfo(LOG_FILE).Length > _FILE_SIZE)
                {
                    string newFile = LOG_FILE + ".bak";

                    if (File.Exists(newFile))
                    {
                        File.Delete(newFile);
                    }

                    File.Move(LOG_FILE, newFile);
                }
            }
            catch (Exception) { }
        }
        static void Write(string content)
        {
            // Each entry becomes "[yy-MM-dd HH:mm:ss]-<thread name>:<text>" followed by CRLF. A
            // null thread name or null text concatenates as empty.
            content = "[" + DateTime.Now.ToString("yy-MM-dd HH:mm:ss") + "]-" + Thread.CurrentThread.Name + ":" + content + "\r\n";

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(content);

            Write(bytes);
        }
        /// <summary>
        /// Exceptions and other objects reach this overload and are logged through ToString, and a
        /// null object is logged as the text "null".
        /// </summary>
        static void Write(object obj)
        {
            if (obj == null)
            {
                Write("null");
                return;
            }

            Write(obj.ToString());
        }
        static void Write(byte[] content)
        {
            bool needFlush;

            // Rotation is checked and the bytes are buffered under the same lock, so concurrent
            // writers cannot interleave partial entries. For example, with a 1024-byte buffer, a
            // write that brings the position to 1030 sets needFlush.
            lock (_Lock)
            {
                _CheckLogFile();

                if (_Buffer == null)
                    _Buffer = new MemoryStream();

                _Buffer.Write(content, 0, content.Length);

                needFlush = _Buffer.Position > _BUFF_SIZE;
            }

            if (needFlush)
            {
                // Called after the lock is released. Flush takes the lock again and re-checks the
                // buffer, so a flush already done by another thread turns this into a no-op.
                Log.Flush();
            }
        }

        public static void Flush()
        {
            lock (_Lock)
            {
                if (string.IsNullOrEmpty(LOG_FILE))
                    return;

                // Nothing to write if the buffer was already flushed (null) or holds no bytes.
                if (_Buffer == null || _Buffer.Position <= 0)
                    return;

                FileStream fs = null;

                try
                {
                    byte[] content = _Buffer.ToArray();
                    fs = File.Open(LOG_FILE, FileMode.Append, FileAccess.Write, FileShare.Write);
                    fs.Write(content, 0, content.Length);
                    fs.Flush();

                    // The buffer is dropped only after the write succeeds. If opening or writing
                    // fails, the exception is swallowed and the bytes stay buffered to be retried
                    // on the next flush.
                    _Buffer = null;
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (fs != null)
                    {
                        try
                        {
                            fs.Close();
                        }
                        catch (Exception) { }
                    }
                }
            }
        }
        /// <summary>
        /// Debug(string)
        /// </summary>
        public static void Debug(string msg)
        {
            if (string.IsNullOrEmpty(LOG_FILE))
                return;

            if (!Log.DEBUG)
            {
                return;
            }

            Write(msg);
        }
        /// <summary>
        /// Debug(Exception)
        /// </summary>
        public static void Debug(Exception ex)
        {
            if (string.IsNullOrEmpty(LOG_FILE))
                return;

            if (!Log.DEBUG)
            {
                return;
            }

            Write(ex);
        }
        /// <summary>
        /// Debug(string,Exception)
        /// </summary>
        public static void Debug(string msg, Exception ex)
        {
            if (string.IsNullOrEmpty(LOG_FILE))
                return;

            if (!Log.DEBUG)
            {
                return;
            }

            // Splits into two entries, the message and then the exception text, each with its own
            // timestamp prefix.
            Debug(msg);
            Debug(ex);
        }
        /// <summary>
        /// Debug(Object)
        /// </summary>
        public static void Debug(Object obj)
        {
            if (string.IsNullOrEmpty(LOG_FILE))
                return;

            if (!Log.DEBUG)
            {
                return;
            }

            Write(obj);
        }

        /// <summary>
        /// informational message
        /// </summary>
        public static void Info(string msg)
        {
            if (string.IsNullOrEmpty(LOG_FILE))
                return;

            if (!Log.INFO)
            {
                return;
            }

            Write(msg);
        }

        public static void Info(Exception ex)
        {
            if (string.IsNullOrEmpty(LOG_FILE))
                return;

            if (!Log.INFO)
            {
                return;
            }

            Write(ex);
        }
        public static void Info(string msg, Exception ex)
        {
            if (string.IsNullOrEmpty(LOG_FILE))
                return;

            if (!Log.INFO)
            {
                return;
            }

            Info(msg);
            Info(ex);
        }

        public static void Info(Object obj)
        {
            if (string.IsNullOrEmpty(LOG_FILE))
                return;

            if (!Log.INFO)
            {
                return;
            }

            Write(obj);
        }

        /// <summary>
        /// error message
        /// </summary>
        public static void Error(string msg)
        {
            if (string.IsNullOrEmpty(LOG_FILE))
                return;

            if (!Log.ERROR)
            {
                return;
            }

            Write(msg);
        }

        public static void Error(Exception ex)
        {
            if (string.IsNullOrEmpty(LOG_FILE))
                return;

            if (!Log.ERROR)
            {
                return;
            }

            Write(ex);
        }
        public static void Error(string msg, Exception ex)
        {
            if (string.IsNullOrEmpty(LOG_FILE))
                return;

            // No ERROR check is made here because Error(string) and Error(Exception) each check it
            // themselves.
            Error(msg);
            Error(ex);
        }

        public static void Error(Object obj)
        {
            if (string.IsNullOrEmpty(LOG_FILE))
                return;

            if (!Log.ERROR)
            {
                return;
            }

            Write(obj);
        }
        #endregion
    }
}
