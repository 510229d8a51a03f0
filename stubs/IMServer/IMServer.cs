/*
 * IMServer: a stand-in for the IM server that IMComm (003) talks to; the real server cannot be had.
 * Written from IMComm's callers (HttpsAction/*, client/MessageDispatcher.cs, client/DispatchPushMessage.cs,
 * remotecall/DownFileTask.cs) and 004's senders. It listens on 127.0.0.1 only, keeps its state in memory
 * while it runs (accounts from the seed file it is given) and computes every reply from the request and
 * that state. Frames are built and read with IMComm's own DataPacketEncoder/DataPacketDecoder.
 *
 * Start:  mono stubs/IMServer/bin/Debug/IMServer.exe <httpPort> <tcpPort> <seed.json> [filesFolder]
 * stdout: "SMS <phone> <code>" for each SMS code (the SMS gateway), "CAPTCHA <account> <code>" for each
 * login captcha, "KICK <account>" and one line per request.
 *
 * Seed file (JSON): client_id, client_secret (the client's clientid/client_secret settings), minver, lastver,
 * upgradeurl (version_query); users: [{uid, acc, pwd, nm, ph, ln, opt sex, em, au, sn, dp}];
 * friends: [[uid, uid]]; remarks: [[owner, friend, text]]; groups: [{gid, nm, mr (manager), ls: [uid], opt nt, au}];
 * blacklist: [[owner, uid]].
 *
 * HTTP, POST {serverAdrr}/auth or /regist with JSON; every body carries client_id and client_secret.
 *   auth grant_type "password" {username (account or phone), password, verifycode} -> {ack_code 0, access_token,
 *     token_type, expires_in, refresh_token, parameter: {hosts: [{ip, port}], minver, lastver, upgradeurl, uid,
 *     aeskey, aesiv (base64, 16 bytes)}}; 1 wrong account/password; from the 3rd wrong password on, and while
 *     the captcha is unanswered: 2 with verify_pic.
 *   auth "checkVerify" {acc}, and any other auth body with acc (the captcha refresh): 0, or 2 + a new verify_pic.
 *   auth "refresh_token" {refresh_token} -> as a good login (new tokens, key and IV).
 *   auth "version_query" -> {ack_code, minver, lastver, upgradeurl}.
 *   regist method "getRegistCode" {phone} and a body with phone only (reset-password code): {ack_code, expires_in}.
 *   regist {acc, pwd, name, phone, ln, verifycode} registers; {acc} alone: 0 when the account is free, 1 if taken;
 *   method "reset" {phone, pwd, verifycode} sets the password.
 * GET /NiuTransServer/translation?from&to&src_text -> {from, to, src_text, tgt_text: "[to] src_text"}.
 *
 * TCP (comm.md 4a): CONNECT {at} -> CONACK {ak, ad, dt: {ai, did}} (an unknown token closes the connection: nothing
 * could be encrypted for it); a second connection of the same user gets the first one the byte 0x00.
 * ONLINEREQ {tk} -> ONLINERESP {ak}, then the pushes stored while offline. PINGREQ -> 0xE0.
 * PUSHSUBS {mi, ms: [{cd, oi, si, st, pi, mt, ms}]} go to the users concerned once online; PUSHACK {mi} drops them.
 * PUBLISH {oi, cd, ct} -> PUBACK {oi, ak (0 ok, 1 refused), ad, ct}. Request ct -> reply ct; pushes (cd: ms) to:
 *   201 {} / 207 {uid} / 210 {bar} -> {uid, nm, acc, ph, ln, fv, gv, bv, rv, opt sex, em, au, sn, dp}
 *   202 {} -> {bar: "imtalk://user/<uid>"};  73 {gid} -> {bar: "imtalk://group/<gid>"}
 *   203 {pg} -> {pg, nxt, ls: [{sid, uid, nm, ln, opt rm, au, dp}]};  211 {pg} -> ls [{uid, nm}]
 *   230 {pg} -> ls [{rid, nm, mv, mr, opt au}];  231 {pg, gu} -> ls [{uid, nm, opt au}];  208 {pg} -> ls [{uid, nm, opt au, rm}]
 *   232 {gu} -> {rid, nm, mv, mr, opt au, nt};  209 {ac} -> ct [{uid, nm, opt au}] (account or phone)
 *   1 {si, tu (friend), mt, ms}: 2 to tu with the friends' session id;  51 {si, tu (group), mt, ms}: 52 to the members
 *   13 {ui, vfd} (nm, acc, au come from the sender's account): 14 {nm, acc, vfd, au} to ui
 *   15 {ac, rui} -> {si}: 16 {rui, ac} to rui and, when ac is 0, to the sender too (pi = the sender)
 *   17 / 19 / 21 {rui}: delete friend / blacklist add / remove;  10 {ui, nm}: remark;  301 {avu}: own avatar
 *   303 {any of sex, em, ph, ln, sn, dp} -> the 201 reply;  305 {nm}: 306 {nm} to the friends
 *   53 {nm, ls: [uid]} -> {rid, nm, mv, mr}: 54 {nm, ls: [{uid, nm, au}]} to the members
 *   55 {gid, nm}: 56 {nm};  57 {gid, avu}: 58 {avu};  83 {gid, nt}: 84 {nt};  81 {gid, nm}: 82 {nm} (pi = the member)
 *   59 {gid, ls: [uid]}: 60 {ls: [{uid, nm, au}]};  61 {gid, ls: [uid]} (manager only): 62 {ls: [{uid}]}, to the removed too
 *   63 {gid}: 64 {nm} (pi = the one leaving);  69 {gid} -> {rid, nm, mv, mr}: 70 {uid, nm, au}
 *   191 {si, ui} (refused when ui is offline): 192 {ui: caller} to ui;  193 {sr, si, ui}: 194 {sr} to ui
 *   Group pushes go to the other members, si = the group id; friend pushes carry the friends' session id.
 * FILEOPERREQ -> FILEOPERRESP {oi, ak, ad, ct}: 1901 {fn, ft, fs, m5} -> {fu: "f/<id>"}; 1902 {fu, fo, ss} + bytes
 *   -> {fu, ss}; 1911 {fu} -> {ft, fs, m5, fn, fd} (ak 6100 when unknown); 1912 {fu, fo, ss} -> {ss} + the bytes,
 *   cut at the end of the file. Files are kept in filesFolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using IMComm.client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IMServer
{
    class Usr
    {
        public long uid, dp;
        public string acc, pwd, nm, ph, ln = "hw", sex, em, au, sn;
        public long fv = 1, gv = 1, bv = 1, rv = 1;
        public int fails;
        public string captcha, did = "";
        public Dictionary<long, long> friends = new Dictionary<long, long>();   // friend -> session id
        public Dictionary<long, string> remarks = new Dictionary<long, string>();
        public HashSet<long> black = new HashSet<long>(), asked = new HashSet<long>();
        public List<JObject> outbox = new List<JObject>();                      // pushes not yet acknowledged
    }

    class Grp
    {
        public long gid, mr, mv = 1;
        public string nm, au, nt;
        public List<long> ls = new List<long>();
        public Dictionary<long, string> nick = new Dictionary<long, string>();
    }

    class Login { public long uid; public string at, rt; public byte[] key, iv; }

    class Conn { public Socket so; public NetworkStream ns; public Login lg; public byte[] serial; public bool online; public readonly object wl = new object(); }

    class FileMeta { public string fn, ft, m5, path; public long fd; }

    static class Program
    {
        static readonly object S = new object();
        static JObject seed;
        static int tcpPort;
        static string fileDir;
        static long nextUid, nextGid = 1, nextSid = 1;
        static readonly Dictionary<long, Usr> users = new Dictionary<long, Usr>();
        static readonly Dictionary<long, Grp> groups = new Dictionary<long, Grp>();
        static readonly Dictionary<string, Login> logins = new Dictionary<string, Login>();
        static readonly Dictionary<long, Conn> conns = new Dictionary<long, Conn>();
        static readonly Dictionary<string, KeyValuePair<long, List<JObject>>> sent = new Dictionary<string, KeyValuePair<long, List<JObject>>>();
        static readonly Dictionary<string, FileMeta> files = new Dictionary<string, FileMeta>();
        static readonly Dictionary<string, KeyValuePair<string, DateTime>> codes = new Dictionary<string, KeyValuePair<string, DateTime>>();
        static readonly Random rnd = new Random();

        static void Main(string[] a)
        {
            if (a.Length < 3)
            {
                Console.Error.WriteLine("usage: IMServer.exe <httpPort> <tcpPort> <seed.json> [filesFolder]");
                Environment.Exit(2);
            }
            int httpPort = int.Parse(a[0]);
            tcpPort = int.Parse(a[1]);
            Load(JObject.Parse(File.ReadAllText(a[2])));
            fileDir = a.Length > 3 ? a[3] : Path.Combine(Path.GetTempPath(), "imserver-files-" + tcpPort);
            Directory.CreateDirectory(fileDir);

            HttpListener http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
            http.Start();
            TcpListener tcp = new TcpListener(IPAddress.Loopback, tcpPort);
            tcp.Start();
            new Thread(() => { while (true) { HttpListenerContext cx = http.GetContext(); ThreadPool.QueueUserWorkItem(_ => Http(cx)); } }) { IsBackground = true }.Start();
            Console.WriteLine("IMServer http://127.0.0.1:" + httpPort + " tcp 127.0.0.1:" + tcpPort + ", " + users.Count + " users");
            while (true)
            {
                Socket so = tcp.AcceptSocket();
                new Thread(() => Serve(so)) { IsBackground = true }.Start();
            }
        }

        static void Load(JObject j)
        {
            seed = j;
            foreach (JObject u in j["users"]) { Usr x = u.ToObject<Usr>(); users[x.uid] = x; }
            nextUid = users.Keys.DefaultIfEmpty(1000).Max() + 1;
            foreach (JArray f in j["friends"] ?? new JArray()) { long s = nextSid++; users[(long)f[0]].friends[(long)f[1]] = s; users[(long)f[1]].friends[(long)f[0]] = s; }
            foreach (JArray r in j["remarks"] ?? new JArray()) users[(long)r[0]].remarks[(long)r[1]] = (string)r[2];
            foreach (JArray b in j["blacklist"] ?? new JArray()) users[(long)b[0]].black.Add((long)b[1]);
            foreach (JObject g in j["groups"] ?? new JArray()) { Grp x = g.ToObject<Grp>(); groups[x.gid] = x; nextGid = Math.Max(nextGid, x.gid + 1); }
        }

        // ---------- helpers ----------
        static string Str(JObject o, string k) { return (string)o[k]; }
        static long L(JObject o, string k) { JValue v = o[k] as JValue; return v == null || v.Value == null ? 0 : Convert.ToInt64(v.Value); }
        static List<long> Ids(JObject o, string k) { return (o[k] as JArray ?? new JArray()).Select(x => x is JObject xo ? L(xo, "uid") : Convert.ToInt64(((JValue)x).Value)).ToList(); }
        static string Id() { return Guid.NewGuid().ToString("N"); }
        static byte[] Rand(int n) { byte[] b = new byte[n]; using (var r = RandomNumberGenerator.Create()) r.GetBytes(b); return b; }
        static string Digits(int n) { lock (rnd) return string.Concat(Enumerable.Range(0, n).Select(_ => rnd.Next(10))); }
        static string Now() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
        static void Opt(JObject o, string k, string v) { if (!string.IsNullOrEmpty(v)) o[k] = v; }
        static Usr U(long uid) { Usr u; return users.TryGetValue(uid, out u) ? u : null; }
        static Usr Find(string acc) { return acc == null ? null : users.Values.FirstOrDefault(u => u.acc == acc || u.ph == acc); }
        static JObject Ack(int code, string desc, JObject more = null)
        {
            JObject o = new JObject { ["ack_code"] = code, ["ack_desc"] = desc };
            if (more != null) o.Merge(more);
            return o;
        }

        // ---------- HTTP ----------
        static void Http(HttpListenerContext cx)
        {
            JObject r;
            try
            {
                string path = cx.Request.Url.AbsolutePath.TrimEnd('/');
                if (path.EndsWith("/NiuTransServer/translation"))
                {
                    Dictionary<string, string> q = new Dictionary<string, string>();
                    foreach (string p in cx.Request.Url.Query.TrimStart('?').Split('&'))
                    {
                        string[] kv = p.Split(new[] { '=' }, 2);
                        q[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1].Replace('+', ' ')) : "";
                    }
                    q.TryGetValue("to", out string to);
                    q.TryGetValue("src_text", out string src);
                    q.TryGetValue("from", out string from);
                    r = new JObject { ["from"] = from, ["to"] = to, ["src_text"] = src, ["tgt_text"] = "[" + to + "] " + src };
                }
                else if (!path.EndsWith("/auth") && !path.EndsWith("/regist"))
                {
                    cx.Response.StatusCode = 404;
                    cx.Response.Close();
                    return;
                }
                else
                {
                    JObject b = JObject.Parse(new StreamReader(cx.Request.InputStream, Encoding.UTF8).ReadToEnd());
                    lock (S)
                    {
                        if (Str(b, "client_id") != Str(seed, "client_id") || Str(b, "client_secret") != Str(seed, "client_secret")) r = Ack(1, "客户端认证失败");
                        else r = path.EndsWith("/auth") ? Auth(b) : Regist(b);
                    }
                    Console.WriteLine("HTTP " + path + " " + (Str(b, "grant_type") ?? Str(b, "method")) + " " + (Str(b, "username") ?? Str(b, "acc") ?? Str(b, "phone")) + " -> " + r["ack_code"]);
                }
            }
            catch (Exception e)
            {
                r = Ack(1, e.Message);
            }
            byte[] o = Encoding.UTF8.GetBytes(r.ToString(Formatting.None));
            cx.Response.ContentType = "application/json;charset=UTF-8";
            cx.Response.ContentLength64 = o.Length;
            cx.Response.OutputStream.Write(o, 0, o.Length);
            cx.Response.Close();
        }

        static JObject Auth(JObject b)
        {
            string gt = Str(b, "grant_type");
            if (gt == "version_query")
                return Ack(0, "", new JObject { ["minver"] = seed["minver"], ["lastver"] = seed["lastver"], ["upgradeurl"] = seed["upgradeurl"] });
            if (gt == "refresh_token")
            {
                Login old = logins.Values.FirstOrDefault(l => l.rt == Str(b, "refresh_token"));
                if (old == null) return Ack(1, "refresh_token无效");
                logins.Remove(old.at);
                return Grant(users[old.uid]);
            }
            Usr u = Find(Str(b, "username") ?? Str(b, "acc"));
            if (u == null) return Ack(1, "用户不存在");
            if (gt == "password")
            {
                if (u.captcha != null && !string.Equals(u.captcha, Str(b, "verifycode"), StringComparison.OrdinalIgnoreCase))
                    return Captcha(u, "验证码错误");
                if (u.pwd != Str(b, "password"))
                {
                    u.fails++;
                    return u.fails >= 3 ? Captcha(u, "密码错误，请输入验证码") : Ack(1, "密码错误");
                }
                u.fails = 0;
                u.captcha = null;
                return Grant(u);
            }
            // checkVerify, and the captcha refresh: a new captcha while one is needed
            return u.captcha == null ? Ack(0, "") : Captcha(u, "请输入验证码");
        }

        static JObject Captcha(Usr u, string desc)
        {
            u.captcha = Digits(4);
            Console.WriteLine("CAPTCHA " + u.acc + " " + u.captcha);
            return Ack(2, desc, new JObject { ["verify_pic"] = u.captcha });
        }

        static JObject Grant(Usr u)
        {
            Login l = new Login { uid = u.uid, at = Id(), rt = Id(), key = Rand(16), iv = Rand(16) };
            logins[l.at] = l;
            return Ack(0, "", new JObject
            {
                ["access_token"] = l.at, ["token_type"] = "IM", ["expires_in"] = 7200, ["refresh_token"] = l.rt,
                ["parameter"] = new JObject
                {
                    ["hosts"] = new JArray(new JObject { ["ip"] = "127.0.0.1", ["port"] = tcpPort }),
                    ["minver"] = seed["minver"], ["lastver"] = seed["lastver"], ["upgradeurl"] = seed["upgradeurl"],
                    ["uid"] = u.uid, ["aeskey"] = Convert.ToBase64String(l.key), ["aesiv"] = Convert.ToBase64String(l.iv)
                }
            });
        }

        static JObject Regist(JObject b)
        {
            string m = Str(b, "method"), ph = Str(b, "phone"), acc = Str(b, "acc");
            if (m == "getRegistCode") return Sms("r", ph);
            if (m == "reset")
            {
                Usr u = users.Values.FirstOrDefault(x => x.ph == ph);
                if (u == null || !Code("p", ph, Str(b, "verifycode"))) return Ack(1, "验证码错误");
                u.pwd = Str(b, "pwd");
                u.fails = 0;
                u.captcha = null;
                return Ack(0, "");
            }
            if (acc != null && Str(b, "pwd") != null)
            {
                if (Find(acc) != null) return Ack(1, "账号已存在");
                if (!Code("r", ph, Str(b, "verifycode"))) return Ack(1, "验证码错误");
                Usr u = new Usr { uid = nextUid++, acc = acc, pwd = Str(b, "pwd"), nm = Str(b, "name") ?? acc, ph = ph, ln = Str(b, "ln") ?? "hw" };
                users[u.uid] = u;
                return Ack(0, "");
            }
            if (acc != null) return Find(acc) == null ? Ack(0, "") : Ack(1, "账号已存在");
            if (ph != null) return users.Values.Any(x => x.ph == ph) ? Sms("p", ph) : Ack(1, "手机号未注册");
            return Ack(1, "未知请求");
        }

        static JObject Sms(string kind, string ph)
        {
            if (string.IsNullOrEmpty(ph)) return Ack(1, "手机号为空");
            string code = Digits(6);
            codes[kind + ph] = new KeyValuePair<string, DateTime>(code, DateTime.Now.AddSeconds(300));
            Console.WriteLine("SMS " + ph + " " + code);
            return Ack(0, "", new JObject { ["expires_in"] = 300 });
        }

        static bool Code(string kind, string ph, string code)
        {
            KeyValuePair<string, DateTime> c;
            if (ph == null || !codes.TryGetValue(kind + ph, out c) || c.Key != code || c.Value < DateTime.Now) return false;
            codes.Remove(kind + ph);
            return true;
        }

        // ---------- TCP ----------
        static DataPacketDecoder Read(Conn c, out byte one)
        {
            int b = c.ns.ReadByte();
            if (b < 0) throw new EndOfStreamException();
            one = (byte)b;
            int n = b & 3;
            if (n == 0) return null;
            byte[] all = new byte[1 + n];
            all[0] = (byte)b;
            Fill(c.ns, all, 1, n);
            int len = 0;
            for (int i = 1; i <= n; i++) len = len << 8 | all[i];
            if (len < 10 || len > DataPacket.SERVERMAXLEN) throw new IOException("bad length " + len);
            Array.Resize(ref all, 1 + n + len);
            Fill(c.ns, all, 1 + n, len);
            return new DataPacketDecoder(MessageType.toMessageType(b >> 4), (b & 8) != 0, all, n, len, (b & 4) != 0);
        }

        static void Fill(Stream s, byte[] a, int o, int n)
        {
            while (n > 0) { int r = s.Read(a, o, n); if (r <= 0) throw new EndOfStreamException(); o += r; n -= r; }
        }

        static void Write(Conn c, byte[] b) { lock (c.wl) c.ns.Write(b, 0, b.Length); }

        static void Send(Conn c, MessageType t, JObject j, byte[] att = null)
        {
            DataPacketEncoder e = new DataPacketEncoder(t, true, j, att);
            e.encode(c.lg.key, c.lg.iv, c.serial);
            Write(c, e.getPacket());
        }

        static bool Verify(DataPacketDecoder d, Login l)
        {
            try { d.decode(l.key, l.iv, l.iv); return true; } catch (Exception) { return false; }
        }

        static void Serve(Socket so)
        {
            Conn c = new Conn { so = so, ns = new NetworkStream(so) };
            try
            {
                DataPacketDecoder d = Read(c, out _);
                if (d == null || d.getMessageType() != MessageType.CONNECT) return;
                Login lg;
                lock (S) lg = logins.Values.FirstOrDefault(l => Verify(d, l));   // CONNECT is signed with the login's IV
                JObject j = lg == null ? null : d.getJObject();
                if (lg == null || Str(j, "at") != lg.at) return;                  // unknown token: nothing can be encrypted for it
                c.lg = lg;
                c.serial = lg.iv;
                lock (S)
                {
                    Usr me = users[lg.uid];
                    if (conns.TryGetValue(me.uid, out Conn old))
                    {
                        Console.WriteLine("KICK " + me.acc);
                        try { Write(old, new byte[] { 0x00 }); } catch (Exception) { }
                        old.so.Close();
                    }
                    conns[me.uid] = c;
                    byte[] ai = Rand(16);
                    Send(c, MessageType.CONACK, new JObject { ["ak"] = 0, ["ad"] = "", ["dt"] = new JObject { ["ai"] = Convert.ToBase64String(ai), ["did"] = me.did } });
                    c.serial = ai;
                    me.did = Str(j, "did") ?? "";
                }
                while (true)
                {
                    d = Read(c, out byte one);
                    if (d == null)
                    {
                        if (one == MessageType.PINGREQ.getType() << 4) Write(c, new byte[] { (byte)(MessageType.PINGRESP.getType() << 4) });
                        continue;
                    }
                    d.decode(lg.key, lg.iv, c.serial);
                    j = d.getJObject();
                    lock (S)
                    {
                        if (!conns.TryGetValue(lg.uid, out Conn cur) || cur != c) return;
                        Usr me = users[lg.uid];
                        switch (d.getMessageType().getType())
                        {
                            case MessageType.PUBLISHValue:
                                Send(c, MessageType.PUBACK, Publish(me, j));
                                break;
                            case MessageType.FILEOPERREQValue:
                                JObject r = FileOp(j, d.getAttachment(), out byte[] att);
                                Send(c, MessageType.FILEOPERRESP, r, att);
                                break;
                            case MessageType.ONLINEREQValue:
                                c.online = Str(j, "tk") == lg.at;
                                Send(c, MessageType.ONLINERESP, new JObject { ["ak"] = c.online ? 0 : 1 });
                                if (c.online && me.outbox.Count > 0) Deliver(me, c, me.outbox.ToList());
                                break;
                            case MessageType.PUSHACKValue:
                                if (sent.TryGetValue(Str(j, "mi") ?? "", out var s))
                                {
                                    sent.Remove(Str(j, "mi"));
                                    me.outbox.RemoveAll(s.Value.Contains);
                                }
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                if (!(e is EndOfStreamException) && !(e is IOException) && !(e is ObjectDisposedException)) Console.WriteLine("TCP error " + e.Message);
            }
            finally
            {
                lock (S) if (c.lg != null && conns.TryGetValue(c.lg.uid, out Conn cur) && cur == c) conns.Remove(c.lg.uid);
                so.Close();
            }
        }

        static void Push(long to, int cd, long si, Usr from, int mt, JToken ms, string oi = null)
        {
            Usr u = users[to];
            JObject e = new JObject { ["cd"] = cd, ["oi"] = oi ?? Id(), ["si"] = si, ["st"] = Now(), ["pi"] = from.uid, ["mt"] = mt, ["ms"] = ms };
            u.outbox.Add(e);
            if (conns.TryGetValue(to, out Conn c) && c.online) Deliver(u, c, new List<JObject> { e });
        }

        static void ToOthers(Grp g, Usr me, int cd, JToken ms, int mt = 0, string oi = null)
        {
            foreach (long x in g.ls.ToList()) if (x != me.uid) Push(x, cd, g.gid, me, mt, ms, oi);
        }

        static void Deliver(Usr u, Conn c, List<JObject> es)
        {
            string mi = Id();
            sent[mi] = new KeyValuePair<long, List<JObject>>(u.uid, es);
            try { Send(c, MessageType.PUSHSUBS, new JObject { ["mi"] = mi, ["ms"] = new JArray(es.Select(e => e.DeepClone())) }); } catch (Exception) { }
        }

        static JObject Info(Usr u)
        {
            JObject o = new JObject { ["uid"] = u.uid, ["nm"] = u.nm, ["acc"] = u.acc, ["ph"] = u.ph ?? "", ["ln"] = u.ln ?? "hw", ["fv"] = u.fv, ["gv"] = u.gv, ["bv"] = u.bv, ["rv"] = u.rv };
            Opt(o, "sex", u.sex); Opt(o, "em", u.em); Opt(o, "au", u.au); Opt(o, "sn", u.sn);
            if (u.dp != 0) o["dp"] = u.dp;
            return o;
        }

        static JObject Brief(Usr u, Grp g = null)
        {
            return new JObject { ["uid"] = u.uid, ["nm"] = g != null && g.nick.TryGetValue(u.uid, out string n) ? n : u.nm, ["au"] = u.au ?? "" };
        }

        static JObject GInfo(Grp g)
        {
            JObject o = new JObject { ["rid"] = g.gid, ["nm"] = g.nm, ["mv"] = g.mv, ["mr"] = g.mr };
            Opt(o, "au", g.au); Opt(o, "nt", g.nt);
            return o;
        }

        static JObject Page(IEnumerable<JObject> all, JObject ct)
        {
            List<JObject> list = all.ToList();
            long pg = L(ct, "pg");
            bool more = pg + 50 < list.Count;
            return new JObject { ["pg"] = more ? pg + 50 : 0, ["nxt"] = more ? 1 : 0, ["ls"] = new JArray(list.Skip((int)pg).Take(50)) };
        }

        static Grp Member(Usr me, JObject ct, string key = "gid")
        {
            Grp g;
            return groups.TryGetValue(L(ct, key), out g) && g.ls.Contains(me.uid) ? g : null;
        }

        static JObject Publish(Usr me, JObject j)
        {
            string oi = Str(j, "oi"), err = null;
            int cd = (int)L(j, "cd");
            JObject ct = j["ct"] as JObject ?? new JObject();
            JToken r = null;
            Usr u;
            Grp g;
            long sid;
            switch (cd)
            {
                case 201: r = Info(me); break;
                case 207:
                case 210:
                    u = U(cd == 207 ? L(ct, "uid") : long.TryParse((Str(ct, "bar") ?? "").Replace("imtalk://user/", ""), out long b) ? b : 0);
                    if (u == null) err = "用户不存在"; else r = Info(u);
                    break;
                case 202: r = new JObject { ["bar"] = "imtalk://user/" + me.uid }; break;
                case 73:
                    if ((g = Member(me, ct)) == null) err = "不是群成员"; else r = new JObject { ["bar"] = "imtalk://group/" + g.gid };
                    break;
                case 203:
                    r = Page(me.friends.Select(f =>
                    {
                        Usr x = users[f.Key];
                        JObject o = new JObject { ["sid"] = f.Value, ["uid"] = x.uid, ["nm"] = x.nm, ["ln"] = x.ln ?? "hw" };
                        Opt(o, "rm", me.remarks.TryGetValue(x.uid, out string rm) ? rm : null); Opt(o, "au", x.au);
                        if (x.dp != 0) o["dp"] = x.dp;
                        return o;
                    }), ct);
                    break;
                case 211: r = Page(me.remarks.Select(x => new JObject { ["uid"] = x.Key, ["nm"] = x.Value }), ct); break;
                case 230: r = Page(groups.Values.Where(x => x.ls.Contains(me.uid)).Select(GInfo), ct); break;
                case 231:
                    if ((g = Member(me, ct, "gu")) == null) err = "不是群成员";
                    else r = Page(g.ls.Select(x => { JObject o = Brief(users[x], g); if (users[x].au == null) o.Remove("au"); return o; }), ct);
                    break;
                case 232:
                    if ((g = Member(me, ct, ct["gu"] != null ? "gu" : "gid")) == null) err = "不是群成员"; else r = GInfo(g);
                    break;
                case 208:
                    r = Page(me.black.Select(x =>
                    {
                        JObject o = new JObject { ["uid"] = x, ["nm"] = users[x].nm };
                        Opt(o, "au", users[x].au); Opt(o, "rm", me.remarks.TryGetValue(x, out string rm) ? rm : null);
                        return o;
                    }), ct);
                    break;
                case 209:
                    r = new JArray(users.Values.Where(x => x.acc == Str(ct, "ac") || x.ph == Str(ct, "ac")).Select(x =>
                    {
                        JObject o = new JObject { ["uid"] = x.uid, ["nm"] = x.nm };
                        Opt(o, "au", x.au);
                        return o;
                    }));
                    break;
                case 1:
                    u = U(L(ct, "tu"));
                    if (u == null || !me.friends.TryGetValue(u.uid, out sid)) err = "对方不是您的好友";
                    else if (u.black.Contains(me.uid)) err = "对方拒绝接收您的消息";
                    else Push(u.uid, 2, sid, me, (int)L(ct, "mt"), ct["ms"], oi);
                    break;
                case 51:
                    if ((g = Member(me, ct, ct["tu"] != null ? "tu" : "si")) == null) err = "不是群成员";
                    else ToOthers(g, me, 52, ct["ms"], (int)L(ct, "mt"), oi);
                    break;
                case 13:
                    u = U(L(ct, "ui"));
                    if (u == null || u == me) err = "用户不存在";
                    else if (me.friends.ContainsKey(u.uid)) err = "对方已经是您的好友";
                    else
                    {
                        u.asked.Add(me.uid);
                        Push(u.uid, 14, 0, me, 0, new JObject { ["nm"] = me.nm, ["acc"] = me.acc, ["vfd"] = Str(ct, "vfd") ?? "", ["au"] = me.au ?? "" });
                    }
                    break;
                case 15:
                    u = U(L(ct, "rui"));
                    if (u == null || !me.asked.Remove(u.uid)) err = "没有该好友请求";
                    else
                    {
                        int ac = (int)L(ct, "ac");
                        sid = nextSid++;
                        JObject ms = new JObject { ["rui"] = u.uid, ["ac"] = ac };
                        if (ac == 0)
                        {
                            me.friends[u.uid] = sid; u.friends[me.uid] = sid;
                            me.fv++; u.fv++;
                            Push(me.uid, 16, sid, me, 0, ms);
                        }
                        Push(u.uid, 16, sid, me, 0, ms);
                        r = new JObject { ["si"] = sid };
                    }
                    break;
                case 17:
                    u = U(L(ct, "rui"));
                    if (u == null || !me.friends.Remove(u.uid)) err = "对方不是您的好友";
                    else { u.friends.Remove(me.uid); me.fv++; u.fv++; }
                    break;
                case 19:
                    if ((u = U(L(ct, "rui"))) == null) err = "用户不存在";
                    else if (me.black.Add(u.uid)) me.bv++;
                    break;
                case 21:
                    if (!me.black.Remove(L(ct, "rui"))) err = "不在黑名单中"; else me.bv++;
                    break;
                case 10:
                    if (!me.friends.ContainsKey(L(ct, "ui"))) err = "对方不是您的好友";
                    else { me.remarks[L(ct, "ui")] = Str(ct, "nm"); me.rv++; }
                    break;
                case 301: me.au = Str(ct, "avu"); break;
                case 303:
                    foreach (string k in new[] { "sex", "em", "ph", "ln", "sn" }) if (ct[k] != null) typeof(Usr).GetField(k).SetValue(me, Str(ct, k));
                    if (ct["dp"] != null) me.dp = L(ct, "dp");
                    r = Info(me);
                    break;
                case 305:
                    if (string.IsNullOrEmpty(Str(ct, "nm"))) { err = "昵称为空"; break; }
                    me.nm = Str(ct, "nm");
                    foreach (var f in me.friends) { users[f.Key].fv++; Push(f.Key, 306, f.Value, me, 0, new JObject { ["nm"] = me.nm }); }
                    break;
                case 53:
                    g = new Grp { gid = nextGid, nm = Str(ct, "nm"), mr = me.uid };
                    g.ls.Add(me.uid);
                    g.ls.AddRange(Ids(ct, "ls").Where(x => U(x) != null && !g.ls.Contains(x)).Distinct());
                    if (string.IsNullOrEmpty(g.nm)) { err = "群名称为空"; break; }
                    groups[nextGid++] = g;
                    foreach (long x in g.ls) users[x].gv++;
                    ToOthers(g, me, 54, new JObject { ["nm"] = g.nm, ["ls"] = new JArray(g.ls.Select(x => Brief(users[x]))) });
                    r = GInfo(g);
                    break;
                case 55:
                case 57:
                case 83:
                case 81:
                    string key = cd == 57 ? "avu" : cd == 83 ? "nt" : "nm";
                    if ((g = Member(me, ct)) == null) { err = "不是群成员"; break; }
                    if (cd == 55) g.nm = Str(ct, key);
                    else if (cd == 57) g.au = Str(ct, key);
                    else if (cd == 83) g.nt = Str(ct, key);
                    else { g.nick[me.uid] = Str(ct, key); g.mv++; }
                    ToOthers(g, me, cd + 1, new JObject { [key] = Str(ct, key) });
                    break;
                case 59:
                    if ((g = Member(me, ct)) == null) { err = "不是群成员"; break; }
                    List<long> add = Ids(ct, "ls").Where(x => U(x) != null && !g.ls.Contains(x)).Distinct().ToList();
                    if (add.Count == 0) { err = "没有可添加的成员"; break; }
                    g.ls.AddRange(add);
                    g.mv++;
                    foreach (long x in add) users[x].gv++;
                    ToOthers(g, me, 60, new JObject { ["ls"] = new JArray(add.Select(x => Brief(users[x]))) });
                    break;
                case 61:
                    if ((g = Member(me, ct)) == null || g.mr != me.uid) { err = "只有群主可以删除成员"; break; }
                    List<long> del = Ids(ct, "ls").Where(x => x != me.uid && g.ls.Contains(x)).Distinct().ToList();
                    if (del.Count == 0) { err = "没有可删除的成员"; break; }
                    ToOthers(g, me, 62, new JObject { ["ls"] = new JArray(del.Select(x => new JObject { ["uid"] = x })) });
                    g.ls.RemoveAll(del.Contains);
                    g.mv++;
                    foreach (long x in del) users[x].gv++;
                    break;
                case 63:
                    if ((g = Member(me, ct)) == null) { err = "不是群成员"; break; }
                    g.ls.Remove(me.uid);
                    g.nick.Remove(me.uid);
                    g.mv++;
                    me.gv++;
                    if (g.ls.Count == 0) { groups.Remove(g.gid); break; }
                    if (g.mr == me.uid) g.mr = g.ls[0];
                    ToOthers(g, me, 64, new JObject { ["nm"] = me.nm });
                    break;
                case 69:
                    if (!groups.TryGetValue(L(ct, "gid"), out g)) err = "群不存在";
                    else if (g.ls.Contains(me.uid)) err = "已经在群中";
                    else
                    {
                        g.ls.Add(me.uid);
                        g.mv++;
                        me.gv++;
                        ToOthers(g, me, 70, Brief(me));
                        r = GInfo(g);
                    }
                    break;
                case 191:
                case 193:
                    u = U(L(ct, "ui"));
                    if (u == null || !me.friends.TryGetValue(u.uid, out sid)) err = "对方不是您的好友";
                    else if (cd == 191 && !(conns.TryGetValue(u.uid, out Conn uc) && uc.online)) err = "对方不在线";
                    else Push(u.uid, cd + 1, sid, me, 0, cd == 191 ? new JObject { ["ui"] = me.uid } : new JObject { ["sr"] = ct["sr"] });
                    break;
                default:
                    err = "未知请求" + cd;
                    break;
            }
            Console.WriteLine("TCP " + me.acc + " " + cd + (err == null ? " ok" : " " + err));
            JObject o2 = new JObject { ["oi"] = oi, ["ak"] = err == null ? 0 : 1, ["ad"] = err ?? "" };
            if (r != null) o2["ct"] = r;
            return o2;
        }

        static JObject FileOp(JObject j, byte[] att, out byte[] outAtt)
        {
            outAtt = null;
            int cd = (int)L(j, "cd");
            JObject ct = j["ct"] as JObject ?? new JObject(), r = null;
            string err = null, id = (Str(ct, "fu") ?? "").Split('/').Last();
            int ak = 0;
            files.TryGetValue(id, out FileMeta f);
            if (cd == 1901)
            {
                id = Id();
                f = new FileMeta { fn = Str(ct, "fn") ?? id, ft = Str(ct, "ft") ?? "", m5 = Str(ct, "m5") ?? "", path = Path.Combine(fileDir, id), fd = DateTimeOffset.Now.ToUnixTimeMilliseconds() };
                File.WriteAllBytes(f.path, new byte[0]);
                files[id] = f;
                r = new JObject { ["fu"] = "f/" + id };
            }
            else if (f == null) { ak = cd == 1911 ? 6100 : 1; err = "文件不存在"; }
            else if (cd == 1902)
            {
                using (FileStream s = new FileStream(f.path, FileMode.Open, FileAccess.Write)) { s.Position = L(ct, "fo"); if (att != null) s.Write(att, 0, att.Length); }
                r = new JObject { ["fu"] = "f/" + id, ["ss"] = att == null ? 0 : att.Length };
            }
            else if (cd == 1911)
                r = new JObject { ["ft"] = f.ft, ["fs"] = new FileInfo(f.path).Length, ["m5"] = f.m5, ["fn"] = f.fn, ["fd"] = f.fd };
            else if (cd == 1912)
            {
                using (FileStream s = File.OpenRead(f.path))
                {
                    long fo = L(ct, "fo");
                    outAtt = new byte[Math.Max(0, Math.Min(L(ct, "ss"), s.Length - fo))];
                    s.Position = fo;
                    Fill(s, outAtt, 0, outAtt.Length);
                }
                r = new JObject { ["ss"] = outAtt.Length };
            }
            else { ak = 1; err = "未知请求" + cd; }
            JObject o = new JObject { ["oi"] = Str(j, "oi"), ["ak"] = ak, ["ad"] = err ?? "" };
            if (r != null) o["ct"] = r;
            return o;
        }
    }
}
