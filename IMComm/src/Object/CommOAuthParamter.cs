/*
 * Holds connection parameters: a list of host addresses, version strings, an upgrade URL, a
 * numeric uid, and an AES key and IV as strings. Its plain get/set properties do no validation.
 */
using System;
using System.Collections.Generic;

namespace IMComm.Object
{
    public class CommOAuthParamter
    {
        /// <summary>
        /// Starts as an empty list, so a fresh instance reports Count 0, and indexing hosts[0] on
        /// it throws ArgumentOutOfRangeException.
        /// </summary>
        List<Object.CommAddress> _hosts = new List<Object.CommAddress>();

        public List<Object.CommAddress> hosts
        {
            get { return _hosts; }
            set { _hosts = value; }
        }

        string _minver;

        public string minver
        {
            get { return _minver; }
            set { _minver = value; }
        }

        string _lastver;

        public string lastver
        {
            get { return _lastver; }
            set { _lastver = value; }
        }

        string _upgradeurl;

        public string upgradeurl
        {
            get { return _upgradeurl; }
            set { _upgradeurl = value; }
        }

        int _uid;

        public int uid
        {
            get { return _uid; }
            set { _uid = value; }
        }

        string _aeskey;

        public string aeskey
        {
            get { return _aeskey; }
            set { _aeskey = value; }
        }

        string _aesiv;

        public string aesiv
        {
            get { return _aesiv; }
            set { _aesiv = value; }
        }
    }
}
