namespace com.miletra.dna.workflow.storage
{
	using System.Collections.Generic;
	using IList = System.Collections.IList;

    using com.miletra.dna.workflow.engine;
    using com.miletra.dna.workflow.engine.object_Renamed;
    using com.miletra.dna.workflow.define;
    using StatusException = com.miletra.dna.workflow.engine.exception.StatusException;
    using WorkflowException = com.miletra.dna.workflow.WorkflowException;
    using StorageException = com.miletra.dna.workflow.storage.StorageException;
	/// <summary>
	/// Persists process instances, work items, parameters, time events and dimensions; writes
	/// belong inside beginTransaction and commit or rollback.
	/// </summary>
	public interface EngineStorage
	{
		/// <summary>
		/// Every stored time event; needExecTimeEvents gives only those now due.
		/// </summary>
		IList AllTimeEvent { get; }

		/// <summary>
		/// Start a DB transaction.
		/// 
		/// </summary>
		void beginTransaction();

		/// <summary>
		/// Commit a DB transaction.
		/// 
		/// </summary>
		void commit();

		/// <summary>
		/// Roll back a DB transaction.
		/// 
		/// </summary>
		void rollback();

		/// <summary>
		/// Close storage.
		/// <P>
		/// </summary>
		void close();

		// process

		/// <summary>
		/// Add a process instance.
		/// 
		/// </summary>
		/// <param name="process"> ProcessInstance object
		/// </param>
		void addProcessInstance(ProcessInstance process);

		/// <summary>
		/// Retrieve a process instance.
		/// 
		/// </summary>
		/// <param name="guid"> GUID
		/// </param>
		/// <param name="env"> WorkflowEnv
		/// </param>
		/// <returns> ProcessInstance object </returns>
		ProcessInstance getProcessInstanceByGuid(string guid, WorkflowEnv env);

		/// <summary>
		/// Save a modified process instance.
		/// 
		/// </summary>
		/// <param name="process"> ProcessInstance object </param>
		void modifyProcessInstance(ProcessInstance process);

		/// <summary>
		/// Delete a process instance.
		/// 
		/// </summary>
		/// <param name="guid"> Process GUID </param>
		void deleteProcessInstance(string guid);

		/// <summary>
		/// Set process status.
		/// <P>
		/// 
		/// </summary>
		/// <param name="guid"> Process GUID </param>
		/// <param name="status"> New process status </param>
		void setProcessInstanceStatus(string guid, EnumProcessState status);

		/// <summary>
		/// Get process status.
		/// <P>
		/// 
		/// </summary>
		/// <param name="guid"> Process GUID </param>
		/// <returns> Process status </returns>
		EnumProcessState getProcessInstanceStatus(string guid);

		/// <summary>
		/// 中止流程实例中未完成的任务
		/// </summary>
		/// <param name="guid"> 流程guid </param>
		/// <exception cref="StorageException"> </exception>
		void terminiateProcessItems(string guid);

		// process work item

		/// <summary>
		/// Add a work item.
		/// 
		/// </summary>
		/// <param name="item"> BaseWorkItem object </param>
		void addWorkItem(BaseWorkItem item);

		/// <summary>
		/// Inserts the item, or updates it if it is already stored.
		/// </summary>
		void addOrUpdateWorkItem(BaseWorkItem item);

        /// <summary>
        /// Links a work item to the one that follows it.
        /// </summary>
        void addItemRalation(string prevItemGuid, string nextItemGuid);

        void delItemRalation(string prevItemGuid, string nextItemGuid);

        /// <summary>
        /// Guids of the items that follow the given item.
        /// </summary>
        List<string> QueryItemRalation(string prevItemGuid);

		/// <summary>
		/// Retrieve a work item.
		/// 
		/// </summary>
		/// <param name="guid"> GUID
		/// </param>
		/// <param name="env"> WorkflowEnv
		/// </param>
		/// <returns> BaseWorkItem object </returns>
		BaseWorkItem getWorkItemByGuid(string guid, WorkflowEnv env);

		/// <summary>
		/// Save a modified work item.
		/// 
		/// </summary>
		/// <param name="item"> BaseWorkItem object </param>
		void modifyWorkItem(BaseWorkItem item);

		/// <summary>
		/// Delete a work item.
		/// 
		/// </summary>
		/// <param name="guid"> Work Item GUID </param>
		void deleteWorkItem(string guid);

		/// <summary>
		/// Set work item status.
		/// <P>
		/// 
		/// </summary>
		/// <param name="guid"> Work Item GUID </param>
		/// <param name="status"> New status </param>
		void setWorkItemStatus(string guid, EnumWorkItemState status);

		/// <summary>
		/// Get work item status.
		/// 
		/// </summary>
		/// <param name="guid"> Work Item GUID </param>
		/// <returns> Work Item status </returns>
		EnumWorkItemState getWorkItemStatus(string guid);

