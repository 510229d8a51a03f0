/*
 * Holds a path string given to its constructor; the parameterless constructor leaves it null.
 */
using System.Data.SQLite;

namespace MIVATIX.DBComm.Handler
{
    public class AccessMerge
    {
        private string _accessPath = null;

        public AccessMerge(string accessPath)
        {
            this._accessPath = accessPath;
        }

        public AccessMerge()
        {
        }
    }
}
