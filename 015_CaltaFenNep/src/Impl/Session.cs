/*
 * Represents one application-level session tied to an external session object, which it holds only
 * weakly. It creates contexts, gives each one a disposer mask from the application, numbers them
 * through an atomic counter, and tracks live contexts in a locked set until they report disposal.
 * Abandon marks the session dead, abandons the external session and always notifies the
 * application. A lazily allocated key/value map is guarded by a lock that is created on first use.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace CaltaFen.Nep.Impl
{
	/// <summary>
	///     会话类型，需支持线程安全
	/// </summary>
	internal sealed class Session : ISession, IKeyValue
	{
		internal readonly Application App;
		internal readonly int XId;
		internal readonly string HttpSessionId;
		/// <summary>
		/// The weak reference means this object does not keep the external session alive; SessionX
		/// returns null once that session is collected or abandoned.
		/// </summary>
		private readonly WeakReference _httpSession;

		private volatile bool _abandoned = false;
		/// <summary>
		/// The counter starts at -1 so the first context id is 0; Interlocked.Increment wraps from
		/// int.MaxValue to int.MinValue.
		/// </summary>
		private int _contextXIdGenerator = -1;	// 线程安全
		private readonly HashSet<Context> _contexts = new HashSet<Context>();

		private Session(Application application, ISessionX sessionX, int xid)
		{
			App = application;
			HttpSessionId = sessionX.SessionId;
			_httpSession = new WeakReference(sessionX);
			XId = xid;
		}

		internal static Session NewInstance(Application application, ISessionX sessionX)
		{
			if (application == null)
			{
				throw new ArgumentNullException("application");
			}

			if (sessionX == null)
			{
				throw new ArgumentNullException("sessionX");
			}

			// This overload takes a fresh id from the application, while the other one reuses a
			// given id.
			return new Session(application, sessionX, application.NextSessionXId);
		}

		internal static Session NewInstance(Application application, ISessionX sessionX, int sessionXid)
		{
			if (application == null)
			{
				throw new ArgumentNullException("application");
			}

			if (sessionX == null)
			{
				throw new ArgumentNullException("sessionX");
			}

			return new Session(application, sessionX, sessionXid);
		}

		/// <summary>
		/// 上下文的标识
		/// </summary>
		internal int NextContextXId
		{
			get
			{
				return Interlocked.Increment(ref _contextXIdGenerator);
			}
		}

		internal ISessionX SessionX
		{
			get { return (ISessionX) _httpSession.Target; }
		}

		internal void InternalAbandon()
		{
			if (_abandoned)
			{
				return;
			}

			// The flag is set before calling out, so a second call returns early even if the
			// external Abandon throws.
			_abandoned = true;
			var httpSession = (ISessionX) _httpSession.Target;
			if (httpSession != null)
			{
				// The target is cleared before abandoning, so SessionX already returns null.
				_httpSession.Target = null;

				// 此方法的执行不应该抛异常
				httpSession.Abandon();
			}
		}

		public void Abandon()
		{
			if (_abandoned)
			{
				return;
			}

			try
			{
				InternalAbandon();
			}
			finally
			{
				// This call is in finally so the application is told even when abandoning the
				// external session throws.
				App.SessionAbandoned(HttpSessionId, this);
			}
		}

		// -----------------------------
		// 主要是为了实现ISession接口
		// -----------------------------

		public string SessionId
		{
			get { return HttpSessionId; }
		}

		public IApplication Application
		{
			get { return App; }
		}

		// -----------------------------

		public IContext NewContext(out int disposerMask)
		{
			// Only this public entry point checks for abandonment; the internal overloads create
			// contexts regardless.
			if (_abandoned)
			{
				throw new ObjectDisposedException("ISession", "会话对象已被废弃");
			}

			// 缺省方式创建的Context对象是“HttpRequest”类型
			return NewContext(Context.ContextKind.HttpRequest, out disposerMask);
		}

		/// <summary>
		/// 新建“上下文”对象
		/// </summary>
		/// <param name="contextKind">上下文种类</param>
		/// <param name="disposerMask">上下文的<c>Dispose</c>掩码</param>
		/// <returns>
		/// 不可能返回<c>null</c>
		/// </returns>
		internal Context NewContext(Context.ContextKind contextKind, out int disposerMask)
		{
			disposerMask = App.NextContextDisposerMask;
			// Constructing the context also binds it as the current one before it is added to the
			// set.
			var context = new Context(this, contextKind, disposerMask);

			// The set is shared across threads, so additions here and removals by ContextDisposed
			// both take this lock.
			lock (_contexts)
			{
				_contexts.Add(context);
			}

			return context;
		}

		internal Context NewContext(Context.ContextKind contextKind, SimpleMap simpleMap, out int disposerMask)
		{
			disposerMask = App.NextContextDisposerMask;
			var context = new Context(this, contextKind, disposerMask, simpleMap);

			lock (_contexts)
			{
				_contexts.Add(context);
			}

			return context;
		}

		/// <summary>
		/// 上下文由自身引用销毁之后被调用
		/// </summary>
		/// <param name="context"></param>
		internal void ContextDisposed(Context context)
		{
			lock (_contexts)
			{
				_contexts.Remove(context);
			}
		}

		// --------------------------------------------
		// 简易映射表实例
		// --------------------------------------------
		private SimpleMap _simpleMap;
		private object _simpleMapLock;
		private object SimpleMapLock
		{
			get
			{
				if (_simpleMapLock == null)
				{
					// Only the first exchange against null succeeds; a losing thread's object is
					// discarded, and all callers lock the same instance.
					Interlocked.CompareExchange(ref _simpleMapLock, new object(), null);
				}

				return _simpleMapLock;
			}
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
				lock (SimpleMapLock)
				{
					return _simpleMap[key];
				}
			}

			set
			{
				lock (SimpleMapLock)
				{
					_simpleMap[key] = value;
				}
			}
		}

		/// <summary>
		/// 是否“<c>key</c>”已经映射有对应的值
		/// </summary>
		/// <param name="key">由<c>IdObject</c>实现的键</param>
		/// <returns>true(有对应的值)/false(无对应值)</returns>
		bool IKeyValue.ContainsKey(object key)
		{
			lock (SimpleMapLock)
			{
				return _simpleMap.ContainsKey(key);
			}
		}

		/// <summary>
		/// 移除键“<c>key</c>”所映射的值
		/// </summary>
		/// <param name="key">由<c>IdObject</c>实现的键</param>
		/// <returns>true(有对应的值，映射已被移除)/false(无对应值)</returns>
		bool IKeyValue.Remove(object key)
		{
			lock (SimpleMapLock)
			{
				return _simpleMap.Remove(key);
			}
		}
	}
}
