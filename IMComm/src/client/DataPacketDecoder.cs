/*
 * Takes one received frame as raw bytes and splits it into a JSON object and an optional binary
 * attachment. The frame has lengthBytesCount + 1 leading bytes, then a body, then an 8-byte
 * trailer. The trailer must equal the first 8 bytes of the MD5 of verifySerial followed by
 * everything before the trailer. decode checks the trailer, AES-decrypts the body with the given
 * key and IV if the inherited encryption flag is set, and then splits it. When existAttachment is
 * true, the first 0x00 byte separates the JSON from the attachment. getJObject and getJsonData
 * convert lazily between the inherited jsonObject and jsonData.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;
using IMSys;
using Newtonsoft.Json;

namespace IMComm.client
{
    public class DataPacketDecoder : DataPacket
    {
        public static long SENDTIMEOUT = 6000;
        public static long RECVTIMEOUT = 15000;
        public static int MAXLEN = 4 * 1024 * 1024;
        public static int SERVERMAXLEN = 4 * 1024 * 1024 + 4;

        protected byte[] packet;
        protected int lengthBytesCount;
        protected int remainingLength;
        protected byte[] jsonData;
        protected bool existAttachment;
        /// <summary>
        /// Set from Environment.TickCount at construction, in milliseconds; generateTime returns
        /// the time elapsed since then.
        /// </summary>
        protected long timestemp;

        public DataPacketDecoder(MessageType messageType, bool isEncrypt, byte[] packet, int lengthBytesCount, int remainingLength, bool existAttachment)
            : base(messageType, isEncrypt, null, null)
        {
            this.packet = packet;
            this.lengthBytesCount = lengthBytesCount;
            this.remainingLength = remainingLength;
            this.existAttachment = existAttachment;
            timestemp = Environment.TickCount;
        }


        public long getTimestemp()
        {
            return timestemp;
        }

        public long generateTime()
        {
            return (Environment.TickCount - timestemp);
        }
        /// <summary>
        /// 验证数字签名
        /// </summary>
        /// <param name="verifySerial"></param>
        /// <returns></returns>
        private bool verifyDigitalSign(byte[] verifySerial)
        {
            // Any error while hashing or copying surfaces as one generic exception, for example
            // the negative array length from a packet shorter than 8 bytes.
            try
            {
                byte[] t_datas = new byte[verifySerial.Length + packet.Length - 8];
                Array.Copy(verifySerial, 0, t_datas, 0, verifySerial.Length);
                Array.Copy(packet, 0, t_datas, verifySerial.Length, packet.Length - 8);
                byte[] t_mddatas = SysHandler.getMD5Str(t_datas);

                int t_offset = packet.Length - 8;
                // Only the first 8 bytes of the digest are compared with the 8-byte trailer, and
                // the first mismatch returns false.
                for (int t_i = 0; t_i < 8; t_i++)
                {
                    if (t_mddatas[t_i] != packet[t_offset + t_i])
                    {
                        byte[] t_vs = new byte[8];
                        Array.Copy(packet, t_offset + t_i, t_vs, 0, 8);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                throw new Exception("验证数字签名时生成md5数字签名错误！");
            }

        }

        /// <summary>
        /// Fills jsonData and the inherited attachment. It throws on a bad trailer, on a
        /// remainingLength under 10, or on an empty JSON part. The key and IV are used only when
        /// the packet is encrypted.
        /// </summary>
        public void decode(byte[] aesKey, byte[] aesIV, byte[] verifySerial)
        {
            if (!verifyDigitalSign(verifySerial))
            {
                throw new Exception("验证码错误！");
            }

            if (remainingLength < 10)
            {
                throw new Exception("数据包剩余长度不能小于10");
            }

            int t_jsonLength;
            if (isEncrypt())
            {
                Security t_security = new Security();
                t_security.IV = aesIV;
                t_security.Key = aesKey;
                // The ciphertext is everything between the leading bytes and the 8-byte trailer.
                byte[] t_data = new byte[packet.Length - lengthBytesCount - 1 - 8];
                Array.Copy(packet, lengthBytesCount + 1, t_data, 0, t_data.Length);
                byte[] t_decryptData = t_security.Decrypt_AES(t_data);

                //搜寻json数据和附件数据的间隔符
                if (existAttachment)
                {
                    // If no 0x00 is found, the loop stops at the array length and the whole
                    // plaintext becomes JSON.
                    for (t_jsonLength = 0; t_jsonLength < t_decryptData.Length; t_jsonLength++)
                    {
                        if (t_decryptData[t_jsonLength] == 0x00)
                            break;
                    }
                }
                else
                {
                    t_jsonLength = t_decryptData.Length;
                }

                if (t_jsonLength > 0)
                {                    
                    jsonData = new byte[t_jsonLength];
                    Array.Copy(t_decryptData, 0, jsonData, 0, jsonData.Length);
                }
                else
                {
                    throw new Exception("数据包无json对象数据！");
                }

                // A separator at the last byte, or no separator at all, leaves attachment null.
                // For example, 20 plaintext bytes with 0x00 at index 12 give 12 JSON bytes and a
                // 7-byte attachment.
                if (t_jsonLength < t_decryptData.Length - 1)
                {
                    attachment = new byte[t_decryptData.Length - t_jsonLength - 1];
                    Array.Copy(t_decryptData, t_jsonLength + 1, attachment, 0, attachment.Length);
                }
                else
                {
                    attachment = null;
                }
            }
            else
            {
                //搜寻json数据和附件数据的间隔符
                int t_end;
                if (existAttachment)
                {
                    // Here t_jsonLength is an absolute index into packet. For example, a 30-byte
                    // packet with lengthBytesCount 1 is searched at indexes 2 to 21. A 0x00 at
                    // index 12 then yields 10 JSON bytes (indexes 2 to 11) and, through the check
                    // below, a 9-byte attachment (indexes 13 to 21).
                    for (t_jsonLength = lengthBytesCount + 1, t_end = packet.Length - 8; t_jsonLength < t_end; t_jsonLength++)
                    {
                        if (packet[t_jsonLength] == 0x00)
                            break;
                    }
                }
                else
                {
                    t_jsonLength = packet.Length - 8;
                }

                // A separator directly after the leading bytes leaves no JSON bytes, so the packet
                // is rejected.
                if (t_jsonLength > lengthBytesCount + 1)
                {
                    jsonData = new byte[t_jsonLength - lengthBytesCount - 1];
                    Array.Copy(packet, lengthBytesCount + 1, jsonData, 0, jsonData.Length);
                }
                else
                {
                    throw new Exception("数据包无json对象数据！");
                }

                t_end = packet.Length - 8;
                if (t_jsonLength < t_end - 1)
                {
                    attachment = new byte[t_end - t_jsonLength - 1];
                    Array.Copy(packet, t_jsonLength + 1, attachment, 0, attachment.Length);
                }
                else
                {
                    attachment = null;
                }
            }
        }

        public JObject getJObject()
        {
            // Parses once and caches the result in the inherited jsonObject; malformed JSON makes
            // JObject.Parse throw.
            if (jsonObject == null && jsonData != null)
            {
                jsonObject = JObject.Parse(Encoding.UTF8.GetString(jsonData));
            }
            return jsonObject;
        }

        public byte[] getJsonData()
        {
            if (jsonData == null && jsonObject != null)
            {
                jsonData = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(jsonObject));
            }
            return jsonData;
        }

        public byte[] getPacket()
        {
            return packet;
        }
    }
}
