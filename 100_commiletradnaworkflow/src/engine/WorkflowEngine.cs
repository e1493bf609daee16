/*
 * Serves as the client-facing entry point of a named workflow engine and keeps a static
 * name-to-engine registry that createEngine fills. An engine holds the managers and providers that
 * callers inject through properties, a Hashtable of auto-work handlers keyed by name, and a
 * TimeExecuter created on start and dropped on stop. Process instances and work items are opened
 * or created through StorageManager's WorkflowStorage and EngineStorage. When the caller passes no
 * WorkflowEnv, one comes from the registered EnvFactory. Storage failures are logged and rethrown
 * as WorkflowEngineException carrying the workflow, instance or work item id, which that
 * exception's Message puts in front of the text.
 */
using System;
using System.Collections;

using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.remote;
using com.miletra.dna.workflow.log;
using com.miletra.dna.workflow.orgauth;
using com.miletra.dna.workflow.server.utils;
using com.miletra.dna.workflow.storage;

namespace com.miletra.dna.workflow.engine {
	
	///工作流引擎。这是引擎提供给客户端的统一接口。
	public class WorkflowEngine
	{
		virtual public string Name { get { return name; } }
		/// <summary>
		/// Built under the same lock that register and unregister take, so the handler table is not
		/// being changed while the set is built.
		/// </summary>
		virtual public System.Collections.ICollection AllAutoWorkHandlerNames { get {
			lock (this)
			{
				//修改为可以进行Enumerator.Reset()操作的集合。
				return new SupportClass.HashSetSupport(handlers.Keys);
			}
		} }
		virtual public EnvFactory EnvFactory { get {
			return envFactory;
		} }
		virtual public IMessageProcessor MessageProcessor { get {
			return msgProcessor; 
		} 
			set { msgProcessor = value;}
		}
		virtual public RemoteWorkflowManager RemoteManager { get {
			return remoteWorkflowMgr; 
		} 
			set { remoteWorkflowMgr = value;}
		}
		virtual public ISubflowProvider SubflowProvider { get {
			return fSubflowProvider; 
		} 
			set { fSubflowProvider = value;}
		}
		virtual public IWorkflowInfoProvider WorkflowInfoProvider { get {
			return fWorkflowInfoProvider; 
		} 
			set { fWorkflowInfoProvider = value;}
		}
		virtual public StrategyManager StrategyManager { get {
			return fStrategyManager; 
		} 
			set { fStrategyManager = value;}
		}
		virtual public OrgAuthManager OrgAuthManager { get {
			return fOrgAuthManager; 
		} 
			set { fOrgAuthManager = value;}
		}
		virtual public StorageManager StorageManager { get {
			return fStorageManager; 
		} 
			set { fStorageManager = value;}
		}
		/// <summary>
		/// Created on first read with the engine name when none was set; setting null makes the
		/// next read create a new one.
		/// </summary>
		virtual public Logger Logger { get {
			if (fLogger == null) {
				fLogger = new Logger(name, this);
			}
            return fLogger; 
		} 
			set { fLogger = value;}
		}

        public static readonly bool DEBUG = false;
		private string name = null;
		private bool isStart = false;
		private TimeExecuter timer = null;
		private EnvFactory envFactory = null;
		private IDictionary handlers = new Hashtable();
		private IMessageProcessor msgProcessor = null;
		private RemoteWorkflowManager remoteWorkflowMgr = null;
		
		///订阅子流程管理器
		private ISubflowProvider fSubflowProvider = null;
		
		///流程流转信息管理器
		private IWorkflowInfoProvider fWorkflowInfoProvider = null;

		///策略管理器
		private StrategyManager fStrategyManager = null;

		///组织结构管理器
		private OrgAuthManager fOrgAuthManager = null;
		
		///数据交换机
		private StorageManager fStorageManager = null;
		private Logger fLogger = null;
		/// <summary>
		/// Shared by all engines and created lazily in createEngine under a lock on the
		/// WorkflowEngine type.
		/// </summary>
		private static IDictionary s_engines;
		private WorkflowEngine(string name)
		{
			this.name = name;
		}
		
		///初始化工作流引擎
		public virtual void  start()
		{
			// A second start throws instead of creating another TimeExecuter. isStart is set only
			// after timer.start succeeds, so a failed start can be tried again.
			if (isStart)
				throw new WorkflowEngineException("引擎已经启动");
			timer = new TimeExecuter(this);
			try
			{
				timer.start();
			}
			catch (WorkflowException e)
			{
				throw new WorkflowEngineException(e);
			}
			isStart = true;
		}
		
		///关闭工作流引擎
		public virtual void  stop()
		{
			if (!isStart)
				throw new WorkflowEngineException("引擎未启动,无法停止");
			try
			{
				// The timer is released so that the next start builds a fresh TimeExecuter.
				timer.stop();
				timer = null;
			}
			catch (WorkflowException e)
			{
				throw new WorkflowEngineException(e);
			}
			isStart = false;
		}
		
