/*
 * Holds one message request: a numeric type, an id, a JSON body as UTF-8 bytes and an optional
 * attachment, each set and read through paired accessors.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;

namespace IMComm.model
{
    /**
  * 消息请求类
  */
    public class CallMessageRequest
    {

        private Int32 messageType;
        private Byte[] jsonBytes;
        private String messageID;
        private Byte[] attachment;

        /// <summary>
        /// Static, so one list is shared by every caller; nothing in this class adds to it or reads
        /// it.
        /// </summary>
        public static List<CallMessageRequest> CREATOR = new List<CallMessageRequest>();

        public CallMessageRequest()
        {

        }

        public Byte[] getAttachment()
        {
            return attachment;
        }

        public void setAttachment(Byte[] attachment)
        {
            this.attachment = attachment;
        }

        public Byte[] getJsonBytes()
        {
            return jsonBytes;
        }

        public void setJsonBytes(Byte[] jsonBytes)
        {
            this.jsonBytes = jsonBytes;
        }

        public void setJSONObject(JObject jo)
        {
            // JObject.ToString emits indented JSON, so the bytes include that whitespace. This
            // overwrites anything set through setJsonBytes, and the reverse.
            this.jsonBytes = System.Text.Encoding.UTF8.GetBytes(jo.ToString());
        }

        public Int32 getMessageType()
        {
            return messageType;
        }

        public void setMessageType(Int32 messageType)
        {
            this.messageType = messageType;
        }

        public String getMessageID()
        {
            return messageID;
        }

        public void setMessageID(String messageID)
        {
            this.messageID = messageID;
        }

    }
}
