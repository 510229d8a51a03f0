/*
 * AES and RSA helpers for byte arrays. The instance Encrypt_AES and Decrypt_AES use the Key and IV
 * properties, which must be set first. The static overloads take the key and IV as arguments, and
 * calcSign is one of them with its parameters reordered. RSA encryption splits data into chunks
 * that fit a 64-byte key with PKCS#1 v1.5 padding and concatenates the blocks. RSA decryption
 * takes an XML private key and a single Base64 block.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
namespace IMComm
{
    /**
     * AES加密算法
     */
    public class Security
    {
        /**
         * AES秘钥
         */
        private byte[] m_Key;

        /**
         * AES加密向量
         */
        private byte[] m_IV;

        /// <summary>
        /// Must be 16, 24 or 32 bytes when an AES method runs, or the AesManaged key setter throws.
        /// A null or empty key is rejected earlier with ArgumentNullException.
        /// </summary>
        public byte[] Key
        {
            get { return m_Key; }
            set { m_Key = value; }
        }

        public byte[] IV 
        {
            get { return m_IV; }
            set { m_IV = value; }
        }


        /**
         * 加密
         *
         * @param str
         *            待加密的字符串
         * @return 加密后的字符串
         */
        public byte[] Encrypt_AES(byte[] str)
        {
            // Null and empty input both throw ArgumentNullException, so zero-length data cannot be
            // encrypted.
            if (str == null || str.Length <= 0)
            {
                throw new ArgumentNullException("Str");
            }
            if (m_Key == null || m_Key.Length <= 0)
            {
                throw new ArgumentNullException("Key");
            }
            if (m_IV == null || m_IV.Length <= 0)
            {
                throw new ArgumentNullException("IV");
            }
            // AesManaged defaults to CBC with PKCS7 padding, so the output is the input rounded up
            // to the next 16 bytes and always grows. For example, 20 bytes give 32, and 16 bytes
            // also give 32 because a full padding block is added.
            AesManaged des = new AesManaged();
            des.Key = m_Key;
            des.IV = m_IV;
            ICryptoTransform mCryptoTransform = des.CreateEncryptor();
            byte[] CipherBytes = mCryptoTransform.TransformFinalBlock(str, 0, str.Length);

            return CipherBytes;
        }


        /**
         * 加密
         *
         * @param str
         *            待加密的字符串
         * @return 加密后的字符串
         */
        public static byte[] Encrypt_AES(byte[] str, byte[] c_Key, byte[] c_IV)
        {
            if (str == null || str.Length <= 0)
            {
                throw new ArgumentNullException("Str");
            }
            if (c_Key == null || c_Key.Length <= 0)
            {
                throw new ArgumentNullException("Key");
            }
            if (c_IV == null || c_IV.Length <= 0)
            {
                throw new ArgumentNullException("IV");
            }
            AesManaged des = new AesManaged();

            Byte[] _Key = c_Key;
            Byte[] _IV = c_IV;

            des.Key = _Key;
            des.IV = _IV;
            ICryptoTransform mCryptoTransform = des.CreateEncryptor();
            byte[] CipherBytes = mCryptoTransform.TransformFinalBlock(str, 0, str.Length);

            return CipherBytes;
        }
        

        /// <summary>
        /// Encrypts the UTF-8 bytes of str with the same defaults as Encrypt_AES, so the same key
        /// and IV give the same ciphertext. Unlike the other methods it returns null when
        /// encryption throws. A null str still throws, because GetBytes runs before the try.
        /// </summary>
        public static byte[] EncryptString_AES(string str, byte[] c_Key, byte[] c_IV)
        {
            byte[] inputByteArray = UTF8Encoding.UTF8.GetBytes(str);

            byte[] b = null;
            Rijndael aes = Rijndael.Create();
            try
            {
                using (MemoryStream mStream = new MemoryStream())
                {
                    using (CryptoStream cStream = new CryptoStream(mStream, aes.CreateEncryptor(c_Key, c_IV), CryptoStreamMode.Write))
                    {
                        cStream.Write(inputByteArray, 0, inputByteArray.Length);
                        // Writes the final padded block into mStream; calling ToArray before this
                        // would return the ciphertext without its last block.
                        cStream.FlushFinalBlock();
                        b = mStream.ToArray();
                    }
                }
            }
            catch(Exception e)
            {

            }
            finally
            {
                aes.Clear();
            }
            return b;
        }


        /**
         * 解密
         *
         * @param str
         *            加密后的字符串
         * @return 解密后的字符串
         */
        public byte[] Decrypt_AES(byte[] toEncryptArray)
        { 
            // The input is not checked. A null array throws NullReferenceException on Length, and
            // a length that is not a multiple of 16 or bad padding throws CryptographicException
            // from TransformFinalBlock.
            if (m_Key == null || m_Key.Length <= 0)
            {
                throw new ArgumentNullException("Key");
            }
            if (m_IV == null || m_IV.Length <= 0)
            {
                throw new ArgumentNullException("IV");
            }
            AesManaged des = new AesManaged();
            des.Key = m_Key;
            des.IV = m_IV;
            ICryptoTransform mCryptoTransform = des.CreateDecryptor();
            byte[] returnBytes = mCryptoTransform.TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);

            return returnBytes;
        }


        /**
         * 解密
         *
         * @param str
         *            加密后的字符串
         * @return 解密后的字符串
         */
        public static byte[] DecryptString_AES(string toEncryptArray, byte[] c_Key, byte[] c_IV)
        {
            if (c_Key == null || c_Key.Length <= 0)
            {
                throw new ArgumentNullException("Key");
            }
            if (c_IV == null || c_IV.Length <= 0)
            {
                throw new ArgumentNullException("IV");
            }
            AesManaged des = new AesManaged();
            des.Key = c_Key;
            des.IV = c_IV;
            byte[] inArray = System.Convert.FromBase64String(toEncryptArray);
            ICryptoTransform mCryptoTransform = des.CreateDecryptor();
            byte[] returnBytes = mCryptoTransform.TransformFinalBlock(inArray, 0, inArray.Length);

            return returnBytes;
        }


        /// <summary>
        /// The signature is just the AES-CBC ciphertext of s. The argument order key, iv, s differs
        /// from Encrypt_AES.
        /// </summary>
        public static byte[] calcSign(byte[] key, byte[] iv, byte[] s)
        {
            return Encrypt_AES(s, key, iv);
        }

        /**
        * 使用公钥加密字符串
        */
        public static byte[] encriptByPublicKey(String originalString, String publicKey, String exponent)
        {
            RSACryptoServiceProvider provider = new RSACryptoServiceProvider();

            provider.ImportParameters(
                new RSAParameters()
                {
                    Modulus = Convert.FromBase64String(publicKey),
                    Exponent = Convert.FromBase64String(exponent)
                }
            );

            byte[] eStr = System.Text.Encoding.UTF8.GetBytes(originalString);
            return encryptRSA(provider, eStr, 64);
        }

        public static byte[] encryptRSA(RSACryptoServiceProvider rsa, byte[] inBytes, int keyLen)
        {
            // PKCS#1 v1.5 padding (fOAEP false) takes at least 11 bytes per block, so each chunk
            // carries at most keyLen - 11 plaintext bytes.
            int inputLen = keyLen - 11;
            int dataLen = inBytes.Length;
            // One keyLen-byte block for each full chunk plus one for any remainder. With keyLen
            // 64, 120 bytes give 120/53 = 2 blocks plus one for the 14 left over, 192 bytes in
            // all. Empty input gives an empty array and the loop never runs. Each Encrypt result
            // must be exactly keyLen bytes, so keyLen has to match the modulus size.
            byte[] outArray = new byte[(dataLen / inputLen) * keyLen + (dataLen % inputLen > 0 ? keyLen : 0)];
            int iIndex = 0;
            int oIndex = 0;
            while (dataLen > 0)
            {
                int len;
                
                if (dataLen > inputLen)
                {
                    len = inputLen;
                }
                else
                {
                    len = dataLen;
                }

                byte[] data = new byte[len];
                for (int i = 0; i < len; i++)
                    data[i] = inBytes[iIndex + i];
                byte[] encryptedData = rsa.Encrypt(data,false);
                for (int i = 0; i < encryptedData.Length; i++)
                    outArray[oIndex++] = encryptedData[i];

                iIndex = iIndex + len;
                dataLen = dataLen - len;
            }
            return outArray;
        }

        /// <summary>
        /// Expects Base64 ciphertext in which '(' and ')' stand for '+' and '/', decrypts it as one
        /// RSA block, and returns the plaintext re-encoded as Base64 rather than as text.
        /// </summary>
        public static String decriptByPrivateKey(String encriptedString, String privateKey)
        {
            RSACryptoServiceProvider provider = new RSACryptoServiceProvider();

            provider.FromXmlString(privateKey);

            encriptedString = encriptedString.Replace('(', '+').Replace(')', '/');
            byte[] eStr = Convert.FromBase64String(encriptedString);
            byte[] dstr = provider.Decrypt(eStr, false);
            return System.Convert.ToBase64String(dstr);
        }
    }
}
