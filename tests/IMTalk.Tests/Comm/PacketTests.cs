/*
 * Round-trips frames through DataPacketEncoder and DataPacketDecoder, encrypted with an attachment
 * and plain without, and checks that a changed frame or wrong serial makes decoding throw, and
 * that response types map to their requests.
 */
using System;
using IMComm.client;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IMTalk.Tests.Comm
{
    public class PacketTests
    {
        /// <summary>
        /// A seeded Random repeats the same bytes on every run.
        /// </summary>
        internal static byte[] Bytes(int n, int seed)
        {
            byte[] b = new byte[n];
            new Random(seed).NextBytes(b);
            return b;
        }

        /// <summary>The decoder for a whole frame, built from its header as receiveOnePacket does.</summary>
        internal static DataPacketDecoder Receive(byte[] frame)
        {
            // The low two header bits count the length bytes, read big-endian: with 2 and bytes
            // 0x01, 0x2C, len is 256 + 44 = 300. The high nibble gives the message type; the bits
            // worth 8 and 4 are flags.
            int n = frame[0] & 3, len = 0;
            for (int i = 1; i <= n; i++) len = (len << 8) + frame[i];
            return new DataPacketDecoder(MessageType.toMessageType(frame[0] >> 4), (frame[0] & 8) != 0, frame, n, len, (frame[0] & 4) != 0);
        }

        [Fact]
        public void Frames_round_trip_with_AES_and_checksum_and_a_changed_frame_is_refused()
        {
            byte[] key = Bytes(16, 1), iv = Bytes(16, 2), serial = Bytes(16, 3), att = Bytes(300, 4);
            var json = new JObject { { "oi", "m1" }, { "ak", 0 }, { "ct", new JObject { { "ss", 300 } } } };

            var enc = new DataPacketEncoder(MessageType.FILEOPERRESP, true, json, att);
            enc.encode(key, iv, serial);
            DataPacketDecoder dec = Receive(enc.getPacket());
            dec.decode(key, iv, serial);
            Assert.Same(MessageType.FILEOPERRESP, dec.getMessageType());
            Assert.True(dec.isEncrypt());
            Assert.Equal("m1", dec.getJObject()["oi"].ToString());
            Assert.Equal(att, dec.getAttachment());

            var plain = new DataPacketEncoder(MessageType.PUBLISH, false, json, null);
            plain.encode(key, iv, serial);
            dec = Receive(plain.getPacket());
            dec.decode(key, iv, serial);
            Assert.Equal(json.ToString(), dec.getJObject().ToString());
            Assert.Null(dec.getAttachment());

            byte[] frame = enc.getPacket();
            // Flipping one bit must make decode throw.
            frame[10] ^= 1;
            Assert.ThrowsAny<Exception>(() => Receive(frame).decode(key, iv, serial));
            // Even the plain frame fails with a wrong serial.
            Assert.ThrowsAny<Exception>(() => Receive(plain.getPacket()).decode(key, iv, iv));
        }

        [Fact]
        public void Each_response_type_pairs_with_its_request()
        {
            // getMapMessageType leads from each response type to its request.
            Assert.Same(MessageType.FILEOPERREQ, MessageType.FILEOPERRESP.getMapMessageType());
            Assert.Same(MessageType.PUSHACK, MessageType.PUSHSUBS.getMapMessageType());
        }
    }
}
