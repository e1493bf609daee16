/*
 * Application lifetime. Construction configures and starts XLog, creates the WorkManager and a
 * system session with id 0, then starts a thread that drains queued log records into the database.
 * Sessions are kept in a table keyed by session id under a reader-writer lock; they are created on
 * demand and removed when abandoned. Shutdown runs once and tears down the work manager, sessions,
 * log thread, system session and DAO factory in that order, collecting each failure and rethrowing
 * after the log writer stops.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CaltaFen.Nep.Async.Impl;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Impl.XLog;
using CaltaFen.Nep.Log;
using CaltaFen.Nep.Util;

namespace CaltaFen.Nep.Impl
{
	internal sealed class Application : IApplication
	{
		#region 支持类

		#region SystemSessionX（类）

		/// <summary>
		/// Fixed identity for the system session: Abandon does nothing and Timeout returns -1.
		/// </summary>
		internal sealed class SystemSessionX : ISessionX
		{
			private SystemSessionX()
			{
			}

			internal static readonly SystemSessionX Instance = new SystemSessionX();

			public void Abandon()
			{
			}

			public string SessionId
			{
				get { return @"caltafen_nep_system_session"; }
			}

			public int Timeout
			{
				get { return -1; }
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Id 0 is reserved for the system session and -1 tags XLog entries raised by the framework
		/// itself; NextSessionXId skips both.
		/// </summary>
		private const int SystemSessionXid = 0;
		private const int NepPseudoSessionXid = -1;
		/// <summary>
		/// Static queue shared between AppendLog producers and the Writing thread.
		/// </summary>
		private static readonly LogInfo.LogsHolder GlobalLogsHolder = new LogInfo.LogsHolder();

		static private readonly Dictionary<Type, Exception> LogErrors = new Dictionary<Type, Exception>();
		static private readonly ReaderWriterLockSlim LogErrrorsLock = new ReaderWriterLockSlim();

		internal readonly WorkManager WorkManager;

		/// <summary>
		/// Static so the static Writing method can reach it; it is assigned in the constructor
		/// before the writer thread starts.
		/// </summary>
		private static Session _systemSession;

		private volatile bool _disposed;
		private int _sessionXIdGenerator;

		internal Application()
		{
			XLog.XLog.Config(ConfigInfoProvider.Instance.LogConfigInfo);
			XLog.XLog.StartWriter();
			WorkManager = new WorkManager(this, ConfigInfoProvider.Instance.AsyncConfigInfo);
			// 这个句具必须在清理时使用的对象都创建完成后再执行
			_systemSession = Session.NewInstance(this, SystemSessionX.Instance, SystemSessionXid);
			// Writing calls _systemSession.NewContext right after taking records, so the thread
			// starts only after that session exists.
			var thread = new Thread(Writing);
			thread.Name = @"NEP_GLOBALLOGWRITER";
			thread.Start();
			_globalLogWriter = thread;
		}

		private void CheckNotDisposed()
		{
			if (_disposed) throw new ObjectDisposedException(@"IApplication");
		}

		internal int NextSessionXId
		{
			get
			{
				// The increment is atomic, and once the counter wraps past int.MaxValue it runs
				// through negatives. For example, at -2 the next values -1 and 0 are skipped and 1
				// is returned.
				int sessionXId = Interlocked.Increment(ref _sessionXIdGenerator);
				for (; sessionXId == SystemSessionXid || sessionXId == NepPseudoSessionXid;)
				{
					sessionXId = Interlocked.Increment(ref _sessionXIdGenerator);
				}
				return sessionXId;
			}
		}

		private readonly Dictionary<String, Session> _sessions = new Dictionary<string, Session>();

		private readonly ReaderWriterLockSlim _sessionsLock = new ReaderWriterLockSlim();

		/// <summary>
		/// Starts at a random value and grows by one on each read; in C#'s default unchecked
		/// context it wraps at int.MaxValue.
		/// </summary>
		private int _contextDisposerMask = new Random().Next();

		internal int NextContextDisposerMask
		{
			get { return _contextDisposerMask = _contextDisposerMask + 1; }
		}

		private readonly Thread _globalLogWriter;

		#region IApplication成员

		public void Shutdown()
		{
			// The volatile read is a cheap early exit, and the check under lock lets exactly one
			// caller proceed; later callers return at once, even while the first is still shutting
			// down.
			if (_disposed) return;

			lock (this)
			{
				if (_disposed) return;

				_disposed = true;
			}

			// Each teardown step has its own try, so a failing step does not stop the later ones;
			// errors accumulate through AppUtils.CombineExceptions.
			Exception exception = null;

			try
			{
				WorkManager.Dispose();
			}
			catch (Exception e)
			{
				AppUtils.CombineExceptions(ref exception, e);
			}

			// The write lock keeps FindSession and TryNewSession readers out while sessions are
			// abandoned and the table is cleared.
			_sessionsLock.EnterWriteLock();
			try
			{
				foreach (var s in _sessions.Values)
				{
					try
					{
						s.InternalAbandon();
					}
					catch (Exception e)
					{
						AppUtils.CombineExceptions(ref exception, e);
					}
				}
				_sessions.Clear();
			}
			finally
			{
				_sessionsLock.ExitWriteLock();
			}

			try
			{
				// In Writing, a ThreadInterruptedException is rethrown by the inner catches and
				// swallowed by the outermost catch, which ends its loop.
				_globalLogWriter.Interrupt();
			}
			catch (Exception e)
			{
				AppUtils.CombineExceptions(ref exception, e);
			}

			try
			{
				_systemSession.InternalAbandon();			
			}
			catch (Exception e)
			{
				AppUtils.CombineExceptions(ref exception, e);
			}
			
			try
			{
				DaoFactory.EnsureDestroy();
			}
			catch (Exception e)
			{
				AppUtils.CombineExceptions(ref exception, e);
			}

			AppUtils.CompareAndSetNullApp(this);

			if (exception != null)
			{
				try
				{
					// Logged before StopWriter below so the warning can still be written.
					XLog.XLog.Log(NepPseudoSessionXid, Context.ContextKind.System, XLogType.Warning, @"程序关闭过程中出现错误", exception);
				}
				catch (Exception e)
				{
					AppUtils.CombineExceptions(ref exception, e);
				}
			}

			// 停止用于写日志的线程，这里不用再调用Log.log()方法，以防抛出异常。
			try
			{
				XLog.XLog.StopWriter();
			}
			catch (Exception e)
			{
				AppUtils.CombineExceptions(ref exception, e);
			}

			// A single failure is wrapped into a MultiInnersException with the same message, so
			// Shutdown throws only that type.
			if (exception != null)
			{
				if (exception is MultiInnersException) throw exception;
				var minners = new MultiInnersException(exception.Message);
				minners.Add(exception);
				throw minners;
			}
		}

		public ISession FindSession(string sessionId)
		{
			// The id is checked before the disposed state.
			if (string.IsNullOrEmpty(sessionId)) throw new ArgumentException(@"指定的会话标识为空引用或空字符串。", @"sessionId");

			CheckNotDisposed();

			return InternalFindSession(sessionId);
		}

		/// <summary>
		/// Returns false when the id already belongs to a session built from a different ISessionX
		/// (compared by reference); session is then that existing session.
		/// </summary>
		public bool TryNewSession(ISessionX sessionX, out ISession session)
		{
			if (sessionX == null) throw new ArgumentNullException(@"sessionX");

			CheckNotDisposed();

			Session sion;
			bool result = InternalTryNewSession(sessionX, out sion);
			session = sion;
			return result;
		}

		#endregion

		private Session InternalFindSession(string sessionId)
		{
			_sessionsLock.EnterReadLock();
			try
			{
				Session session;
				_sessions.TryGetValue(sessionId, out session);
				return session;
			}
			finally
			{
				_sessionsLock.ExitReadLock();
			}
		}

		private bool InternalTryNewSession(ISessionX sessionX, out Session session)
		{
			var sessionId = sessionX.SessionId;
			// 继续保留Read锁，防止TryNewSession过程中出现Application.Shutdown。
			// TryFindSession一定在外部执行了Application.CheckNotDisposed，因此这里
			// 用Read锁就可以了。
			_sessionsLock.EnterReadLock();
			// Fast path: an existing session is returned under a shared read lock.
			try
			{
				// 如果从现有会话中找到就直接返回。
				if (_sessions.TryGetValue(sessionId, out session))
				{
					return session.SessionX == sessionX;
				}
			}
			finally
			{
				_sessionsLock.ExitReadLock();
			}

			// 使用UpgradeableReadLock
			_sessionsLock.EnterUpgradeableReadLock();
			try
			{
				// 再次查找，使得UpgradeableReadLock和WriteLock之间执行的代码和之前的代码形成一个原子操作。
				if (_sessions.TryGetValue(sessionId, out session))
				{
					return session.SessionX == sessionX;
				}
				// 建立新的SessionX
				session = Session.NewInstance(this, sessionX);
				// 将新的会话放入到framework的全局会话表中
				_sessionsLock.EnterWriteLock();
				try
				{
					_sessions[sessionId] = session;
				}
				finally
				{
					_sessionsLock.ExitWriteLock();
				}
				return true;
			}
			finally
			{
				_sessionsLock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Removes the entry only when it is this very session; a different session under the id
		/// throws AssertionException, and an absent id is ignored.
		/// </summary>
		internal void SessionAbandoned(string httpSessionId, Session session)
		{
			_sessionsLock.EnterWriteLock();
			try
			{
				Session mySession;
				if (_sessions.TryGetValue(httpSessionId, out mySession))
				{
					if (mySession != session) throw new AssertionException();
					_sessions.Remove(httpSessionId);
				}
			}
			finally
			{
				_sessionsLock.ExitWriteLock();
			}
		}

		#region 记录日志

		/// <summary>
		/// Throws LogException when LogErrors holds an entry for this log's runtime type; otherwise
		/// it queues the record for the writer thread.
		/// </summary>
		internal static void AppendLog(LogInfo logInfo, ILogManager logManager)
		{
			var logType = logInfo.GetType();
			LogErrrorsLock.EnterReadLock();
			try
			{
				Exception error;
				if (LogErrors.TryGetValue(logType, out error))
				{
					throw new LogException(
						string.Format(@"记录[{0}]类型的日志出现异常：{1}", logType, error.Message),
						error);
				}
			}
			finally
			{
				LogErrrorsLock.ExitReadLock();
			}
			GlobalLogsHolder.Put(logInfo, logManager);
		}

		/// <summary>
		/// Endless loop: take a chain of records, open a system context, and write each linked
		/// record through its Write(dao), then pass it to LogCollector. When a
		/// NotConnectedException appears anywhere in the inner-exception chain, the same record is
		/// retried up to 30 times. The counter drops to 29 before the first try, and after each
		/// failure with a count above 0 the thread sleeps one second and continues; continue
		/// re-tests logInfo != null, which still holds. After the try at 0 it logs and moves on, so
		/// there are 30 tries and 29 sleeps.
		/// </summary>
		private static void Writing()
		{
			try
			{
				do
				{
					Context context = null;
					int disposerMask = 0;
					LogInfo logInfo = GlobalLogsHolder.Get();
					try
					{
						context = _systemSession.NewContext(Context.ContextKind.System, out disposerMask);
						var dao = context.Dao;
						var connectedCheckCount = 30;
						do
						{
							connectedCheckCount--;
							try
							{
								logInfo.Write(dao);
								LogCollector.Instance.CollectLogInfos(context, logInfo);
							}
							catch (ThreadInterruptedException)
							{
								throw;
							}
							catch (Exception e)
							{
								Exception exception = e;
								bool notConnectedException = false;
								do
								{
									if (exception is NotConnectedException)
									{
										notConnectedException = true;
										break;
									}
									exception = exception.InnerException;
								} while (exception != null);

								if (notConnectedException)
								{
									if (connectedCheckCount > 0)
									{
										Thread.Sleep(1000);
										continue;
									}
									XLog.XLog.Log(NepPseudoSessionXid, Context.ContextKind.System, XLogType.Error, e,
										@"日志因未能连接数据库而未能记录：类型是[{0}]，值为[{1}]。", logInfo.GetType().FullName,
										logInfo);
								}
								else
								{
									XLog.XLog.Log(NepPseudoSessionXid, Context.ContextKind.System, XLogType.Error,
										string.Format(@"记录日志时出现错误。日志{{类型是[{0}]，值为[{1}]，错误为[{2}]}}。",
											logInfo.GetType().FullName, logInfo, e.Message), e);
								}
							}
							// The counter is reset so each record gets its own 30 tries.
							logInfo = logInfo.Next;
							connectedCheckCount = 30;
						} while (logInfo != null);
					}
					catch (ThreadInterruptedException)
					{
						throw;
					}
					catch (Exception e)
					{
						XLog.XLog.Log(NepPseudoSessionXid, Context.ContextKind.System, XLogType.Error,
							string.Format(@"记录日志时出现错误：{0}", e.Message), e);
					}
					finally
					{
						if (context != null)
						{
							try
							{
								// Disposes with the mask returned by NewContext; any error is
								// ignored so the loop keeps running.
								context.Dispose(disposerMask, null);
							}
							catch
							{
							}
						}
					}
				}
				while (true);
			}
			catch (Exception)
			{
			}
		}

		#endregion
	}
}
