/*
 * Sends window model data to a request engine and writes the answers back into the window's
 * providers, either synchronously or through a background batching thread. NewTask climbs to the
 * window that names a domain, may insert login and to-do controls, gathers Get-flagged property
 * values from every model in that window tree, and pairs the request with a ContentRespnse that
 * records which provider owns each model name. ProcessRequest sends one task at once with up to
 * three attempts and an optional reconnect. AsyncProcessRequest queues tasks that AsyncCallThread
 * merges into one POST and one GET request, reporting outcomes through two rotating result
 * dictionaries that AsyncProcessRequestTillResponse polls. Requests go to a remote engine looked
 * up from the configured URL or, when none is available, to the base engine, and each successful
 * response replaces UserData and SessionId for the next request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels;
using System.Threading;
using CaltaFen.ROL.Remoting.Channels;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Core.Action;
using CaltaFen.ROL.UI.Core.Client;
using CaltaFen.ROL.UI.Core.Defines;
using CaltaFen.ROL.UI.Core.Engine;
using CaltaFen.ROL.UI.Expressions;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.Registory;
using Newtonsoft.Json;

namespace CaltaFen.ROL.UI.Window.Core
{
	using Model = CaltaFen.ROL.UI.Core.Client.Model;

	/// <summary>
	/// UIEngine
	/// </summary>
	public class UIEngine : Engine ,IContext
	{
		/// <summary>
		/// 重新连接次数
		/// </summary>
		public const int ReConnectNumber = 3;
		/// <summary>
		/// Remote engine obtained from the configured URL; null means every request is handled by
		/// the base engine instead.
		/// </summary>
		private Engine _parentEngine;
		/// <summary>
		/// Tasks waiting for the background thread; every access locks the queue object itself.
		/// </summary>
		private readonly Queue<Task> _asyncTasks;
		/// <summary>
		/// Signaled when a task is enqueued and by Dispose, to wake the background thread.
		/// </summary>
		private readonly AutoResetEvent _asyncWaiter;

		/// <summary>
		/// Read by the background thread on each loop pass and after each wake-up.
		/// </summary>
		private bool _disposed;
		/// <summary>
		/// Source of request ids; it is pre-incremented, so the first request gets the id 1.
		/// </summary>
		private long _autoRequestId;



		/// <summary>
		/// Buffer currently receiving task results; null until the first result is stored.
		/// </summary>
		private Dictionary<String, String> _curTaskFinder;
		private Dictionary<String, String> _runTaskFinder1 = new Dictionary<String, String>(50);
		private Dictionary<String, String> _runTaskFinder2 = new Dictionary<String, String>(50);
		/// <summary>
		/// Guards both result buffers and the choice of the current one.
		/// </summary>
		private readonly object _taskFinderLock = new object();

		/// <summary>
		/// 执行引擎
		/// </summary>
		/// <param name="fileName">相应的文件</param>
		/// <param name="ensureSecurity">用于安全</param>
		public UIEngine(string fileName, bool ensureSecurity)
			: base(fileName, ensureSecurity)
		{
			// Replaced by the UserData of each successful response.
			UserData = new Dictionary<string, object>();
			_autoRequestId = 0;
			// An empty or missing URL leaves _parentEngine null, so requests run on the base
			// engine.
			var url = AppSettings["UI.EngineServerUrl"];
			if (!String.IsNullOrEmpty(url))
			{
				try
				{
					// GetEngine is the first call made through the proxy, so a failure in either
					// step lands in the catch below.
					var server = (EngineServer)Activator.GetObject(typeof(EngineServer), url);
					_parentEngine = server.GetEngine();
				}
				catch (Exception)
				{
					// Falls back to the base engine rather than failing construction.
					_parentEngine = null;
				}
			}
			_disposed = false;
			_asyncTasks  = new Queue<Task>();
			_asyncWaiter = new AutoResetEvent(false);
			// A new thread is foreground by default, so it keeps running until Dispose sets
			// _disposed and signals _asyncWaiter.
			new Thread(this.AsyncCallThread).Start();
		}

		/// <summary>
		/// Stores a batch's outcomes while holding _taskFinderLock, so FindTask never reads a
		/// buffer in the middle of a swap.
		/// </summary>
		private void AddTaskResult(Dictionary<String, String> taskResults)
		{
			lock (_taskFinderLock)
			{
				var cache = GetTaskCache();
				foreach (var itor in taskResults)
				{
					cache.Add(itor.Key, itor.Value);
				}
			}
		}

		/// <summary>
		/// Two buffers let recent results survive a rotation: once the current one holds more than
		/// 30 entries, the other is cleared and becomes current while the old one stays readable
		/// until the next swap. The check runs before a batch is added, so a buffer can pass 30;
		/// for example 29 entries plus a batch of 10 gives 39, and the swap happens on the next
		/// call. Must be called with _taskFinderLock held.
		/// </summary>
		private Dictionary<String, String> GetTaskCache()
		{
			if (_curTaskFinder == null)
			{
				_curTaskFinder = _runTaskFinder1;
			}
			else if (_curTaskFinder.Count > 30)
			{
				if (_curTaskFinder == _runTaskFinder1)
				{
					_runTaskFinder2.Clear();
					_curTaskFinder = _runTaskFinder2;
				}
				else
				{
					_runTaskFinder1.Clear();
					_curTaskFinder = _runTaskFinder1;
				}
			}
			return _curTaskFinder;
		}

		private Boolean FindTask(String taskGuid, out String errorMsg)
		{
			lock (_taskFinderLock)
			{
				// Both buffers are searched because a result may sit in the one that was current
				// before the last swap; a stored null message means the task succeeded.
				return _runTaskFinder1.TryGetValue(taskGuid, out errorMsg) || _runTaskFinder2.TryGetValue(taskGuid, out errorMsg);
			}
		}

		private void AsyncCallThread()
		{
			// Reused for every batch; each drained task id maps to null unless the batch fails.
			var taskResults = new Dictionary<String, String>();
			while (!_disposed)
			{
				// The count is read without the lock only as a hint; the actual draining below
				// takes the lock.
				if (_asyncTasks.Count > 0)
				{
					try
					{
						taskResults.Clear();
						// Built once from the session id at batch start and used for both the POST
						// and the GET send.
						var request = new CaltaFen.ROL.UI.Core.Request(this.SessionId);

						var postDomains = new List<Domain>();
						var getDomains = new List<Domain>();
						var postRespnses = new List<ContentRespnse>();
						var getRespnses = new List<ContentRespnse>();

						// Drains the whole queue while holding its lock; tasks enqueued after the
						// lock is released go into the next batch.
						lock (_asyncTasks) while (_asyncTasks.Count > 0)
						{
							var task = _asyncTasks.Dequeue();
							// Registered before anything is sent, so the catch below can mark
							// every task of the batch.
							taskResults.Add(task.Id, null);

							// Only the first domain of each request is taken, since NewTask always
							// builds exactly one. A task with any other method is recorded with a
							// null result but never sent.
							if ("POST".Equals(task.ContentRequest.HttpMethod))
							{
								postDomains.Add(task.ContentRequest.Domains[0]);
								postRespnses.Add(task.ContentResponse);
							}
							else if ("GET".Equals(task.ContentRequest.HttpMethod))
							{
								getDomains.Add(task.ContentRequest.Domains[0]);
								getRespnses.Add(task.ContentResponse);
							}
						}
						// All POST tasks go out as one request with their domains in queue order;
						// ContentRespnseSet relies on that order to hand the i-th returned domain
						// to the i-th task's response.
						if (postDomains.Count > 0)
						{
							var contentRequest = new CaltaFen.ROL.UI.Core.Client.Request
							{
								Domains = postDomains.ToArray(),
								HttpMethod = "POST",
								Id = (++_autoRequestId).ToString(),
								UserData = UserData,
							};

							var contentResponse = new ContentRespnseSet(this, postRespnses);
							Exception ex = null;
							var reTime = ReConnectNumber;
							// With ReConnectNumber 3 the post-decrement test passes for 3, 2 and
							// 1, so at most three attempts are made.
							while (reTime-- > 0)
							{
								try
								{
									if (this._parentEngine == null)
									{
										// The base engine writes its answer through
										// contentResponse itself; a remote engine returns the
										// response for Write.
										base.ProcessRequest(request, contentRequest, contentResponse);
									}
									else
									{
										contentResponse.Write(_parentEngine.ProcessRequest(request, contentRequest));
									}
									ex = null;
									break;
								}
								catch (ResponseException resEx)
								{
									// A ResponseException means an answer arrived but handling it
									// failed, so the request is not resent.
									ex = resEx;
									break;
								}
								catch (Exception tempEx)
								{
									// Any other exception, including the plain Exception that
									// Write raises for a non-200 status, lets the loop try again;
									// only the last one is kept.
									ex = tempEx;
								}
							}
							// Rethrowing hands control to the outer catch, so a failed POST batch
							// also skips the GET batch and marks every task of this round with the
							// error.
							if (ex != null) throw ex;
						}

						// Same send and retry steps as the POST batch, with its own request id.
						if (getDomains.Count > 0)
						{
							var contentRequest = new CaltaFen.ROL.UI.Core.Client.Request
							{
								Domains = getDomains.ToArray(),
								HttpMethod = "GET",
								Id = (++_autoRequestId).ToString(),
								UserData = UserData
							};

							var contentResponse = new ContentRespnseSet(this, getRespnses);
							Exception ex = null;
							var reTime = ReConnectNumber;
							while (reTime-- > 0)
							{
								try
								{
									if (this._parentEngine == null)
									{
										base.ProcessRequest(request, contentRequest, contentResponse);
									}
									else
									{
										contentResponse.Write(_parentEngine.ProcessRequest(request, contentRequest));
									}
									ex = null;
									break;
								}
								catch (ResponseException resEx)
								{
									ex = resEx;
									break;
								}
								catch (Exception tempEx)
								{
									ex = tempEx;
								}
							}
							if (ex != null) throw ex;
						}
					}
					catch (Exception ex)
					{
						// A copy of the keys is iterated because assigning through the indexer
						// while enumerating Keys would invalidate the enumerator.
						foreach (var key in new List<String>(taskResults.Keys))
						{
							taskResults[key] = ex.Message;
						}
					}
					finally
					{
						// Runs whether or not the batch failed, so each drained task gets an entry
						// that waiting callers can find.
						AddTaskResult(taskResults);
					}
				}
				else
				{
					// Blocks until a task is enqueued or Dispose signals; since the event is
					// auto-reset, a Set made while a batch was running lets this return at once.
					_asyncWaiter.WaitOne();
					if (_disposed)
					{
						return;
					}
					// The short pause lets further calls enqueue so they are merged into the same
					// batch.
					Thread.Sleep(50);
				}
			}
		}


		/// <summary>
		/// UIService线程异常关闭了，在这替代重新获取引擎
		/// </summary>
		public void ReNewUIEngine()
		{
			// Repeats the constructor's lookup; with no URL configured the current _parentEngine
			// stays as it is, and a failed lookup switches to the base engine.
			var url = AppSettings["UI.EngineServerUrl"];
			if (!String.IsNullOrEmpty(url))
			{
				try
				{
					var server = (EngineServer)Activator.GetObject(typeof(EngineServer), url);
					_parentEngine = server.GetEngine();
				}
				catch (Exception)
				{
					_parentEngine = null;
				}
			}
		}



		#region IContext

		/// <summary>
		/// UserData
		/// </summary>
		public Dictionary<string, Object> UserData { get; protected set; }

		/// <summary>
		/// SessionId
		/// </summary>
		public String SessionId { get; protected set; }

		#endregion

		#region AddPanelControl

		/// <summary>
		/// 添加登陆窗口
		/// </summary>
		public AddLoginControl AddLoginControl { get; set; }

		/// <summary>
		/// 添加待办窗口
		/// </summary>
		public AddTodoControl AddTodoControl { get; set; }

		/// <summary>
		/// 重新连接接口实例
		/// </summary>
		public ReConnectionServer ReConnection { get; set; }

		/// <summary>
		/// 释放UIEngine引擎
		/// </summary>
		public override void Dispose()
		{
			// Set before signaling, so the woken background thread sees the flag and returns.
			_disposed = true;
			this._asyncWaiter.Set();

			if (this.SessionId != null)
			{
				try
				{
					// Failures while releasing the session are ignored so the rest of disposal
					// still runs.
					SessionServer.RelsaseSession(this.SessionId);
				}
				catch
				{
				}
			}
			// Disposes the remoting client channel registered under this name, if there is one.
			var _clientChannel = ChannelServices.GetChannel("rtcp client");
			if (_clientChannel != null && _clientChannel is RtcpClientChannel)
			{
				(_clientChannel as RtcpClientChannel).Dispose();
			}
			base.Dispose();
		}
		#endregion
		#region 断线重连


		/// <summary>
		/// 检查是否断开连接了
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		private bool CheckConnectionOff(Exception e)
		{
			// Types are compared exactly, so exceptions derived from RemotingException or
			// SocketException do not count as a lost connection, while a SocketException wrapped
			// one level deep does.
			if (e.GetType() == typeof(System.Runtime.Remoting.RemotingException)
				|| e.GetType() == typeof(System.Net.Sockets.SocketException)
				|| (e.InnerException != null && e.InnerException.GetType() == typeof(System.Net.Sockets.SocketException)))
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// 再发一次处理
		/// </summary>
		/// <param name="method">方式</param>
		/// <param name="window">相应的模式窗体</param>
		/// <param name="expressions">默认的表达式值</param>
		/// <param name="exceptPropery">除了相应给定的那些值外不绑定相应的属性值</param>
		void ReProcessRequest(string method, IWindow window, string expressions, Dictionary<string, HashSet<string>> exceptPropery)
		{
			// The task is rebuilt, so provider values are read again and a new request id is used.
			// The loop body always returns after one send, making this a single attempt whose
			// exceptions reach the caller; a null task sends nothing.
			var reTime = ReConnectNumber;
			Task task = NewTask(method, window, expressions, exceptPropery);
			while (task != null && reTime-- > 0)
			{
				var contentRequest = new CaltaFen.ROL.UI.Core.Request(this.SessionId);
				if (this._parentEngine != null)
				{
					task.ContentResponse.Write(_parentEngine.ProcessRequest(contentRequest, task.ContentRequest));
				}
				else
				{
					base.ProcessRequest(contentRequest, task.ContentRequest, task.ContentResponse);
				}
				return;
			}
		}

		/// <summary>
		/// 远程连接发生异常的重新连接
		/// </summary>
		/// <param name="ex">异常</param>
		/// <param name="method">方式</param>
		/// <param name="window">相应的模式窗体</param>
		/// <param name="expressions">默认的表达式值</param>
		/// <param name="exceptPropery">除了相应给定的那些值外不绑定相应的属性值</param>
		/// <returns>是否重新链接</returns>
		private bool ReConnectAndRePorcessRequest(Exception ex, string method, IWindow window, string expressions, Dictionary<string, HashSet<string>> exceptPropery)
		{
			// Returns true only for a connection failure that was reconnected and resent. With no
			// ReConnection delegate set it returns false, so ProcessRequest keeps the error.
			if (CheckConnectionOff(ex))
			{
				// ReConnection is supplied from outside; an exception it throws is not caught here
				// and leaves ProcessRequest.
				if (ReConnection != null)
				{
					if (ReConnection())
					{
						try
						{
							ReProcessRequest(method, window, expressions, exceptPropery);
						}
						catch (Exception)
						{
							// A failed resend returns false, so ProcessRequest keeps the original
							// connection error and may try again.
							return false;
						}
					}
					else
					{
						return false;
					}
				}
				else
				{
					return false;
				}
				return true;
			}
			return false;
		}


		#endregion
		#region ProcessRequest/ AsyncProcessRequest

		/// <summary>
		/// Returns null when the window tree yields no model, which every caller treats as nothing
		/// to send.
		/// </summary>
		private Task NewTask(string method, IWindow window, string expressions, Dictionary<string, HashSet<String>> exceptPropery)
		{
			var search = window;
			// Climbs to the nearest ancestor that names a domain, stopping at the root if none
			// does; models are then collected from that window and all its descendants.
			while (string.IsNullOrEmpty(search.DomainName) && search.ParentWindow != null)
			{
				search = search.ParentWindow;
			}
			if (AddLoginControl != null)
			{
				UIControl c = null;
				// The delegate receives a null control by reference, and its return value is what
				// gets inserted.
				c = AddLoginControl(ref c);
				if (c != null)
				{
					if (search.WindowChilds != null && search.WindowChilds.Count > 0)
					{
						var flag = false;
						for (int i = 0; i < search.WindowChilds.Count; i++)
						{
							// A child of the same runtime type as the login control is replaced by
							// it; if none matches, the control is appended.
							if (search.WindowChilds[i].GetType() == c.GetType())
							{
								search.WindowChilds[i] = (IWindow)c;
								flag = true;
								break;
							}
						}
						if (flag == false)
						{
							search.WindowChilds.Add((IWindow)c);
						}
					}
					else if (search.GetType() != c.GetType())
					{
						// When the window has no children, the control is added unless the window
						// itself is of that type.
						search.WindowChilds.Add((IWindow)c);
					}
				}
			}
			if (AddTodoControl != null)
			{
				UIControl c = null;
				c = AddTodoControl(ref c);
				// Unlike the login control, the to-do control is only added to a window that
				// already has children, and an existing child of its type is kept rather than
				// replaced.
				if (c != null && search.WindowChilds != null && search.WindowChilds.Count > 0)
				{
					var flag = false;
					foreach (var child in search.WindowChilds)
					{
						if (child.GetType() == c.GetType())
						{
							flag = true;
						}
					}
					if (flag == false)
					{
						search.WindowChilds.Add((IWindow)c);
					}
				}
			}
			// The domain takes the found window's name, or Window when no ancestor names one.
			var domain = new Domain
			{
				Expressions = expressions,
				Name = (String.IsNullOrEmpty(search.DomainName) ? "Window" : search.DomainName)
			};
			var models = new List<Model>();
			var providers = new Dictionary<string, IProvider>();
			var providerDefines = new Dictionary<string, ProviderDefine>();
			var modelDefines = new Dictionary<string, ModelDefine>();

			//绑定提交的数据模型列表
			RequestWindowModels(search, ref models, ref providers, ref providerDefines, ref modelDefines);
			if (models.Count == 0) return null;

			domain.Models = models.ToArray();

			var request = new CaltaFen.ROL.UI.Core.Client.Request
			{
				Domains = new Domain[] { domain },
				HttpMethod = method,
				Id = (++_autoRequestId).ToString(),
				UserData = UserData
			};
			// The GUID task id, separate from the numeric request id, is the key FindTask later
			// looks up.
			var task = new Task
			{
				Id = Guid.NewGuid().ToString(),
				ContentRequest = request,
				ContentResponse = new ContentRespnse(this, providers, providerDefines, modelDefines, exceptPropery)
			};
			return task;
		}

		/// <summary>
		/// 异步调用编辑窗口
		/// </summary>
		/// <param name="method">方式</param>
		/// <param name="window">相应的模式窗体</param>
		/// <param name="expressions">默认的表达式值</param>
		public void AsyncProcessRequest(string method, IWindow window, string expressions)
		{
			// No exclusion filter is passed, so the response binds every settable property and
			// calls Setted.
			var task = NewTask(method, window, expressions, null);
			if (task != null)
			{
				lock (_asyncTasks) this._asyncTasks.Enqueue(task);
				this._asyncWaiter.Set();
			}
		}

		/// <summary>
		/// 异步调用编辑窗口，等着返回值
		/// </summary>
		/// <param name="method">方式</param>
		/// <param name="window">相应的模式窗体</param>
		/// <param name="expressions">默认的表达式值</param>
		public void AsyncProcessRequestTillResponse(string method, IWindow window, string expressions)
		{
			var task = NewTask(method, window, expressions, null);
			if (task != null)
			{
				lock (_asyncTasks) this._asyncTasks.Enqueue(task);
				this._asyncWaiter.Set();
			}
			else
			{
				return;
			}
			var tryTime = 0;

			// Polls at most 30 times, 500 ms apart, about 15 seconds in all. An empty or null
			// stored message means success; any other text is rethrown as an Exception.
			while (tryTime++ < 30)
			{
				string errorMassage;
				if (FindTask(task.Id, out errorMassage))
				{
					if (string.IsNullOrEmpty(errorMassage)) return;
					else throw new Exception(errorMassage);
				}
				Thread.Sleep(500);
			}
			throw new Exception("请求超时退出");
		}
		#endregion




		/// <summary>
		/// 经常窗口模式的方式处理
		/// </summary>
		/// <param name="method">方式</param>
		/// <param name="window">相应的模式窗体</param>
		/// <param name="expressions">默认的表达式值</param>
		/// <param name="exceptPropery">除了相应给定的那些值外不绑定相应的属性值</param>
		public void ProcessRequest(string method, IWindow window, string expressions, Dictionary<string, HashSet<string>> exceptPropery)
		{
			// Example: the first send throws a SocketException and ReConnection is null, so ex
			// keeps it and the loop continues; the second send succeeds, ex is cleared and the
			// loop breaks, so nothing is thrown.
			var reTime = ReConnectNumber;
			Task task = NewTask(method, window, expressions, exceptPropery);
			Exception ex = null;
			while (task != null && reTime-- > 0)
			{
				try
				{
					var contentRequest = new CaltaFen.ROL.UI.Core.Request(this.SessionId);
					if (this._parentEngine != null)
					{
						task.ContentResponse.Write(_parentEngine.ProcessRequest(contentRequest, task.ContentRequest));
					}
					else
					{
						base.ProcessRequest(contentRequest, task.ContentRequest, task.ContentResponse);
					}
					ex = null;
				}
				catch (ResponseException resEx)
				{
					// Not retried: control falls through to the break below with ex set.
					ex = resEx;
				}
				catch (Exception tempEx)
				{
					// If the connection was restored and the request resent, that resend counts as
					// success and the loop ends.
					if (!ReConnectAndRePorcessRequest(tempEx, method, window, expressions, exceptPropery))
					{
						ex = tempEx;
					}
					else
					{
						ex = null;
						break;
					}
					continue;
				}
				// Reached after a successful send or a ResponseException.
				break;
			}
			if (ex != null) throw ex;
		}

		/// <summary>
		/// 收集窗体及其子窗体要提交的数据模型
		/// </summary>
		/// <param name="window">相应的窗体</param>
		/// <param name="models">数据模型列表</param>
		/// <param name="providers">数据提供者</param>
		/// <param name="providerDefines">提供者定义</param>
		/// <param name="modelDefines">模型定义</param>
		private void RequestWindowModels(IWindow window, ref List<Model> models, ref Dictionary<string, IProvider> providers, ref Dictionary<string, ProviderDefine> providerDefines, ref Dictionary<string, ModelDefine> modelDefines)
		{
			foreach (ModelDefine modelDefine in window.Models)
			{
				// State is reset to None for each model, then set to a not-found code when no
				// provider definition or no provider can be found.
				modelDefine.State = ModelStateCode.None;
				var values = new Dictionary<string, object>();
				ProviderDefine providerDefine;
				if (String.IsNullOrEmpty(modelDefine.ProviderType) || "default" == modelDefine.ProviderType)
				{
					providerDefine = new DefaultProviderDefine();
				}
				else
				{
					// The as cast gives null when the looked-up define is not a ProviderDefine,
					// which is then recorded as NotFoundProvider.
					providerDefine = DefineServer.GetDefine(modelDefine.ProviderType) as ProviderDefine;
				}
				if (providerDefine != null)
				{
					// A model without its own provider falls back to the window, if the window
					// implements IProvider.
					var provider = modelDefine.Provider ?? (window as IProvider);
					if (provider != null)
					{
						// Getting runs before values are read so the provider can prepare them;
						// only properties flagged Get are copied.
						provider.Getting(modelDefine, providerDefine);
						foreach (var propertyDefine in providerDefine.Propertys)
						{
							if ((propertyDefine.PropertyCode & PropertyCode.Get) == PropertyCode.Get)
							{
								values[propertyDefine.Name] = provider[propertyDefine.Name];
							}
						}
						models.Add(new Model
						{
							ModelId = modelDefine.ModelType,
							Provider = values,
							Name = modelDefine.Name,
							ProviderId = modelDefine.ProviderType,
							IsPostBack = modelDefine.IsPostBack
						});
						// The three maps are keyed by model name, so a later model with the same
						// name replaces an earlier one's entries while both stay in the models
						// list.
						providers[modelDefine.Name] = provider;
						providerDefines[modelDefine.Name] = providerDefine;
						modelDefines[modelDefine.Name] = modelDefine;
					}
					else
					{
						modelDefine.State = ModelStateCode.NotFoundProviderSource;
					}
				}
				else
				{
					modelDefine.State = ModelStateCode.NotFoundProvider;
				}
			}
			// Depth-first: a window's own models are listed before those of its children.
			foreach (IWindow child in window.WindowChilds)
			{
				RequestWindowModels(child, ref models, ref providers, ref providerDefines, ref modelDefines);
			}
		}



		/// <summary>
		/// 异常抛出类，用于直接抛出异常
		/// </summary>
		[Serializable]
		public class ResponseException : Exception
		{
			/// <summary>
			/// 构造函数
			/// </summary>
			public ResponseException() { }
			/// <summary>
			/// 构造函数
			/// </summary>
			/// <param name="info">SerializationInfo</param>
			/// <param name="context">StreamingContext</param>
			public ResponseException(System.Runtime.Serialization.SerializationInfo info,
					System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
			/// <summary>
			/// 构造函数
			/// </summary>
			/// <param name="message">提示信息</param>
			/// <param name="ex">要抛出的异常</param>
			public ResponseException(String message, Exception ex) : base(message, ex) { }
			/// <summary>
			/// 构造函数
			/// </summary>
			/// <param name="message">提示信息</param>
			public ResponseException(String message) : base(message) { }

		}


		/// <summary>
		/// Pairs a GUID id, a request with one domain, and the response handler that holds that
		/// request's providers.
		/// </summary>
		private class Task
		{
			public string Id { get; set; }
			public CaltaFen.ROL.UI.Core.Client.Request ContentRequest { get; set; }
			public ContentRespnse ContentResponse { get; set; }
		}

		/// <summary>
		/// ActionProvider
		/// </summary>
		private class ActionProvider : IActionProvider
		{
			public IAction NewAction(string expression)
			{
				// Blank or null expressions give no action. The JSON is first read as the base
				// Action only to look at ActionName; for Window it is read again as a
				// WindowAction. Redirect, any other name and any parse failure all give null.
				var expr = expression == null ? null : expression.Trim();
				if (String.IsNullOrEmpty(expr)) return null;

				try
				{
					var action = JsonConvert.DeserializeObject<CaltaFen.ROL.UI.Core.Action.Action>(expr);
					if (action.ActionName == "Window")
					{
						return new WindowActionImpl(JsonConvert.DeserializeObject<WindowAction>(expr));
					}
					else if (action.ActionName == "Redirect")
					{
						return null;
					}
				}
				catch (Exception)
				{
				}
				return null;
			}

			private class WindowActionImpl : IAction
			{
				private readonly WindowAction _windowAction;

				public WindowActionImpl(WindowAction windowAction)
				{
					_windowAction = windowAction;
				}


				public void Action(IContext context)
				{
					#region New Apply

					// Only windows that are UIControls are shown; the control fills a new UIForm
					// whose title and size come from the action when given (a positive width or
					// height) and from the control otherwise.
					var window = WindowRegistory.NewWindow(_windowAction.Name);
					if (window != null && window is UIControl)
					{
						var control = (UIControl)window;
						var form = new UIForm();
						form.Text = control.Text;
						control.Dock = System.Windows.Forms.DockStyle.Fill;
						form.Controls.Add(control);
						form.Width = control.Width;
						form.Height = control.Height;
						form.Text = _windowAction.Title ?? control.Text;
						form.Width = _windowAction.Width > 0 ? _windowAction.Width : control.Width;
						form.Height = _windowAction.Height > 0 ? _windowAction.Height : control.Height;

						// ShowDialog blocks until the form closes; Show returns at once.
						if (_windowAction.Modal)
						{
							form.ShowDialog();
						}
						else
						{
							form.Show();
						}
					}

					#endregion
				}

				public void Termination(IContext context)
				{
				}

				public void Finish(IContext context)
				{

				}

				public void Error(IContext context, Exception exception)
				{
				}

				public IBetween NextBetween { get; set; }
			}
		}
		/// <summary>
		/// ContentRespnseSet
		/// </summary>
		private class ContentRespnseSet : ActionProvider, IResponse
		{
			/// <summary>
			/// One response per batched task, in the order their domains were sent.
			/// </summary>
			private readonly List<ContentRespnse> _contentResponses;
			private readonly UIEngine _engine;

			/// <summary>
			/// 构造函数
			/// </summary>
			/// <param name="engine">Engine</param>
			/// <param name="contentResponses">Response</param>
			public ContentRespnseSet(UIEngine engine, List<ContentRespnse> contentResponses)
			{
				_contentResponses = contentResponses;
				_engine = engine;
			}
			public void Write(Response response)
			{
				if (response.StatusCode == 200)
				{
					// A successful answer replaces the engine's user data and session id, which
					// the next request then carries.
					_engine.UserData = response.UserData;
					_engine.SessionId = response.SessionId;
					try
					{
						// The i-th returned domain goes to the i-th task; surplus domains or
						// surplus responses are ignored.
						for (int i = 0; i < response.Domains.Length && i < _contentResponses.Count; i++)
						{
							_contentResponses[i].HandleDomain(response.Domains[i]);
						}
						if (!String.IsNullOrEmpty(response.Expressions))
						{
							// Returned expressions run with this object as action provider and the
							// engine as context.
							ExpressionRunner.Run(response.Expressions, this, _engine);
						}
					}
					catch (Exception ex)
					{
						// Wrapping the error in ResponseException tells the retry loops not to
						// resend.
						throw new ResponseException(ex.Message, ex);
					}
				}
				else
				{
					// A non-200 status is expected to hold at least two non-empty CRLF-separated
					// lines: for Error :Bad id then at X, the message becomes Bad id and at X goes
					// into the inner exception. This plain Exception is retried by the callers'
					// loops.
					string[] strresult = response.Status.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
					string message = strresult[0].Replace("Error :", "");
					string stack = strresult[1];
					throw new Exception(message, new Exception(stack));
				}
			}
			public void Write(String callback, CaltaFen.ROL.UI.Core.Data.DataItem dataItem)
			{
			}
			public void Flush()
			{
			}
		}
		/// <summary>
		/// ContentRespnse
		/// </summary>
		private class ContentRespnse : ActionProvider, IResponse, IActionProvider
		{
			private readonly UIEngine _engine;
			private readonly Dictionary<String, IProvider> _providers;
			private readonly Dictionary<String, ProviderDefine> _providerDefines;
			private readonly Dictionary<String, ModelDefine> _modelDefines;
			/// <summary>
			/// Null means every returned model is bound in full and Setted is called; otherwise
			/// only models named as keys are bound, limited to the listed property names, and
			/// Setted is skipped.
			/// </summary>
			private Dictionary<String, HashSet<String>> _exceptProperty;

			/// <summary>
			/// 构造函数
			/// </summary>
			/// <param name="engine">engine</param>
			/// <param name="providers">data</param>
			/// <param name="providerDefines">define</param>
			/// <param name="modelDefines">model</param>
			/// <param name="exceptPropery">Dictionary</param>
			public ContentRespnse(UIEngine engine, Dictionary<String, IProvider> providers, Dictionary<String, ProviderDefine> providerDefines, Dictionary<String, ModelDefine> modelDefines, Dictionary<string, HashSet<String>> exceptPropery)
			{
				_engine = engine;
				_providers = providers;
				_providerDefines = providerDefines;
				_modelDefines = modelDefines;
				_exceptProperty = exceptPropery;
			}
			/// <summary>
			/// 构造函数
			/// </summary>
			/// <param name="engine">engine</param>
			/// <param name="providers">data</param>
			/// <param name="providerDefines">define</param>
			/// <param name="modelDefines">model</param>
			public ContentRespnse(UIEngine engine, Dictionary<String, IProvider> providers, Dictionary<String, ProviderDefine> providerDefines, Dictionary<String, ModelDefine> modelDefines)
			{
				// This constructor leaves _exceptProperty null, which is the full-binding case.
				_engine = engine;
				_providers = providers;
				_providerDefines = providerDefines;
				_modelDefines = modelDefines;
			}

			/// <summary>
			/// 处理返回的数据
			/// </summary>
			/// <param name="domain">返回的内容</param>
			public void HandleDomain(Domain domain)
			{
				foreach (var model in domain.Models)
				{
					HashSet<string> existProperty = null;
					// Example: with Order mapped to a set holding Total, model Order updates only
					// Total, model Customer is skipped, and Setted is not called. A key mapped to
					// a null set binds all of that model's properties.
					if (_exceptProperty == null || _exceptProperty.TryGetValue(model.Name, out existProperty))
					{
						IProvider provider;
						ProviderDefine providerDefine;
						ModelDefine modelDefine;
						_providers.TryGetValue(model.Name, out provider);
						_providerDefines.TryGetValue(model.Name, out providerDefine);
						_modelDefines.TryGetValue(model.Name, out modelDefine);
						// Models whose name was not part of the request are ignored.
						if (provider != null && providerDefine != null && modelDefine != null)
						{
							foreach (var propertyDefine in providerDefine.Propertys)
							{
								if (existProperty == null || existProperty.Contains(propertyDefine.Name))
								{
									if ((propertyDefine.PropertyCode & PropertyCode.Set) == PropertyCode.Set)
									{
										// A settable property missing from the returned values is
										// set to null rather than left unchanged.
										provider[propertyDefine.Name] =
											model.Provider.ContainsKey(propertyDefine.Name)
											? model.Provider[propertyDefine.Name]
											: null;
									}
								}
							}

							if (_exceptProperty == null)
							{
								provider.Setted(modelDefine, providerDefine);
							}
							modelDefine.IsPostBack = true;
							// Maps the server's state text: not found to NotFound, not found
							// provider to NotFoundProvider, anything else to None.
							modelDefine.State = (ModelStateCode)(model.State == "not found" ? ModelStateCode.NotFound : (model.State == "not found provider" ? ModelStateCode.NotFoundProvider : ModelStateCode.None));
						}
					}
				}
			}

			/// <summary>
			/// 返回的对象
			/// </summary>
			/// <param name="response"></param>
			public void Write(Response response)
			{
				// Works like ContentRespnseSet.Write, except that every returned domain is handled
				// by this single response.
				if (response.StatusCode == 200)
				{
					_engine.UserData = response.UserData;
					_engine.SessionId = response.SessionId;
					try
					{
						foreach (var domain in response.Domains)
						{
							HandleDomain(domain);
						}
						if (!String.IsNullOrEmpty(response.Expressions))
						{
							ExpressionRunner.Run(response.Expressions, this, _engine);
						}
					}
					catch (Exception ex)
					{
						throw new ResponseException(ex.Message, ex);
					}
				}
				else
				{
					string[] strresult = response.Status.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
					string message = strresult[0].Replace("Error :", "");
					string stack = strresult[1];
					throw new Exception(message, new Exception(stack));
				}
			}
			/// <summary>
			/// 直接返回一个DataItem，用于GridView的实时刷新效果.
			/// </summary>
			/// <param name="callback">回调函数名</param>
			/// <param name="dataItem">要取数据来源的DataItem</param>
			public void Write(String callback, CaltaFen.ROL.UI.Core.Data.DataItem dataItem)
			{
			}
			/// <summary>
			/// Flush
			/// </summary>
			public void Flush()
			{
			}
		}
	}
}
