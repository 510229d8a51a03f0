using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using IMComm.LanguageAction;
using IMSys;
using IMTalkDB;
using MIVATIX.DBComm;

namespace IMTalk.Tests.Server
{
    /// <summary>The stand-in IM server (stubs/IMServer) as a process on two free loopback ports, with the seed file.</summary>
    public sealed class StandInServer : IDisposable
    {
        public readonly int HttpPort, TcpPort;
        readonly Process proc;
        readonly List<string> lines = new List<string>();

        public StandInServer()
        {
            TcpListener a = new TcpListener(IPAddress.Loopback, 0), b = new TcpListener(IPAddress.Loopback, 0);
            a.Start();
            b.Start();
            HttpPort = ((IPEndPoint)a.LocalEndpoint).Port;
            TcpPort = ((IPEndPoint)b.LocalEndpoint).Port;
            a.Stop();
            b.Stop();
            string root = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(StandInServer).Assembly.Location), "..", "..", "..", ".."));
            proc = new Process
            {
                StartInfo = new ProcessStartInfo("mono", string.Format("\"{0}\" {1} {2} \"{3}\" \"{4}\"",
                    Path.Combine(root, "stubs", "IMServer", "bin", "Debug", "IMServer.exe"), HttpPort, TcpPort,
                    Path.Combine(root, "stubs", "IMServer", "seed.json"), TestDb.NewFolder()))
                { UseShellExecute = false, RedirectStandardOutput = true }
            };
            proc.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) { lines.Add(e.Data); Monitor.PulseAll(lines); } };
            proc.Start();
            proc.BeginOutputReadLine();
            Code("IMServer ", () => { });
        }

        /// <summary>Runs the request and returns the last word of the next output line that starts with prefix
        /// (the SMS or captcha code the stand-in writes out).</summary>
        public string Code(string prefix, Action request)
        {
            int seen;
            lock (lines) seen = lines.Count(l => l.StartsWith(prefix));
            request();
            lock (lines)
            {
                while (lines.Count(l => l.StartsWith(prefix)) == seen)
                    if (!Monitor.Wait(lines, 15000)) throw new TimeoutException(prefix);
                return lines.Last(l => l.StartsWith(prefix)).Split(' ').Last();
            }
        }

        public void Dispose()
        {
            try { proc.Kill(); proc.WaitForExit(5000); } catch (Exception) { }
            proc.Dispose();
        }
    }

    /// <summary>One program run of one user: IMComm keeps its state in static fields, so each user gets an
    /// AppDomain of its own, with its own working folder (settings, picture folder) and database.</summary>
    public sealed class Peer : IDisposable
    {
        readonly AppDomain domain;
        readonly Remote remote;

        public Peer(StandInServer server)
        {
            domain = AppDomain.CreateDomain("peer", null, AppDomain.CurrentDomain.SetupInformation);
            remote = (Remote)domain.CreateInstanceAndUnwrap(typeof(Remote).Assembly.FullName, typeof(Remote).FullName);
            string old = Directory.GetCurrentDirectory();
            try { remote.Init(TestDb.NewFolder(), server.HttpPort); }
            finally { Directory.SetCurrentDirectory(old); }
        }

        /// <summary>Runs job in this user's domain (job must capture nothing).</summary>
        public string Run(Func<string[], string> job, params string[] args) { return remote.Run(job, args); }

        public void Dispose()
        {
            try { remote.Run(ServerJobs.Stop, new string[0]); } catch (Exception) { }
            AppDomain.Unload(domain);
        }

        public class Remote : MarshalByRefObject
        {
            public override object InitializeLifetimeService() { return null; }

            public void Init(string dir, int httpPort)
            {
                // SysConfig and FileHandler take the working folder at their first use.
                Directory.SetCurrentDirectory(dir);
                SysConfig.SetParameterValue("serverAdrr", "http://127.0.0.1:" + httpPort);
                SysConfig.SetParameterValue("clientid", "imtalk-pc");
                SysConfig.SetParameterValue("client_secret", "imtalk-pc-secret");
                FileHandler.HeaderImagePath.ToString();
                foreach (FieldInfo f in typeof(LangeuageURL).GetFields())
                    f.SetValue(null, "http://127.0.0.1:" + httpPort + "/NiuTransServer/translation");
                ServerJobs.Db = Path.Combine(dir, "imtalkdb.db");
                new DBBuilder(DBBuilder.dbconfigxml).Build(ServerJobs.Db);
                IMTalkDBDAO.init();
                IMComm.client.MessageDispatcher.onMsgNotify += ServerJobs.Note;
            }

            public string Run(Func<string[], string> job, string[] args) { return job(args); }
        }
    }
}
