/*
 * Wraps one IPv4 TCP connection to a host resolved by DNS, with keep-alive probing on and Nagle's
 * algorithm off. Send and Receive move raw bytes, and Receive returns exactly the requested count.
 * Both record the time of the last successful transfer in LastActiveTime. ReConnection replaces
 * the socket with a new one to the stored address and port, and KeepConnection issues an empty
 * send while swallowing errors.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace CommonLibrary.NetWork.TCP
{
    internal class TcpIO : IDisposable
    {
        //用于解决Tcp粘包的读写规则
        private Socket _Socket;

        private IPAddress _ServerIP;

        private int _ServerPort;

        /// <summary>
        /// DateTime.Now ticks (100-nanosecond units), set at construction and after each completed
        /// Send or Receive.
        /// </summary>
        private Int64 _LastActiveTime;

        public bool IsConnected
        {
            get { return _Socket != null && _Socket.Connected; }
        }

        public Int64 LastActiveTime
        {
            get { return _LastActiveTime; }
        }

        /// <summary>
        /// 开始读取,
        /// </summary>
        private byte[] ReadBytes(Socket ns, int count)
        {
            // Allocates the full count at once and fills it across as many Receive calls as
            // needed; zero bytes from Receive means the peer closed.
            byte[] buffer = new byte[count];
            int recvCount;
            int startIndex = 0;
            int leftCount = count;
            while (leftCount > 0)
            {
                recvCount = ns.Receive(buffer, startIndex, leftCount, SocketFlags.None);
                if (recvCount == 0)
                {
                    ns.Close();
                    throw new Exception("Net Read Error!");
                }
                leftCount -= recvCount;
                startIndex += recvCount;
            }
            return buffer;
        }

        private void InitSocket(Socket tcpSocket)
        {
            _Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            //自动保持Socket长连接：tcp_keepalive 结构（开启、空闲时间、探测间隔，各4字节）
            byte[] keepAlive = new byte[12];
            BitConverter.GetBytes(1).CopyTo(keepAlive, 0);
            // Idle time and probe interval both use the same constant; the tcp_keepalive fields
            // are in milliseconds.
            BitConverter.GetBytes(NetWorkConst.TCP_AUTO_KEEP_LIVE_TIME).CopyTo(keepAlive, 4);
            BitConverter.GetBytes(NetWorkConst.TCP_AUTO_KEEP_LIVE_TIME).CopyTo(keepAlive, 8);
            _Socket.IOControl(IOControlCode.KeepAliveValues, keepAlive, null);

            //关闭Nagle's 算法
            _Socket.NoDelay = true;
        }

        public void Send(byte[] buffer)
        {
            _Socket.Send(buffer);
            _LastActiveTime = DateTime.Now.Ticks;
        }

        public byte[] Receive(int receiveCount)
        {
            byte[] buffer = ReadBytes(_Socket, receiveCount);
            // Updated only after all bytes arrived, so a failed read leaves the previous time in
            // place.
            _LastActiveTime = DateTime.Now.Ticks;
            return buffer;
        }

        public TcpIO(string userIP, int port)
        {
            //套接字是 IPv4 的，取第一个 IPv4 地址
            IPAddress ipAddress = Array.Find(Dns.GetHostAddresses(userIP), a => a.AddressFamily == AddressFamily.InterNetwork);

            // If no IPv4 address was resolved, this is null and the Connect below throws, which
            // disposes the socket and rethrows.
            _ServerIP = ipAddress;
            _ServerPort = port;
            _LastActiveTime = DateTime.Now.Ticks;

            InitSocket(_Socket);

            try
            {
                _Socket.Connect(_ServerIP, _ServerPort);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// 重连
        /// </summary>
        /// <returns>成功或者失败</returns>
        public bool ReConnection()
        {
            try
            {
                if (_Socket != null)
                {
                    _Socket.Close();
                }

                // A fresh socket is needed because a closed Socket cannot be reused; on failure
                // the method returns false, and _Socket may then be a new, unconnected socket.
                InitSocket(_Socket);

                _Socket.Connect(_ServerIP, _ServerPort);

                return true;
            }
            catch
            {
                return false;
            }
        }

        public void KeepConnection()
        {
            try
            {
                // Errors are ignored, so a broken link shows only through IsConnected or a later
                // Send or Receive; a successful call also refreshes LastActiveTime.
                Send(new byte[0]);
            }
            catch { }
        }

        public void Dispose()
        {
            if (_Socket != null)
            {
                _Socket.Close();
                // Nulling the field makes IsConnected report false and makes a second Dispose do
                // nothing.
                _Socket = null;
            }
        }
    }
}