		/// <summary>
		/// Set work item locker.
		/// 
		/// </summary>
		/// <param name="guid"> Work Item GUID </param>
		/// <param name="user"> New locker </param>
		void setWorkItemLocker(string guid, string user);

		/// <summary>
		/// Get Active Work Items of a Process. <P>
		/// 
		/// </summary>
		/// <param name="processGuid"> process GUID </param>
		/// <returns> List of BaseWorkItem </returns>
		IList getActiveItems(string processGuid, WorkflowEnv env);

		/// <summary>
		/// Get Work Items of a Process. <P>
		/// 
		/// </summary>
		/// <param name="processGuid"> process GUID </param>
		/// <param name="status"> status </param>
		/// <returns> List of BaseWorkItem </returns>
		IList getItemsByStatus(string processGuid, EnumWorkItemState status, WorkflowEnv env);

		/// <summary>
		/// Get Inactive Work Items (Archived) of a Process. <P>
		/// 
		/// </summary>
		/// <param name="processGuid"> process GUID </param>
		/// <returns> List of BaseWorkItem </returns>
		IList getHistoryItems(string processGuid, WorkflowEnv env);

		/// <summary>
		/// Find the next work items of a work item.
		/// <P>
		/// 
		/// </summary>
		/// <param name="item"> Work Item </param>
		/// <returns> List of BaseWorkItem </returns>
		/// <exception cref="StorageException"> </exception>
		/// <exception cref="StatusException"> </exception>
		IList findNextItems(BaseWorkItem item);

		/// <summary>
		/// Find the previous work items of a work item.
		/// <P>
		/// 
		/// </summary>
		/// <param name="item"> Work Item </param>
		/// <returns> List of BaseWorkItem </returns>
		/// <exception cref="StorageException"> </exception>
		/// <exception cref="StatusException"> </exception>
		IList findPrevItems(BaseWorkItem item);

		/// <summary>
		/// 找到当前流程中指定节点名的工作项，按启动时间排列
		/// </summary>
		/// <param name="processGuid"> process GUID </param>
		IList findItemsByNodeName(string nodeName, string processGuid, WorkflowEnv env);

		/// <summary>
		/// 取得特定状态的workItem </summary>
		/// <param name="status"> </param>
		/// <exception cref="StorageException"> </exception>
		/// <exception cref="StatusException"> </exception>
		IList findItemsByStatus(EnumWorkItemState status);

		/// <param name="workflow"> The workflow </param>
		/// <returns> List of ProcessInstance </returns>
		IList findProcessByWorkflow(Workflow workflow);

		/// <summary>
		/// Process instances of the workflow that were started with this subflow call info.
		/// </summary>
		IList findProcessByWorkflowAndSubflowCallInfo(Workflow workflow, SubflowCallInfo info);

		/// <summary>
		/// 根据名字保存指定的字串型参数
		/// </summary>
		/// <param name="pName"> 参数名 </param>
		/// <param name="pValue"> 参数值 </param>
		/// <param name="processGuid"> 流程guid </param>
		void saveParameter(string pName, string pValue, string processGuid);

		/// <summary>
		/// 根据名字读取指定的字串型参数
		/// </summary>
		/// <param name="pName"> 参数名 </param>
		/// <param name="processGuid"> 流程guid </param>
		/// <returns> 返回参数 </returns>
		/// <exception cref="StorageException">
		///  </exception>
		string readParameter(string pName, string processGuid);

		/// <summary>
		/// 根据名字添加字串型参数
		/// </summary>
		/// <param name="pName"> 参数名 </param>
		/// <param name="pValue"> 参数值 </param>
		/// <param name="processGuid"> 流程guid </param>
		void addParameter(string pName, string pValue, string processGuid);

		#region TimeEvent

		/// <summary>
		/// 查询时间到已到，需要执行的事件
		/// </summary>
		IList needExecTimeEvents();

		/// <summary>
		/// Stores a timer event to fire later.
		/// </summary>
		void addTimeEvent(TimeEventObject teo);

		TimeEventObject getTimeEvent(string guid);

		void updateTimeEvent(TimeEventObject teo);

		void delTimeEvent(string guid);
		#endregion

		#region 监测任务是否超时

		/// <summary>
		/// Frees work items whose lock has outlasted its time.
		/// </summary>
		void unlockOverTimeItems();

		#endregion

		#region 添加读写多维属性方法

		/// <summary>
		/// Adds a dimension record; saveDimension writes changes to one already stored.
		/// </summary>
		void addDimension(DimensionObject dimension);

		void saveDimension(DimensionObject dimension);

		/// <summary>
		/// Reads a dimension by name for one work item.
		/// </summary>
		DimensionObject readDimension(string dName, string workitemGuid);

		IList getWorkItemDimensions(string workitemGuid);

		#endregion

		/// <summary>
		/// 更新任务指派信息，需要自行指定当前的ParticipantObject状态
		/// </summary>
		void updateParticipantObject(ParticipantObject po);

	}

}
