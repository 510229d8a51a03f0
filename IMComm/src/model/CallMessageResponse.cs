/*
 * Holds the outcome of a remote call: a message type, an ack code, the reply's JSON as raw bytes,
 * and an optional attachment.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json.Linq;

namespace IMComm.model
{
    public class CallMessageResponse
    {
        public static int ACK_TIMEOUT = -1;
        public static int ACK_EXCEPTERROR = -2;
        public static int ACK_FILENOTEXIST = -9;

        public static  List<CallMessageResponse> CREATOR = new List<CallMessageResponse>();
        public static int ACK_OK = 0;
        private int messageType;
        /// <summary>
        /// ackCode starts at 0, equal to ACK_OK, and can only be set through the constructor
        /// because there is no setter.
        /// </summary>
        private int ackCode = 0;
        private byte[] jsonBytes;
        private byte[] attachment;
        public CallMessageResponse()
        {
        }

        public CallMessageResponse(int ackCode)
        {
            this.ackCode = ackCode;
        }

        public byte[] getAttachment()
        {
            return attachment;
        }

        public void setAttachment(byte[] attachment)
        {
            this.attachment = attachment;
        }

        public byte[] getJsonBytes()
        {
            return jsonBytes;
        }

        public void setJsonBytes(byte[] jsonBytes)
        {
            this.jsonBytes = jsonBytes;
        }

        /// <summary>
        /// Decodes the bytes as UTF-8 and parses them on every call, returning a new JObject each
        /// time. Null bytes give null, and text that is not a JSON object makes JObject.Parse
        /// throw.
        /// </summary>
        public JObject getJSONObject()
        {
            if (jsonBytes == null)
                return null;
            return JObject.Parse(Encoding.UTF8.GetString(jsonBytes));
        }

        public int getMessageType()
        {
            return messageType;
        }

        public void setMessageType(int messageType)
        {
            this.messageType = messageType;
        }

        public int getAckCode()
        {
            return ackCode;
        }
    }
}
