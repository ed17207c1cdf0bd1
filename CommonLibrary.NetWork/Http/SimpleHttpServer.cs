/*
 * Serves files from one directory over HTTP, one request per connection. Start binds a listening
 * socket and runs the accept loop on the thread pool. Each accepted socket goes to AcceptProcess,
 * which reads the header bytes and hands them to HttpProcess. HttpProcess answers with the whole
 * file in chunks, or with a 404 when the path is not a file under the root, and then the socket is
 * closed. Errors and connect/disconnect messages are reported only through the OnError and OnLog
 * events, which are raised on thread-pool threads.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Runtime.CompilerServices;
using System.IO;
using System.Threading;

namespace CommonLibrary.NetWork.Http
{
    /// <summary>
    /// 简单Http服务
    /// </summary>
    public class SimpleHttpServer : IDisposable
    {
        private NetWorkErrorHandle _OnError;
        private NetWorkLogHandle _OnLog;
        /// <summary>
        /// 错误事件
        /// </summary>
        public event NetWorkErrorHandle OnError
        {
            // Synchronized accessors lock on the instance, so handlers added or removed from
            // different threads do not lose each other's changes.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._OnError += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._OnError -= value; }
        }

        /// <summary>
        /// 日志事件
        /// </summary>
        public event NetWorkLogHandle OnLog
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this._OnLog += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this._OnLog -= value; }
        }

        /// <summary>
        /// HttpServer工作目录
        /// </summary>
        private string _HttpServerPath = null;
        /// <summary>
        /// 是否激活
        /// </summary>
        private bool _Active = false;
        /// <summary>
        /// HttpSocket
        /// </summary>
        private Socket _HttpSocket = null;
        /// <summary>
        /// 本地监听端口
        /// </summary>
        private int _LocalPort = 0;

        private int _ReceiveTimeout = 3000;
        /// <summary>
        /// 接收超时
        /// </summary>
        public int ReceiveTimeout
        {
            get
            {
                return _ReceiveTimeout;
            }
            set
            {
                this._ReceiveTimeout = value;
            }
        }

        private int _SendTimeout = 3000;
        /// <summary>
        /// 发送超时
        /// </summary>
        public int SendTimeout
        {

            get
            {
                return this._SendTimeout;
            }
            set
            {
                this._SendTimeout = value;
            }
        }

        /// <summary>
        /// This is the chunk size for file bodies (10 * 1024 * 1024 bytes). HttpProcess allocates a
        /// buffer this large for every file request.
        /// </summary>
        private long _FILE_TRANSFER_CELL_SIZE = 10 * 1024 * 1024; //url文件传递，服务端每次发送文件大小
        private int _ConnectionCount = 0;

        /// <summary>
        /// 当前链接数
        /// </summary>
        public int ConnectionCount
        {
            get
            {
                return _ConnectionCount;
            }
        }

        /// <summary>
        /// Http服务
        /// </summary>
        /// <param name="httpPort">监听端口</param>
        public SimpleHttpServer(int httpPort, string httpPath)
        {
            _LocalPort = httpPort;
            _HttpServerPath = httpPath;
            // A null httpPath throws here. The trailing backslash makes the root end in a
            // separator before the request path is appended to it.
            if (!_HttpServerPath.EndsWith(@"\"))
            {
                _HttpServerPath += @"\";
            }
        }

        /// <summary>
        /// Does nothing when no handler is attached, so exceptions caught in AcceptProcess are then
        /// silently dropped.
        /// </summary>
        private void Error(Exception error)
        {
            if (this._OnError != null)
            {
                this._OnError(this, error);
            }
        }

        private void Log(string message)
        {
            if (this._OnLog != null)
            {
                this._OnLog(this, message);
            }
        }

        #region Http处理
        /// <summary>
        /// Keeps one SocketAsyncEventArgs accepting. AcceptAsync returns false when the accept
        /// finished synchronously; those sockets are queued to the thread pool and the loop accepts
        /// again. When it returns true, the loop ends and the result arrives in AsyncCompleted.
        /// </summary>
        protected void StartAccept(object obj)
        {
            SocketAsyncEventArgs accArgs = obj as SocketAsyncEventArgs;
            while (_Active && !_HttpSocket.AcceptAsync(accArgs))
            {
                if (accArgs.SocketError == SocketError.Success)
                {
                    //在线程池中处理，不阻塞后面的连接
                    ThreadPool.QueueUserWorkItem(s => AcceptProcess((Socket)s), accArgs.AcceptSocket);
                }
                // AcceptSocket must be cleared before reusing the args for another AcceptAsync,
                // otherwise the next accept would try to use the socket just handed off.
                accArgs.AcceptSocket = null;
            }

        }

        /// <summary>
        /// Handles an accept that completed asynchronously. The socket and error are read into
        /// locals and AcceptSocket is cleared first, because StartAccept reuses the same args. The
        /// next accept is then started before this connection is served, so serving here does not
        /// delay new connections.
        /// </summary>
        protected void AsyncCompleted(object sender, SocketAsyncEventArgs e)
        {
            switch (e.LastOperation)
            {
                case SocketAsyncOperation.Accept:
                    Socket tAccSocket = e.AcceptSocket;
                    SocketError tempError = e.SocketError;

                    e.AcceptSocket = null;
                    #region 开始接收下一个AsyncAccept请求
                    if (_Active)
                    {
                        StartAccept(e);
                    }
                    #endregion
                    if (tempError == SocketError.Success)
                    {
                        AcceptProcess(tAccSocket);
                    }

                    break;
                case SocketAsyncOperation.Receive:
                    break;
                case SocketAsyncOperation.Send:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Runs for one accepted connection. It reads the request header, answers it, logs the
        /// disconnect and closes the socket. An exception from reading or answering is reported
        /// through OnError, and the socket is still closed.
        /// </summary>
        protected void AcceptProcess(Socket socket)
        {
            IPEndPoint remotePoint = socket.RemoteEndPoint as IPEndPoint;

            Log(string.Format("{0}:{1} 已经连接", remotePoint.Address.ToString(), remotePoint.Port));

            try
            {
                #region 获得http头
                byte[] tRTemp = new byte[1];
                string httpHead = string.Empty;
                int tRecvLength = 0;
                // Reads one byte per Receive call. The loop stops when Receive returns 0, or when
                // a '\n' arrives and the text so far ends with a blank line. Any body bytes after
                // the header are never read.
                do
                {
                    tRecvLength = socket.Receive(tRTemp, 0, 1, SocketFlags.None);
                    httpHead += Encoding.ASCII.GetString(tRTemp);
                }
                while (tRecvLength != 0 && (tRTemp[0] != '\n' || !httpHead.EndsWith("\r\n\r\n")));
                #endregion

                HttpProcess(httpHead, socket);
            }
            catch (Exception ex)
            {
                Error(ex);
            }

            #region 断开连接
            Log(string.Format("{0}:{1} 已经断开", remotePoint.Address.ToString(), remotePoint.Port));
            #endregion
            socket.Close();
        }

        /// <summary>
        /// Maps the request path onto the root directory and sends either the full file or a 404
        /// response.
        /// </summary>
        protected void HttpProcess(string httpHead, Socket httpSocket)
        {
            HttpRequestHead requestHead = new HttpRequestHead();
            requestHead.Init(httpHead);

            // The root ends in a backslash, so "/a.txt" under root "C:\www\" becomes
            // "C:\www\/a.txt". IsInsideServerPath resolves this path before the file check.
            string filePath = _HttpServerPath + requestHead.HttpPath;
            HttpResponseHead responseHead = new HttpResponseHead();
            responseHead.HttpVer = requestHead.HttpVer;
            // Both conditions must hold; a path that resolves outside the root or names no
            // existing file falls to the 404 branch.
            if (IsInsideServerPath(filePath) && File.Exists(filePath))
            {
                byte[] tSendBuff = new byte[_FILE_TRANSFER_CELL_SIZE];
                long tBodySize = new FileInfo(filePath).Length;
                long tFilebytesToSend = tBodySize;
                long tSentBytes = 0;

                responseHead.HttpState = 200;
                // Every file is sent with the single MIMETypes.Stream content type, whatever its
                // extension.
                responseHead.ContentType = MIMETypes.Stream;
                responseHead.ContentLength = tBodySize;

                string tHttpResponse = responseHead.ToString();
                byte[] tHttpHead = Encoding.ASCII.GetBytes(tHttpResponse);

                // The header goes first, and its Content-Length equals the file size read just
                // before it.
                httpSocket.Send(tHttpHead);
                using (FileStream fs = new FileStream(filePath, FileMode.Open,
                                                      FileAccess.Read, FileShare.Read))
                {
                    fs.Position = 0;
                    while (tFilebytesToSend > 0)
                    {
                        // Each pass sends min(remaining, chunk size). A 25 MiB file with 10 MiB
                        // chunks goes out as 10, 10 and 5 MiB.
                        tSentBytes = tFilebytesToSend > _FILE_TRANSFER_CELL_SIZE ? _FILE_TRANSFER_CELL_SIZE : tFilebytesToSend;
                        fs.Read(tSendBuff, 0, (int)tSentBytes);

                        tFilebytesToSend -= tSentBytes;
                        httpSocket.Send(tSendBuff, 0, (int)tSentBytes, SocketFlags.None);
                    }
                }
            }
            else
            {
                responseHead.HttpState = 404;
                // The length 3 matches the three ASCII bytes of the "404" body sent below.
                responseHead.ContentLength = 3;
                responseHead.ContentType = MIMETypes.HTML;

                string tHttpResponse = responseHead.ToString();
                byte[] tHttpHead = Encoding.ASCII.GetBytes(tHttpResponse);

                httpSocket.Send(tHttpHead);
                httpSocket.Send(Encoding.ASCII.GetBytes("404"));
            }
        }

        /// <summary>
        /// Resolves the root and the candidate to absolute paths and requires the candidate to
        /// start with the root plus a separator, ignoring case. Paths whose ".." segments climb out
        /// of the root return false. Any exception from GetFullPath, such as for invalid path
        /// characters, also counts as outside.
        /// </summary>
        private bool IsInsideServerPath(string filePath)
        {
            try
            {
                string root = Path.GetFullPath(_HttpServerPath);
                // Without the trailing separator, a root "C:\www" would also accept "C:\www2\x".
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                string fullPath = Path.GetFullPath(filePath);
                return fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Does nothing when already active. Timeouts are copied onto the listening socket here, so
        /// they must be set before Start.
        /// </summary>
        public void Start()
        {
            if (_Active)
            {
                return;
            }

            #region 启动HttpServer
            _HttpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _HttpSocket.SendTimeout = _SendTimeout;
            _HttpSocket.ReceiveTimeout = _ReceiveTimeout;
            _HttpSocket.NoDelay = true;
            EndPoint point = new IPEndPoint(IPAddress.Any, _LocalPort);
            _HttpSocket.Bind(point);
            _HttpSocket.Listen(int.MaxValue);
            // _Active must be true before the accept loop starts, because StartAccept and
            // AsyncCompleted stop accepting as soon as it is false.
            _Active = true;

            SocketAsyncEventArgs tHttpAccArgs = new SocketAsyncEventArgs();
            tHttpAccArgs.Completed += new EventHandler<SocketAsyncEventArgs>(AsyncCompleted);
            // Queuing the first accept on the thread pool lets Start return at once. The same
            // args, with AsyncCompleted attached, are reused for every later accept.
            ThreadPool.QueueUserWorkItem(StartAccept, tHttpAccArgs);
            #endregion 启动HttpServer
        }

        public void Dispose()
        {
            Disposing();
            GC.SuppressFinalize(this);
        }

        private bool _IsDisposed = false;
        /// <summary>
        /// Runs at most once. Clearing _Active first stops the accept loop from starting again when
        /// closing the listener completes the pending accept with an error. Connections already
        /// being served are not tracked and finish on their own.
        /// </summary>
        private void Disposing()
        {
            if (!_IsDisposed)
            {
                _IsDisposed = true;
                _Active = false;
                #region 释放Http
                if (_HttpSocket != null)
                {
                    _HttpSocket.Close();
                    _HttpSocket = null;
                }
                #endregion
            }
        }

        ~SimpleHttpServer()
        {
            Disposing();
        }
    }
}
