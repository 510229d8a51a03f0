/*
 * Holds a server reply: ack_code and ack_desc carry a result code and its text, and verify_pic
 * carries a string for the caller. All fields start null or 0 until assigned.
 */
using System;

namespace IMComm.Object
{
    public class CommAccountLoginResponse
    {
        int _ack_code;
    
        public int ack_code
        {
            get { return _ack_code; }
            set { _ack_code = value; }
        }
        string _ack_desc;
        
        public string ack_desc
        {
            get { return _ack_desc; }
            set { _ack_desc = value; }
        }
        string _verify_pic;
        
        public string verify_pic
        {
            get { return _verify_pic; }
            set { _verify_pic = value; }
        }
    }
}
