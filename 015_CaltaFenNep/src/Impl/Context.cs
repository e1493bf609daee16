/*
 * Represents one unit of work within a session, such as an HTTP request or an async job, and
 * carries its own data-access object, transaction outcome, progress value and key/value map.
 * Creating a Context binds it as the current context, derives a 64-bit id from the session, and
 * creates its Dao at once so that transaction-completion events can drive log collection. The
 * AsyncDo overloads post work to the application's WorkManager, and Join waits on the handles they
 * return. Dispose must be given the mask issued at creation; it commits or rolls back the Dao,
 * unbinds the context, clears its map, notifies the session, and rethrows any collected exceptions
 * as a MultiInnersException.
 */
using System;
using CaltaFen.Nep.Async;
using CaltaFen.Nep.Async.Impl;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Impl.XLog;
using CaltaFen.Nep.Log;
using CaltaFen.Nep.Special;
using CaltaFen.Nep.Special.Impl;

namespace CaltaFen.Nep.Impl
{
	/// <summary>
	/// 上下文对象，需支持线程安全
	/// </summary>
	internal sealed class Context : IRunTimeContext, IAsyncHandler, IKeyValue
	{
        /// <summary>
        /// 上下文种类
        /// </summary>
        internal enum ContextKind
        {
            System,
            HttpRequest,
            AsyncWorker,
			WebService
        }

		/// <summary>
		/// 状态
		/// </summary>
		private enum State : byte
		{
			Ready,
			Disposing,
			Disposed
		}
		
		internal readonly Session TheSession;
		internal readonly Context.ContextKind TheContextKind;
		/// <summary>
		/// The high 32 bits are the session's XId and the low 32 bits the per-session context
		/// counter; this id also keys the Dao and custom transactions.
		/// </summary>
		internal readonly long XId;
		/// <summary>
		/// The application issues this mask when the context is created, and Dispose rejects any
		/// other value.
		/// </summary>
		private readonly int _disposerMask;
		private DaoBase _dao;
		/// <summary>
		/// Holds exceptions recorded through MarkException; if any exist at Dispose, the
		/// transaction is rolled back.
		/// </summary>
		private Exception _userMarkedExceptions;

		// 状态
		private State _state;
		private StepByStepWorker _stepByStepWorker;
		/// <summary>
		/// Holds the last value accepted by ReportProgress and starts at 0.
		/// </summary>
		internal volatile float Progress;

		internal Context(Session theSession, ContextKind theContextKind, int disposerMask)
		{
			if (theSession == null)
			{
				throw new ArgumentNullException("theSession");
			}
			else
			{
				TheSession = theSession;
			}

			TheContextKind = theContextKind;
			_disposerMask = disposerMask;
			_state = State.Ready;

			// Casting through uint keeps sign bits out of the combination; for example, session
			// XId 3 and context id 5 give (3 << 32) | 5 = 12884901893.
			ulong temp = (uint) theSession.XId;
			temp <<= 32;
			temp |= (uint) theSession.NextContextXId;
			XId = (long) temp;

			// 绑定为“当前”
			AppUtils.BindCurrentContext(this);

			// Reading Dao here creates the Dao immediately, so every context owns one from the
			// start and receives its completion events.
			Dao.OnTransactionCompleted += DaoOnOnTransactionCompleted;
		}

		internal Context(Session theSession, ContextKind theContextKind, int disposerMask, SimpleMap simpleMap)
			: this(theSession, theContextKind, disposerMask)
		{
			// This runs after the main constructor and replaces the empty map with a copy of
			// simpleMap, so later changes do not reach the source map.
			_simpleMap = new SimpleMap(simpleMap);
		}

		/// <summary>
		/// 检查上下文状态时候已经不持续使用了
		/// </summary>
		private void CheckNotDisposed()
		{
            var tempState = _state;
            // Disposing also counts, so calls made while Dispose is closing the Dao are rejected.
            if (tempState == State.Disposed || tempState == State.Disposing)
            {
                throw new ObjectDisposedException("IContext");
            }
		}

		public CustomTransaction GetCustomTransaction(Type customTransactionType)
		{
			var manager = CustomTransactionFactory.GetBlobFileTransaction();
			if (manager == null)
			{
				return null;
			}

			// There is one transaction per context XId: an existing one is returned whatever
			// customTransactionType is, and the type is used only to create the first one.
			var transaction = manager.QueryTransaction(XId);
			if (transaction == null)
			{
				transaction = CustomTransaction.NewCustomTransaction(customTransactionType, XId);
				manager.RegisterTransaction(transaction);
			}

			return transaction;
		}

