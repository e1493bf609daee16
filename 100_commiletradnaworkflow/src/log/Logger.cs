/*
 * Writes workflow log entries to storage and reads them back, keeping one Logger per name in a
 * static table filled by getLogger. Each operation asks the engine's StorageManager for a fresh
 * LogStorage bound to this logger, uses it once and closes it in a finally block. The three write
 * overloads build a Log with a new id, the current time and a level, apply the isLogMode and
 * defaultLevel filter, and print storage failures to the console instead of throwing. The read
 * members instead wrap a StorageException in LogException.
 */
using System;
using System.Collections;

using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.storage;

namespace com.miletra.dna.workflow.log
{
	
	/// <summary>
	/// ãæ¥å¿è®°å½ç®¡çç±».
	/// </summary>
	public class Logger
	{
		virtual public System.String Name
		{
			get
			{
				return name;
			}
			
		}
		/// <summary>
		/// Returns every stored entry. The storage is closed even when reading fails, and a
		/// StorageException, including one raised while opening the storage, reaches the caller as
		/// LogException.
		/// </summary>
		virtual public System.Collections.IList AllLogs
		{
			get
			{
				try
				{
					LogStorage tau = engine.StorageManager.getLogStorage(this);
					try
					{
						return tau.AllLogs;
					}
					finally
					{
						tau.close();
					}
				}
				catch (StorageException e)
				{
					throw new LogException(e);
				}
			}
			
		}
		/// <summary>
		/// å£°æææ¯å¦å¤æä¸é¢çº§å¤§äºç­äºå½åéç½®ç­çº§(defaultLevel)çæ¥å¿æ¶å¯ä»¥ä¸è®°å½.
		/// </summary>
		public bool isLogMode = true;
		
		/// <summary>
		/// æå¤§åç³»ç»éç½®æ¥å¿ç­çº§(defaultLevel)
		/// 
		/// ä¸å¤§äºéç½®æ¥å¿ç­çº§çæ¥å¿åå®¹ä¸åæå°æ°æ®åºä¸­.
		/// </summary>
		public LogLevel defaultLevel;
		
		/// <summary>
		/// åç³»ç»ä¸­çæ¥å¿äº§çå¨
		/// </summary>
		private static System.Collections.IDictionary loggers;
		
		/// <summary>æ¥å¿å¨çåç§°. </summary>
		private System.String name;
		
		/// <summary>
		/// Source of the StorageManager, fixed at construction, so a cached Logger keeps the engine
		/// passed by the first getLogger call for its name.
		/// </summary>
		private WorkflowEngine engine;
		
		/// <summary>
		/// Called first by the constructor, so every new Logger starts at ERROR, the highest of the
		/// three levels LogLevel defines.
		/// </summary>
		private void  InitBlock()
		{
			defaultLevel = LogLevel.ERROR;
		}
		
		/// <summary>
		/// æ¿å°ä¸ä¸ªæ¥å¿åå®¹æäº§çå¨.
		/// 
		/// </summary>
		/// <param name="name">äº§çå¨ååç§°
		/// </param>
		public static Logger getLogger(System.String name, WorkflowEngine engine)
		{
			// Locking on the Logger type serializes all callers, so two threads asking for the
			// same new name get one shared instance.
			lock (typeof(Logger))
			{
				if (name == null)
					throw new System.ArgumentException("非法的参数,名称不能为空");
				if (loggers == null)
				{
					loggers = new System.Collections.Hashtable();
				}
				// An existing entry is returned unchanged, so the engine argument is ignored for a
				// name that is already registered.
				if (!loggers.Contains(name))
					loggers[name] = new Logger(name, engine);
				
				return (Logger) loggers[name];
			}
		}
		
		/// <summary>
		/// Being public, this builds a Logger outside the getLogger table, and later getLogger
		/// calls will not return that instance.
		/// </summary>
		public Logger(System.String name, WorkflowEngine engine)
		{
			InitBlock();
			this.name = name;
			this.engine = engine;
		}
		
