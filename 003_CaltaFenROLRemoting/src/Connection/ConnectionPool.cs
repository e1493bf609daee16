/*
 * Keeps a list of live connections, hands them out round-robin, creates new ones through the
 * provider up to a limit, and closes them in the background when activity stops. Register starts
 * one listener thread per connection that runs OnListener and, when it returns, drops the
 * connection from both lists. A timer checks every three seconds whether Tick has been silent for
 * CleanTimeout and, if so, wakes the clean thread, which releases connections one at a time until
 * a new Tick clears the cleaning flag. Dispose stops the timer, wakes or starts the clean thread,
 * and blocks until the closing list is empty, which is signalled by the clean thread or by the
 * last listener to finish.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CaltaFen.ROL.Remoting.Connection
{
    /// <summary>
    /// 连接池
    /// </summary>
    public class ConnectionPool<T> : IConnectionPool<T>
        where T : IConnection
    {
        /// <summary>
        /// 连接超时时间
        /// </summary>
        public TimeSpan CleanTimeout { get { return _cleanTimeout; } }

        /// <summary>
        /// 最大连接数
        /// </summary>
        public int MaxConnects { get { return _maxConnects; } }

        /// <summary>
        /// Idle span after the last Tick before the timer starts a clean; only Tick resets it, not
        /// handing out a connection.
        /// </summary>
        private readonly TimeSpan _cleanTimeout;
        private readonly int _maxConnects;
        private readonly IConnectionProvider<T> _provider;

        /// <summary>
        /// Live connections in registration order; this list is also the lock that guards both
        /// lists.
        /// </summary>
        private readonly IList<T> _activeConnections;
        /// <summary>
        /// Connections already released by the clean thread whose listener threads have not yet
        /// finished; Dispose waits for this list to empty.
        /// </summary>
        private readonly IList<T> _closingConnections;

        /// <summary>
        /// Set by the timer, Clean or Dispose and cleared only by Tick, so once set the clean
        /// thread keeps draining connections until activity resumes.
        /// </summary>
        private bool _cleaning;
        private DateTime _tickTime; //最后响应信号的时间

        private readonly Timer _cleanTimer;
        private readonly AutoResetEvent _cleanWaiter;
        private readonly Thread _cleanThread;

        protected bool _closing;
        private readonly AutoResetEvent _closeWatier;
        private bool _closed;

        /// <summary>
        /// Round-robin cursor into _activeConnections; -1 means the next GetConnection starts at
        /// position 0, and it moves back by one when a connection is removed.
        /// </summary>
        private int _index;

        public ConnectionPool(IConnectionProvider<T> provider, int maxConnects, TimeSpan cleanTimeout, bool autoClean)
        {
            this._provider = provider;
            this._cleanTimeout = cleanTimeout;
            this._maxConnects = maxConnects;
            this._activeConnections = new List<T>();
            this._closingConnections = new List<T>();
            this._cleaning = false;
            this._closing = false;
            this._closed = false;
            this._tickTime = DateTime.Now;
            this._index = -1;
            this._cleanWaiter = new AutoResetEvent(false);
            this._closeWatier = new AutoResetEvent(false);
            // The timer fires at once and then every 3000 ms even when autoClean is false; its
            // signal then stays pending on _cleanWaiter.
            this._cleanTimer = new Timer(this.CleanTimerCallback, null, 0, 3000);
            this._cleanThread = new Thread(this.CleanRun);
            if (autoClean)
            {
                this._cleanThread.Start();
            }
        }

        /// <summary>
        /// 注册
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public void Register(T connection)
        {
            //添加到活动队列
            connection.Retion();
            lock (this._activeConnections)
            {
                this._activeConnections.Add(connection);
            }
            // Exceptions from OnListener are swallowed so the removal below still runs when the
            // listener ends.
            new Thread((connect) =>
                {
                    T tConnect = (T)connect;
                    try
                    {
                        this.OnListener(tConnect);
                    }
                    catch (Exception)
                    {
                    }
                    lock (this._activeConnections)
                    {
                        // Only the thread that actually removes the connection moves the cursor
                        // back; the clean loop does its own decrement for connections it takes.
                        if (this._activeConnections.Remove(tConnect))
                        {
                            this._index--;
                        }
                        this._closingConnections.Remove(tConnect);
                    }
                    // After Dispose begins, the last listener to leave the closing list wakes the
                    // waiting Dispose.
                    if (this._closing && this._closingConnections.Count == 0)
                    {
                        this._closeWatier.Set();
                    }
                }).Start(connection);
        }



        /// <summary>
        /// 连接数量
        /// </summary>
        public int Connects { get { return this._activeConnections.Count; } }

        /// <summary>
        /// 获取一个空闲
        /// </summary>
        /// <returns></returns>
        public T GetConnection()
        {
            T tResult;
            // The loop lifts a negative cursor to 0. Example with 3 active and MaxConnects 5:
            // cursor 2 returns the third connection, 3 and 4 each create a new one, and at 5
            // neither branch applies, so the cursor wraps to 0 and the first connection is
            // returned.
            do
            {
                this._index++;
            }
            while (this._index < 0);
            lock (this._activeConnections)
            {
                if (this._index < this._activeConnections.Count)
                {
                    tResult = this._activeConnections[this._index];
                    tResult.Retion();
                    return tResult;
                }
            }
            // A provider returning default falls through to reusing an existing connection.
            if (this._index < this.MaxConnects && this._provider != null)
            {
                T tConnect = this._provider.Create();
                //若为null 则直接返回default
                if (!object.Equals(tConnect, default(T)))
                {
                    this.Register(tConnect);
                    tConnect.Retion();
                    return tConnect;
                }
            }
            lock (this._activeConnections)
            {
                if (this._activeConnections.Count > 0)
                {
                    this._index = 0;
                    T tConnect = this._activeConnections[0];
                    tConnect.Retion();
                    return tConnect;
                }
            }
            // No connection exists: reset the cursor and return default.
            this._index = -1;
            return default(T);
        }

        /// <summary>
        /// 标记上一次访问时间
        /// </summary>
        public void Tick()
        {
            // Once closing, late traffic cannot clear _cleaning and halt the shutdown.
            if (!this._closing)
            {
                this._tickTime = DateTime.Now;
                this._cleaning = false;
            }
        }

        /// <summary>
        /// 获取上次访问时间
        /// </summary>
        public DateTime LastTick { get { return this._tickTime; } }

        /// <summary>
        /// 定时回调函数
        /// </summary>
        /// <param name="data"></param>
        private void CleanTimerCallback(object data)
        {
            // Example: with CleanTimeout 2 minutes, a last Tick 121 s ago makes the next run set
            // the flag and wake CleanRun; at 119 s, or while cleaning is already true, nothing
            // happens.
            if (!this._cleaning && this._tickTime.Add(this.CleanTimeout) < DateTime.Now)
            {
                this._cleaning = true;
                this._cleanWaiter.Set();
            }
        }

        /// <summary>
        ///  清理函数
        /// </summary>
        private void CleanRun()
        {
            while (!this._closing)
            {
                // While _cleaning stays true the loop does not wait and releases one connection
                // per pass.
                if (!this._cleaning)
                {
                    this._cleanWaiter.WaitOne();
                }
                T tConnect = default(T);
                lock (this._activeConnections)
                {
                    if (this._activeConnections.Count > 0)
                    {
                        tConnect = this._activeConnections[0];
                        this._activeConnections.RemoveAt(0);
                        // Moved to the closing list before release so its listener thread, on
                        // exit, clears it there.
                        this._closingConnections.Add(tConnect);
                    }
                }
                if (object.Equals(tConnect, default(T)))
                {
                    //关闭时不再等待：Dispose 的信号可能已被上面的等待用去
                    if (!this._closing)
                    {
                        this._cleanWaiter.WaitOne();
                    }
                    continue;
                }
                tConnect.Release();
                this._index--;
            }
            // Shutdown path: release every connection still active.
            lock (this._activeConnections)
            {
                while (this._activeConnections.Count > 0)
                {
                    T tConnect = this._activeConnections[0];
                    this._activeConnections.RemoveAt(0);
                    this._closingConnections.Add(tConnect);
                    tConnect.Release();
                }
            }
            // With no listener pending, signal Dispose here; otherwise the last listener thread
            // does it.
            if (this._closingConnections.Count == 0)
            {
                this._closeWatier.Set();
            }
        }

        /// <summary>
        /// 连接监听函数
        /// </summary>
        /// <param name="connection"></param>
        protected virtual void OnListener(T connection)
        {
            //do nothing
        }

        public virtual void Dispose()
        {
            this._cleanTimer.Dispose();
            this._closing = true;
            // Setting _cleaning keeps CleanRun from blocking on its first wait once woken.
            this._cleaning = true;
            this._cleanWaiter.Set();
            //未自动清理时清理线程尚未启动，由它关闭剩余的连接
            if ((this._cleanThread.ThreadState & ThreadState.Unstarted) != 0)
            {
                this._cleanThread.Start();
            }
            this._closeWatier.WaitOne();
            this._closed = true;
        }

        public void Clean()
        {
            // A call while a clean is pending does nothing; the clean lasts until Tick clears the
            // flag.
            if (!this._cleaning)
            {
                this._cleaning = true;
                this._cleanWaiter.Set();
            }
        }



        public bool Connected { get { return this._closed; } }
    }
}
