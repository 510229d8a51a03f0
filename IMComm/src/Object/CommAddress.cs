/*
 * Holds one ip and port pair as plain get/set properties, with no validation of either value.
 */
using System;

namespace IMComm.Object
{
    public class CommAddress
    {
        private string _ip;
        private int _port;
        public string ip
        {
            get { return _ip; }
            set { _ip = value; }
        }
        public int port
        {
            get { return _port; }
            set { _port = value; }
        }
    }
}
