/*
 * Keeps a TCP connection to the IM server open for one session on a background thread. The
 * constructor builds the server endpoint from the SERVER_IP and SERVER_PORT settings. It rejects
 * an invalid session, an empty access token, or a user ID below 1. start launches run once, and
 * run checks the session on every pass, about one second apart. Each pass reuses a connected
 * SocketChannel or builds a new socket with a fresh MessageDispatcher. run exits when stop is
 * called or the session turns invalid, and closes the channel on the way out.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Net;
using System.Windows.Forms;
using System.Management;
using IMSys;
using IMLog;
namespace IMComm.client
{
    public class FenvovioIMClientBase
    {
        protected static int connectTimeout = 6000;

        private static int errorTimes = 0;
        private static long lastSleepTick = DateTime.Now.Ticks;

        protected IMSession imSession;
        protected bool started;
        protected volatile bool stoped;

        private SocketChannel socketChannel;
        private MessageDispatcher messageDispatcher;

        // Type of service bits
        public static int IPTOS_LOWCOST = 0x02;
        public static int IPTOS_RELIABILITY = 0x04;
        public static int IPTOS_THROUGHPUT = 0x08;
        public static int IPTOS_LOWDELAY = 0x10;

        private IPAddress socketAddress = null;
        private IPEndPoint ipendpoint = null;

        private bool isLastConnectError = false;
        private long priorConnectionTimestamp = 0;

        public FenvovioIMClientBase(IMSession imSession)
        {
            this.imSession = imSession;
            // IPAddress.Parse runs before the session checks, so a missing or malformed SERVER_IP
            // throws here first.
            socketAddress = IPAddress.Parse(SysConfig.GetParameterValue(SessionConfig.SERVER_IP));
            ipendpoint = new IPEndPoint(socketAddress, SysConfig.GetInt(SessionConfig.SERVER_PORT));
            if (!imSession.isValid())
            {
                throw new Exception("session data is invalid!");
            }

            if (String.IsNullOrEmpty(imSession.getAccessToken()))
            {
                throw new Exception("accessToken is null or empty!");
            }

            if (imSession.getUserID() < 1)
            {
                throw new Exception("userID is invalid!");
            }
        }


        private bool tryCreateConnection()
        {
            // The check short-circuits: a channel that is still connected is kept, and otherwise
            // recreateConnection runs.
            if ((socketChannel != null && socketChannel.getIsConnected()) || recreateConnection())
            {
                return true;
            }

            return false;
        }

        private bool recreateConnection()
        {
            // The old channel is closed and dropped before a new socket is tried, so a failed
            // attempt leaves socketChannel null until a later attempt succeeds.
            if (socketChannel != null)
            {
                socketChannel.closeSocket();
                socketChannel = null;
            }

            Socket sock = null;
            string t_netType = null;

            try
            {
                sock = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                sock.SendTimeout = connectTimeout;
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Debug, true);
                // Linger enabled with a zero timeout makes Close discard unsent data and reset the
                // connection instead of waiting.
                LingerOption lo = new LingerOption(true, 0);
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Linger, lo);
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, false);
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, 2 * 1024 * 1024);
                sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, 2 * 1024 * 1024);
                t_netType = getNetworkType();
                sock.Blocking = true;
                sock.ReceiveTimeout = 6000;
                sock.Connect(ipendpoint);
                // Each successful reconnect wraps the socket in a new SocketChannel and starts a
                // new MessageDispatcher on it.
                socketChannel = new SocketChannel(sock, t_netType);
                messageDispatcher = new MessageDispatcher(socketChannel, imSession);
                messageDispatcher.start();

                isLastConnectError = false;
                return true;
            }
            catch (Exception e)
            {
                isLastConnectError = true;
                priorConnectionTimestamp = Environment.TickCount;

                // Errors from Close are ignored, so the method still returns false.
                if (sock != null)
                {
                    try
                    {
                        sock.Close();
                    }
                    catch (Exception ex)
                    {
                    }
                }
                return false;
            }
        }
        public void start()
        {
            // A second call is ignored once the worker thread has been started.
            if (started)
                return;

            new Thread(this.run).Start();
            started = true;
        }

        public void stop()
        {
            stoped = true;

            // Reads the field once into a local, so the null check and closeSocket use the same
            // instance even if run replaces the field in the meantime.
            SocketChannel socket = socketChannel;
            if (socket != null)
                socket.closeSocket();
        }

        public void run()
        {
            priorConnectionTimestamp = Environment.TickCount - 60000;

            // Each pass ends with a one-second sleep, so reconnect attempts are spaced at least
            // that far apart.
            while (!stoped)
            {
                if (!imSession.isValid())
                {
                    stoped = true;
                    break;
                }

                tryCreateConnection();
                tryWaitConnectionFinished();

                try
                {
                    Thread.Sleep(1000);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                }
            }

            if (socketChannel != null)
            {
                socketChannel.closeSocket();
                socketChannel = null;
            }
            Console.WriteLine("系统进入睡眠状态吧...");
        }

        private void tryWaitConnectionFinished()
        {
        }

        public bool isStoped()
        {
            return stoped;
        }

        public String getNetworkType()
        {
            return "true";
        }

    }
}