		[Obsolete("此提交方法不可用。")]
		public void CommitTransaction()
		{
			_dao.CompleteTransaction(this, TransactionAction.Commit);
		}

		public void Dispose(int disposerMask, Exception unhandledException)
		{
			// The mask is checked before the state, so a wrong mask throws even on a context that
			// is already disposed.
			if (disposerMask != _disposerMask)
			{
				throw new ArgumentException("上下文销毁器掩码不匹配", "disposerMask");
			}

			// Only the first call with the right mask does any work; later calls return without
			// doing anything.
			if (_state == State.Ready)
			{
				_state = State.Disposing;

				if (_dao != null)
				{
					TransactionAction ta = TransactionAction.Commit;
					// Commit is chosen only when no unhandled exception was passed in and
					// MarkException was never called.
					if (unhandledException != null
						|| _userMarkedExceptions != null)
					{
						ta = TransactionAction.Rollback;
					}

					try
					{
						_dao.Close(this, ta);
					}
					catch (Exception ex)
					{
						AppUtils.CombineExceptions(ref unhandledException, ex);
					}
				}

				try
				{
					// Unbinding must find this context as the current one; otherwise an
					// AssertionException is added to the collected errors.
					if (!AppUtils.CompareAndSetNullContext(this))
					{
						AppUtils.CombineExceptions(ref unhandledException, new AssertionException());
					}
				}
				catch (Exception ex)
				{
					AppUtils.CombineExceptions(ref unhandledException, ex);
				}
				finally
				{
					// The finally block runs even if unbinding throws, so the map is always
					// cleared, the state reaches Disposed and the session stops tracking this
					// context.
					_simpleMap.Reset();
					_state = State.Disposed;

					TheSession.ContextDisposed(this);
				}

				if (unhandledException != null)
				{
					XLog.XLog.Log(XId, TheContextKind, XLogType.Warning, "UNHANDLED_EXCEPTIONS", unhandledException);
					// Errors are logged as a warning and always leave as a MultiInnersException:
					// an existing one is rethrown, and anything else is wrapped in a new one.
					if (unhandledException is MultiInnersException)
					{
						throw unhandledException;
					}
					else
					{
						var me = new MultiInnersException(unhandledException.Message);
						me.Add(unhandledException);
						throw me;
					}
				}
			}
		}

		public ISession Session
		{
			get { return TheSession; }
		}

		public void MarkException(Exception caughtException)
		{
			if (caughtException == null)
			{
				throw new ArgumentNullException("caughtException");
			}

			// This neither throws nor rolls back by itself; its effect appears only at Dispose.
			AppUtils.CombineExceptions(ref _userMarkedExceptions, caughtException);
		}

		public IDao Dao
		{
			get
			{
				CheckNotDisposed();

				var temp = _dao;
				// The Dao is created lazily and keyed by XId, and because the constructor reads
				// this property, creation has already happened before user code calls it.
				if (temp == null)
				{
					temp = DaoFactory.Instance.NewDao(XId);
					_dao = temp;
				}
				return temp;
			}
		}

		/// <summary>
		/// 基于“步进”方式运行
		/// </summary>
		/// <returns></returns>
		public IStepByStepWorker ForStepByStep()
		{
			// The worker is created once and reused, so repeated calls return the same worker.
			var worker = _stepByStepWorker;
			if (worker == null)
			{
				worker = new StepByStepWorker(this);
				_stepByStepWorker = worker;
			}

			return worker;
		}

		public void ReportProgress(float progress)
		{
			// The valid range is (0, 1]: 0 and negative values are rejected, and 1 is allowed.
			if (progress > 1f || progress <= 0f)
			{
				throw new ArgumentOutOfRangeException("progress", progress, "进度值的有效区间为：(0, 1]");
			}

			// Values must strictly increase: after 0.5, reporting 0.5 again throws, while 0.6 is
			// accepted.
			if (progress <= Progress)
			{
				throw new ArgumentException("每次所设置的进度值应该比前一次要大", "progress");
			}

			Progress = progress;
		}

		// -------------------------------------------------------------------
		//  历史日志
		// -------------------------------------------------------------------

		public void LogInsideTransaction<TLogInfo>(TLogInfo logInfo) where TLogInfo : LogInfo
		{
			if (logInfo == null)
			{
				throw new ArgumentNullException("logInfo");
			}
			
            LogManager<TLogInfo> logManager = LogManager<TLogInfo>.Instance();
            // The entry is written through this context's Dao, so it is part of its transaction,
            // and LogCollector also holds it until the transaction completes.
            logManager.Log(Dao, logInfo);

			// 收集起来，备用
			LogCollector.Instance.CollectLogInfos(this, logInfo);
		}

