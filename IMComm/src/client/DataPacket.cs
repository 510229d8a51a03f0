/*
 * Base holder for one IM message: its MessageType, an encryption flag, a JSON body and an optional
 * byte attachment, supplied through the constructor or the setters.
 */
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace IMComm.client
{
    public class DataPacket
    {
        public static int SERVERMAXLEN = 4194308;
        protected MessageType messageType;
        protected bool _isEncrypt;
        protected byte[] attachment;
        protected JObject jsonObject;

        /// <summary>
        /// Stores the JObject and attachment references as given, without copying them.
        /// </summary>
        public DataPacket(MessageType messageType, bool isEncrypt,
                                     JObject jsonObject, byte[] attachment)
        {
            this.messageType = messageType;
            this._isEncrypt = isEncrypt;
            this.jsonObject = jsonObject;
            this.attachment = attachment;

        }

        public DataPacket()
        {
        }

        public MessageType getMessageType()
        {
            return messageType;
        }

        public bool isEncrypt()
        {
            return _isEncrypt;
        }

        /// <summary>
        /// Returns true for any non-null array, including an empty one.
        /// </summary>
        public bool isExistAttachment()
        {
            return !(attachment == null);
        }

        /// <summary>
        /// Returns the stored JObject itself, so changes the caller makes show up in the packet.
        /// </summary>
        public JObject getJsonObject()
        {
            return this.jsonObject;
        }

        public byte[] getAttachment()
        {
            return this.attachment;
        }

        public void setMessageType(MessageType messageType)
        {
            this.messageType = messageType;
        }

        public void setIsEncrypt(bool isEncrypt)
        {
            this._isEncrypt = isEncrypt;
        }

        public void setAttachment(byte[] attachment)
        {
            this.attachment = attachment;
        }

        public void setJsonObject(JObject jsonObject)
        {
            this.jsonObject = jsonObject;
        }

        /// <summary>
        /// Returns null in this class, so a caller gets no bytes from it.
        /// </summary>
        public byte[] getPacket()
        {
            return null;
        }
    }
}
