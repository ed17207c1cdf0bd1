/*
 * Runs a TCP server that takes length-prefixed packets and can answer each one on the same
 * connection. Every connection owns one SocketAsyncToken whose event args cycle through reading
 * the length prefix, reading the body, raising OnDataArrive, optionally sending the reply, and
 * reading the next prefix. When a connection ends, its socket is removed from _SocketList and
 * closed, and its token is reset and put back in _TokenQueue for reuse by later accepts.
 * _TokenQueue is guarded by lock(this), _SocketList by its own lock, and the counters change only
 * through Interlocked. Completions can finish synchronously, so each stage calls the next directly
 * when the async call returns false.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CommonLibrary.NetWork.TCP
{
    public class TCPServer : INetWorkServer, IDisposable
    {
        private NetWorkDataArriveHandle _OnDataArrive;
        private NetWorkErrorHandle _OnError;

        public event NetWorkDataArriveHandle OnDataArrive
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._OnDataArrive += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._OnDataArrive -= value; }
        }

        public event NetWorkErrorHandle OnError
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._OnError += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._OnError -= value; }
        }

        /// <summary>
        /// Guards Disposing so that Dispose followed by the finalizer only tears down once.
        /// </summary>
        private bool _IsDisposed = false;
        private bool _Active = false;
        private Socket _TcpSocket = null;
        private int _LocalPort = 0;
        /// <summary>
        /// Decides only whether replies carry a CRC. Incoming packets are checked according to
        /// their own flag byte.
        /// </summary>
        private bool _UseCRC = false;

        private int _ReceiveTimeout = 3000;

        public int ReceiveTimeout
        {
            get { return _ReceiveTimeout; }
            set { _ReceiveTimeout = value; }
        }

        private int _SendTimeout = 3000;

        public int SendTimeout
        {
            get { return _SendTimeout; }
            set { _SendTimeout = value; }
        }

        private int _ConnectionCount = 0;
        private int _PackageDropCount = 0;
        /// <summary>
        /// Idle tokens kept for reuse. Disposing sets it to null, after which EnQueue clears
        /// returned tokens instead of keeping them.
        /// </summary>
        private Queue<SocketAsyncToken> _TokenQueue = null;
        /// <summary>
        /// Sockets of connections still in the receive/send cycle. Disposing closes every socket
        /// listed here.
        /// </summary>
        private IList<Socket> _SocketList = null;

        /// <summary>
        /// Binds every local interface on the configured port and starts accepting on the thread
        /// pool, so Start returns immediately. Timeouts are copied onto the listening socket here,
        /// so they must be set beforehand.
        /// </summary>
        public void Start()
        {
            // Initial the TCP socket
            _TcpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _TcpSocket.SendTimeout = _SendTimeout;
            _TcpSocket.ReceiveTimeout = _ReceiveTimeout;
            _TcpSocket.NoDelay = true;

            // Bind the localPort and server.
            EndPoint point = new IPEndPoint(IPAddress.Any, _LocalPort);
            _TcpSocket.Bind(point);
            _TcpSocket.Listen(int.MaxValue);
            _Active = true;

            // Use ThreadPool to StartAccept
            ThreadPool.QueueUserWorkItem(StartAccept);
        }

        /// <summary>
        /// Counts a connection once its first receive is started, and one less on each close path.
        /// </summary>
        public int ConnectionCount
        {
            get { return _ConnectionCount; }
        }

        /// <summary>
        /// Counts only packets dropped because their CRC check failed. Each such drop also closes
        /// the connection.
        /// </summary>
        public int PackageDropCount
        {
            get { return _PackageDropCount; }
        }

        /// <summary>
        /// Null state means the first call, so it creates the accept args and attaches
        /// Async_Completed. Later calls reuse the args handed back from a completed accept.
        /// Synchronous completions are processed inline in the loop; an asynchronous one ends the
        /// loop and continues in Async_Completed.
        /// </summary>
        protected void StartAccept(object obj)
        {
            SocketAsyncEventArgs accArgs;
            if (obj == null)
            {
                accArgs = new SocketAsyncEventArgs();
                accArgs.Completed += Async_Completed;
            }
            else
            {
                accArgs = obj as SocketAsyncEventArgs;
                accArgs.AcceptSocket = null;
            }
            while (_Active && !_TcpSocket.AcceptAsync(accArgs))
            {
                AcceptProcess(accArgs);
                accArgs.AcceptSocket = null;
            }

        }

        /// <summary>
        /// All stages of all connections share this completion handler.
        /// </summary>
        protected void Async_Completed(object sender, SocketAsyncEventArgs e)
        {
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.Accept:
                    // The new connection is set up before StartAccept reuses these args, because
                    // StartAccept clears AcceptSocket, which AcceptProcess still needs.
                    AcceptProcess(e);
                    if (_Active)
                    {
                        StartAccept(e);
                    }
                    break;
                case SocketAsyncOperation.Receive:
                    SocketAsyncToken token = e.UserToken as SocketAsyncToken;
                    // The two receive stages are told apart by the requested count: a request of
                    // TCP_DATA_COUNT_LENGTH bytes is the length prefix, and any other count is a
                    // body.
                    if (e.Count == TCPHeadConst.TCP_DATA_COUNT_LENGTH)
                    {
                        ReceiveTcpHead(token);
                    }
                    else
                    {
                        ReceiveProcess(token);
                    }
                    break;
                case SocketAsyncOperation.Send:
                    token = e.UserToken as SocketAsyncToken;
                    SendProcess(token);
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Attaches a pooled or new token to the accepted socket and starts receiving its length
        /// prefix. On failure the socket is reported through OnError, unlisted and closed.
        /// </summary>
        protected void AcceptProcess(SocketAsyncEventArgs args)
        {
            if (args.SocketError == SocketError.Success)
            {
                try
                {
                    // try make a token
                    SocketAsyncToken token = null;
                    lock (this)
                    {
                        if (_TokenQueue.Count > 0)
                        {
                            token = _TokenQueue.Dequeue();
                        }
                    }
                    // Only a newly created token gets Async_Completed attached, so the handler is
                    // added once per token.
                    if (token == null)
                    {
                        token = new SocketAsyncToken();
                        token.SocketAsyncEventArgs.Completed += Async_Completed;
                    }
                    token.SocketAsyncEventArgs.AcceptSocket = args.AcceptSocket;
                    // Each cycle starts by asking for just the length prefix at buffer offset 0.
                    token.SocketAsyncEventArgs.SetBuffer(0, TCPHeadConst.TCP_DATA_COUNT_LENGTH);
                    //先登记再接收，接收回调关闭连接时才能把它移出列表
                    lock (_SocketList)
                    {
                        _SocketList.Add(args.AcceptSocket);
                    }
                    if (!token.SocketAsyncEventArgs.AcceptSocket.ReceiveAsync(token.SocketAsyncEventArgs))
                    {
                        ReceiveTcpHead(token);
                    }
                    Interlocked.Increment(ref _ConnectionCount);
                }
                catch (Exception ex)
                {
                    Error(ex);
                    lock (_SocketList)
                    {
                        _SocketList.Remove(args.AcceptSocket);
                    }
                    args.AcceptSocket.Close();
                }
            }
            else
            {
                args.AcceptSocket.Close();
            }
        }

        /// <summary>
        /// 一次接收只收到部分数据时（TCP 可分段到达），同步收齐余下部分；返回共收到的字节数
        /// </summary>
        private int ReceiveRest(SocketAsyncEventArgs e)
        {
            int received = e.BytesTransferred;
            try
            {
                // A transfer of 0 bytes means the peer closed, so no extra read is tried. With
                // Count 100 and 60 bytes already received, the loop reads into Offset + 60 until
                // all 100 are in or a read returns 0. An exception is reported and the partial
                // total is returned, which callers treat as failure because it is below Count.
                while (e.SocketError == SocketError.Success && received > 0 && received < e.Count)
                {
                    int count = e.AcceptSocket.Receive(e.Buffer, e.Offset + received, e.Count - received, SocketFlags.None);
                    if (count == 0)
                    {
                        break;
                    }
                    received += count;
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
            return received;
        }

        /// <summary>
        /// Completes the length-prefix stage: once the full prefix is present, it reads the body
        /// length and asks for exactly that many bytes. A short read, a socket error or a bad
        /// length closes the connection and recycles the token.
        /// </summary>
        protected void ReceiveTcpHead(SocketAsyncToken args)
        {
            if (args.SocketAsyncEventArgs.Count == ReceiveRest(args.SocketAsyncEventArgs) &&
                    args.SocketAsyncEventArgs.SocketError == SocketError.Success)
            {
                try
                {
                    // The prefix is read with BitConverter, so it uses the machine's byte order,
                    // as the senders in this library also do.
                    int packageLength = BitConverter.ToInt32(args.SocketAsyncEventArgs.Buffer,
                                                args.SocketAsyncEventArgs.Offset);
                    // SetBuffer throws for a negative length or one larger than the token's
                    // buffer; the catch below then closes the connection.
                    args.SocketAsyncEventArgs.SetBuffer(0, packageLength);
                    if (!args.SocketAsyncEventArgs.AcceptSocket.ReceiveAsync(args.SocketAsyncEventArgs))
                    {
                        ReceiveProcess(args);
                    }
                }
                catch (Exception ex)
                {
                    Error(ex);
                    if (args.SocketAsyncEventArgs.AcceptSocket != null)
                    {
                        lock (_SocketList)
                        {
                            _SocketList.Remove(args.SocketAsyncEventArgs.AcceptSocket);
                        }
                        args.SocketAsyncEventArgs.AcceptSocket.Close();
                    }
                    args.Reset();
                    EnQueue(args);
                    Interlocked.Decrement(ref _ConnectionCount);
                }
            }
            else
            {
                if (args.SocketAsyncEventArgs.AcceptSocket != null)
                {
                    try
                    {
                        lock (_SocketList)
                        {
                            _SocketList.Remove(args.SocketAsyncEventArgs.AcceptSocket);
                        }
                    }
                    catch { }
                    args.SocketAsyncEventArgs.AcceptSocket.Close();
                }
                args.Reset();
                EnQueue(args);
                Interlocked.Decrement(ref _ConnectionCount);
            }
        }

        /// <summary>
        /// Completes the body stage: it checks the CRC when the packet asks for it, raises
        /// OnDataArrive synchronously on this I/O thread, and then sends any reply or goes back to
        /// waiting for the next length prefix.
        /// </summary>
        protected void ReceiveProcess(SocketAsyncToken args)
        {
            if (args.SocketAsyncEventArgs.SocketError == SocketError.Success
                    && ReceiveRest(args.SocketAsyncEventArgs) == args.SocketAsyncEventArgs.Count)
            {
                try
                {
                    // check the crc flag;
                    byte crcFlag = args.SocketAsyncEventArgs.Buffer[args.SocketAsyncEventArgs.Offset + TCPHeadConst.CRC_FLAG_OFFSET];
                    uint crcValue = BitConverter.ToUInt32(args.SocketAsyncEventArgs.Buffer,
                                    args.SocketAsyncEventArgs.Offset + TCPHeadConst.CRC_VALUE_OFFSET);

                    NetWorkData nData = new NetWorkData();
                    nData.RemotePoint = args.SocketAsyncEventArgs.AcceptSocket.RemoteEndPoint;
                    // The payload is the body minus its TCP_DATA_OFFSET header bytes. It is copied
                    // out because the token buffer is reused for the reply.
                    nData.RecvData = new byte[args.SocketAsyncEventArgs.Count - TCPHeadConst.TCP_DATA_OFFSET];
                    Buffer.BlockCopy(args.SocketAsyncEventArgs.Buffer, args.SocketAsyncEventArgs.Offset + TCPHeadConst.TCP_DATA_OFFSET,
                                nData.RecvData, 0, nData.RecvData.Length);
                    // Only flag value 1 triggers the check; any other value passes the payload
                    // through unchecked.
                    if (crcFlag == 1)
                    {
                        if (!CRCTool.DeCodeData(crcValue, nData.RecvData, 0, nData.RecvData.Length))
                        {
                            lock (_SocketList)
                            {
                                _SocketList.Remove(args.SocketAsyncEventArgs.AcceptSocket);
                            }
                            args.SocketAsyncEventArgs.AcceptSocket.Close();
                            args.Reset();
                            EnQueue(args);
                            Interlocked.Decrement(ref _ConnectionCount);
                            Interlocked.Increment(ref _PackageDropCount);
                            return;
                        }
                    }

                    DataArrive(nData);

                    // A null or empty ReturnData means no reply, and the connection goes straight
                    // back to reading the next prefix.
                    if (nData.ReturnData != null && nData.ReturnData.Length > 0)
                    {
                        if (nData.ReturnData.Length > NetWorkConst.TCP_MAX_BYTES)
                        {
                            // A too-long reply ends up in the catch below, which closes the
                            // connection.
                            throw new Exception(string.Format("the bytes of TCP buffer is more than {0}", NetWorkConst.TCP_MAX_BYTES));
                        }

                        // The send buffer holds prefix + header + payload, while the prefix value
                        // excludes itself. A 100-byte reply is sent as 100 + TCP_DATA_OFFSET +
                        // TCP_DATA_COUNT_LENGTH bytes, with the prefix holding 100 +
                        // TCP_DATA_OFFSET.
                        args.SocketAsyncEventArgs.SetBuffer(0, nData.ReturnData.Length + TCPHeadConst.TCP_DATA_OFFSET + TCPHeadConst.TCP_DATA_COUNT_LENGTH);
                        // package length
                        Buffer.BlockCopy(BitConverter.GetBytes(nData.ReturnData.Length + TCPHeadConst.TCP_DATA_OFFSET), 0,
                                         args.SocketAsyncEventArgs.Buffer, 0, TCPHeadConst.TCP_DATA_COUNT_LENGTH);
                        // crc flag
                        args.SocketAsyncEventArgs.Buffer[TCPHeadConst.CRC_FLAG_OFFSET + TCPHeadConst.TCP_DATA_COUNT_LENGTH] =
                            (byte)(_UseCRC ? 1 : 0);
                        if (_UseCRC)
                        {
                            crcValue = CRCTool.EnCodeData(nData.ReturnData, 0, nData.ReturnData.Length);
                        }
                        else
                        {
                            crcValue = 0;
                        }
                        // crc value
                        Buffer.BlockCopy(BitConverter.GetBytes(crcValue), 0,
                                         args.SocketAsyncEventArgs.Buffer, TCPHeadConst.CRC_VALUE_OFFSET + TCPHeadConst.TCP_DATA_COUNT_LENGTH, 4);
                        // push data
                        Buffer.BlockCopy(nData.ReturnData, 0,
                                         args.SocketAsyncEventArgs.Buffer, TCPHeadConst.TCP_DATA_OFFSET + TCPHeadConst.TCP_DATA_COUNT_LENGTH, nData.ReturnData.Length);
                        if (!args.SocketAsyncEventArgs.AcceptSocket.SendAsync(args.SocketAsyncEventArgs))
                        {
                            SendProcess(args);
                        }
                    }
                    else
                    {
                        args.SocketAsyncEventArgs.SetBuffer(0, TCPHeadConst.TCP_DATA_COUNT_LENGTH);
                        if (!args.SocketAsyncEventArgs.AcceptSocket.ReceiveAsync(args.SocketAsyncEventArgs))
                        {
                            ReceiveTcpHead(args);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Error(ex);
                    if (args.SocketAsyncEventArgs.AcceptSocket != null)
                    {
                        lock (_SocketList)
                        {
                            _SocketList.Remove(args.SocketAsyncEventArgs.AcceptSocket);
                        }
                        args.SocketAsyncEventArgs.AcceptSocket.Close();
                    }
                    args.Reset();
                    EnQueue(args);
                    Interlocked.Decrement(ref _ConnectionCount);
                }
            }
            else
            {
                if (args.SocketAsyncEventArgs.AcceptSocket != null)
                {
                    lock (_SocketList)
                    {
                        _SocketList.Remove(args.SocketAsyncEventArgs.AcceptSocket);
                    }
                    args.SocketAsyncEventArgs.AcceptSocket.Close();
                }
                args.Reset();
                EnQueue(args);
                Interlocked.Decrement(ref _ConnectionCount);
            }
        }

        /// <summary>
        /// A send counts as done only when every byte of the frame went out; any shortfall or error
        /// closes the connection. After a complete send, the same args go back to receiving the
        /// next length prefix.
        /// </summary>
        protected void SendProcess(SocketAsyncToken args)
        {
            if (args.SocketAsyncEventArgs.SocketError == SocketError.Success
                     && args.SocketAsyncEventArgs.BytesTransferred == args.SocketAsyncEventArgs.Count)
            {
                args.SocketAsyncEventArgs.SetBuffer(0, TCPHeadConst.TCP_DATA_COUNT_LENGTH);
                if (!args.SocketAsyncEventArgs.AcceptSocket.ReceiveAsync(args.SocketAsyncEventArgs))
                {
                    ReceiveTcpHead(args);
                }
            }
            else
            {
                if (args.SocketAsyncEventArgs.AcceptSocket != null)
                {
                    lock (_SocketList)
                    {
                        _SocketList.Remove(args.SocketAsyncEventArgs.AcceptSocket);
                    }
                    args.SocketAsyncEventArgs.AcceptSocket.Close();
                }
                args.Reset();
                EnQueue(args);
                Interlocked.Decrement(ref _ConnectionCount);
            }
        }

        /// <summary>
        /// Keeps at most TCP_MAX_CONNCTION idle tokens. Beyond that, or once Disposing has nulled
        /// the queue, the token is cleared instead of kept.
        /// </summary>
        protected void EnQueue(SocketAsyncToken args)
        {
            lock (this) //释放时关闭连接的回调也会放回令牌，与 Disposing 互斥
            {
                if (_TokenQueue != null && _TokenQueue.Count < NetWorkConst.TCP_MAX_CONNCTION)
                {
                    _TokenQueue.Enqueue(args);
                }
                else
                {
                    args.Clear();
                }
            }
        }

        /// <summary>
        /// Error Event
        /// </summary>
        /// <param name="ex"></param>
        protected void Error(Exception ex)
        {
            if (this._OnError != null)
            {
                this._OnError(this, ex);
            }
        }

        /// <summary>
        /// Data arrive Event
        /// </summary>
        /// <param name="data"></param>
        protected void DataArrive(NetWorkData data)
        {
            if (this._OnDataArrive != null)
            {
                this._OnDataArrive(data);
            }
        }

        /// <summary>
        /// The token queue is only pre-sized here; tokens themselves are created on demand in
        /// AcceptProcess.
        /// </summary>
        public TCPServer(int localPort, bool useCRC)
        {
            _LocalPort = localPort;
            _UseCRC = useCRC;
            _SocketList = new List<Socket>();
            _TokenQueue = new Queue<SocketAsyncToken>(NetWorkConst.TCP_MAX_CONNCTION);
        }

        public void Dispose()
        {
            Disposing();
        }

        /// <summary>
        /// Runs once. _Active is cleared before closing the listener so the failed pending accept
        /// does not start a new one. Each connection socket is then closed, and the idle tokens are
        /// cleared and the queue nulled under the same lock EnQueue uses.
        /// </summary>
        private void Disposing()
        {
            if (!_IsDisposed)
            {
                _IsDisposed = true;
                _Active = false;
                if (_TcpSocket != null)
                {
                    _TcpSocket.Close();
                    _TcpSocket = null;
                }
                //关闭连接时接收回调会从列表中移除它，所以遍历副本
                List<Socket> sockets;
                lock (_SocketList)
                {
                    sockets = new List<Socket>(_SocketList);
                    _SocketList.Clear();
                }
                foreach (Socket socket in sockets)
                {
                    if (socket != null)
                    {
                        socket.Close();
                    }
                }
                lock (this)
                {
                    while (_TokenQueue.Count > 0)
                    {
                        SocketAsyncToken token = _TokenQueue.Dequeue();
                        token.Clear();
                        token = null;
                    }
                    _TokenQueue.Clear();
                    _TokenQueue = null;
                }
                GC.Collect(0, GCCollectionMode.Forced);
            }
        }

        ~TCPServer()
        {
            Disposing();
        }
    }
}
