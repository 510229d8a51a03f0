/*
 * Turns a DataPacket into the byte frame sent to the server. The JSON body is kept as UTF-8 bytes.
 * encode writes a header byte and a big-endian length of one to three bytes. Next comes the body:
 * the JSON, then a 0 byte and the attachment if there is one, AES-encrypted as a whole when the
 * packet is encrypted. The frame ends with 8 bytes taken from an MD5 over verifySerial followed by
 * everything before them. The length field counts the body plus those 8 bytes. A tick stamp taken
 * at construction lets callers measure the packet's age.
 */
using IMSys;
using Newtonsoft.Json.Linq;
using System;
using System.Text;
using Newtonsoft.Json;

namespace IMComm.client
{
    public class DataPacketEncoder : DataPacket
    {

        public static long SENDTIMEOUT = 6000;

        public static long RECVTIMEOUT = 15000;

        /// <summary>
        /// 4194304 bytes is 4 MiB. The check is made on remainingLength, which already includes the
        /// 8 signature bytes, so the longest allowed body is 8 bytes shorter.
        /// </summary>
        public static int MAXLEN = 4194304;
        public static int SERVERMAXLEN = MAXLEN + 4;

        protected byte[] packet;
        /// <summary>
        /// Number of length bytes after the header: 1 up to 255, 2 up to 65535, otherwise 3. The
        /// same count is written into the two low bits of the header.
        /// </summary>
        protected int lengthBytesCount;
        protected int remainingLength = 0;
        protected byte[] jsonData;
        protected bool existAttachment = false;
        protected long timestemp;
        public string messageID;

        public DataPacketEncoder(MessageType messageType, bool isEncrypt, JObject jsonObject, byte[] attachment)
            : base(messageType, isEncrypt, jsonObject, attachment)
        {

            if (jsonObject == null)
            {
                jsonData = new byte[0];
            }
            else
            {
                jsonData = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(jsonObject));
            }
            // Environment.TickCount counts milliseconds since system start; generateTime subtracts
            // this value to give the packet's age.
            timestemp = Environment.TickCount;
        }

        public DataPacketEncoder(MessageType messageType, bool isEncrypt, JObject jsonObject)
            : this(messageType, isEncrypt, jsonObject, null)
        {
        }

        /// <summary>
        /// The bytes are kept as given and jsonObject stays null; getJsonObject on this class
        /// parses them the first time it is called.
        /// </summary>
        public DataPacketEncoder(MessageType messageType, bool isEncrypt, byte[] jsonData, byte[] attachment)
            : base(messageType, isEncrypt, null, attachment)
        {
            this.jsonData = jsonData;
            timestemp = Environment.TickCount;
        }

        public long getTimestemp()
        {
            return timestemp;
        }

        public long generateTime()
        {
            return Environment.TickCount - timestemp;
        }

        /// <summary>
        /// Rebuilds packet and existAttachment on every call, and getPacket returns null until the
        /// first call. verifySerial must not be null, or the signing step throws.
        /// </summary>
        public void encode(byte[] aesKey, byte[] aesIV, byte[] verifySerial)
        {
            if (isEncrypt())
            {
                encodeCrypt(aesKey, aesIV, verifySerial);
            }
            else
            {
                encodeNoncrypt(verifySerial);
            }
        }

        private void encodeCrypt(byte[] aesKey, byte[] aesIV, byte[] verifySerial)
        {
            remainingLength = 0;
            remainingLength += jsonData.Length;
            if (attachment != null && attachment.Length > 0)
            {
                existAttachment = true;
                // The extra byte is the 0 separator placed between the JSON and the attachment.
                remainingLength += attachment.Length + 1;
            }
            else
            {
                existAttachment = false;
            }

            byte[] bytes = new byte[remainingLength];
            Array.Copy(jsonData, 0, bytes, 0, jsonData.Length);
            if (existAttachment)
            {
                bytes[jsonData.Length] = 0;
                Array.Copy(attachment, 0, bytes, jsonData.Length + 1, attachment.Length);
            }

            Security security = new Security();
            security.IV = aesIV;
            security.Key = aesKey;
            // Key and IV are set before encrypting. The frame length that follows is taken from
            // the encrypted output, not from the plain bytes.
            bytes = security.Encrypt_AES(bytes);

            // Adds room for the 8 signature bytes that follow the ciphertext.
            remainingLength = bytes.Length + 8;
            if (remainingLength > MAXLEN)
            {
                throw new Exception("数据包超过最大长度！");
            }
            if (remainingLength > 65535) //3组长字节
            {
                lengthBytesCount = 3;
            }
            else if (remainingLength > 255) //2组长字节
            {
                lengthBytesCount = 2;
            }
            else
            {
                lengthBytesCount = 1;
            }

            // Example: 32 encrypted bytes give remainingLength 40 and one length byte, so the
            // packet is 42 bytes: header, the value 40, ciphertext at 2..33 and signature at
            // 34..41.
            int packetLength = remainingLength + lengthBytesCount + 1;

            packet = new byte[packetLength];
            // Header layout: the message type in the high four bits, bit 3 set when encrypted, bit
            // 2 set when an attachment follows, and the length byte count in bits 0 and 1.
            packet[0] = (byte)(messageType.getType() << 4 | (isEncrypt() ? 1 << 3 : 0) | (existAttachment ? 1 << 2 : 0) | lengthBytesCount);
            if (lengthBytesCount == 3)
            {
                // Most significant byte first; each (byte) cast keeps the low eight bits of its
                // shift.
                packet[1] = (byte)(remainingLength >> 16);
                packet[2] = (byte)(remainingLength >> 8);
                packet[3] = (byte)(remainingLength);
                Array.Copy(bytes, 0, packet, 4, bytes.Length);
            }
            else if (lengthBytesCount == 2)
            {
                packet[1] = (byte)(remainingLength >> 8);
                packet[2] = (byte)remainingLength;
                Array.Copy(bytes, 0, packet, 3, bytes.Length);
            }
            else
            {
                packet[1] = (byte)remainingLength;
                Array.Copy(bytes, 0, packet, 2, bytes.Length);
            }

            try
            {
                // The length of header plus body without the signature, which is also the offset
                // where the signature starts.
                packetLength = (remainingLength - 8) + lengthBytesCount + 1;
                byte[] tmp = new byte[packetLength + verifySerial.Length];
                Array.Copy(verifySerial, 0, tmp, 0, verifySerial.Length);
                Array.Copy(packet, 0, tmp, verifySerial.Length, packetLength);
                // The digest covers verifySerial followed by the header and body, so the same
                // serial bytes are needed to check it.
                byte[] md5 = SysHandler.getMD5Str(tmp);
                // Only the first 8 bytes of the digest are kept; they fill the tail reserved by
                // the +8 above.
                Array.Copy(md5, 0, packet, packetLength, 8);
            }
            catch (Exception)
            {
                // Any failure while signing, including a null verifySerial, reaches the caller as
                // this one exception, without the original as its inner exception.
                throw new Exception("生成md5数字签名错误！");
            }
        }

