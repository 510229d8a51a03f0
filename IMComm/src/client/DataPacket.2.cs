/*
 * Holds one message's type, encryption flag, JSON body and optional binary attachment;
 * DataPacketEncoder builds on this class. Only the JSON object can be replaced after construction,
 * and the helper getters read their values straight out of it.
 */
using System;
using Newtonsoft.Json.Linq;

namespace IMComm.client
{
    public class DataPacket
    {
        protected MessageType messageType;
        protected bool encrypt;
        protected JObject jsonObject;
        protected byte[] attachment;

        public DataPacket(MessageType messageType, bool isEncrypt, JObject jsonObject, byte[] attachment)
        {
            this.messageType = messageType;
            this.encrypt = isEncrypt;
            this.jsonObject = jsonObject;
            this.attachment = attachment;
        }

        public MessageType getMessageType()
        {
            return messageType;
        }

        public bool isEncrypt()
        {
            return encrypt;
        }

        public JObject getJsonObject()
        {
            return jsonObject;
        }

        public void setJsonObject(JObject jsonObject)
        {
            this.jsonObject = jsonObject;
        }

        public byte[] getAttachment()
        {
            return attachment;
        }

        /// <summary>
        /// 获取报文的请求方或应答方
        /// </summary>
        /// <returns></returns>
        public String getMessageSubject()
        {
            // The object must have an "id" property. GetValue returns null when the property is
            // missing, and calling ToString on that throws. getMessageTime has the same
            // requirement for "time".
            return this.getJsonObject().GetValue("id").ToString();
        }

        /// <summary>
        /// 获取报文发送时间
        /// </summary>
        /// <returns></returns>
        public String getMessageTime()
        {
            return this.getJsonObject().GetValue("time").ToString();
        }
    }
}
