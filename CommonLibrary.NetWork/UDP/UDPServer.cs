/*
 * Runs a UDP server that binds one socket per configured port on all IPv4 interfaces and receives
 * through pooled SocketAsyncEventArgs, each carrying a NetWorkData buffer as its UserToken.
 * Receive chains on the thread pool check the header and optional CRC, queue single-segment
 * datagrams in _DataQueue, and merge multi-segment ones in _PacketCombPool until complete.
 * Dedicated worker threads drain _DataQueue, raise OnDataArrive, send any reply the handler put in
 * ReturnData, and return the args to _NetWorkDataPool. A scan thread drops incomplete combs that
 * timed out. Each shared collection is locked on itself, and _Active, cleared by Dispose, ends all
 * loops.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace CommonLibrary.NetWork.UDP
{
    /// <summary>
    /// UDP 非可靠传输 数据服务端
    /// </summary>
    public class UDPServer : INetWorkServer, IDisposable
    {
        /// <summary>
        /// Packets that arrive while 4096 (0x1000) entries are queued are dropped and counted in
        /// DropCount.
        /// </summary>
        private readonly int _QueueMaxCount = 0x1000;                       //队列允许最大长度
        /// <summary>
        /// Idle args beyond this count are disposed on recycle instead of pooled; the value also
        /// sizes the initial comb dictionary.
        /// </summary>
        private readonly int _DataPoolCapacity = 0x1000;                    //数据池容量
        /// <summary>
        /// Number of DealDataThread workers that Start launches.
        /// </summary>
        private readonly int _WorkThreadCount = Environment.ProcessorCount * 2; //工作线程
        /// <summary>
        /// Seconds between comb scans: the scan waits 10 × 10 sleeps of 100 ms, i.e. 10 s, and
        /// checks _Active at each step, so Dispose stops it within about 100 ms.
        /// </summary>
        private const int COMB_THREAD_SCAN_SPAN = 10;                       //组包线程扫描时间
        /// <summary>
        /// Applied to the sockets in Start; changing either timeout later does not affect sockets
        /// already bound.
        /// </summary>
        private int _ReceiveTimeout = 3000;                                 //UDP Receive 超时时间
        private int _SendTimeout = 3000;                                    //UDP Send 超时时间

        private readonly int[] _LocalPortList;                              //绑定端口
        private IPEndPoint[] _LocalEndPointList;                            //聆听的终结点集合
        private IList<Socket> _SocketList;                                  //监听Socket列表
        private Socket _LocalSocket;                                        //服务器的主要Socket

        /// <summary>
        /// Set by Start before any receive is posted and cleared by Dispose; every loop and receive
        /// chain checks it.
        /// </summary>
        private bool _Active;                                               //线程闭环控制变量
        private bool _IsDisposed;                                           //IsDisposed 状态变量

        /// <summary>
        /// Received args waiting for a DealDataThread, guarded by a lock on itself.
        /// </summary>
        private Queue<SocketAsyncEventArgs> _DataQueue;                     //数据池
        /// <summary>
        /// Idle args with their NetWorkData buffers kept for reuse, guarded by a lock on itself.
        /// Where both locks are held, _DataQueue is taken first and this pool second, never the
        /// reverse.
        /// </summary>
        private Queue<SocketAsyncEventArgs> _NetWorkDataPool;               //网络数据池

        /// <summary>
        /// Partially assembled messages keyed by the header's packet number, guarded by a lock on
        /// itself; entries leave it when complete or timed out.
        /// </summary>
        private Dictionary<uint, PacketComb> _PacketCombPool;               //组合包池

        private UDPRunInfo _UDPRunInfo;                                     //UDP 服务器的运行状态信息
        /// <summary>
        /// Maps the socket key (NetWorkConst.GetIPKey of the bound endpoint) to its socket for
        /// SendTo(long, ...); _SocketIndex is the reverse map, used to stamp NetWorkData.SocketKey
        /// on receipt.
        /// </summary>
        private IDictionary<Int64, Socket> _SocketKeyIndex;                 //网络 Socket IP索引
        private IDictionary<Socket, Int64> _SocketIndex;                    //网络 IP Socket索引

        public int ReceiveTimeout
        {
            get { return this._ReceiveTimeout; }
            set { this._ReceiveTimeout = value; }
        }

        public int SendTimeout
        {
            get { return this._SendTimeout; }
            set { this._SendTimeout = value; }
        }
        /// <summary>
        /// UDPRunInfo
        /// </summary>
        public UDPRunInfo UDPRunInfo
        {
            get
            {
                // Refreshes the three size fields and returns the same shared instance; the counts
                // are read without locks, so they are only a snapshot.
                _UDPRunInfo.QueueCount = this._DataQueue.Count;
                _UDPRunInfo.DataPoolCount = this._NetWorkDataPool.Count;
                _UDPRunInfo.CombPoolCount = this._PacketCombPool.Count;
                return _UDPRunInfo;
            }
        }
        #region 公共属性

        public Socket LocalSocket
        {
            get { return this._LocalSocket; }
        }

        #endregion

        #region 事件集合

        /// <summary>
        /// 接收到广播数据包时触发
        /// </summary>
        public event NetWorkDataArriveHandle OnDataArrive;

        /// <summary>
        /// 发生错误时触发
        /// </summary>
        public event NetWorkErrorHandle OnError;

        /// <summary>
        /// 日志记录事件
        /// </summary>
        public event NetWorkLogHandle OnLog;

        #endregion

        #region 构造函数

        public UDPServer(int port)
        {
            _LocalPortList = new int[1] { port };
            Init();
        }

        public UDPServer(int[] portList)
        {
            _LocalPortList = portList;
            Init();
        }

        /// <summary>
        /// The readonly sizes are assigned before Init, which builds the queues and dictionaries
        /// from them.
        /// </summary>
        public UDPServer(int port, int bufferSize, int workThreadCount)
        {
            _LocalPortList = new int[1] { port };
            _QueueMaxCount = bufferSize;
            _WorkThreadCount = workThreadCount;
            Init();
        }

        public UDPServer(int port, int bufferSize, int workThreadCount, int dataPoolSize)
        {
            _LocalPortList = new int[1] { port };
            _QueueMaxCount = bufferSize;
            _WorkThreadCount = workThreadCount;
            _DataPoolCapacity = dataPoolSize;
            Init();
        }

        /// <summary>
        /// This overload leaves _DataPoolCapacity at its default.
        /// </summary>
        public UDPServer(int[] port, int bufferSize, int workThreadCount)
        {
            _LocalPortList = port;
            _QueueMaxCount = bufferSize;
            _WorkThreadCount = workThreadCount;
            Init();
        }
        #endregion

        #region 公共函数 UDP 服务器的启动 数据发送 和资源回收

        /// <summary>
        /// 启动服务
        /// </summary>
        public void Start()
        {
            // The endpoint list has one entry per port, so an empty port list reaches this throw.
            if (_LocalEndPointList.Length <= 0)
            {
                throw new Exception("未发现网卡");
            }

            // Must be set before the ReceiveThread items are queued, because they return at once
            // while _Active is false.
            _Active = true;

            for (int i = 0; i < _LocalEndPointList.Length; i++)
            {
                // Init only uses IPAddress.Any, so every endpoint passes this IPv4 check.
                if (_LocalEndPointList[i].AddressFamily != AddressFamily.InterNetworkV6)
                {
                    Socket s = new Socket(_LocalEndPointList[i].AddressFamily, SocketType.Dgram, ProtocolType.Udp);
                    // Turning connection-reset reporting off keeps an ICMP port-unreachable reply
                    // to an earlier send from failing later receives on this socket.
                    if (Environment.OSVersion.Platform == PlatformID.Win32NT) //SIO_UDP_CONNRESET 只有 Windows 支持
                        s.IOControl(-1744830452, new Byte[] { Convert.ToByte(false) }, null);
                    s.SendTimeout = _SendTimeout;
                    s.ReceiveBufferSize = 1024 * 64;
                    s.ReceiveTimeout = _ReceiveTimeout;
                    s.Bind(_LocalEndPointList[i]);
                    if (_LocalEndPointList[i].Address.GetAddressBytes()[0] == 192)
                    {
                        _LocalSocket = s;
                    }

                    // Registers the socket under its endpoint key in both directions, so replies
                    // and SendTo(long, ...) can find it.
                    Int64 ipKey = NetWorkConst.GetIPKey(_LocalEndPointList[i].Address, _LocalEndPointList[i].Port);
                    _SocketKeyIndex.Add(ipKey, s);
                    _SocketIndex.Add(s, ipKey);
                    _SocketList.Add(s);

                    // Posts ProcessorCount independent receive chains per socket; each keeps one
                    // receive pending with its own pooled args.
                    for (int j = 0, jlen = Environment.ProcessorCount; j < jlen; j++)
                    {
                        ThreadPool.QueueUserWorkItem(ReceiveThread, s);
                    }
                }
            }

            // Falls back to the first bound socket when no bound address starts with 192.
            if (_LocalSocket == null)
            {
                _LocalSocket = _SocketList[0];
            }

            //常驻循环用独立线程，不占用线程池（接收完成回调需要线程池）
            for (int i = 0; i < _WorkThreadCount; i++)
            {
                // Background threads do not keep the process alive once the foreground threads
                // end.
                new Thread(DealDataThread) { IsBackground = true }.Start();
            }

            new Thread(PacketCombScanThread) { IsBackground = true }.Start();
        }

        /// <summary>
        /// 使用指定网络地址发送数据
        /// </summary>
        /// <param name="remotePoint">远程服务终结点</param>
        /// <param name="sendBuffer">发送的数据包</param>
        /// <param name="count">发送长度</param>
        public void SendTo(Socket socket, EndPoint remotePoint, byte[] sendBuffer, int offset, int count, uint packetNumber, bool isCRC)
        {
            // Payload bytes that fit in one datagram after the header.
            int sendSize = NetWorkConst.UDP_MTU - NetWorkConst.UDP_HEAD_SIZE;

            byte[] sendByteData = new byte[NetWorkConst.UDP_MTU];

            UDPHead head = new UDPHead();

            head.PacketNumber = packetNumber;

            if (count > sendSize)
            {
                // Ceiling division: with S payload bytes per datagram, count = 2S + 10 gives 3
                // segments, the last one carrying 10 bytes.
                head.SegmentSum = (byte)((count + sendSize - 1) / sendSize);

                // The check uses the int quotient, so an oversize count is rejected even if the
                // byte cast above wrapped.
                if ((count + sendSize - 1) / sendSize > NetWorkConst.UDP_MAX_BAG)
                {
                    throw new Exception("待发送数据过长，超过UDP最大长度");
                }

                head.SetSignsSet((int)SignsBitEnum.SIGN0, 1);
                head.SetSignsSet((int)SignsBitEnum.SIGN1, 1);

                if (isCRC)
                {
                    head.SetSignsSet((int)SignsBitEnum.SIGN2, 1);
                }
                else
                {
                    head.SetSignsSet((int)SignsBitEnum.SIGN2, 0);
                }

                // The same send buffer and header are reused for every segment; only SegmentID,
                // the CRC and the copied bytes change. Only cpSize plus the header is sent, so
                // leftover tail bytes from an earlier segment never go out.
                for (byte i = 0; i < head.SegmentSum; i++)
                {
                    head.SegmentID = i;

                    int remaining = count - i * sendSize;

                    int cpSize = remaining > sendSize ? sendSize : remaining;

                    Buffer.BlockCopy(sendBuffer, offset + i * sendSize, sendByteData, NetWorkConst.UDP_HEAD_SIZE, cpSize);

                    if (isCRC)
                    {
                        // Each segment carries the CRC of its own payload, which is what
                        // ReceiveProcess checks per datagram; without CRC, CrcValue stays 0.
                        head.CrcValue = CRCToolV2.Encrypt(sendByteData, NetWorkConst.UDP_HEAD_SIZE, cpSize);
                    }

                    // The header is written after the CRC is computed, so each datagram carries
                    // its own values.
                    head.Write(sendByteData, 0);

                    //发送
                    socket.SendTo(sendByteData, 0, cpSize + NetWorkConst.UDP_HEAD_SIZE, SocketFlags.None, remotePoint);
                }
            }
            else
            {
                // A count of up to one datagram's payload, including 0, goes out as a single
                // segment with SegmentID 0.
                head.SegmentSum = 1;
                head.SegmentID = 0;
                head.SetSignsSet((int)SignsBitEnum.SIGN0, 1);
                head.SetSignsSet((int)SignsBitEnum.SIGN1, 1);

                if (isCRC)
                {
                    head.SetSignsSet((int)SignsBitEnum.SIGN2, 1);
                    head.CrcValue = CRCToolV2.Encrypt(sendBuffer, offset, count);
                }
                else
                {
                    head.SetSignsSet((int)SignsBitEnum.SIGN2, 0);
                }

                head.Write(sendByteData, 0);

                Buffer.BlockCopy(sendBuffer, offset, sendByteData, NetWorkConst.UDP_HEAD_SIZE, count);

                //发送
                socket.SendTo(sendByteData, 0, count + NetWorkConst.UDP_HEAD_SIZE, SocketFlags.None, remotePoint);
            }

            // Counted once per call, not once per datagram.
            Interlocked.Increment(ref _UDPRunInfo.SendPacketCount);
        }

        /// <summary>
        /// 使用指定通讯套接字发送数据
        /// </summary>
        /// <param name="socketKey">套接字索引</param>
        /// <param name="remotePoint">远程服务终结点</param>
        /// <param name="sendBuffer">发送数据的字节数组</param>
        /// <param name="count">发送长度</param>
        public void SendTo(long socketKey, EndPoint remotePoint, byte[] sendBuffer, int offset, int count, uint packetNumber, bool isCRC)
        {
            Socket socket = null;

            // An unknown socket key sends nothing and raises no error.
            if (_SocketKeyIndex.TryGetValue(socketKey, out socket))
            {
                SendTo(socket, remotePoint, sendBuffer, offset, count, packetNumber, isCRC);
            }
        }

        #endregion

        /// <summary>
        /// 资源回收
        /// </summary>
        public void Dispose()
        {
            if (!_IsDisposed)
            {
                this._IsDisposed = true;
                // Clearing _Active first stops the loops. Closing the sockets then completes
                // pending receives with an error; ReceiveProcess recycles those args, and
                // ReceiveThread then sees _Active false and returns.
                this._Active = false;

                foreach (Socket s in _SocketList)
                {
                    s.Close();
                }
            }
        }

        #region 私有函数 初始化 回收 线程函数等

        /// <summary>
        /// 初始化聆听终结点集合
        /// </summary>
        private void Init()
        {
            // One endpoint per address and port pair; with only IPAddress.Any, that is one per
            // port.
            IPAddress[] ips = { IPAddress.Any }; //监听全部网卡，含 127.0.0.1
            _LocalEndPointList = new IPEndPoint[ips.Length * _LocalPortList.Length];
            _SocketList = new List<Socket>();

            _DataQueue = new Queue<SocketAsyncEventArgs>(_QueueMaxCount);
            _NetWorkDataPool = new Queue<SocketAsyncEventArgs>(_DataPoolCapacity);
            _PacketCombPool = new Dictionary<uint, PacketComb>(_DataPoolCapacity);

            _UDPRunInfo = new UDPRunInfo();

            int k = 0;
            for (int i = 0; i < ips.Length; i++)
            {
                for (int j = 0; j < _LocalPortList.Length; j++)
                {
                    // k walks the flat endpoint array in address-major order.
                    _LocalEndPointList[k++] = new IPEndPoint(ips[i], _LocalPortList[j]);
                }
            }

            _SocketKeyIndex = new Dictionary<long, Socket>(_LocalEndPointList.Length);
            _SocketIndex = new Dictionary<Socket, long>(_LocalEndPointList.Length);
        }

        /// <summary>
        /// 从套接字异步处理池中获取
        /// </summary>
        private SocketAsyncEventArgs GetSocketAsyncEventArgsFromPool()
        {
            SocketAsyncEventArgs asyncArgs;
            lock (_NetWorkDataPool)
            {
                // Reuses pooled args when any are available; otherwise creates a new one.
                if (_NetWorkDataPool.Count > 0)
                {
                    asyncArgs = _NetWorkDataPool.Dequeue();
                }
                else
                {
                    asyncArgs = new SocketAsyncEventArgs();
                    // The Completed handler is attached only at creation; pooled args keep it
                    // across reuse.
                    asyncArgs.Completed += CompletionPortThread;
                    // per-I/O数据。
                    NetWorkData nData = new NetWorkData();
                    // UDP_MAX_BAG × UDP_MTU bytes fits a fully assembled message, since PacketComb
                    // writes segment i after the header offset at i × (UDP_MTU − UDP_HEAD_SIZE).
                    // ReturnData gets the same size for replies, which SendTo splits.
                    nData.RecvData = new byte[NetWorkConst.UDP_MAX_BAG * NetWorkConst.UDP_MTU];
                    nData.ReturnData = new byte[NetWorkConst.UDP_MAX_BAG * NetWorkConst.UDP_MTU];
                    asyncArgs.SetBuffer(nData.RecvData, 0, nData.RecvData.Length);
                    asyncArgs.UserToken = nData;
                    // ReceiveFromAsync needs a non-null RemoteEndPoint whose family matches the
                    // socket; each receive overwrites it with the sender's address.
                    asyncArgs.RemoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
                }
            }

            return asyncArgs;
        }

        /// <summary>
        /// 回收套接字异步处理
        /// </summary>
        private void RecycleSocketAsyncEventArgs(SocketAsyncEventArgs asyncArgs)
        {
            lock (_NetWorkDataPool)
            {
                // Clears the per-packet state so the next user starts empty; the buffers
                // themselves are kept.
                if (_NetWorkDataPool.Count < _DataPoolCapacity)
                {
                    NetWorkData nData = asyncArgs.UserToken as NetWorkData;
                    nData.RecvDataLength = 0;
                    nData.ReturnDataLength = 0;
                    nData.ReturnDataOffset = 0;
                    nData.RelatSocket = null;
                    nData.RemotePoint = null;
                    _NetWorkDataPool.Enqueue(asyncArgs);
                }
                else
                {
                    // The pool is full, so this args and its buffer are released.
                    asyncArgs.UserToken = null;
                    asyncArgs.SetBuffer(0, 0);
                    asyncArgs.Dispose();
                    asyncArgs = null;
                }
            }
        }

        /// <summary>
        /// 包裹扫描线程 处理 超时 无用数据包组
        /// </summary>
        private void PacketCombScanThread(object obj)
        {
            IList<uint> invalidPacketList = new List<uint>();
            while (_Active)
            {
                lock (_PacketCombPool)
                {
                    // Keys are collected first and removed afterwards, because removing entries
                    // while enumerating the dictionary throws.
                    foreach (uint i in _PacketCombPool.Keys)
                    {
                        if (!_PacketCombPool[i].IsValid)
                        {
                            invalidPacketList.Add(i);
                        }
                    }

                    foreach (uint i in invalidPacketList)
                    {
                        _PacketCombPool.Remove(i);
                    }
                }

                // Cleared outside the lock, since only this thread uses the list.
                invalidPacketList.Clear();

                for (int i = 0; i < COMB_THREAD_SCAN_SPAN * 10 && _Active; i++)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// 尝试获取数据包
        /// </summary>
        private Boolean TryGetPacketComb(uint packetNumber, out PacketComb entity)
        {
            // Callers must already hold the _PacketCombPool lock.
            return _PacketCombPool.TryGetValue(packetNumber, out entity);
        }

        private void ReceiveThread(object obj)
        {
            if (!_Active)
            {
                Log("服务状态为FALSE， 线程退出");
                return;
            }

            try
            {
                Socket serverSocket = (Socket)obj;
                
                if (serverSocket == null)
                {
                    Log("当前套接字为NULL， 线程退出");
                    return;
                }
                
                // Each receive chain owns one args at a time; RelatSocket records the receiving
                // socket for replies and for the key lookup.
                SocketAsyncEventArgs asyncEvent = GetSocketAsyncEventArgsFromPool();
                NetWorkData nData = asyncEvent.UserToken as NetWorkData;
                nData.RelatSocket = serverSocket;
                // ReceiveFromAsync returns false when it completed synchronously, and then
                // Completed is not raised, so the result is processed here and a new receive is
                // posted. A true result hands the completion to CompletionPortThread.
                while (!serverSocket.ReceiveFromAsync(asyncEvent))
                {
                    ReceiveProcess(asyncEvent);
                    //已交给工作线程、组合包或回收池，下一次接收另取一个
                    asyncEvent = GetSocketAsyncEventArgsFromPool();
                    ((NetWorkData)asyncEvent.UserToken).RelatSocket = serverSocket;
                }
            }
            catch (Exception e)
            {
                // An exception ends this receive chain; the other chains keep running.
                Error(e);
            }
        }

        private void CompletionPortThread(object sender, SocketAsyncEventArgs e)
        {
            try
            {
                switch (e.LastOperation)
                {
                    case SocketAsyncOperation.ReceiveFrom:
                        Socket sSocket = ((NetWorkData)e.UserToken).RelatSocket;
                        ReceiveProcess(e);
                        // Posts the next receive for the same socket, continuing the chain on this
                        // completion thread.
                        ReceiveThread(sSocket);
                        break;
                    case SocketAsyncOperation.ReceiveMessageFrom:
                        break;
                    case SocketAsyncOperation.Send:
                        break;
                }
            }
            catch (Exception ex)
            {
                Error(ex);
            }
        }

        /// <summary>
        /// 处理 UDP 数据包来源
        /// </summary>
        private void ReceiveProcess(SocketAsyncEventArgs asyncEvent)
        {
            try
            {
                // Failed receives, including those aborted by Dispose, are recycled without being
                // counted.
                if (asyncEvent.SocketError == SocketError.Success)
                {
                    Interlocked.Increment(ref _UDPRunInfo.RecvPacketCount);

                    NetWorkData nData = asyncEvent.UserToken as NetWorkData;
                    nData.RecvDataLength = asyncEvent.BytesTransferred;
                    nData.RemotePoint = asyncEvent.RemoteEndPoint;

                    // A datagram too short for a header is counted as an error and discarded.
                    if (nData.RecvDataLength < NetWorkConst.UDP_HEAD_SIZE)
                    {
                        Interlocked.Increment(ref _UDPRunInfo.ErrorCount);
                        RecycleSocketAsyncEventArgs(asyncEvent);
                        return;
                    }

                    UDPHead head = new UDPHead();
                    // The header is read from offset 0 because every receive buffer is set with
                    // offset 0.
                    head.Read(nData.RecvData, 0);

                    nData.PacketNumber= head.PacketNumber;

                    bool isCRC = head.GetSignsSet((int)SignsBitEnum.SIGN2) == 1;

                    if (isCRC)
                    {
                        // The CRC covers only the payload after the header; a mismatch counts as
                        // an error.
                        if (!CRCToolV2.Decrypt(nData.RecvData, NetWorkConst.UDP_HEAD_SIZE, nData.RecvDataLength - NetWorkConst.UDP_HEAD_SIZE, head.CrcValue))
                        {
                            Interlocked.Increment(ref _UDPRunInfo.ErrorCount);
                            RecycleSocketAsyncEventArgs(asyncEvent);
                            return;
                        }
                    }

                    // From here on, offset and length describe the payload; e.g. a 100-byte
                    // datagram with header size H yields offset H and length 100 − H.
                    nData.RecvDataOffset = NetWorkConst.UDP_HEAD_SIZE;
                    nData.RecvDataLength -= NetWorkConst.UDP_HEAD_SIZE;
                    nData.ReturnDataOffset = 0;
                    nData.IsSecuretury = isCRC;
                    nData.SocketKey = _SocketIndex[nData.RelatSocket];

                    // Monitor is used so the lock can be released before the _DataQueue lock is
                    // taken, which keeps the two locks from nesting.
                    if (head.SegmentSum > 1)
                    {
                        Monitor.Enter(_PacketCombPool);

                        PacketComb psEntity;
                        if (TryGetPacketComb(head.PacketNumber, out psEntity))
                        {
                            // AppendPacket copies the bytes into the comb's own buffer, so this
                            // args can be recycled or reused afterwards.
                            psEntity.AppendPacket(head.SegmentID, nData);
                            //在锁内判断是否补齐并移出，并发接收时只由补齐的那个分包提交一次
                            bool isComplete = psEntity.IsComplete;
                            if (isComplete)
                            {
                                _PacketCombPool.Remove(head.PacketNumber);
                            }
                            Monitor.Exit(_PacketCombPool);

                            if (isComplete)
                            {
                                lock (_DataQueue)
                                {
                                    if (_DataQueue.Count < _QueueMaxCount)
                                    {
                                        // The args now carries the assembled NetWorkData; its own
                                        // NetWorkData is no longer referenced by it.
                                        asyncEvent.UserToken = psEntity.Data;
                                        //缓冲区随数据一起换成组合包的，回收后再接收时两者一致
                                        asyncEvent.SetBuffer(psEntity.Data.RecvData, 0, psEntity.Data.RecvData.Length);
                                        _DataQueue.Enqueue(asyncEvent);
                                    }
                                    else
                                    {
                                        Interlocked.Increment(ref _UDPRunInfo.DropCount);
                                        RecycleSocketAsyncEventArgs(asyncEvent);
                                    }
                                }
                            }
                            else
                            { 
                                // The message is still incomplete, and the segment's bytes already
                                // live in the comb, so its args goes back to the pool.
                                RecycleSocketAsyncEventArgs(asyncEvent); 
                            }
                        }
                        else
                        {
                            // The first segment's NetWorkData becomes the assembly buffer. Its
                            // args is not returned to the pool, which creates a fresh one when it
                            // runs empty.
                            psEntity = new PacketComb(head.PacketNumber, head.SegmentSum, head.SegmentID, nData);
                            _PacketCombPool.Add(head.PacketNumber, psEntity);
                            Monitor.Exit(_PacketCombPool);

                            asyncEvent.UserToken = null;
                            asyncEvent = null;
                        }
                    }
                    else
                    {
                        // Single-segment datagrams go straight to the workers, or are dropped and
                        // counted when the queue is full.
                        lock (_DataQueue)
                        {
                            if (_DataQueue.Count < _QueueMaxCount)
                            {
                                _DataQueue.Enqueue(asyncEvent);
                            }
                            else
                            {
                                Interlocked.Increment(ref _UDPRunInfo.DropCount);
                                RecycleSocketAsyncEventArgs(asyncEvent);
                            }
                        }
                    }
                }
                else
                {
                    RecycleSocketAsyncEventArgs(asyncEvent);
                }
            }
            catch (Exception e)
            {
                Error(e);
            }
        }

        /// <summary>
        /// 数据到达工作线程
        /// </summary>
        private void DealDataThread(object obj)
        {
            SocketAsyncEventArgs asyncEvent = null;
            while (_Active)
            {
                try
                {
                    lock (_DataQueue)
                    {
                        // The lock covers only taking an item; the handler runs outside it, so
                        // workers process packets in parallel.
                        if (_DataQueue.Count > 0)
                        {
                            asyncEvent = _DataQueue.Dequeue();
                        }
                        else
                        {
                            asyncEvent = null;
                        }
                    }

                    if (asyncEvent == null)
                    {
                        // Polls every millisecond while the queue is empty.
                        System.Threading.Thread.Sleep(1);
                        continue;
                    }

                    // After recycling, the args and its buffers are reused, so OnDataArrive
                    // handlers must copy anything they keep beyond the call.
                    NetWorkData nData = asyncEvent.UserToken as NetWorkData;

                    //  数据到达自定义函数
                    DataArrive(nData);

                    //  如果需要回复 发送回复数据
                    if (nData.ReturnDataLength > 0)
                    {
                        // The reply reuses the request's packet number and CRC setting and goes
                        // out on the socket that received the request.
                        SendTo(nData.RelatSocket, nData.RemotePoint, nData.ReturnData, nData.ReturnDataOffset, nData.ReturnDataLength, nData.PacketNumber, nData.IsSecuretury);
                    }

                    //  回收套接字异步事件
                    RecycleSocketAsyncEventArgs(asyncEvent);
                }
                catch (Exception e)
                {
                    Error(e);
                    System.Threading.Thread.Sleep(1);
                }
            }
        }

        /// <summary>
        /// UDP Server 处理 数据到达事件
        /// </summary>
        /// <param name="nData"></param>
        private void DataArrive(NetWorkData nData)
        {
            // With no subscriber, each packet reports an error instead; ReturnDataLength stays 0,
            // so no reply is sent.
            if (nData != null && OnDataArrive != null)
            {
                OnDataArrive(nData);
            }
            else
            {
                Error(new Exception("事件 <OnDataArrive> 未实现 "));
            }
        }

        /// <summary>
        /// UDP Server 处理 错误记录事件
        /// </summary>
        /// <param name="ex"></param>
        private void Error(Exception ex)
        {
            // Handlers run synchronously on whichever receive or worker thread hit the error.
            if (OnError != null)
            {
                OnError(this, ex);
            }
        }

        /// <summary>
        /// UDP Server 处理 运行日志事件
        /// </summary>
        /// <param name="message"></param>
        private void Log(String message)
        {
            if (OnLog != null)
            {
                OnLog(this, message);
            }
        }
        #endregion
    }
}
