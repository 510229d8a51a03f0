/*
 * Checks IMSession's token timing and AES validation, and how DispatchPushMessage and
 * saveContacter write group and friend data to the local database. Session writes the server,
 * token and AES settings through SysConfig and only then builds the session for user 7, which
 * reads them. The push test encrypts a JSON push with the session's key and IV, passes the packet
 * through PacketTests.Receive and decodes it with the same data before dispatching it.
 */
using System;
using System.Collections;
using IMComm;
using IMComm.client;
using IMComm.database;
using IMComm.model;
using IMComm.receiver;
using IMSys;
using MIVATIX.DBComm;
using Newtonsoft.Json.Linq;
using Xunit;

namespace IMTalk.Tests.Comm
{
    public class SessionTests
    {
        /// <summary>
        /// Key and IV are kept as base64 text, the form that SetParameterValue and setAesData take.
        /// </summary>
        static readonly string Key = Convert.ToBase64String(PacketTests.Bytes(16, 5));
        static readonly string Iv = Convert.ToBase64String(PacketTests.Bytes(16, 6));

        /// <summary>A session of user 7 from the stored settings, as after a login.</summary>
        static IMSession Session(string iv, DateTime tokenTime)
        {
            SysConfig.SetParameterValue(SessionConfig.SERVER_IP, "127.0.0.1");
            SysConfig.SetParameterValue(SessionConfig.SERVER_PORT, "9000");
            SysConfig.SetParameterValue(SessionConfig.ACCESS_TOKEN, "at");
            SysConfig.SetParameterValue(SessionConfig.REFRESH_TOKEN, "rt");
            // The token time is stored as ticks, so the caller's offset from DateTime.Now is the
            // token's age. With a lifetime of 3600 seconds, refresh falls due at 30 minutes and
            // expiry at 60.
            SysConfig.SetParameterValue(SessionConfig.TOKEN_TIMESTAMP, tokenTime.Ticks.ToString());
            SysConfig.SetParameterValue(SessionConfig.TOKEN_EXPIRESIN, "3600");
            SysConfig.SetParameterValue(SessionConfig.AES_KEY, Key);
            SysConfig.SetParameterValue(SessionConfig.AES_IV, iv);
            return new IMSession(7);
        }

        [Fact]
        public void The_token_is_refreshed_after_half_its_lifetime_and_expires_after_it()
        {
            IMSession s = Session(Iv, DateTime.Now.AddMinutes(-10));
            Assert.False(s.isArriveRefreshTokenTime());
            Assert.False(s.isExpire());

            // Forty minutes passes the 30-minute half but not the full hour, so a refresh is due
            // while the token still holds; two hours is past expiry.
            s = Session(Iv, DateTime.Now.AddMinutes(-40));
            Assert.True(s.isArriveRefreshTokenTime());
            Assert.False(s.isExpire());

            Assert.True(Session(Iv, DateTime.Now.AddHours(-2)).isExpire());
        }

        [Fact]
        public void The_session_takes_only_a_16_byte_AES_IV()
        {
            Assert.True(Session(Iv, DateTime.Now).isValid());
            // An IV of 24 bytes makes the session invalid, and setAesData rejects one of 32 bytes
            // by returning false.
            IMSession s = Session(Convert.ToBase64String(new byte[24]), DateTime.Now);
            Assert.False(s.isValid());
            Assert.False(s.setAesData(Key, Convert.ToBase64String(new byte[32])));
        }

        [Fact]
        public void A_push_that_I_joined_a_group_asks_for_that_group_by_gid_and_members_added_by_others_are_stored()
        {
            TestDb.Create();
            IMSession s = Session(Iv, DateTime.Now);
            // si 500 becomes the group id, and pi and the uid in ms are 7, the user the session
            // belongs to.
            var entry = new JObject { { "cd", MessageTradeCode.USERJOINGROUPPUSH }, { "oi", "o1" }, { "si", 500 }, { "st", "2024-01-02 03:04:05" },
                { "pi", 7 }, { "mt", 0 }, { "ms", new JObject { { "uid", 7 }, { "nm", "me" }, { "au", "files/a.png" } } } };
            var enc = new DataPacketEncoder(MessageType.PUSHSUBS, true, new JObject { { "mi", "p1" }, { "ms", new JArray(entry) } }, null);
            enc.encode(s.getAesKey(), s.getAesIV(), s.getAesIV());
            DataPacketDecoder dec = PacketTests.Receive(enc.getPacket());
            dec.decode(s.getAesKey(), s.getAesIV(), s.getAesIV());

            Hashtable got = null;
            // OnUpdateNotify is static, so the handler is removed in finally and cannot fire in
            // later tests even when the assert throws.
            updateNotify h = (type, ht) => { if (type == ActionMessage.ACTION_NEWGROUP_DOWNLOAD) got = ht; };
            DispatchPushMessage.OnUpdateNotify += h;
            try
            {
                Assert.Same(MessageType.PUSHACK, DispatchPushMessage.dispatchMessage(s, dec).getMessageType());
            }
            finally { DispatchPushMessage.OnUpdateNotify -= h; }
            // Assert.Equal on object compares runtime types, so gid must be a boxed long; a boxed
            // int 500 would fail.
            Assert.Equal(500L, got["gid"]);
            Assert.NotNull(LocalData.queryGroupWithGroupID(500));

            // Members added by someone else: an entry may come without an avatar.
            entry = new JObject { { "cd", MessageTradeCode.ADDGROUPMEMBERPUSH }, { "oi", "o2" }, { "si", 500 }, { "st", "2024-01-02 03:04:06" },
                { "pi", 8 }, { "mt", 0 }, { "ms", new JObject { { "ls", new JArray(new JObject { { "uid", 8 }, { "nm", "eight" } },
                    new JObject { { "uid", 9 }, { "nm", "nine" }, { "au", "files/n.png" } }) } } } };
            enc = new DataPacketEncoder(MessageType.PUSHSUBS, true, new JObject { { "mi", "p2" }, { "ms", new JArray(entry) } }, null);
            enc.encode(s.getAesKey(), s.getAesIV(), s.getAesIV());
            dec = PacketTests.Receive(enc.getPacket());
            dec.decode(s.getAesKey(), s.getAesIV(), s.getAesIV());
            DispatchPushMessage.dispatchMessage(s, dec);
            // Both members are stored: uid 8, which came without au, as well as uid 9, which had
            // it.
            Assert.NotNull(LocalData.queryGroupMember(500, 8));
            Assert.NotNull(LocalData.queryGroupMember(500, 9));
        }

        [Fact]
        public void A_friend_saved_again_with_a_new_session_gets_that_session()
        {
            TestDb.Create();
            // The second save for friend 42 carries session 9, and the stored friend ends with 9,
            // not the first save's 7.
            LocalData.saveContacter(Friend(7, 42));
            LocalData.saveContacter(Friend(9, 42));
            Assert.Equal(9, IMTalkDBDAO.BizDb.DaoFriends.getFriendForID(42).SESSIONID);
        }

        static Contacter Friend(long session, long friend)
        {
            var c = new Contacter();
            c.setSessionID(session);
            c.setFriendID(friend);
            return c;
        }
    }
}