		/// <summary>
		/// è®°å½ä¸é¨ç³»ç»éç¨çæ¥å¿.
		/// 
		/// <p>ããä¼è®°å½æ¨é¢çº§çæ¥å¿ä¿¡æ¯ï¼æ¤æ¹æ³ä¸é¢åºå¼å¸¸<p>
		/// 
		/// </summary>
		/// <param name="message">ä¸»è¦æ¥å¿ä¿¡æ¯
		/// </param>
		public virtual void  error(System.String message)
		{
			// Only INFO (1), WARNING (10) and ERROR (100) exist, so
			// defaultLevel.isHigherLevel(ERROR) is always false, and the error overloads are never
			// dropped by the level filter.
			log(message, LogLevel.ERROR);
		}
		
		/// <summary>
		/// æå¼å¸¸è¾åºå°æ°æ®åºä¸­.
		/// 
		/// <p>ããä¼æå¼å¸¸å¯¹è±¡è¢«è®°å½å°æ¥å¿ä¿¡æ¯ä¸­ï¼å¹¶ä¼è®°å½æ¨é¢çº§çæ¥å¿ä¿¡æ¯<p>
		/// 
		/// </summary>
		/// <param name="exception">å¼å¸¸å¯¹è±¡
		/// </param>
		public virtual void  error(System.Exception exception)
		{
			log(exception, LogLevel.ERROR);
		}
		
		/// <summary>
		/// æå¸¦æexceptionçæ¥å¿æå°æ°æ®åºä¸­.
		/// 
		/// <p>ããè¿æ¹æ³ä¼è®°å½æ¨é¢çº§çæ¥å¿ä¿¡æ¯</p>
		/// 
		/// </summary>
		/// <param name="exception">å¼å¸¸å¯¹è±¡
		/// </param>
		/// <param name="workitemId">æµç¨äºä»¶Id.
		/// </param>
		/// <param name="processId">æµç¨å®ä¾Id.
		/// </param>
		/// <param name="nodeName">æµç¨ç¯èç¹åç§°
		/// </param>
		/// <param name="workflowId">æµç¨Id.
		/// </param>
		/// <param name="workflowVersion">æµç¨çæ¬ç¼å·.
		/// </param>
		/// <param name="userId">è¿è¡ç¨æ·.
		/// </param>
		public virtual void  error(System.Exception exception, System.String workitemId, System.String processId, System.String nodeName, System.String workflowId, long workflowVersion, System.String userId)
		{
			log(exception, workitemId, processId, nodeName, workflowId, workflowVersion, userId, LogLevel.ERROR);
		}
		
		/// <summary>
		/// æéç¨çæ¥å¿æå°æ°æ®åºä¸­.
		/// 
		/// <p>ããå¯¹äºå°äºå½åéç½®æ¥å¿ç­çº§çæ¥å¿å°ä¼è¢«å¿½ç¥ï¼ä¸ä¼è¢«åæå°æ°æ®åºä¸­</p>
		/// 
		/// </summary>
		/// <param name="message">æ¥å¿ä¸»è¦ä¿¡æ¯.
		/// </param>
		/// <param name="level">æ¥å¿å¯¹åºçç­çº§
		/// </param>
		public virtual void  log(System.String message, LogLevel level)
		{
			// Skips the entry only when isLogMode is false and defaultLevel is strictly above
			// level. For example, defaultLevel ERROR (100) drops WARNING (10) because 100 > 10,
			// but keeps ERROR because 100 > 100 is false. With isLogMode true, nothing is skipped.
			if (!isLogMode && defaultLevel.isHigherLevel(level))
				return ;
			
			try
			{
				// Getting the storage sits inside the try, so a failure to open it is reported the
				// same way as a failed write, with nothing left to close.
				LogStorage storage = engine.StorageManager.getLogStorage(this);
				Log log = new Log();
				// The "N" format gives 32 hex digits without hyphens.
				log.Id = System.Guid.NewGuid().ToString("N");
				// Local time, not UTC.
				log.Date = System.DateTime.Now;
				log.Level = level;
				log.Message = message;
				
				try
				{
					storage.addLog(log);
				}
				finally
				{
					storage.close();
				}
			}
			catch (StorageException e)
			{
				// A storage failure is printed, not rethrown, so the caller carries on as if
				// logging had succeeded.
				System.Console.Out.WriteLine("【日志记录错误】:");
				SupportClass.WriteStackTrace(e, System.Console.Error);
			}
		}
		
