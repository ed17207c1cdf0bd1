/*
 * Keeps a pool of TcpIO connections to one server address and port. Idle connections wait in a
 * queue, and checked-out ones are held in a dictionary used as a set, whose values are always 0.
 * TryGetTcpIO moves a connection from idle to busy, creating one while the total is below
 * MaxConnSize, and CheckIn moves it back or disposes it. Initialize must run before either of
 * them: it fills the queue to MinConnSize and starts a MaintenanceThread that periodically calls
 * Maintenance, and these three methods guard both collections with the pool's own lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CommonLibrary.NetWork.TCP
{
    /// <summary>
    /// TCP连接池
    /// </summary>
    class TcpPool : IDisposable
    {
        private Queue<TcpIO> _ValidPool;
        private IDictionary<TcpIO, int> _BusyPool;
        private MaintenanceThread _MaintenanceThread; //连接池维护线程
        private bool _Initialized;
        private string _ServerIP;
        private int _ServerPort;

        /// <summary>
        /// Read by Initialize and by every maintenance pass; the setters here and for MaxConnSize
        /// do no validation.
        /// </summary>
        private int _MinConnSize = 8; //最小连接数目

        public int MinConnSize
        {
            get { return _MinConnSize; }
            set { _MinConnSize = value; }
        }

        private int _MaxConnSize = 20; //最大连接数目

        public int MaxConnSize
        {
            get { return _MaxConnSize; }
            set { _MaxConnSize = value; }
        }

        /// <summary>
        /// Milliseconds between maintenance passes. The value is copied into MaintenanceThread by
        /// Initialize, so changing it later does not affect a running pool.
        /// </summary>
        private int _MaintenanceTime = 5000; //维护线程间隔时间

        public int MaintenanceTime
        {
            get { return _MaintenanceTime; }
            set { _MaintenanceTime = value; }
        }

        public TcpPool(string serverIP, int serverPort)
        {
            _Initialized = false;
            _ServerIP = serverIP;
            _ServerPort = serverPort;
        }

        public void Initialize()
        {
            // A second call returns at once, so connections are not created twice and a second
            // maintenance thread is not started.
            if (_Initialized)
            {
                return;
            }

            _ValidPool = new Queue<TcpIO>(_MaxConnSize);
            _BusyPool = new Dictionary<TcpIO, int>(_MaxConnSize);

            for (int i = 0; i < _MinConnSize; i++)
            {
                TcpIO tio = new TcpIO(_ServerIP, _ServerPort);
                _ValidPool.Enqueue(tio);
            }

            _Initialized = true;
            _MaintenanceThread = new MaintenanceThread(this, _MaintenanceTime);
            _MaintenanceThread.Start();
        }

        /// <summary>
        /// 获取TcpIO
        /// </summary>
        /// <param name="tio"></param>
        /// <returns></returns>
        internal bool TryGetTcpIO(out TcpIO tio)
        {
            // An idle connection is preferred; otherwise a new one is made while idle plus busy is
            // below MaxConnSize. With the defaults of 8 and 20, a ninth request made while 8 are
            // checked out creates a new connection, and with 20 busy the method returns false.
            lock (this)
            {
                //存在
                if (_ValidPool.Count > 0)
                {
                    tio = _ValidPool.Dequeue();
                    _BusyPool.Add(tio, 0);
                    return true;
                }
                //创建
                if ((_ValidPool.Count + _BusyPool.Count) < _MaxConnSize)
                {
                    tio = new TcpIO(_ServerIP, _ServerPort);
                    _BusyPool.Add(tio, 0);
                    return true;
                }
            }
            // The method does not wait for a connection to be returned, so callers must handle
            // false.
            tio = null;
            return false;
        }

        /// <summary>
        /// 归还TcpIO
        /// </summary>
        /// <param name="tio"></param>
        internal void CheckIn(TcpIO tio)
        {
            lock (this)
            {
                // Removing first means the count below excludes this connection. With MaxConnSize
                // 20 and all 20 checked out, returning one gives a total of 19, which is below 20,
                // so it is kept.
                _BusyPool.Remove(tio);
                if ((_ValidPool.Count + _BusyPool.Count) < _MaxConnSize)
                {
                    // A dropped connection gets one reconnect attempt; if that fails it is
                    // disposed instead of queued, and a later checkout creates a replacement.
                    if (!tio.IsConnected)
                    {
                        if (!tio.ReConnection())
                        {
                            tio.Dispose();
                            tio = null;
                            return;
                        }
                    }
                    _ValidPool.Enqueue(tio);
                }
                else
                {
                    tio.Dispose();
                    tio = null;
                }
            }
        }

        /// <summary>
        /// 定期维护连接资源
        /// </summary>
        internal void Maintenance()
        {
            lock (this)
            {
                // Trimming to MinConnSize happens only when nothing is checked out.
                if (_BusyPool.Count == 0)
                {
                    while (_ValidPool.Count > _MinConnSize)
                    {
                        TcpIO tio = _ValidPool.Dequeue();
                        tio.Dispose();
                    }
                }
                // Each idle connection gets a keep-alive call and, if found disconnected, one
                // reconnect attempt; a failed attempt leaves it queued for the next pass.
                // Checked-out connections are not touched.
                foreach (TcpIO tio in _ValidPool)
                {
                    tio.KeepConnection();
                    if (!tio.IsConnected)
                    {
                        tio.ReConnection();
                    }
                }
            }
        }

        public void Dispose()
        {
            // The flag makes repeated calls do nothing, including the finalizer's call after an
            // explicit Dispose.
            if (_Initialized)
            {
                _Initialized = false;

                //停止线程
                _MaintenanceThread.Dispose();

                //释放_ValidPool
                while (_ValidPool.Count > 0)
                {
                    TcpIO tio = _ValidPool.Dequeue();
                    if (tio == null)
                    {
                        break;
                    }
                    tio.Dispose();
                }
                _ValidPool.Clear();
                _ValidPool = null;

                //查看_BusyPool
                foreach (TcpIO tio in _BusyPool.Keys)
                {
                    // Connections still checked out are disposed as well, so callers must not use
                    // them after the pool is disposed.
                    tio.Dispose();
                }
                _BusyPool.Clear();
                _BusyPool = null;
            }
        }

        ~TcpPool()
        {
            this.Dispose();
        }
    }

    /// <summary>
    /// TCP连接池维护线程
    /// </summary>
    public class MaintenanceThread : IDisposable
    {
        private System.Threading.Thread _Thread;
        private bool _Active;
        private TcpPool _Pool;
        private int _Interval;

        /// <summary>
        /// Reflects the thread itself rather than _Active, so it stays true until the loop has
        /// actually exited.
        /// </summary>
        public bool IsActive
        {
            get { return _Thread.IsAlive; }
        }

        /// <summary>
        /// Each pass sleeps first, so the first maintenance happens one interval after Start.
        /// Dispose's abort ends the loop; Stop's interrupt cuts the sleep short, and continue then
        /// rechecks _Active, which Stop has already cleared.
        /// </summary>
        private void Maintenance()
        {
            while (_Active)
            {
                try
                {
                    System.Threading.Thread.Sleep(_Interval);
                    _Pool.Maintenance();
                }
                catch (System.Threading.ThreadAbortException)
                {
                    break;
                }
                catch (System.Threading.ThreadInterruptedException)
                {
                    continue;
                }
            }
        }

        internal MaintenanceThread(TcpPool pool, int interval)
        {
            _Active = false;
            _Pool = pool;
            _Interval = interval;
            _Thread = new System.Threading.Thread(new System.Threading.ThreadStart(this.Maintenance));
            _Thread.IsBackground = true;
        }

        public void Start()
        {
            if (_Active)
            {
                return;
            }
            _Active = true;
            _Thread.Start();
        }

        public void Stop()
        {
            // The flag is cleared before Interrupt so that the woken loop sees false when it
            // rechecks.
            _Active = false;
            _Thread.Interrupt();
        }

        public void Dispose()
        {
            // Acts only while _Active is true, so after Stop it leaves the thread to end by
            // itself.
            if (_Active)
            {
                _Active = false;
                _Thread.Abort();
                _Thread = null;
            }
        }
    }
}
