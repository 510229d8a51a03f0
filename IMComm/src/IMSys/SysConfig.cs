using System;
using System.Collections.Generic;
using System.IO;

namespace IMSys
{
    /// <summary>
    /// The program's settings: one "key=value" line each in SysConfig.cfg in the working folder.
    /// The file is read at the first call and written back by Save.
    /// </summary>
    public static class SysConfig
    {
        private const string FileName = "SysConfig.cfg";
        private static readonly object lockObj = new object();
        private static Dictionary<string, string> parameters;
        private static string file;

        private static Dictionary<string, string> Parameters
        {
            get
            {
                if (parameters == null)
                {
                    file = Path.Combine(Directory.GetCurrentDirectory(), FileName);
                    parameters = new Dictionary<string, string>();
                    if (File.Exists(file))
                    {
                        foreach (string line in File.ReadAllLines(file))
                        {
                            int i = line.IndexOf('=');
                            if (i > 0)
                            {
                                parameters[line.Substring(0, i)] = line.Substring(i + 1);
                            }
                        }
                    }
                }
                return parameters;
            }
        }

        /// <summary>
        /// The stored value, or null when the key is absent.
        /// </summary>
        public static string GetParameterValue(string key)
        {
            lock (lockObj)
            {
                string value;
                return Parameters.TryGetValue(key, out value) ? value : null;
            }
        }

        /// <summary>
        /// Sets the value in memory; Save writes it. A null value removes the key.
        /// </summary>
        public static void SetParameterValue(string key, string value)
        {
            lock (lockObj)
            {
                if (value == null)
                {
                    Parameters.Remove(key);
                }
                else
                {
                    Parameters[key] = value;
                }
            }
        }

        public static void Save()
        {
            lock (lockObj)
            {
                List<string> lines = new List<string>();
                foreach (KeyValuePair<string, string> kv in Parameters)
                {
                    lines.Add(kv.Key + "=" + kv.Value);
                }
                File.WriteAllLines(file, lines);
            }
        }

        /// <summary>
        /// The value as a number; an absent key gives 0.
        /// </summary>
        public static int GetInt(string key)
        {
            return Convert.ToInt32(GetParameterValue(key));
        }

        /// <summary>
        /// Whether received messages are read aloud for this user: key "isVoice_" + userId,
        /// "true" turns it on. Off when the key is absent.
        /// </summary>
        public static bool GetIsVoice(string userId)
        {
            return string.Equals(GetParameterValue("isVoice_" + userId), "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