		/// <summary>
		/// æéç¨çæ¥å¿æå°æ°æ®åºä¸­.
		/// 
		/// <p>ããå¯¹äºå°äºå½åéç½®æ¥å¿ç­çº§çæ¥å¿å°ä¼è¢«å¿½ç¥ï¼ä¸ä¼è¢«åæå°æ°æ®åºä¸­</p>
		/// 
		/// </summary>
		/// <param name="exception">æ¥å¿ä¸­è®°å½çå¼å¸¸å¯¹è±¡
		/// </param>
		/// <param name="level">æ¥å¿å¯¹åºçç­çº§
		/// </param>
		public virtual void  log(System.Exception exception, LogLevel level)
		{
			// Same filter as the message overload, written as its negation. Having no braces, this
			// if takes the whole try/catch below as its body.
			if (isLogMode || !defaultLevel.isHigherLevel(level))
				
				try
				{
					LogStorage storage = engine.StorageManager.getLogStorage(this);
					Log log = new Log();
					log.Id = System.Guid.NewGuid().ToString("N");
					log.Date = System.DateTime.Now;
					log.Level = level;
					// Message holds only the outer exception's text; inner exceptions appear only
					// in StackMessage.
					log.Message = exception.Message;
					log.StackMessage = getStackTrace(exception);
					// Only a WorkflowEngineException carries workflow context. For any other
					// exception, the context fields keep their defaults: null strings and version
					// 0.
					if (exception is WorkflowEngineException)
					{
						WorkflowEngineException e = (WorkflowEngineException) exception;
						log.WorkitemId = e.WorkitemId;
						log.ProcessId = e.ProcessId;
						log.WorkflowId = e.WorkflowId;
						log.WorkflowVersion = e.WorkflowVersion;
						log.UserId = e.UserId;
						log.NodeName = e.NodeName;
					}
					try
					{
						storage.addLog(log);
					}
					finally
					{
						storage.close();
					}
				}
				catch (StorageException e)
				{
					System.Console.Out.WriteLine("【日志记录错误】:");
					SupportClass.WriteStackTrace(e, System.Console.Error);
				}
		}
		
		/// <summary>
		/// æéç¨çæ¥å¿æå°æ°æ®åºä¸­.
		/// 
		/// <p>ããå¯¹äºå°äºå½åéç½®æ¥å¿ç­çº§çæ¥å¿å°ä¼è¢«å¿½ç¥ï¼ä¸ä¼è¢«åæå°æ°æ®åºä¸­</p>
		/// 
		/// </summary>
		/// <param name="exception">æ¥å¿ä¸­è®°å½çå¼å¸¸å¯¹è±¡
		/// </param>
		/// <param name="workitemId">æµç¨äºä»¶Id.
		/// </param>
		/// <param name="processId">æµç¨å®ä¾Id.
		/// </param>
		/// <param name="nodeName">æµç¨ç¯èç¹åç§°
		/// </param>
		/// <param name="workflowId">æµç¨Id.
		/// </param>
		/// <param name="workflowVersion">æµç¨çæ¬ç¼å·.
		/// </param>
		/// <param name="userId">è¿è¡ç¨æ·.
		/// </param>
		/// <param name="level">æ¥å¿å¯¹åºçç­çº§
		/// </param>
		public virtual void  log(System.Exception exception, System.String workitemId, System.String processId, System.String nodeName, System.String workflowId, long workflowVersion, System.String userId, LogLevel level)
		{
			// Same filter as the message overload. Here the context comes from the arguments,
			// never from the exception, even when it is a WorkflowEngineException.
			if (!isLogMode && defaultLevel.isHigherLevel(level))
				return ;
			
			try
			{
				LogStorage storage = engine.StorageManager.getLogStorage(this);
				Log log = new Log();
				log.Id = System.Guid.NewGuid().ToString("N");
				log.Date = System.DateTime.Now;
				log.Level = level;
				log.Message = exception.Message;
				log.StackMessage = getStackTrace(exception);
				log.WorkitemId = workitemId;
				log.ProcessId = processId;
				log.NodeName = nodeName;
				log.WorkflowId = workflowId;
				log.WorkflowVersion = workflowVersion;
				log.UserId = userId;
				
				try
				{
					storage.addLog(log);
				}
				finally
				{
					storage.close();
				}
			}
			catch (StorageException e)
			{
				System.Console.Out.WriteLine("【日志记录错误】:");
				SupportClass.WriteStackTrace(e, System.Console.Error);
			}
		}
		
