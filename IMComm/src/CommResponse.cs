/*
 * Holds the numeric acknowledgement code and its text description that server replies carry; other
 * reply types inherit both.
 */
namespace IMComm
{
    public class CommResponse
    {
        private int _ack_code;
        private string _ack_desc;
        public int ack_code
        {
            get { return _ack_code; }
            set { _ack_code = value; }
        }

        public string ack_desc
        {
            get { return _ack_desc; }
            set { _ack_desc = value; }
        }
    }
}