		///根据工作流指定定名称新建一个流程实例以便调用者操作。引擎在数据交换机中创建与流程实例对应的存储实例，用于存储实例的状态数据旨在能全程恢复发及流转过程的可视化跟踪。
		public virtual ProcessInstance createProcessInstance(Workflow workflow, WorkflowEnv env)
		{
			try
			{
				// A null env falls back to the factory set through registerEnvFactory; if none was
				// set, the resulting exception is wrapped below like any other.
				WorkflowEnv e = env == null ? envFactory.createWorkflowEnv():env;
				ProcessInstance processInstance = new ProcessInstance(e, this);
				// Format "N" gives 32 hex digits with no hyphens.
				processInstance.Guid = Guid.NewGuid().ToString("N");
				processInstance.Sponsor = e.getCurrentUser();
				processInstance.StartTime = System.DateTime.Now;
				processInstance.Workflow = workflow;
				processInstance.Overtime = workflow.OverTime;
				processInstance.State = EnumProcessState.INITIATED;
				processInstance.initParameter();
				
				return processInstance;
			}
			catch (Exception e)
			{
				// Every exception here, not only storage errors, is logged and rethrown with the
				// workflow guid and version as context.
				WorkflowEngineException wee = new WorkflowEngineException(e, null, null, null, workflow.Guid, workflow.Version, null);
				Logger.error(e);
				throw wee;
			}
		}
		public virtual ProcessInstance createProcessInstance(System.String workflowGuid, long workflowVersion, WorkflowEnv env)
		{
			try
			{
				WorkflowStorage ws = StorageManager.WorkflowStorage;
				if (ws == null)
					throw new WorkflowEngineException("没有获得工作流存储接口");
				// Disabled workflows are refused before they are opened, so no instance can be
				// started from them.
				if (ws.getState(workflowGuid) == WorkflowStorage_Fields.CLOSE_STATE)
					throw new WorkflowEngineException("流程" + workflowGuid + "已经被禁用");
				Workflow workflow = ws.open(workflowGuid, workflowVersion);
				
				// Delegates to the Workflow overload, which fills in the id, sponsor, start time,
				// overtime and INITIATED state.
				return createProcessInstance(workflow, env);
			}
			catch (StorageException e)
			{
				// Only StorageException is converted here; the WorkflowEngineException thrown
				// above, or thrown by the delegated overload, propagates unchanged.
				WorkflowEngineException wee = new WorkflowEngineException(e, null, null, null, workflowGuid, workflowVersion, null);
				Logger.error(e);
				throw wee;
			}
		}
		public virtual ProcessInstance createProcessInstance(System.String workflowGuid, long workflowVersion)
		{
			return createProcessInstance(workflowGuid, workflowVersion, null);
		}
		
		///尚不支持
		public virtual Workflow openWorkflowByName(String workflowName, long version)
		{
			throw new System.NotSupportedException("尚不支持按名称获取工作流定义");
		}
		
		///返回给用户查看工作流的设计定义。引擎会自动从工作流存储中查找指定版本的工作流。当版本号小于或等于零时，将返回工作流的最新版本。
		public virtual Workflow openWorkflowByGuid(String workflowGuid, long workflowVersion)
		{
			try
			{
				WorkflowStorage ws = StorageManager.WorkflowStorage;
				if (ws == null)
					throw new WorkflowEngineException("没有获得工作流存储接口");
				// Same disabled check as in createProcessInstance; the version goes to
				// WorkflowStorage.open unchanged.
				if (ws.getState(workflowGuid) == WorkflowStorage_Fields.CLOSE_STATE)
					throw new WorkflowEngineException("流程" + workflowGuid + "已经被禁用");
				Workflow workflow = ws.open(workflowGuid, workflowVersion);
				return workflow;
			}
			catch (StorageException e)
			{
				WorkflowEngineException wee;
                wee = new WorkflowEngineException(e, null, null, null, workflowGuid, workflowVersion, null);
				Logger.error(e);
				throw wee;
			}
		}
		public virtual ProcessInstance loadProcessInstance(System.String instanceGuid, WorkflowEnv env)
		{
			try
			{
				EngineStorage es = StorageManager.EngineStorage;
				if (es == null)
					throw new WorkflowEngineException("没有获得引擎存储接口");
				WorkflowEnv e = env == null?envFactory.createWorkflowEnv():env;
				return es.getProcessInstanceByGuid(instanceGuid, e);
			}
			catch (StorageException e)
			{
				WorkflowEngineException wee;
                // The guid goes in the processId slot, so the exception's Message begins with the
                // process instance id.
                wee = new WorkflowEngineException(e, null, instanceGuid, null, null, 0, null);
				Logger.error(e);
				throw wee;
			}
		}
		