		/// <summary>
		/// æ ¹æ®å¯¹åºçæ¥å¿è®°å½IDè·ååç§æ¥å¿ä¿¡æ¯.
		/// 
		/// </summary>
		/// <param name="id">æ¥å¿ID.
		/// </param>
		/// <returns> æ¥å¿ç¨çPOåè±¡
		/// </returns>
		public virtual Log getLog(System.String id)
		{
			try
			{
				LogStorage storage = engine.StorageManager.getLogStorage(this);
				try
				{
					// Unlike the write methods, reads surface storage failures to the caller as
					// LogException, after the storage has been closed.
					return storage.getLogById(id);
				}
				finally
				{
					storage.close();
				}
			}
			catch (StorageException e)
			{
				throw new LogException(e);
			}
		}
		
		/// <summary>
		/// æ ¹æ®æ¥å¿è®°å½IDè·åå¯¹åºçæ¥å¿è®°å½ç å¼å¸¸å¯¹è±¡ç­æ¾ä¿¡æ¯.
		/// 
		/// </summary>
		/// <param name="id">æ¥å¿ID</param>
		/// <returns>æ¥å¿å¯¹åºçå¼å¸¸å¯¹è±¡ç­æ¾ä¿¡æ¯å­ç¬¦ä¸².</returns>
		public virtual System.String getLogStackMessage(System.String id)
		{
			try
			{
				LogStorage storage = engine.StorageManager.getLogStorage(this);
				try
				{
					return storage.getLogStackMessage(id);
				}
				finally
				{
					storage.close();
				}
			}
			catch (StorageException e)
			{
				throw new LogException(e);
			}
		}
		
		/// <summary>
		/// æ ¹æ®æ¥ææ¶é´èå´æ¥è¯¢æ¥å¿ä¿¡æ¯.
		/// 
		/// <p>ããè¿æ¹æ³ä¼è¿åç¬¦ååæ¶é´èå´çææçæ¥å¿ä¿¡æ¯<p>
		/// 
		/// </summary>
		/// <param name="from">å¼å§æ¶é´
		/// </param>
		/// <param name="to">ç»æ­¢æ¶é´
		/// </param>
		/// <returns>æ¥å¿ç¨çPOåè¡¨.
		/// </returns>
		public virtual System.Collections.IList getLogsByDate(ref System.DateTime from, ref System.DateTime to)
		{
			
			try
			{
				LogStorage storage = engine.StorageManager.getLogStorage(this);
				try
				{
					// from and to are passed by ref but are only read here, then handed to storage
					// by value.
					return storage.getLogsByDate(from, to);
				}
				finally
				{
					storage.close();
				}
			}
			catch (StorageException e)
			{
				throw new LogException(e);
			}
		}
		
		/// <summary>
		/// å¤å¶å¼å¸¸å¯¹åºç å ä¿¡æ¯.
		/// </summary>
		/// <param name="exception"></param>
		/// <returns></returns>
		private System.String getStackTrace(System.Exception exception)
		{
			// Walks the InnerException chain outermost first, writing type, message and stack
			// trace for each. For example, an exception wrapping one inner cause yields two
			// blocks, outer then inner. An exception that was never thrown has a null StackTrace,
			// which adds only the line break.
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			do 
			{
				sb.Append(exception.GetType());
				sb.Append(": ");
				sb.Append(exception.Message);
				sb.Append(System.Environment.NewLine);
				sb.Append(exception.StackTrace);
				sb.Append(System.Environment.NewLine);
				exception = exception.InnerException;
			}
			while (exception != null);
			return sb.ToString();
		}
		
		/// <summary>
		/// çé¢MDBè§åï¼è¾åºæ¥å¿éç¨çå­ç¬¦æ°ç»æ¹å¼
		/// </summary>
		public const System.String MESSAGE_UNCODING = "UTF-8";
	}
}