		public void LogOutsideTransaction<TLogInfo>(TLogInfo logInfo) where TLogInfo : LogInfo
		{
			if (logInfo == null)
			{
				throw new ArgumentNullException("logInfo");
			}

			LogManager<TLogInfo> logManager = LogManager<TLogInfo>.Instance();
			// The entry goes to the application instead of the Dao, so it is kept even if this
			// context's transaction rolls back.
			Application.AppendLog(logInfo, logManager);
		}

		private void DaoOnOnTransactionCompleted(IContext context, TransactionCompletedEventArgs transactionCompletedEventArgs)
		{
			// Collected logs are released with true on commit and false on rollback; any other
			// action leaves them untouched.
			switch (transactionCompletedEventArgs.TransactionAction)
			{
				case TransactionAction.Commit:
					// 在事务已“提交”的情况下，收集此上下文中记录的日志
					LogCollector.Instance.TransactionCommitLogInfos(context, true);
					break;

				case TransactionAction.Rollback:	// 事务已经回滚了
					LogCollector.Instance.TransactionCommitLogInfos(context, false);
					break;
			}
		}

		// -------------------------------------------------------------------
		//  异步运行
		// -------------------------------------------------------------------
		public IAsyncHandle AsyncDo(IActionHandle actionHandle)
		{
			// Every AsyncDo overload follows the same steps: it rejects a disposed context, wraps
			// the delegate and its arguments in a handle bound to this context, posts the handle
			// to the application's WorkManager, and returns it without waiting.
			CheckNotDisposed();

			AsyncHandle asyncHandle = SimpleAsyncHandles.New(this, actionHandle);
			TheSession.App.WorkManager.PostWork(asyncHandle);
			return asyncHandle;
		}

		public IAsyncHandle AsyncDo(Action<IContext> action)
		{
			CheckNotDisposed();

			AsyncHandle asyncHandle = SimpleAsyncHandles.New(this, action);
			TheSession.App.WorkManager.PostWork(asyncHandle);
			return asyncHandle;
		}

		public IAsyncHandle AsyncDo<TArg>(Action<IContext, TArg> action, TArg arg)
		{
			CheckNotDisposed();

			AsyncHandle asyncHandle = SimpleAsyncHandles.New(this, action, arg);
			TheSession.App.WorkManager.PostWork(asyncHandle);
			return asyncHandle;
		}

		public IAsyncHandle AsyncDo<TArg1, TArg2>(Action<IContext, TArg1, TArg2> action, TArg1 arg1, TArg2 arg2)
		{
			CheckNotDisposed();

			AsyncHandle asyncHandle = SimpleAsyncHandles.New(this, action, arg1, arg2);
			TheSession.App.WorkManager.PostWork(asyncHandle);
			return asyncHandle;
		}

		public IAsyncHandle AsyncDo<TArg1, TArg2, TArg3>(Action<IContext, TArg1, TArg2, TArg3> action, TArg1 arg1, TArg2 arg2, TArg3 arg3)
		{
			CheckNotDisposed();

			AsyncHandle asyncHandle = SimpleAsyncHandles.New(this, action, arg1, arg2, arg3);
			TheSession.App.WorkManager.PostWork(asyncHandle);
			return asyncHandle;
		}

		public IAsyncHandle<TResult> AsyncDo<TResult>(IFuncHandle<TResult> funcHandle)
		{
			CheckNotDisposed();

			AsyncHandle<TResult> asyncHandle = SimpleAsyncHandles.New(this, funcHandle);
			TheSession.App.WorkManager.PostWork(asyncHandle);
			return asyncHandle;
		}

		public IAsyncHandle<TResult> AsyncDo<TResult>(Func<IContext, TResult> func)
		{
			CheckNotDisposed();

			AsyncHandle<TResult> asyncHandle = SimpleAsyncHandles.New(this, func);
			TheSession.App.WorkManager.PostWork(asyncHandle);
			return asyncHandle;
		}

		public IAsyncHandle<TResult> AsyncDo<TArg, TResult>(Func<IContext, TArg, TResult> func, TArg arg)
		{
			CheckNotDisposed();

			AsyncHandle<TResult> asyncHandle = SimpleAsyncHandles.New(this, func, arg);
			TheSession.App.WorkManager.PostWork(asyncHandle);
			return asyncHandle;
		}