		///核对给定id的流程实例存储数据是否存在；如果不存在，尝试从流程存储中读取数据；如果仍不存在，则抛出WorkflowEngineException.
		public virtual ProcessInstance loadProcessInstance(String instanceGuid)
		{
			return loadProcessInstance(instanceGuid, null);
		}
		
		///从流程存储中读取数据；如果仍不存在，则抛出WorkflowEngineException.
		public virtual WorkItem loadWorkItem(System.String workItemGuid, WorkflowEnv env)
		{
			try
			{
				EngineStorage es = StorageManager.EngineStorage;
				if (es == null)
					throw new WorkflowEngineException("没有获得引擎存储接口");
				WorkflowEnv e = env == null?envFactory.createWorkflowEnv():env;
				return es.getWorkItemByGuid(workItemGuid, e);
			}
			catch (StorageException e)
			{
				WorkflowEngineException wee;
                // The guid goes in the workitemId slot, which WorkflowEngineException's Message
                // checks before processId.
                wee = new WorkflowEngineException(e, workItemGuid, null, null, null, 0, null);
				Logger.error(e);
				throw wee;
			}
		}
		
		///核对给定id的工作项实例存储数据是否存在；如果不存在，尝试从流程存储中读取数据；如果仍不存在，则抛出WorkflowEngineException.
		public virtual WorkItem loadWorkItem(System.String workItemGuid)
		{
			return loadWorkItem(workItemGuid, null);
		}
		
		///注册自动工作项的执行器。注册了名称为name的自动工作项执行器handler。将由引擎去调用并装载自动工作项。该方法是一个可锁定的同步方法，同一时刻只能有一个线程进入注册、解注册和查询执行器的语句段。
		///要注册的自动工作项执行器的名称。可以勾连流程定义中的自动工作项script属性。
		///要注册的自动工作项执行器实例。
		public virtual void  registerAutoWorkHandler(String name, WorkItemHandler handler)
		{
			lock (this)
			{
				// Indexer assignment replaces any handler already registered under the same name;
				// a null name makes Hashtable throw ArgumentNullException.
				handlers[name] = handler;
			}
		}
		
		///解除自动工作项的执行器的注册。该方法是一个可锁定的同步方法，同一时刻只能有一个线程进入注册、解注册和查询执行器的语句段。
		///无需解注册的自动工作项执行器的名称。
		public virtual void  unregisterAutoWorkHandler(String name)
		{
			lock (this)
			{
				handlers.Remove(name);
			}
		}
		
		///根据自动工作项的执行器名称找到已经注册的自动工作项的执行器。
		///执行器名称
		///如果能找到名称，则返回实例；如果找不到名称，则返回null.
		public virtual WorkItemHandler getAutoWorkHandler(String name)
		{
			// A name that was never registered, or was unregistered, gives null from the Hashtable
			// indexer.
			return (WorkItemHandler) handlers[name];
		}
		
		///注册一组自动工作项的执行器。
		///自动工作项的执行器表
		public virtual void  registAllHandler(System.Collections.IDictionary handlers)
		{
			SupportClass.MapSupport.PutAll(this.handlers, handlers);
		}
		
		///设定引擎依赖的环境工厂
		public virtual void  registerEnvFactory(EnvFactory factory)
		{
			envFactory = factory;
		}
		
		///根据名称查找流程引擎
		public static WorkflowEngine getEngine(System.String name)
		{
			// getEngine throws ArgumentException for an unknown name, and also before any engine
			// has been created; findEngine below returns null in both cases.
			WorkflowEngine we = null;
			if (s_engines != null)
			{
                we = (WorkflowEngine)s_engines[name];				
			}
			if (we == null)
			{
				throw new System.ArgumentException("无法找到名称为[" + name + "]的工作流引擎，检查配置并确保该引擎已经启动");
			}
			return we;
		}

        public static WorkflowEngine findEngine(String name)
        {
            if (s_engines != null)
            {
                return (WorkflowEngine)s_engines[name];
            }

            return null;
        }

		///创建流程引擎
		public static WorkflowEngine createEngine(String name)
		{
			lock (typeof(WorkflowEngine))
			{
				// Creating with a name that already exists replaces the registry entry, so
				// getEngine returns the newer engine afterwards.
				WorkflowEngine we = new WorkflowEngine(name);
				if (s_engines == null)
				{
					s_engines = new System.Collections.Hashtable();
				}
	            s_engines[name] = we;
				return we;
			}
		}
		
		///销毁流程引擎
		public static void  disposeEngine(String name)
		{
			lock (typeof(WorkflowEngine))
			{
				// Only the registry entry is removed. stop is not called here, so the timer of a
				// started engine is left as it was.
				if (s_engines != null)
				{
					s_engines.Remove(name);
				}
			}
		}
	}
}