        private void encodeNoncrypt(byte[] verifySerial)
        {
            // Unencrypted packets count the 8 signature bytes from the start, because the body
            // length is already known.
            remainingLength = 8;
            remainingLength += jsonData.Length;
            if (attachment != null && attachment.Length > 0)
            {
                existAttachment = true;
                remainingLength += attachment.Length + 1;
            }
            else
            {
                existAttachment = false;
            }

            if (remainingLength > MAXLEN)
            {
                throw new Exception("数据包超过最大长度！");
            }
            if (remainingLength > 65535) //3组长字节
            {
                lengthBytesCount = 3;
            }
            else if (remainingLength > 255) //2组长字节
            {
                lengthBytesCount = 2;
            }
            else
            {
                lengthBytesCount = 1;
            }

            // Example: 100 JSON bytes and no attachment give remainingLength 108 and one length
            // byte, so the packet is 110 bytes, with the JSON at 2..101 and the signature at
            // 102..109.
            int packetLength = remainingLength + lengthBytesCount + 1;
            packet = new byte[packetLength];
            packet[0] = (byte)(messageType.getType() << 4 | (isEncrypt() ? 1 << 3 : 0) | (existAttachment ? 1 << 2 : 0) | lengthBytesCount);
            int pos;
            if (lengthBytesCount == 3)
            {
                packet[1] = (byte)(remainingLength >> 16);
                packet[2] = (byte)(remainingLength >> 8);
                packet[3] = (byte)(remainingLength);
                pos = 4;
            }
            else if (lengthBytesCount == 2)
            {
                packet[1] = (byte)(remainingLength >> 8);
                packet[2] = (byte)remainingLength;
                pos = 3;
            }
            else
            {
                packet[1] = (byte)remainingLength;
                pos = 2;
            }
            Array.Copy(jsonData, 0, packet, pos, jsonData.Length);
            pos += jsonData.Length;
            if (existAttachment)
            {
                existAttachment = true;
                // Writes the 0 separator, then copies the attachment directly after it.
                packet[pos++] = 0;
                Array.Copy(attachment, 0, packet, pos, attachment.Length);
                pos += attachment.Length;
            }

            try
            {
                packetLength = (remainingLength - 8) + lengthBytesCount + 1;
                byte[] tmp = new byte[packetLength + verifySerial.Length];
                Array.Copy(verifySerial, 0, tmp, 0, verifySerial.Length);
                Array.Copy(packet, 0, tmp, verifySerial.Length, packetLength);
                byte[] md5 = SysHandler.getMD5Str(tmp);
                Array.Copy(md5, 0, packet, packetLength, 8);
            }
            catch (Exception)
            {
                throw new Exception("生成md5数字签名错误！");
            }
        }

        /// <summary>
        /// Hides the base method rather than overriding it. DataPacket.getMessageSubject and
        /// getMessageTime therefore read the raw field, which is null for a packet made from bytes
        /// until this method has run once.
        /// </summary>
        public new JObject getJsonObject()
        {
            if (jsonObject == null && jsonData != null)
            {
                jsonObject = JObject.Parse(System.Text.Encoding.UTF8.GetString(jsonData));
            }
            return jsonObject;
        }

        /// <summary>
        /// Serializes the object only when no bytes are held, and keeps the result for later calls.
        /// </summary>
        public byte[] getJsonData()
        {
            if (jsonData == null && jsonObject != null)
            {
                jsonData = System.Text.Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(jsonObject));
            }
            return jsonData;
        }

        public byte[] getPacket()
        {
            return packet;
        }

        public string getMessageID()
        {
            return messageID;
        }

        public void setMessageID(string messageID)
        {
            this.messageID = messageID;
        }
    }
}