		public IAsyncHandle<TResult> AsyncDo<TArg1, TArg2, TResult>(Func<IContext, TArg1, TArg2, TResult> func, TArg1 arg1, TArg2 arg2)
		{
			CheckNotDisposed();

			AsyncHandle<TResult> asyncHandle = SimpleAsyncHandles.New(this, func, arg1, arg2);
			TheSession.App.WorkManager.PostWork(asyncHandle);
			return asyncHandle;
		}

		public IAsyncHandle<TResult> AsyncDo<TArg1, TArg2, TArg3, TResult>(Func<IContext, TArg1, TArg2, TArg3, TResult> func, TArg1 arg1, TArg2 arg2, TArg3 arg3)
		{
			CheckNotDisposed();

			AsyncHandle<TResult> asyncHandle = SimpleAsyncHandles.New(this, func, arg1, arg2, arg3);
			TheSession.App.WorkManager.PostWork(asyncHandle);
			return asyncHandle;
		}

		// --------------------------------------------
		// Join
		// --------------------------------------------

		public void Join(IAsyncHandle asyncHandle, params IAsyncHandle[] asyncHandles)
		{
			// A timeout of -1 means waiting without limit for each handle in turn.
			Join(-1, asyncHandle, asyncHandles);
		}

		public void Join(int millisecondsTimeout, IAsyncHandle asyncHandle, params IAsyncHandle[] asyncHandles)
		{
			// Only -1 or a non-negative value is accepted, so -2 throws.
			if (millisecondsTimeout < 0 && millisecondsTimeout != -1)
			{
				throw new ArgumentOutOfRangeException("millisecondsTimeout");
			}

			// Handles that are not Work objects are skipped without waiting.
			var work = asyncHandle as Work;
			if (millisecondsTimeout == -1)
			{
				if (work != null)
				{
					work.TryWaitToStop(millisecondsTimeout);
				}

				if (asyncHandles != null)
				{
					foreach (var handle in asyncHandles)
					{
						work = handle as Work;
						if (work != null)
						{
							work.TryWaitToStop(-1);
						}
					}
				}
			}
			else
			{
				var now = DateTime.UtcNow;
				// The deadline covers all handles together: with 500 ms, if the first wait takes
				// 300 ms, about 200 ms remain for the rest.
				var ticksLimit = now.Ticks + (millisecondsTimeout*TimeSpan.TicksPerMillisecond);
				
				if (work != null)
				{
					work.TryWaitToStop(millisecondsTimeout);
				}

				if (asyncHandles != null)
				{
					var i = 0;
					var count = asyncHandles.Length;
					while (i < count)
					{
						var remainingTicks = ticksLimit - DateTime.UtcNow.Ticks;
						// Once the deadline has passed, the remaining handles are not waited on at
						// all.
						if (remainingTicks <= 0)
						{
							break;
						}

						work = asyncHandles[i] as Work;
						if (work != null)
						{
							work.TryWaitToStop((int) (remainingTicks/TimeSpan.TicksPerMillisecond));
						}

						++i;
					}
				}
			}
		}

		// --------------------------------------------
		// 简易映射表实例
		// --------------------------------------------
		private SimpleMap _simpleMap;

		internal SimpleMap GetSimpleMap()
		{
			// This returns an independent copy, so the caller can seed a new context without
			// sharing this context's dictionary.
			var map = new SimpleMap(_simpleMap);
			return map;
		}

		/// <summary>
		/// 简易映射表的索引器
		/// </summary>
		/// <param name="key">由<c>IdObject</c>实现的键</param>
		/// <returns></returns>
		object IKeyValue.this[object key]
		{
			get
			{
				// Dispose resets the map, so reads after it return null.
				return _simpleMap[key];
			}

			set
			{
				_simpleMap[key] = value;
			}
		}

		/// <summary>
		/// 是否“<c>key</c>”已经映射有对应的值
		/// </summary>
		/// <param name="key">由<c>IdObject</c>实现的键</param>
		/// <returns>true(有对应的值)/false(无对应值)</returns>
		bool IKeyValue.ContainsKey(object key)
		{
			return _simpleMap.ContainsKey(key);
		}

		/// <summary>
		/// 移除键“<c>key</c>”所映射的值
		/// </summary>
		/// <param name="key">由<c>IdObject</c>实现的键</param>
		/// <returns>true(有对应的值，映射已被移除)/false(无对应值)</returns>
		bool IKeyValue.Remove(object key)
		{
			return _simpleMap.Remove(key);
		}
	}
}
