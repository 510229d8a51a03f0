/*
 * Wraps a connected Socket. recvData fills a buffer to an exact length, waiting with Select for up
 * to the socket's ReceiveTimeout. Both write overloads send under a lock, and closeSocket shuts
 * the socket down once and signals closeEvent. Close state lives in _isConnected, guarded by
 * closelock. recvData calls closeSocket itself when the peer ends the stream, so isConnected and
 * waitCloseIsFinished see that close. Both locks and closeEvent are static, so every instance
 * shares them.
 */
using IMLog;
using System;
using System.Collections;
using System.Net.Sockets;
using System.Threading;

namespace IMComm.client
{
    /**
     * 
     * socket封装类
     * 
     */
    public class SocketChannel
    {
        private Socket socket;
        private String networkType;


        /// <summary>
        /// Static, so sends from every channel and thread run one at a time, and concurrent writers
        /// never interleave their bytes.
        /// </summary>
        private static readonly object writelock = new object();
        private static readonly object closelock = new object();

        /// <summary>
        /// Starts true, so a channel counts as connected from construction until closeSocket runs.
        /// </summary>
        private volatile bool _isConnected = true;

        /// <summary>
        /// Manual-reset and static, and nothing here resets it. Once any channel's closeSocket sets
        /// it, later waitCloseIsFinished calls on any channel return without waiting.
        /// </summary>
        static readonly ManualResetEvent closeEvent = new ManualResetEvent(false);
        /**
             * socket封装类
             * @param channel socket
             * @param networkType 网络类型
             */
        public SocketChannel(Socket socket, String networkType)
        {
            _isConnected = true;
            this.socket = socket;
            this.networkType = networkType;
        }

        /**
         * 从socket中读入规定长度的数据，如果socket已关闭则关闭该socket并抛出异常
         * 
         * @param bytes
         *            存放数据的缓冲区
         * @param offset
         *            偏移量
         * @param length
         *            长度
         * @return
         * @throws Exception
         */


        public Boolean recvData(byte[] bytes, int offset, int length)
        {
            // Loops until length bytes have arrived. Example: 10 bytes arriving as 6 and then 4
            // move offset 0→6→10 and length 10→4→0, then return true. A timeout returns false,
            // even after a partial read whose bytes stay in the buffer. A closed peer or any other
            // socket error throws IOException.
            try
            {
                do
                {
                    /* Create a ArrayList object and add socket into it. */
                    ArrayList arrayList = new ArrayList();
                    // Select removes the socket from the list unless it is readable.
                    // ReceiveTimeout is in milliseconds and Select takes microseconds, so 5000 ms
                    // becomes 5,000,000 µs; the default of 0 just polls once.
                    arrayList.Add(socket);

                    /* Timeout between 1 and 1,000,000 microseconds need to be specified for the Timeout parameter. */
                    Socket.Select(arrayList, null, null, socket.ReceiveTimeout * 1000);


                    //接收数据
                    if (arrayList.Count > 0)
                    {
                        int readlen = socket
                             .Receive(bytes, offset, length, SocketFlags.None);

                        if (readlen > 0)
                        { //数据返回
                            offset += readlen;
                            length -= readlen;
                        }
                        else if (readlen <= 0)
                        {
                            //当接受的长度不大于0时，说明socket关闭
                            closeSocket();
                            // IOException is not a SocketException, so it skips the catch below
                            // and reaches the caller after the channel is marked closed.
                            throw new System.IO.IOException(
                                "socket closed...");
                        }
                    }
                    else
                    {
                        // Throwing this code routes an empty Select into the catch, which returns
                        // false for this code alone.
                        throw new SocketException(10060);
                    }

                } while (length > 0);

                return true;
            }
            catch (SocketException ex)
            {
                if (ex.ErrorCode == 10060)
                {
                    return false;
                }
                // Every other socket error becomes IOException, so callers see a single exception
                // type apart from the timeout case.
                Log.Debug("数据接收异常", ex);
                throw new System.IO.IOException("接收超时！");
            }
        }

        /**
         * 将数据写入socket缓冲区
         * 
         * @param bytes
         *            数据
         * @throws Exception
         */
        public void write(byte[] bytes)
        {
            // Socket errors surface as IOException that carries only the original message.
            try
            {
                lock (writelock)
                {
                    socket.Send(bytes);
                }
            }
            catch (System.IO.IOException ex)
            {
                throw ex;
            }
            catch (System.Exception e)
            {
                throw new System.IO.IOException(e.Message);
            }
        }

        /**
          * 将数据写入socket缓冲区
          * 
          * @param bytes
          *            数据
          * @param offset
          *            偏移
          * @param length
          *            长度
          * @throws Exception
          */
        public void write(byte[] bytes, int offset, int length)
        {
            try
            {
                Log.Debug("发送字节 --- 长度 -----：" + length);
                lock (writelock)
                {
                    socket.Send(bytes, offset, length, SocketFlags.None);
                }
            }
            catch (System.IO.IOException ex)
            {
                throw ex;
            }
            catch (System.Exception e)
            {
                throw new System.IO.IOException(e.Message);
            }
        }


        /**
          * 关闭Socket
          */
        public void closeSocket()
        {
            // The check and clear happen under one lock, so concurrent callers, recvData included,
            // shut the socket down at most once; later calls return at once.
            lock (closelock)
            {
                if (!_isConnected)
                {
                    return;
                }
                _isConnected = false;
                // With a null socket the flag is still cleared but closeEvent is not set, so
                // waitCloseIsFinished waits the full second before reporting closed.
                if (socket != null)
                {
                    socket.Shutdown(SocketShutdown.Both);//截断所有的连接
                    closeEvent.Set();//linux 服务端tcp时，服务端close socket时会发出fin包，socket会到CLOSE_WAIT状态下，需要控制端主动close socket
                }
            }
        }

        /// <summary>
        /// 等待socket关闭完成，最长等待1秒 .
        /// </summary>
        public bool waitCloseIsFinished()
        {
            // The wait's result is ignored. After at most 1000 ms the answer comes from
            // _isConnected alone.
            closeEvent.WaitOne(1000);

            bool result;
            lock (closelock)
            {
                result = !_isConnected;
            }
            return result;
        }
        /**
          * 获取socket传输的网络类型
          * @return networkType
          */
        public String getNetworkType()
        {
            return networkType;
        }

        /**
          * 判断tcp连接是否已经关闭或者中断
          * @return 
          */
        public Boolean isConnected()
        {

            bool result;
            lock (closelock)
            {
                result = _isConnected;
            }
            return result;
        }

        /**
          * 判断tcp连接是否已经关闭或者中断
          * @return 
          */
        public Boolean getIsConnected()
        {

            bool result;
            lock (closelock)
            {
                result = _isConnected;
            }
            return result;
        }
    }
}
