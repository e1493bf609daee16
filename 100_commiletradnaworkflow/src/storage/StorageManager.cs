/*
 * Holds the storage back ends the workflow engine uses: workflow definitions, runtime storage
 * through a factory, commissions, queries and logs. registerStorage places an object into one slot
 * according to the first interface it matches, replacing any earlier registration there. Each
 * accessor throws StorageException if its slot was never filled, so registration must happen
 * before any accessor is used.
 */
using com.miletra.dna.workflow.log;

namespace com.miletra.dna.workflow.storage
{
	/// <summary>
	/// 存储管理器
	/// </summary>
    public sealed class StorageManager
	{
        /// <summary>
        /// 获取工作流基础管理信息存储接口。
        /// </summary>
        /// <returns>返回工作流存储接口节点对象。</returns>
		public WorkflowStorage WorkflowStorage
		{
			get
			{
				check(workflowStorage);
				return workflowStorage;
			}

		}

        /// <summary>
        /// 获取运行时信息存储接口。
        /// </summary>
        /// <returns>返回运行时存储接口对象。</returns>
		public EngineStorage EngineStorage
		{
			get
			{
				check(engineStorageFactory);
				// Runtime storage is not held directly; each read goes to the registered factory's
				// EngineStorage.
				return engineStorageFactory.EngineStorage;
			}

		}

        /// <summary>
        /// 获取委托管理存储接口。
        /// </summary>
        /// <returns>返回委托管理存储接口对象。</returns>
		public CommissionStorage CommissionStorage
		{
			get
			{
				check(commissionStorage);
				return commissionStorage;
			}

		}

        /// <summary>
        /// 获取工作流查询接口。
        /// </summary>
        /// <returns>返回工作流查询接口对象。</returns>
		public WorkflowQueryService QueryService
		{
			get
			{
				check(queryService);
				return queryService;
			}

		}

        public StorageManager()
        {
        }

        /// <summary>
        /// 检查方法。
        /// </summary> 
        /// <param name="obj">如果传入为空则抛出<see cref="StorageException"/>异常。</param>
		private void check(object obj)
		{
			if (obj == null)
				throw new StorageException("请求接口尚未注册！");
		}
        /// <summary>
        /// 获取日志服务类。
        /// </summary>
        /// <param name="logger">外部调试的日志。</param>
        /// <returns>返回日志服务<see cref="LogStorage"/>类</returns>
		public LogStorage getLogStorage(Logger logger)
		{
			check(logStorage);
			// The logger is set on the one shared LogStorage, so each call replaces the logger
			// seen by every earlier caller.
			logStorage.Logger = logger;
			return logStorage;
		}
 
        /// <summary>
        /// 注册存储接。
        /// </summary>
        /// <param name="storageInterface">一个存储接口实例。</param> 
        /// <exception cref="StorageException">如果传入null值或者接口未实现功能接口，则抛出<see cref="StorageException"/>异常。</exception>
		public void registerStorage(object storageInterface)
        {
            lock (this)
            {
			    if (storageInterface == null)
				    throw new StorageException("传入接口对象为空！");
			
			    // The checks run in order and stop at the first match. An object that implements
			    // both WorkflowStorage and LogStorage is therefore registered only as
			    // WorkflowStorage. Registering a second object of the same kind overwrites the
			    // first.
			    if (storageInterface is WorkflowStorage)
				    workflowStorage = (WorkflowStorage) storageInterface;
			    else if (storageInterface is EngineStorageFactory)
				    engineStorageFactory = (EngineStorageFactory) storageInterface;
			    else if (storageInterface is WorkflowQueryService)
				    queryService = (WorkflowQueryService) storageInterface;
			    else if (storageInterface is CommissionStorage)
				    commissionStorage = (CommissionStorage) storageInterface;
			    else if (storageInterface is LogStorage)
				    logStorage = (LogStorage) storageInterface;
			    else
				    throw new StorageException("接口对象未实现所需要的接口，注册存储接口失败！");
            }
		}


		private WorkflowStorage workflowStorage;
		private EngineStorageFactory engineStorageFactory;
		private CommissionStorage commissionStorage;
		private WorkflowQueryService queryService;
		private LogStorage logStorage;
	}

}
