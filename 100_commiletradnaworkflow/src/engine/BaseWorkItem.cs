/*
 * Abstract base for one step of a running workflow process: it holds the step's stored fields and
 * carries it through activation, execution, completion, locking, suspension, resumption, send-back
 * and retrieval. A step normally runs activate, then executeAction (which calls the subclass's
 * doExecuteAction), then complete; complete picks the outgoing nodes, builds or reuses their items
 * and activates each one. While the first-item flag is set (only by the FirstItem setter),
 * dimensions live in an in-memory table and nothing is written until saveFirst stores the process
 * instance, its parameters, the item and its dimensions together and clears the flag. Every other
 * operation takes an EngineStorage from the engine, brackets its writes in
 * beginTransaction/commit, rolls back on failure and closes the storage in a finally block.
 * Subclasses supply doExecuteAction, afterActivate and afterResume.
 */
using System;
using System.Collections;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine.object_Renamed;
using com.miletra.dna.workflow.event_Renamed;
using com.miletra.dna.workflow.orgauth;
using com.miletra.dna.workflow.storage;


namespace com.miletra.dna.workflow.engine
{
	/// <summary> 工作项抽象实现<br>
	/// 工作的激活、执行、完成、循环过程的定义，子类需根据节点的信息来实现节点自身的操作，并将
	/// 工作项的信息保存到数据存储中；子类需实现doActivate/doCompete/doExecuteAction等方法实现
	/// 每次循环的特殊操作，doExecuteAction方法完成工作项的真实任务
	/// </summary>
	[Serializable]
	public abstract class BaseWorkItem : Activable, WorkItem
	{
		/// <summary>获取工作项的维度信息（实现有别于WorkItem接口中的同名方法）</summary>
		public virtual System.Collections.ICollection Dimensions
		{
			// Two sources: a first item returns the values of the in-memory table, any other item
			// reads its dimension rows from storage by guid. Storage errors are wrapped, logged
			// and rethrown as WorkflowEngineException.
			get
			{
				if (First)
				{
					// Nothing is stored for a first item before saveFirst, so storage would hold
					// no rows yet; dm is created in the FirstItem setter, the same place the first
					// flag is set.
					return dm.Values;
				}
				else
				{
					try
					{
						EngineStorage storage = this.engine.StorageManager.EngineStorage;
						try
						{
							return storage.getWorkItemDimensions(guid);
						}
						finally
						{
							// The finally block closes the storage after the return value has been
							// read, on success and on failure alike.
							storage.close();
						}
					}
					catch (StorageException ex)
					{
						
						WorkflowEngineException wfe = new WorkflowEngineException("工作项获取维度发生异常", ex);
						
						logException(wfe);
						
						throw wfe;
					}
				}
			}
			
		}
		/// <summary>设置是否为第一个工作项，仅供ProcessInstance调用（实现有别于WorkItem接口中的同名方法）</summary>
		virtual internal ProcessInstance FirstItem
		{
			// Marks the item as first, binds the process instance and its guid, and starts an
			// empty dimension table. First only becomes true here, so every first-item branch that
			// touches dm relies on this setter having run.
			set
			{
				isFirst_Renamed_Field = true;
				process = value;
				processGuid = value.Guid;
				dm = new Hashtable();
			}
			
		}
		/// <summary>设置工作的前驱工作项</summary>
		virtual public System.String PrevGuid
		{
			set
			{
				this.prevGuid = value;
			}
		}
		/// <summary> 获取前驱工作项的标识</summary>
		virtual public System.String PrevWorkItemGuid
		{
			get
			{
				return prevGuid;
			}
			
		}
		/// <summary>获取当前工作项对应节点的类型</summary>
		virtual public NodeType NodeType
		{
			get
			{
				try
				{
					// Any WorkflowEngineException from resolving the node yields null instead;
					// Title, Workflow and Works below do not catch and let it propagate.
					return getActiveNode().NodeType;
				}
				catch (WorkflowEngineException)
				{
					return null;
				}
			}
			
		}
		/// <summary>获取当前工作项对应节点的标题</summary>
		virtual public System.String Title
		{
			get
			{
				// Resolved through getActiveNode, which loads the node by activeNodeName from the
				// workflow definition on first use.
				return getActiveNode().Title;
			}
			
		}
		/// <summary>获取工作项定义的流程</summary>
		virtual public com.miletra.dna.workflow.define.Workflow Workflow
		{
			get
			{
				// getProcessInstance loads the instance from storage by processGuid if it is not
				// cached yet, so this getter can hit storage.
				return getProcessInstance().Workflow;
			}
			
		}
		/// <summary>获取工作项包含的外部工作集合</summary>
		virtual public BindingWorks Works
		{
			get
			{
				// Node-level bindings; getBindingParamValue reads only index 0 of this collection.
				return getActiveNode().BindingWorks;
			}
			
		}
		/// <summary>设置工作项所属于的流程的标识</summary>
		virtual public System.String ProcessGuid
		{
			get
			{
				return processGuid;
			}
			
			set
			{
				// Changes only the guid; a cached process object is kept as is, whereas
				// setProcessInstance sets both together.
				processGuid = value;
			}
			
		}
		/// <summary>设置工作项所属的节点的名称</summary>
		virtual public System.String ActiveNodeName
		{
			get
			{
				return activeNodeName;
			}
			
			set
			{
				this.activeNodeName = value;
			}
			
		}
		/// <summary>设置工作项的备注信息</summary>
		virtual public System.String Memo
		{
			get
			{
				return memo;
			}
			
			set
			{
				this.memo = value;
			}
			
		}
		/// <summary>获取该工作项的相关数据</summary>
		virtual public System.String RelatedData
		{
			get
			{
				return relatedData;
			}
			
			set
			{
				this.relatedData = value;
			}
			
		}
		/// <summary>设置工作项启动时占用的外部工作对象的标识，一般与workcategory配合使用</summary>
		virtual public System.String WorkRef
		{
			get
			{
				return workRef;
			}
			
			set
			{
				this.workRef = value;
			}
			
		}
		/// <summary>设置工作项启动时占用的外部工作对象的引用，必须设置工作对象引用的类型与绑定工作中做约定</summary>
		virtual public System.String WorkCategory
		{
			get
			{
				return workCategory;
			}
			
			set
			{
				this.workCategory = value;
			}
			
		}
		/// <summary>获取工作流环境</summary>
		virtual public WorkflowEnv Env
		{
			get
			{
				return env;
			}
			
		}
		/// <summary>判断该工作项是否为第一个工作项</summary>
		virtual protected internal bool First
		{
			get
			{
				// Backed by the flag that saveFirst clears, so after the first save the item
				// switches to the storage-backed paths.
				return isFirst_Renamed_Field;
			}
			
		}
		/// <summary>设置工作项的状态信息</summary>
		virtual public System.String StateMessage
		{
			get
			{
				return stateMessage;
			}
			
			set
			{
				this.stateMessage = value;
			}
			
		}
		public WorkflowEnv WorkflowEnv
		{
			get
			{
				return this.env;
			}
		}
		public WorkflowEngine WorkflowEngine
		{
			get
			{
				return this.engine;
			}
		}
		
		private const long serialVersionUID = -2007703754533911565L;
		
		/// <summary>工作标识，惟一确定一个工作 </summary>
		private System.String guid;
		
		/// <summary>工作项所属于的流程的标识 </summary>
		private System.String processGuid;
		
		/// <summary>工作项所属于的流程 （不持久化）</summary>
		private ProcessInstance process;
		
		/// <summary>工作项所属的节点的名称 </summary>
		private System.String activeNodeName;
		
		/// <summary>工作项所属的节点，不持久化</summary>
		private com.miletra.dna.workflow.define.Node activeNode;
		
		/// <summary>当前工作的参与者 </summary>
		private System.Collections.IList participants;
		
		/// <summary>工作项占用时间的起始时间 </summary>
		private System.DateTime startTime;
		
		/// <summary>工作项占用时间的结束时间 </summary>
		private System.DateTime finishTime;
		
		/// <summary>工作项启动时的外部工作对象标识 </summary>
		private System.String workRef;
		
		/// <summary>当前执行该工作项的用户 </summary>
		private System.String lockedUser;
		
		/// <summary>工作项的状态：激活、等待、挂起、完成等 </summary>
		private EnumWorkItemState state;
		
		/// <summary>设置工作项的状态信息 </summary>
		private System.String stateMessage;
		
		/// <summary>参与者执行该工作项所选择的业务动作 </summary>
		private int actionId;
		
		/// <summary>该工作项的相关数据 </summary>
		private System.String relatedData;
		
		/// <summary>工作项的备注信息 </summary>
		private System.String memo;
		
		/// <summary>工作项启动时的外部工作对象类型 </summary>
		private System.String workCategory;
		
		/// <summary>判断该工作项是否为第一个工作项 </summary>
		private bool isFirst_Renamed_Field;
		
		/// <summary>工作项的前驱工作项标识 </summary>
		private System.String prevGuid;
		
		/// <summary>维度信息 </summary>
		private IDictionary dm;
		
		/// <summary>维度对象 </summary>
		private IList dlist;
		
		/// <summary>工作流环境 </summary>
		protected internal WorkflowEnv env;
		
		/// <summary>
		/// Source of storage, strategy manager, message processor, remote manager and logger for
		/// every operation below.
		/// </summary>
		protected internal WorkflowEngine engine;
		
		/// <summary>工作项的执行入口点，子类应实现，它实现具体的节点操作逻辑</summary>
		protected internal abstract void  doExecuteAction(IMessageProcessor msgProcessor);
		
		/// <summary>托管方法，激活操作完成后会调用该方法，可以进行一些后续工作</summary>
		protected internal abstract void  afterActivate(IMessageProcessor msgProcessor);
		
		/// <summary>托管方法，恢复操作完成后会调用该方法，可以进行一些后续工作</summary>
		protected internal abstract void  afterResume(EnumWorkItemState oldStatus, IMessageProcessor msgProcessor);
		
		/// <summary>工作项的基本构造器 </summary>
		public BaseWorkItem(WorkflowEnv env, WorkflowEngine engine)
		{
			// New items start INACTIVE with an empty participant list; guid, node and process are
			// assigned afterwards by the creator, as activeNextNodes does.
			this.env = env;
			this.engine = engine;
			state = EnumWorkItemState.INACTIVE;
			participants = new System.Collections.ArrayList();
		}
		
		/// <summary>实现Object类的toString方法 </summary>
		public override System.String ToString()
		{
			return System.String.Format("{0}[前驱工作项标识：{1}，本工作项标识：{2}，流程标识：{3}，节点名称：{4}，开始时间：{5}，状态：{6}，动作：{7}]", new System.Object[]{GetType().Name, prevGuid, guid, processGuid, activeNodeName, startTime, state, actionId});
		}
		
		/// <summary>实现Object类的equals方法，根据工作项的标识来判断是否相等</summary>
		public override bool Equals(System.Object obj)
		{
			// Identity is the guid: two distinct objects are equal only when this item has a guid
			// and it equals the other item's guid.
			if (this == obj)
				return true;
			if (!(obj is BaseWorkItem))
				return false;
			if (guid == null)
				return false;
			else
				return guid.Equals(((BaseWorkItem) obj).getGuid());
		}
		
		/// <summary>实现Object类的hashCode方法，根据工作项的标识来判断是否相等</summary>
		public override int GetHashCode()
		{
			// Returns 0 for a missing guid, in line with Equals, which treats a guid-less item as
			// equal only to itself.
			if (guid == null)
				return 0;
			else
				return guid.GetHashCode();
		}
		
		/// <summary>为工作项设置维度信息</summary>
		public virtual void  setDimension(System.String name, System.Object value_Renamed)
		{
			// Converts a typed value to text plus a ParameterType tag so getDimension can rebuild
			// it; null names or values are rejected before anything is stored.
			if (name == null)
				throw new WorkflowEngineException("维度名称不能为空");
			if (value_Renamed == null)
				throw new WorkflowEngineException("维度值不能为空");
			DimensionObject dimension = new DimensionObject();
			dimension.Name = name;
			dimension.WorkitemGuid = guid;
			if (value_Renamed is System.DateTime)
			{
				// Written with the pattern "yyyy-MM-dd HH:mm:ss", the same pattern getDimension
				// parses, so a date round-trips to the second.
				System.DateTime date = (System.DateTime) value_Renamed;
				System.String dateString = date.ToString("yyyy-MM-dd HH:mm:ss");
				dimension.Value = dateString;
				dimension.DataType = ParameterType.DATE;
			}
			else if (value_Renamed is bool)
			{
				// bool.ToString gives "True" or "False"; getDimension upper-cases the text and
				// compares it with "TRUE", so true comes back as true.
				dimension.Value = value_Renamed.ToString();
				dimension.DataType = ParameterType.BOOLEAN;
			}
			else if (value_Renamed is double)
			{
				dimension.Value = value_Renamed.ToString();
				dimension.DataType = ParameterType.DOUBLE;
			}
			else if (value_Renamed is int)
			{
				dimension.Value = value_Renamed.ToString();
				dimension.DataType = ParameterType.INTEGER;
			}
			else if (value_Renamed is System.String)
			{
				dimension.Value = value_Renamed.ToString();
				dimension.DataType = ParameterType.STRING;
			}
			else
			{
				// Any other type is kept as its ToString text and tagged UNKNOW.
				dimension.Value = value_Renamed.ToString();
				dimension.DataType = ParameterType.UNKNOW;
			}
			// setDimensionObject decides whether the value goes into memory or into storage.
			setDimensionObject(dimension);
		}
		
		/// <summary>获取工作项的维度信息</summary>
		public virtual System.Object getDimension(System.String name)
		{
			// Reads the stored object and rebuilds a typed value from the numeric code of its
			// DataType.
			DimensionObject dimensionObj = getDimensionObject(name);
			int dataType = dimensionObj.DataType.Value;
			switch (dataType)
			{
				
				// Code 4: case-insensitive match of "TRUE" yields true, any other text yields
				// false.
				case 4: 
					return dimensionObj.Value.ToUpper().Equals("TRUE");
				
				case 2: 
					// Code 2 and code 1 parse the text as double and int; text that does not parse
					// raises the library's FormatException unwrapped.
					return System.Double.Parse(dimensionObj.Value);
				
				case 1: 
					return System.Int32.Parse(dimensionObj.Value);
				
				// Codes 0 and 3 hand back the stored text unchanged.
				case 0: 
				case 3: 
					return dimensionObj.Value;
				
				case 5: 
					try
					{
						// A parameterless DateTimeFormatInfo is culture-independent, so only the
						// exact pattern written by setDimension is accepted; anything else becomes
						// a WorkflowEngineException.
						System.DateTime date = System.DateTime.ParseExact(dimensionObj.Value, "yyyy-MM-dd HH:mm:ss", new System.Globalization.DateTimeFormatInfo());
						return date;
					}
					catch (System.FormatException e)
					{
						throw new WorkflowEngineException("日期类型格式不正确，无法解析", e);
					}
				
				default: 
					// Codes not listed return null.
					return null;
				
			}
		}
		
		/// <summary>为工作项设置维度对象信息，该方法设置工作项的guid属性 </summary>
		virtual protected internal void  setDimensionObject(DimensionObject dimension)
		{
			// Stamps the item guid on the dimension, then either stores it in memory keyed by name
			// (a second value for the same name replaces the first) or upserts it in storage.
			dimension.WorkitemGuid = guid;
			if (First)
			{
				dm[dimension.Name] = dimension;
			}
			else
			{
				try
				{
					EngineStorage storage = this.engine.StorageManager.EngineStorage;
					try
					{
						storage.beginTransaction();
						// Upsert in one transaction: a missing row for this name and item is
						// added, an existing one is overwritten.
						if (storage.readDimension(dimension.Name, guid) == null)
							storage.addDimension(dimension);
						else
							storage.saveDimension(dimension);
						storage.commit();
					}
					catch (StorageException e)
					{
						// Rolls back and rethrows so the outer catch can wrap and log the error
						// after the finally has closed the storage.
						storage.rollback();
						throw e;
					}
					finally
					{
						storage.close();
					}
					
				}
				catch (StorageException ex)
				{
					
					WorkflowEngineException wfe = new WorkflowEngineException("工作项设置维度对象发生异常", ex);
					
					logException(wfe);
					
					throw wfe;
				}
			}
		}
		
		/// <summary>获取工作项的维度对象信息 </summary>
		virtual protected internal DimensionObject getDimensionObject(System.String name)
		{
			if (First)
			{
				// The Hashtable indexer returns null for an unknown name, so a missing dimension
				// on a first item comes back as null.
				return (DimensionObject) dm[name];
			}
			else
			{
				try
				{
					EngineStorage storage = this.engine.StorageManager.EngineStorage;
					try
					{
						
						// Reads the single row keyed by dimension name and item guid.
						return storage.readDimension(name, guid);
					}
					finally
					{
						storage.close();
					}
				}
				catch (StorageException ex)
				{
					
					WorkflowEngineException wfe = new WorkflowEngineException("工作项获取维度对象发生异常", ex);
					
					logException(wfe);
					
					throw wfe;
				}
			}
		}
		
		/// <summary>获取参数映射中的工作对象参数的对应的流程参数或综合表达式的值</summary>
		public virtual System.Object getBindingParamValue(System.String workParamName)
		{
			// Resolves a work parameter through the first binding work of the node; a missing
			// binding or parameter name throws with the item guid in the message.
			BindingWork work = Works.get_Renamed(0);
			if (work == null)
				throw new WorkflowEngineException("工作项" + guid + "不存在绑定工作项");
			ParameterMaps parameters = work.ParameterMaps;
			ParameterMap parameter = null;
			// Linear scan by WorkParam; the first match wins if names repeat.
			for (int i = 0; i < parameters.size(); i++)
			{
				if (parameters.get_Renamed(i).WorkParam.Equals(workParamName))
				{
					parameter = parameters.get_Renamed(i);
					break;
				}
			}
			if (parameter == null)
			{
				throw new WorkflowEngineException("工作项" + guid + "中不包含名称为" + workParamName + "的外部参数");
			}
			// The mapping's parameter type decides how FlowParam is read; codes other than 4, 5
			// and 6 give null.
			switch (parameter.ParamType.Value)
			{
				
				case 6: 
					// Code 6 returns FlowParam itself as a literal.
					return parameter.FlowParam;
				case 4: 
					// Code 4 treats FlowParam as an expression evaluated in the environment
					// against this item and the cached process.
					return env.evaluate(parameter.FlowParam, this, process);
				case 5: 
					// Code 5 treats FlowParam as the name of a process parameter.
					return process.getParam(parameter.FlowParam);
				default: 
					return null;
				
			}
		}
		
		/// <summary>初始化工作项的参与者信息 </summary>
		virtual public void  initParticipant()
		{
			// Builds the item's participant records: every participant rule of the node yields
			// users through the strategy manager, INCLUDE rules add user guids to one set and
			// other modes to an exclusion set, and the exclusions are removed at the end. Example:
			// rule A includes u1 and u2, rule B excludes u2, so only u1 remains.
			SupportClass.SetSupport users = new SupportClass.HashSetSupport();
			SupportClass.SetSupport excepts = new SupportClass.HashSetSupport();
			StrategyManager strategyManager = this.engine.StrategyManager;
			try
			{
				// Rules are resolved in definition order, but the sets remove duplicates, so a
				// user named by two include rules gets one record.
				com.miletra.dna.workflow.define.Participant[] paart = getActiveNode().Participants.toArray();
				for (int i = 0; i < paart.Length; i++)
				{
					com.miletra.dna.workflow.define.Participant participant = paart[i];
					System.Collections.IList temp = strategyManager.getParticipants((WorkflowEnv) env, (WorkflowEngine) this.engine, getProcessInstance(), participant.Stratege, participant.Expression);
					if (participant.Mode == ParticipantMode.INCLUDE)
					{
						for (int j = 0; j < temp.Count; j++)
						{
							System.Object o = temp[j];
							// Null entries from a strategy are skipped rather than failing the
							// cast to User.
							if (o == null)
								continue;
							users.Add(((User) o).Guid);
						}
					}
					else
					{
						for (int j = 0; j < temp.Count; j++)
						{
							System.Object o = temp[j];
							if (o == null)
								continue;
							excepts.Add(((User) o).Guid);
						}
					}
				}
				//从参与者中排除去掉的参与者            
				SupportClass.ICollectionSupport.RemoveAll(users, excepts);
			}
			catch (OrgAuthException ex)
			{
				throw new WorkflowEngineException(ex);
			}
			
			// A manual node must end with at least one user. The comparison is by reference, so
			// only the shared MANUAL instance matches.
			if ((System.Object) this.NodeType == (System.Object) NodeType.MANUAL && users.Count == 0)
			{
				com.miletra.dna.workflow.define.Node node = getActiveNode();
				throw new WorkflowEngineException(System.String.Format("手工节点（名称：{0}，标题：{1}）没有可执行的参与者", node.Name, node.Title));
			}
			
			// One ParticipantObject per user, each with a fresh 32-hex-digit guid ("N" format) and
			// tied to this item and its workflow.
			try
			{
				CommissionStorage storage = this.engine.StorageManager.CommissionStorage;
				ParticipantObject participant = null;
				System.Collections.IEnumerator iter = users.GetEnumerator();
				while (iter.MoveNext())
				{
					System.String user = (System.String) iter.Current;
					participant = new ParticipantObject();
					participant.Guid = System.Guid.NewGuid().ToString("N");
					participant.Userguid = user; 
					participant.WorkItemGuid = guid;
					participant.WorkflowGuid = getProcessInstance().WorkflowGuid;
					// Unless the process ignores commissions, the first valid commission of this
					// user for the same workflow that has started, not expired and is enabled
					// supplies the agent stored in Commission.
					if (!getProcessInstance().IgnoreCommission)
					{
						System.DateTime current = System.DateTime.Now;
						System.Collections.IList comlist = storage.queryValid(user, null, current);
						for (int i = 0; i < comlist.Count; i++)
						{
							Commission commission = (Commission) comlist[i];
							System.DateTime now = System.DateTime.Now;
							if (Workflow.Guid.Equals(commission.WorkflowGuid) && commission.StartDate < now && commission.ExpiryDate > now && commission.Enabled)
							{
								participant.Commission = commission.Agent;
								break;
							}
						}
					}
					// Records are appended to the existing list, so each call adds another set of
					// participants.
					participants.Add(participant);
				}
			}
			catch (System.Exception e)
			{
				// Any failure while building records, storage errors included, becomes a
				// WorkflowEngineException.
				throw new WorkflowEngineException(e);
			}
		}
		
		/// <summary>工作项的入口方法，工作项的激活过程 </summary>
		public void  activate(IMessageProcessor msgProcessor)
		{
			// The activate event is sent before doActivate, so listeners are notified even when
			// activation then fails.
			if (msgProcessor == null)
				msgProcessor = this.engine.MessageProcessor;
			msgProcessor.nodity(new WorkItemActivateEvent(processGuid, getProcessInstance(), guid, this.NodeType, this));
			doActivate(msgProcessor);
		}
		
		/// <summary>工作项的激活过程，将工作项相关信息写入存储，在执行前，必须设置工作项的guid属性和名称属性</summary>
		virtual protected internal void  doActivate(IMessageProcessor msgProcessor)
		{
			// Requires INACTIVE; a null state counts as INACTIVE. The guid and node name must be
			// set beforehand, since storage rows and node lookups use them.
			if (msgProcessor == null)
				msgProcessor = this.engine.MessageProcessor;
			if (state == null)
				state = EnumWorkItemState.INACTIVE;
			if (state != EnumWorkItemState.INACTIVE)
			{
				WorkflowEngineException wfe = new WorkflowEngineException("该工作项未处于非激活状态，无法激活");
				
				logException(wfe);
				
				throw wfe;
			}
			if (!System.String.IsNullOrEmpty(getActiveNode().NodeEvents.BeforeInit))
			{
				//脚本
				runScript(getActiveNode().NodeEvents.BeforeInit, "beforeInit");
			}
			// A first item only changes state in memory and calls afterActivate; it is written
			// later by saveFirst.
			if (isFirst_Renamed_Field)
			{
				state = EnumWorkItemState.ACTIVE;
				afterActivate(msgProcessor);
			}
			else
			{
				try
				{
					EngineStorage storage = this.engine.StorageManager.EngineStorage;
					if (storage == null)
						throw new WorkflowEngineException("没有获得工作流存储接口");
					try
					{
						com.miletra.dna.workflow.define.Node node = getActiveNode();
						storage.beginTransaction();
						// OR join: the item becomes active at once, any still ACTIVE items on its
						// incoming nodes are set to IGNORE, and time events are scheduled.
						if (node.AggregationMode == NodeAggregationType.OR)
						{
							state = EnumWorkItemState.ACTIVE;
							// 清除汇聚节点的其他仍然有效的工作项记录
							makePrevItemsIgnore(storage);
							startTime = System.DateTime.Now;
							// 记录工作项开始时间
							addAndScheduleEvent();
						}
						else
						{
							// Other joins wait: the item becomes active only when
							// waitPrevItemsComplete agrees; otherwise it stays INACTIVE but is
							// still written, so a later predecessor finds it through
							// activeNextNodes and activates it again.
							if (waitPrevItemsComplete(storage))
							{
								state = EnumWorkItemState.ACTIVE;
								startTime = System.DateTime.Now;
								// 记录工作项开始时间
								addAndScheduleEvent();
							}
						}
						// 记录工作项转移关系
						if (!System.String.IsNullOrEmpty(prevGuid))
							storage.addItemRalation(prevGuid, guid);
						// 查询相同节点的未完成的工作项记录，如果存在相同节点的记录则更新否则新增
						IList itemList = storage.findItemsByNodeName(activeNodeName, ProcessGuid, env);
						// An existing non-INACTIVE item for the same node in this process means
						// the row is updated; otherwise a new row is added together with any
						// dimensions copied from the predecessor into dlist.
						if (checkItemExist(itemList))
						{
							storage.modifyWorkItem(this);
						}
						else
						{
							storage.addWorkItem(this);
							if (dlist != null)
							{
								for (int i = 0, count = dlist.Count; i < count; i++)
								{
									storage.addDimension((DimensionObject) dlist[i]);
								}
							}
							
						}
						// afterActivate runs after the commit but inside the try, so its
						// exceptions pass through the same catch, rethrow and logging path as
						// storage errors.
						storage.commit();
						afterActivate(msgProcessor);
					}
					catch (WorkflowProcessedException e)
					{
						// WorkflowProcessedException is rethrown as is; identified errors and any
						// other exception are wrapped in WorkflowException, then the outer catch
						// logs.
						storage.rollback();
						throw e;
					}
					catch (WorkflowIdentifiedErrorException e)
					{
						storage.rollback();
						throw new WorkflowException(e);
					}
					catch (System.Exception e)
					{
						storage.rollback();
						throw new WorkflowException(e);
					}
					finally
					{
						storage.close();
					}
				}
				catch (WorkflowException exc)
				{
					logException(exc);
					throw exc;
				}
				catch (System.Exception exc)
				{
					WorkflowException wfe = new WorkflowException("激活工作项发生异常", exc);

					logException(wfe);

					throw wfe;
				}

				// Runs only on the non-first path, after the storage has been closed.
				if (!System.String.IsNullOrEmpty(getActiveNode().NodeEvents.AfterInit))
				{
					//脚本
					runScript(getActiveNode().NodeEvents.AfterInit, "afterInit");
				}
			}
		}
		
		/// <summary>执行工作项，如果有异常的话，并将异常反馈通过反馈对象报告给流程引擎，
		/// 流程引擎根据第三方系统的异常反馈信息来决定工作流的处理方式；该方法会首先试图捕获
		/// 标识异常，若有标识异常，就将此异常通过反馈对象反馈给工作流系统，若没有标识异常，
		/// 则将一般异常也报告给工作流系统，由工作流系统来自行决定业务流程的处理方式
		/// </summary>
		public void  executeAction(IMessageProcessor msgProcessor)
		{
			// Runs the subclass task and turns its failures into state: identified errors go to
			// msgProcessor.error, other exceptions to msgProcessor.report, and
			// WorkflowProcessedException passes through untouched because it has already been
			// handled.
			System.Exception excep;
			try
			{
				excep = null;
				try
				{
					if (com.miletra.dna.workflow.engine.WorkflowEngine.DEBUG)
						System.Console.Out.WriteLine("开始执行工作项【" + this.GetType().Name + ":" + guid + "】");
					excep = null;
					// 清空异常
					doExecuteAction(msgProcessor);
					if (com.miletra.dna.workflow.engine.WorkflowEngine.DEBUG)
						System.Console.Out.WriteLine("结束执行工作项【" + this.GetType().Name + ":" + guid + "】");
				}
				catch (WorkflowProcessedException arpe)
				{
					throw arpe;
				}
				catch (WorkflowIdentifiedErrorException wiee)
				{
					msgProcessor.error(wiee.ErrorID, wiee.ErrorRate, wiee.Message, this);
					excep = wiee;
				}
				catch (System.Exception e)
				{
					if (com.miletra.dna.workflow.engine.WorkflowEngine.DEBUG)
						System.Console.Out.WriteLine("执行工作项【" + this.GetType().Name + ":" + guid + "】过程中发生异常：" + e.Message);
					msgProcessor.report(e, e.Message, this);
					excep = e;
				}
				// On failure the item becomes BREAKOF with the message kept in StateMessage, so
				// resume can later accept it.
				if (excep != null)
				{
					state = EnumWorkItemState.BREAKOF;
					StateMessage = "执行工作项任务发生异常:" + excep.Message;
					if (com.miletra.dna.workflow.engine.WorkflowEngine.DEBUG)
						System.Console.Out.WriteLine("工作项【" + this.GetType().Name + ":" + guid + "】被中断，原因是：" + excep.Message);
					// Only stored items are persisted and have their process suspended; a first
					// item just rethrows the original exception.
					if (!isFirst_Renamed_Field)
					{
						EngineStorage storage = this.engine.StorageManager.EngineStorage;
						
						if (storage == null)
							throw new WorkflowEngineException("没有获取引擎存储接口");
						try
						{
							storage.beginTransaction();
							storage.modifyWorkItem(this);
							storage.commit();
						}
						catch (System.Exception e)
						{
							storage.rollback();
							throw new WorkflowEngineException(e);
						}
						finally
						{
							storage.close();
							// Suspending the process sits in the finally, so it runs even when
							// writing the BREAKOF state failed.
							suppentProcessInstanceOnError(excep, msgProcessor);
						}
						
						// Tells callers that the error has already been reported and recorded.
						throw new WorkflowProcessedException(excep.Message, excep);
					}
					else 
						throw excep;
				}
			}
			catch (WorkflowException exc)
			{
				// WorkflowException instances pass through without logging; anything else is
				// wrapped in WorkflowEngineException and logged once here.
				throw exc;
			}
			catch (System.Exception exc)
			{

				WorkflowEngineException wfe = new WorkflowEngineException("工作项执行发生异常", exc);

				logException(wfe);
				
				throw wfe;
			}
		}
		
		/// <summary>判断集合中是否存在的相同的工作项实例，判断条件为：工作项的状态不为
		/// 非激活即表明存在相同的工作项记录（但不一定是同一个，可能刚插入的记录）
		/// </summary>
		private bool checkItemExist(IList itemList)
		{
			// Any same-node item whose state is not INACTIVE counts as an existing record; an
			// empty list returns false.
			for (int i = 0, count = itemList.Count; i < count; i++)
			{
				if (((BaseWorkItem) itemList[i]).getState() != EnumWorkItemState.INACTIVE)
					return true;
			}
			return false;
		}
		
		/// <summary>非汇聚节点工作项的前驱工作项进入等待状态或完成状态的情况下，激活该工作项</summary>
		private bool waitPrevItemsComplete(EngineStorage storage)
		{
			// Decides whether a non-OR join may activate. With one incoming transition or none it
			// always may. Otherwise the predecessor that triggered this call (prevGuid) is loaded
			// and its node skipped; every other incoming node must have at least one item, and
			// each of its items must be COMPLETE and already list this item among its next items.
			com.miletra.dna.workflow.define.Transitions inTransitions = getActiveNode().InTransitions;
			if (inTransitions.size() <= 1)
				return true;
			// Loaded with a null environment; only its node name is used, to skip the transition
			// that fired.
			BaseWorkItem positiveItem = (BaseWorkItem) engine.loadWorkItem(prevGuid, null);
			// 拿到本节点正常完成时对应的前驱工作项
			com.miletra.dna.workflow.define.Transition[] inTrans = inTransitions.toArray();
			for (int i = 0; i < inTrans.Length; i++)
			{
				com.miletra.dna.workflow.define.Node prevNode = inTrans[i].HeadNode;
				if (prevNode.Name.Equals(positiveItem.ActiveNodeName))
					continue;
				// 如果该节点正常完成时对应的节点，则跳过
				try
				{
					IList prevItems = storage.findItemsByNodeName(prevNode.Name, ProcessGuid, env);
					// A predecessor node that has produced no item yet blocks activation.
					if (prevItems.Count == 0)
						return false;
					// 如果没有对应的前驱工作项则返回不激活
					// 是否前驱节点中的有效工作项都完成，如果有一个没有完成，则返回不激活
					for (int j = 0, count = prevItems.Count; j < count; j++)
					{
						bool isNext = false;
						BaseWorkItem prevItem = (BaseWorkItem) prevItems[j];
						if (prevItem.getState() == EnumWorkItemState.COMPLETE)
						{
							IList nextItems = storage.findNextItems(prevItem);
							// 读取已经被激活的下一个工作项，如果没有则跳过
							for (int k = 0, count2 = nextItems.Count; k < count2; k++)
							{
								// The link is found by guid, so it only exists if an earlier
								// activation of this same item recorded it through
								// addItemRalation. Example: nodes A, B, C feed J and A fired; J
								// activates only if every B and C item is COMPLETE and linked to
								// J's guid.
								if (((BaseWorkItem) nextItems[k]).getGuid().Equals(getGuid()))
								{
									// 该前驱工作项已经被激活了本工作项
									isNext = true;
								}
							}
						}
						
						if (isNext)
							continue;
						
						// Reached for any predecessor item that is not complete or not linked to
						// this item.
						return false;
					}
				}
				catch (StorageException e)
				{
					throw new WorkflowEngineException(e);
				}
			}
            
			return true;
		}
		
		/// <summary>汇聚节点工作项设置对应的前驱工作项进入无效状态，比如“或”汇聚节点通常要求前驱节点中的任意一个动作完成
		/// 即可激活本工作项，若前驱工作项集合中的多余工作项尚是未完成的激活状态，则设置为辞废状态
		/// </summary>
		private void  makePrevItemsIgnore(EngineStorage storage)
		{
			// For an OR join, walks every incoming node and sets all of its items still ACTIVE to
			// IGNORE, so the branches that did not fire stop being workable.
			com.miletra.dna.workflow.define.Transitions inTransitions = getActiveNode().InTransitions;
			com.miletra.dna.workflow.define.Transition[] inTrans = inTransitions.toArray();
			for (int i = 0; i < inTrans.Length; i++)
			{
				com.miletra.dna.workflow.define.Transition tr = inTrans[i];
				try
				{
					IList prevItems = storage.findItemsByNodeName(tr.HeadNode.Name, ProcessGuid, env);
					for (int j = 0, count = prevItems.Count; j < count; j++)
					{
						BaseWorkItem prevItem = (BaseWorkItem) prevItems[j];
						if (prevItem.getState() == EnumWorkItemState.ACTIVE)
							storage.setWorkItemStatus(prevItem.getGuid(), EnumWorkItemState.IGNORE);
					}
				}
				catch (StorageException e)
				{
					throw new WorkflowEngineException(e);
				}
			}
		}
		
		/// <summary>判断前驱工作项是否有处于激活状态，如果有，返回false</summary>
		private bool PrevItemsCompleted(EngineStorage storage)
		{
			com.miletra.dna.workflow.define.Transitions inTransitions = getActiveNode().InTransitions;
			com.miletra.dna.workflow.define.Transition[] inTrans = inTransitions.toArray();
            
			for (int i = 0; i < inTrans.Length; i++)
			{
				com.miletra.dna.workflow.define.Transition tr = inTrans[i];
				try
				{
					IList prevItems = storage.findItemsByNodeName(tr.HeadNode.Name, ProcessGuid, env);
					for (int j = 0, count = prevItems.Count; j < count; j++)
					{
						BaseWorkItem prevItem = (BaseWorkItem) prevItems[j];
						if (prevItem.getState() == EnumWorkItemState.ACTIVE)
							return false;
					}
				}
				catch (StorageException e)
				{
					throw new WorkflowEngineException(e);
				}
			}
			return true;
		}
		
		/// <summary>工作项的完成过程，完成当前工作的操作，计算下一工作
		/// 执行方并激活之，将当前完成的工作项和下一个工作项写入存储
		/// </summary>
		public void  complete(int actionId, IMessageProcessor msgProcessor)
		{
			// Sends the completion event, then runs doComplete. Identified errors go to
			// msgProcessor.error, others to report; WorkflowProcessedException passes through
			// unchanged.
			if (msgProcessor == null)
				msgProcessor = this.engine.MessageProcessor;
			msgProcessor.nodity(new WorkItemCompleteEvent(processGuid, getProcessInstance(), guid, this.NodeType, this));
			System.Exception excep = null;
			try
			{
				excep = null;
				doComplete(actionId, msgProcessor); // 清空异常
			}
			catch (WorkflowProcessedException arpe)
			{
				throw arpe;
			}
			catch (WorkflowIdentifiedErrorException wiee)
			{
				msgProcessor.error(wiee.ErrorID, wiee.ErrorRate, wiee.Message, this);
				excep = wiee;
			}
			catch (System.Exception e)
			{
				msgProcessor.report(e, e.Message, this);
				excep = e;
			}
			
			if (excep != null)
			{
				// A failed completion leaves the item SUSPENDED with the reason in StateMessage,
				// which resume accepts.
				state = EnumWorkItemState.SUSPENDED;
				StateMessage = "【工作流引擎】完成工作项发生异常:" + excep.Message;
				if (!isFirst_Renamed_Field)
				{
					EngineStorage storage = this.engine.StorageManager.EngineStorage;

					if (storage == null)
						throw new StorageException("没有获取引擎存储接口");
					try
					{
						storage.beginTransaction();
						storage.modifyWorkItem(this);
						storage.commit();
					}
					catch (WorkflowException e)
					{
						storage.rollback();
						throw e;
					}
					catch (System.Exception e)
					{
						storage.rollback();
						throw new WorkflowEngineException(e.Message, e);
					}
					finally
					{
						storage.close();
						// In the finally, so the process is suspended even when saving the item's
						// state failed.
						suppentProcessInstanceOnError(excep, msgProcessor);
					}
				}
				// Thrown for first items too, after only the in-memory state changed.
				throw new WorkflowProcessedException(excep);
			}
		}
		
		/// <summary>当有错误被报告后，由workflow挂起该流程,
		/// 当这个工作项是远程流程的工作项时，挂起操作这个工作项
		/// 并通知父工作项告知错误信息，如果不能通知父工作项，则
		/// 挂起自身并记录异常
		/// </summary>
		virtual protected internal void  suppentProcessInstanceOnError(System.Exception exc, IMessageProcessor msgProcessor)
		{

			// Suspends the owning process both in memory and in storage; for a remote subflow it
			// also notifies the parent through the remote manager. Every failure is only reported
			// to msgProcessor, so this method never throws to its caller.
			try
			{
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				if (storage == null)
					throw new StorageException("没有获取引擎存储接口");
				getProcessInstance().State = EnumProcessState.SUSPENDED;
				storage.beginTransaction();
				storage.setProcessInstanceStatus(processGuid, EnumProcessState.SUSPENDED);
				storage.commit();
				if (getProcessInstance().RemoteSubflow)
				{
					try
					{
						this.engine.RemoteManager.sendNotify(getProcessInstance(), this, 132097, "远程子流程因为错误而被挂起：" + exc.Message, exc, msgProcessor);
					}
					catch (System.Exception e)
					{
						// A failed parent notification is reported as an error and does not undo
						// the suspension already committed.
						msgProcessor.error(18219009, 3, "将错误报告给父流程失败:" + e.Message, this);
					}
				}
			}
			catch (System.Exception e)
			{
				msgProcessor.report(e, e.Message, this);
			}
		}
        
		/// <summary>工作项的完成过程，完成当前工作的操作，计算下一工作
		/// 执行方并激活之，将当前完成的工作项和下一个工作项写入存储
		/// </summary>
		virtual protected internal void  doComplete(int actionId, IMessageProcessor msgProcessor)
		{
			// Preconditions: the process state is null or ACTIVE, and this item is ACTIVE.
			if (msgProcessor == null)
			{
				msgProcessor = this.engine.MessageProcessor;
			}


			if (getProcessInstance().State != null && getProcessInstance().State != EnumProcessState.ACTIVE)
			{
				WorkflowEngineException wfe = new WorkflowEngineException("工作项所在流程未处于激活状态，不能执行的操作");
				
				logException(wfe);
				
				throw wfe;
			}
			if (state != EnumWorkItemState.ACTIVE)
			{
				WorkflowEngineException wfe = new WorkflowEngineException("在未激活的节点执行完成操作,操作失败");
				
				logException(wfe);
				
				throw wfe;
			}
			if (!System.String.IsNullOrEmpty(getActiveNode().NodeEvents.BeforeComplete))
			{
				//脚本
				runScript(getActiveNode().NodeEvents.BeforeComplete, "beforeComplete");
			}
            
			int originActionId = this.actionId;
			setActionId(actionId);
			//暂存当前操作，若操作失败则还原为之前的操作  
			System.Collections.IList nextNodes = findNextNodes(getActiveNode(), this.env); //查询可执行续节点
			// Without a usable outgoing transition the call stops before any storage work.
			if (nextNodes.Count == 0)
			{
				WorkflowEngineException wfe = new WorkflowEngineException("节点" + getActiveNode().Name + "没有可执行的转移,无法继续");
				
				logException(wfe);
				
				throw wfe;
			}
			
			try
			{
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				if (storage == null)
					throw new WorkflowEngineException("没有获取引擎存储接口");
				try
				{
					System.String[] users;
					// lockedUser holds the users who have already acted, comma-separated; null or
					// empty means none. Their count seeds actCount.
					if (lockedUser == null || !(lockedUser != ""))
						users = new System.String[0];
					else
						users = lockedUser.Split(",".ToCharArray());
					int actCount = users.Length;
					//如果存在actionId则表明当前操作的参与者已经完成，记录操作和完成时间于参与者对象中
					if (actionId != 0)
					{
						// A nonzero actionId marks the current user's record (direct or as agent)
						// with the action and finish time; every record with an action above zero
						// adds one to actCount.
						for (int i = 0, count = participants.Count; i < count; i++)
						{
							ParticipantObject participant = (ParticipantObject) participants[i];
							if (this.env.getCurrentUser().Equals(participant.Userguid) || this.env.getCurrentUser().Equals(participant.Commission))
							{
								participant.Action = actionId;
								participant.FinishTime = System.DateTime.Now;
							}
							if (participant.Action > 0)
								actCount++;
						}
					}
					//添加锁定用户，先判断是否可以结束当前节点（只要一个有处理动作即完成）
					if (getActiveNode().MultiSubscriptAction == 0 || actCount == getParticipant().Count)
					{
						setActionId(actionId);
						state = EnumWorkItemState.COMPLETE;
						finishTime = System.DateTime.Now; // 工作完成时间由参与者完成时间给出
						// Single action: the completer becomes lockedUser. Multiple: every
						// participant guid is joined with a trailing comma.
						if (getActiveNode().MultiSubscriptAction == 0)
							lockedUser = this.env.getCurrentUser();
						else
						{
							System.Text.StringBuilder sb = new System.Text.StringBuilder();
							for (int i = 0, count = participants.Count; i < count; i++)
							{
								ParticipantObject participant = (ParticipantObject) participants[i];
								sb.Append(participant.Userguid);
								sb.Append(",");
							}
							lockedUser = sb.ToString();
						}
					}
					else
					{
						// Not yet complete: the current user is appended to lockedUser, the
						// earlier actionId is restored and the item stays ACTIVE.
						System.Text.StringBuilder sb = new System.Text.StringBuilder(lockedUser);
						if (sb.Length != 0)
							sb.Append(",");
						sb.Append(this.env.getCurrentUser());
						lockedUser = sb.ToString();
						setActionId(originActionId);
					}
					storage.beginTransaction();
					// A first item is written through saveFirst, which also stores the process
					// instance and clears the first flag.
					if (isFirst_Renamed_Field)
						saveFirst(storage);
					else
						storage.modifyWorkItem(this);
					storage.commit();
					// Successors are activated only after the commit and only when this item
					// completed, so they can read its stored dimensions.
					if (state == EnumWorkItemState.COMPLETE)
						activeNextNodes(nextNodes, storage, msgProcessor);
				}
				catch (WorkflowProcessedException e)
				{
					storage.rollback();
					throw e;
				}
				catch (WorkflowIdentifiedErrorException e)
				{
					storage.rollback();
					throw new WorkflowException(e);
				}
				catch (System.Exception e)
				{
					storage.rollback();
					throw new WorkflowException(e);
				}
				finally
				{
					storage.close();
				}
				
			}
			catch (WorkflowException exc)
			{
				logException(exc);
				throw exc;
			}
			catch (System.Exception exc)
			{
				WorkflowException wfe = new WorkflowException("完成工作项发生异常", exc);
				
				logException(wfe);
				
				throw wfe;
			}
			
			// Runs only after the storage has been closed and no exception was thrown.
			if (!System.String.IsNullOrEmpty(getActiveNode().NodeEvents.AfterComplete))
			{
				//脚本
				runScript(getActiveNode().NodeEvents.AfterComplete, "afterComplete");
			}
		}
		
		/// <summary>激活下一工作，该方法为完成当前工作并激活下一工作</summary>
		private void  activeNextNodes(System.Collections.IList nextNodes, EngineStorage storage, IMessageProcessor msgProcessor)
		{
			// For each chosen node, reuses an INACTIVE item of that node in this process (one left
			// waiting by a join) or builds a new one with a fresh guid, start time, node, process,
			// predecessor and participants. Either way it inherits the work category and reference
			// and this item's stored dimensions, and is then activated.
			if (msgProcessor == null)
				msgProcessor = this.engine.MessageProcessor;
			for (int i = 0, count = nextNodes.Count; i < count; i++)
			{
				com.miletra.dna.workflow.define.Node node = (com.miletra.dna.workflow.define.Node) nextNodes[i];
				BaseWorkItem nextItem = null;
				try
				{
					IList nextItems = storage.findItemsByNodeName(node.Name, ProcessGuid, env);
					if (nextItems.Count != 0)
					{
						// 已经存在节点
						for (int j = 0, count2 = nextItems.Count; j < count2; j++)
						{
							BaseWorkItem temp = (BaseWorkItem) nextItems[j];
							// Only INACTIVE items are reused; active or finished items of the node
							// are ignored and a new item is created.
							if (temp.getState() == EnumWorkItemState.INACTIVE)
							{
								nextItem = temp;
								break;
							}
						}
					}
				}
				catch (StorageException e)
				{
					throw new WorkflowEngineException(e);
				}
				if (nextItem == null)
				{
					//生成不同类型的工作项
					nextItem = createItemByNode(node);
					System.DateTime time = System.DateTime.Now;
					nextItem.setStartTime(time);
					// 设置工作项的开始时间
					nextItem.setActiveNode(node);
					nextItem.setProcessInstance(getProcessInstance());
					nextItem.setGuid(System.Guid.NewGuid().ToString("N"));
					nextItem.PrevGuid = guid;
					nextItem.initParticipant();
				}
				else
				{
					// 前驱工作项标识
					nextItem.PrevGuid = guid;
					nextItem.setProcessInstance(getProcessInstance());
				}
				nextItem.WorkCategory = WorkCategory;
				nextItem.WorkRef = WorkRef;
				try{
					// Read back from storage by this item's guid, which doComplete committed
					// before calling here.
					IList dimList=storage.getWorkItemDimensions(guid);
					nextItem.dlist=dimList;
				}catch(StorageException e){
					throw new WorkflowEngineException("赋值维度值出现错误，激活失败",e);
				}
				// activate re-enters doActivate for the successor, which writes dlist only if it
				// adds a new row.
				nextItem.activate(msgProcessor);
			}
		}

		/// <summary>查询下一个节点，当存在多条转移路径时，需查询那条路径可转移下一节点
		/// 为实际有效的转移，对于节点的汇聚类型为"或"类型时查找最先完成的工作项对应的转移
		/// 为实际的转移
		/// </summary>
		private System.Collections.IList findNextNodes(com.miletra.dna.workflow.define.Node currentNode, WorkflowEnv env)
		{
			// Walks the outgoing transitions in order. An empty condition counts as true; an AND
			// radiation node collects every true target, any other mode returns just the first
			// true target. Example: non-AND node with [condition false, no condition] returns only
			// the second target.
			com.miletra.dna.workflow.define.Transitions outTransitions = currentNode.OutTransitions;
			System.Collections.IList tempNodes = new System.Collections.ArrayList();
			com.miletra.dna.workflow.define.Transition[] outTrans = outTransitions.toArray();
			for (int i = 0; i < outTrans.Length; i++)
			{
				com.miletra.dna.workflow.define.Transition tr = outTrans[i];
				//无条件转移
				if (com.miletra.util.StringUtils.isEmpty(tr.Condition))
				{
					if (getActiveNode().RadiationMode == com.miletra.dna.workflow.define.NodeRadiationType.AND)
					{
						tempNodes.Add(tr.TailNode);
					}
					else
					{
						tempNodes.Add(tr.TailNode);
						return tempNodes;
					}
				}
				else
				{
					//条件转移
					System.Object ret = env.evaluate(tr.Condition, this, getProcessInstance());
					// A condition must evaluate to Boolean; any other result type throws.
					if (ret is System.Boolean)
					{
						if ((System.Boolean) ret)
						{
							if (getActiveNode().RadiationMode == com.miletra.dna.workflow.define.NodeRadiationType.AND)
							{
								tempNodes.Add(tr.TailNode);
							}
							else
							{
								tempNodes.Add(tr.TailNode);
								return tempNodes;
							}
						}
					}
					else
					{
						throw new WorkflowEngineException("转移条件返回值非boolean类型,无法判断转移");
					}
				}
			}
			return tempNodes;
		}
		/// <summary>根据节点的类型自动创建相应类型的工作项 </summary>
		private BaseWorkItem createItemByNode(com.miletra.dna.workflow.define.Node node)
		{
			// Only the node type matters for creation; the caller sets guid, node and process on
			// the new item.
			if (node.NodeType == null)
				throw new System.ArgumentException("传入的节点未设置节点类型");
			return com.miletra.dna.workflow.engine.BaseWorkItem.createWorkItem(node.NodeType, this.env, this.engine);
		}
		
		/// <summary>获取当前工作项的状态 </summary>
		virtual public EnumWorkItemState currentState()
		{
			// Reads the state stored for this guid and ignores the in-memory field; any failure is
			// wrapped and logged.
			try
			{
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				if (storage == null)
					throw new WorkflowEngineException("没有获得工作流存储接口");
				try
				{
					return storage.getWorkItemStatus(guid);
				}
				finally
				{
					storage.close();
				}
			}
			catch (System.Exception ex)
			{
				
				WorkflowEngineException wfe = new WorkflowEngineException("工作项获取当前状态发生异常", ex);
				
				logException(wfe);
				
				throw wfe;
			}
		}
		
		/// <summary>加锁当前工作项 </summary>
		virtual public void  lock_Renamed()
		{
			// Claims the item for the current user. A first item just records the user; otherwise
			// the stored item must be ACTIVE with no locker.
			if (isFirst_Renamed_Field)
			{
				lockedUser = this.env.getCurrentUser();
			}
			else
			{
				try
				{
					EngineStorage storage = this.engine.StorageManager.EngineStorage;
					if (storage == null)
						throw new WorkflowEngineException("没有获得工作流存储接口");
					try
					{
						WorkItem item = storage.getWorkItemByGuid(guid, this.env);
						lockedUser = item.getLockedUser();
						state = item.getState();
						startTime = System.DateTime.Now;
						if (state != EnumWorkItemState.ACTIVE)
							throw new WorkflowEngineException("该节点未处于激活状态，不能锁定");
						if (!System.String.IsNullOrEmpty(lockedUser))
							throw new WorkflowEngineException("该节点已经存在锁定用户");
						System.Collections.IList partis = getParticipant();
						for (int i = 0, count = partis.Count; i < count; i++)
						{
							ParticipantObject partici = (ParticipantObject) partis[i];
							// A direct participant locks as himself; an agent locks in the name of
							// the participant he stands in for (Userguid), and the first match
							// wins.
							if (partici.Userguid.Equals(this.env.getCurrentUser()))
							{
								// 设置工作项参与者的开始工作时间
								partici.StartTime = System.DateTime.Now;
								lockedUser = this.env.getCurrentUser();
								break;
							}
							else if (partici.Commission != null && partici.Commission.Equals(this.env.getCurrentUser()))
							{
								// 设置工作项参与者的开始工作时间
								partici.StartTime = System.DateTime.Now;
								lockedUser = partici.Userguid;
								break;
							}
						}
						storage.beginTransaction();
						// Only the locker column is written; the participant start time set above
						// is not stored here.
						storage.setWorkItemLocker(guid, lockedUser);
						storage.commit();
					}
					catch (System.Exception e)
					{
						storage.rollback();
						throw new WorkflowEngineException(e);
					}
					finally
					{
						storage.close();
					}
				}
				catch (System.Exception ex)
				{
					
					WorkflowEngineException wfe = new WorkflowEngineException("工作项加锁发生异常", ex);
					
					logException(wfe);
					
					throw wfe;
				}
			}
		}
		
		private void  checkLockedParticipant()
		{
			ParticipantObject participant;
			System.Collections.IList participants = getParticipant();
			for (int i = 0, count = participants.Count; i < count; i++)
			{
				participant = (ParticipantObject) participants[i];
				if (participant.Userguid.Equals(this.env.getCurrentUser()))
				{
					// 设置工作项参与者的开始工作时间
					participant.StartTime = System.DateTime.Now;
					lockedUser = this.env.getCurrentUser();
					return;
				}
			}
			try
			{
				CommissionStorage storage = this.engine.StorageManager.CommissionStorage;
				IList com = storage.queryByUser(null, this.env.getCurrentUser());
				for (int i = 0, count = com.Count; i < count; i++)
				{
					Commission comm = (Commission) com[i];
					if (comm.WorkflowGuid.Equals(this.Workflow.Guid))
					{
						lockedUser = comm.Consigner;
						return;
					}
				}
			}
			catch (StorageException e)
			{
				throw new WorkflowEngineException(e);
			}
			throw new WorkflowEngineException("用户" + this.env.getCurrentUser() + "不存在该工作项的编辑权限");
		}
		
		/// <summary> 解当前工作项 </summary>
		virtual public void  unlock()
		{
			// First items clear the field only; stored items must have a locker and be ACTIVE
			// before the locker is cleared.
			if (isFirst_Renamed_Field)
			{
				lockedUser = null;
			}
			else
			{
				try
				{
					EngineStorage storage = this.engine.StorageManager.EngineStorage;
					if (storage == null)
						throw new WorkflowEngineException("没有获得工作流存储接口");
					try
					{
						WorkItem item = storage.getWorkItemByGuid(guid, this.env);
						lockedUser = item.getLockedUser();
						state = item.getState();
						if (System.String.IsNullOrEmpty(lockedUser))
							throw new WorkflowEngineException("该节点没有锁定用户");
						if (state != EnumWorkItemState.ACTIVE)
							throw new WorkflowEngineException("该节点未处于激活状态");
						storage.beginTransaction();
						storage.setWorkItemLocker(guid, null);
						storage.commit();
					}
					catch (System.Exception e)
					{
						storage.rollback();
						throw new WorkflowEngineException(e);
					}
					finally
					{
						storage.close();
					}
				}
				catch (System.Exception e)
				{
					WorkflowEngineException wfe = new WorkflowEngineException("工作项解锁发生异常", e);

					logException(wfe);

					throw wfe;
				}
			}
		}
		
		/// <summary>恢复之前挂起（状态必须为挂起状态）的工作项，重新激活之</summary>
		virtual public void  resume(IMessageProcessor msgProcessor)
		{
			// Accepts only items whose stored state is SUSPENDED or BREAKOF, makes them ACTIVE and
			// calls afterResume with the old state before the commit, so a failing hook rolls back
			// the status change.
			if (msgProcessor == null)
				msgProcessor = this.engine.MessageProcessor;
			if (!System.String.IsNullOrEmpty(getActiveNode().NodeEvents.BeforeResume))
			{
				//脚本
				runScript(getActiveNode().NodeEvents.BeforeResume, "beforeResume");
			}
			try
			{
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				if (storage == null)
					throw new WorkflowEngineException("没有获得工作流存储接口");
				try
				{
					EnumWorkItemState oldStatus = storage.getWorkItemStatus(guid);
					if (oldStatus != EnumWorkItemState.SUSPENDED && oldStatus != EnumWorkItemState.BREAKOF)
						throw new WorkflowEngineException("该工作项未处于挂起状态,无法恢复");
					storage.beginTransaction();
					storage.setWorkItemStatus(guid, EnumWorkItemState.ACTIVE);
					state = EnumWorkItemState.ACTIVE;
					afterResume(oldStatus, msgProcessor);
					storage.commit();
				}
				catch (WorkflowProcessedException e)
				{
					storage.rollback();
					throw e;
				}
				catch (WorkflowIdentifiedErrorException e)
				{
					storage.rollback();
					// Errors are reported to msgProcessor before the rethrow; the outer catch then
					// wraps every exception, WorkflowProcessedException included, in
					// WorkflowEngineException.
					msgProcessor.error(e.ErrorID, e.ErrorRate, e.Message, this);
					throw new WorkflowProcessedException(e);
				}
				catch (System.Exception exc)
				{
					storage.rollback();
					msgProcessor.report(exc, exc.Message, this);
					throw new WorkflowProcessedException(exc);
				}
				finally
				{
					storage.close();
				}
			}
			catch (System.Exception exc)
			{
				WorkflowEngineException wfe = new WorkflowEngineException("工作项恢复发生异常", exc);

				logException(wfe);

				throw wfe;
			}
            
			if (!System.String.IsNullOrEmpty(getActiveNode().NodeEvents.AfterResume))
			{
				//脚本
				runScript(getActiveNode().NodeEvents.AfterResume, "afterResume");
			}
		}
		
		/// <summary>必须为保存工作项做一些处理</summary>
		virtual public void  save(IMessageProcessor msgProcessor)
		{

			// Writes intermediate changes without changing state; refused unless the process state
			// is null or ACTIVE. A first item goes through saveFirst, others update the item and
			// the process instance together.
			if (msgProcessor == null)
				msgProcessor = this.engine.MessageProcessor;
			if (getProcessInstance().State != null && getProcessInstance().State != EnumProcessState.ACTIVE)
			{
				WorkflowEngineException wfe = new WorkflowEngineException("工作项所在流程未处于激活状态，不能执行的操作");

				logException(wfe);

				throw wfe;
			}
			try
			{
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				if (storage == null)
					throw new WorkflowEngineException("没有获得工作流存储接口");
				try
				{
					storage.beginTransaction();
					if (isFirst_Renamed_Field)
					{
						saveFirst(storage);
					}
					else
					{
						storage.modifyWorkItem(this);
						storage.modifyProcessInstance(getProcessInstance());
					}
					storage.commit();
				}
				catch (System.Exception ex)
				{
					storage.rollback();
					throw new WorkflowEngineException(ex);
				}
				finally
				{
					storage.close();
				}
			}
			catch (System.Exception exc)
			{
				WorkflowEngineException wfe = new WorkflowEngineException("工作项保存发生异常", exc);
				
				logException(wfe);
				
				throw wfe;
			}
		}
		
		/// <summary>回退至前一步骤，若存在多个前一步骤则均回退 </summary>
		virtual public void  sendBack(IMessageProcessor msgProcessor)
		{
			// Reopens every predecessor of this item: each becomes ACTIVE with participant actions
			// reset to 0, and multi-action nodes also lose their locker so all participants can
			// act again. This item is marked SENDBACK with finish time and current user, all in
			// one transaction.
			if (msgProcessor == null)
				msgProcessor = this.engine.MessageProcessor;
			if (getProcessInstance().State != null && getProcessInstance().State != EnumProcessState.ACTIVE)
			{
				WorkflowEngineException wfe = new WorkflowEngineException("工作项所在流程未处于激活状态，不能执行的操作");

				logException(wfe);

				throw wfe;
			}
			if (!getActiveNode().allowSendback())
			{
				WorkflowEngineException wfe = new WorkflowEngineException("节点" + ActiveNodeName + "不允许回退操作");

				logException(wfe);

				throw wfe;
			}

			try
			{
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				if (storage == null)
					throw new WorkflowEngineException("没有获得引擎存储接口");
				try
				{
					System.Collections.IList prevs = storage.findPrevItems(this);
					storage.beginTransaction();
					for (int i = 0, count = prevs.Count; i < count; i++)
					{
						BaseWorkItem prev = (BaseWorkItem) prevs[i];
						prev.setState(EnumWorkItemState.ACTIVE);
						System.Collections.IList par = prev.participants;
						for (int j = 0, partCnt = par.Count; j < partCnt; j++)
						{
							((ParticipantObject) par[j]).Action = 0;
						}
						if (prev.getActiveNode().MultiSubscriptAction != 0)
							prev.lockedUser = null;
						storage.modifyWorkItem(prev);
					}
					state = EnumWorkItemState.SENDBACK; // 标识工作状态为回退			
					finishTime = System.DateTime.Now;
					lockedUser = this.env.getCurrentUser();
					storage.modifyWorkItem(this);
					storage.commit();
				}
				catch (System.Exception e)
				{
					storage.rollback();
					throw new WorkflowEngineException(e);
				}
				finally
				{
					storage.close();
				}
			}
			catch (System.Exception exc)
			{
				WorkflowEngineException wfe = new WorkflowEngineException("工作项回退发生异常", exc);
				
				logException(wfe);
				
				throw wfe;
			}
		}
		
		/// <summary>挂起当前工作项以及该流程实例的其他工作项并更新存储中的状态信息</summary>
		virtual public void  suspend(IMessageProcessor msgProcessor)
		{
			if (msgProcessor == null)
				msgProcessor = this.engine.MessageProcessor;
			if (!System.String.IsNullOrEmpty(getActiveNode().NodeEvents.BeforeSuspend))
			{
				//脚本
				runScript(getActiveNode().NodeEvents.BeforeSuspend, "beforeSuspend");
			}
			try
			{
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				if (storage == null)
					throw new WorkflowEngineException("没有获得工作流存储接口");
				try
				{
					BaseWorkItem workItem = (BaseWorkItem) storage.getWorkItemByGuid(guid, this.env);
					if (workItem.getState() != EnumWorkItemState.ACTIVE || !System.String.IsNullOrEmpty(workItem.getLockedUser()))
						throw new WorkflowEngineException("节点未处于激活状态或已经被锁,不能挂起");
					storage.beginTransaction();
					storage.setWorkItemStatus(guid, EnumWorkItemState.SUSPENDED);
					storage.commit();
				}
				catch (System.Exception e)
				{
					storage.rollback();
					throw new WorkflowEngineException(e);
				}
				finally
				{
					storage.close();
				}
			}
			catch (System.Exception exc)
			{
				WorkflowEngineException wfe = new WorkflowEngineException("工作项挂起失败", exc);
				
				logException(wfe);
				
				throw wfe;
			}
			if (!System.String.IsNullOrEmpty(getActiveNode().NodeEvents.AfterSuspend))
			{
				//脚本
				runScript(getActiveNode().NodeEvents.AfterSuspend, "afterSuspend");
			}
		}
		
		/// <summary>判断后续工作项中是否有处于激活状态的工作项</summary>
		public bool NextNodeActived()
		{
			// True as soon as one item reached from this one is ACTIVE.
			EngineStorage storage = this.engine.StorageManager.EngineStorage;
			System.Collections.IList nextItems = storage.findNextItems(this);
			for (int i = 0, count = nextItems.Count; i < count; i++)
			{
				BaseWorkItem nextItem = (BaseWorkItem) nextItems[i];
				if (nextItem.getState() == EnumWorkItemState.ACTIVE)
					return true;
			}
			return false;
		}
		
		/// <summary>判断当前工作项是否可以取回</summary>
		public bool CanRetrieve()
		{
			// True only when every next item is ACTIVE; on meeting an automatic next item the
			// answer is taken from that item's own next items instead, and the loop ends there.
			// Example: [manual ACTIVE, automatic] returns the automatic item's result.
			EngineStorage storage = this.engine.StorageManager.EngineStorage;
			System.Collections.IList nextItems = storage.findNextItems(this);
			bool result = true;
			for (int i = 0; i < nextItems.Count; i++)
			{
				BaseWorkItem nextItem = (BaseWorkItem) nextItems[i];
				if (nextItem.getState() != EnumWorkItemState.ACTIVE)
					result = false;
				if ((System.Object) nextItem.NodeType == (System.Object) NodeType.AUTOMATIC)
					return nextItem.CanRetrieve();
			}
			return result;
		}
		
		/// <summary>取回当前工作项，删除其后续工作项并重新激活本工作项</summary>
		virtual public void  tryRetrieve(IMessageProcessor msgProcessor)
		{
			// Refused unless the process is active and the node allows retrieval. Deletes the
			// whole chain of items after this one and their links, then sets this item's stored
			// state to ACTIVE; the in-memory state is left as it was.
			if (msgProcessor == null)
				msgProcessor = this.engine.MessageProcessor;
			if (getProcessInstance().State != null && getProcessInstance().State != EnumProcessState.ACTIVE)
			{
				WorkflowEngineException wfe = new WorkflowEngineException("工作项所在流程未处于激活状态，不能执行的操作");

				logException(wfe);

				throw wfe;
			}
			if (!getActiveNode().allowRetrieve())
			{
				WorkflowEngineException wfe = new WorkflowEngineException("节点" + ActiveNodeName + "不允许取回操作");

				logException(wfe);

				throw wfe;
			}

			try
			{
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				if (storage == null)
					throw new WorkflowEngineException("没有获得工作流存储接口");
				try
				{
					System.Collections.IList nextItems = storage.findNextItems(this);
					int count = nextItems.Count;
					storage.beginTransaction();
					for (int i = 0; i < count; i++)
					{
						BaseWorkItem nextItem = (BaseWorkItem) nextItems[i];
						DeleteRelation(storage, this, nextItem);
					}
					storage.setWorkItemStatus(getGuid(), EnumWorkItemState.ACTIVE);
					storage.commit();
				}
				catch (System.Exception e)
				{
					storage.rollback();
					throw new WorkflowEngineException(e);
				}
				finally
				{
					storage.close();
				}
			}
			catch (WorkflowException exc)
			{
				WorkflowEngineException wfe = new WorkflowEngineException("工作项取回发生异常", exc);

				logException(wfe);

				throw wfe;
			}
		}
		
		/// <summary>递归删除后续工作项及其转移关系</summary>
		public void  DeleteRelation(EngineStorage storage, BaseWorkItem current, BaseWorkItem next)
		{
			// Depth-first: descendants of next are deleted before next itself, and each link from
			// current to next is removed after its item.
			System.Collections.IList nextItems = storage.findNextItems(next);
			if (nextItems.Count > 0)
			{
				foreach (System.Object item in nextItems)
				{
					DeleteRelation(storage, next, (BaseWorkItem) item);
				}
			}
			storage.beginTransaction();
			storage.deleteWorkItem(next.getGuid());
			storage.delItemRalation(current.getGuid(), next.getGuid());
		}
		
		/// <summary>将工作项中尚未完成工作的参与者移交给其他用户</summary>
		virtual public void  relegate(System.String former, System.String present)
		{
			// Hands the first record of former over to present, but only if former has not acted
			// yet (Action 0); an acted record or an absent user throws and is logged.
			for (int i = 0, count = participants.Count; i < count; i++)
			{
				ParticipantObject participant = (ParticipantObject) participants[i];
				if (participant.Userguid.Equals(former))
				{
					if (participant.Action == 0)
					{
						participant.Userguid = present;
						try
						{
							EngineStorage storage = this.engine.StorageManager.EngineStorage;
							try
							{
								storage.beginTransaction();
								storage.updateParticipantObject(participant);
								storage.commit();
							}
							catch (System.Exception e)
							{
								storage.rollback();
								throw e;
							}
							finally
							{
								storage.close();
							}
						}
						catch (System.Exception exc)
						{
							WorkflowEngineException wfe = new WorkflowEngineException("修改参与者失败", exc);

							logException(wfe);

							throw wfe;
						}
						return;
					}
					WorkflowEngineException finished = new WorkflowEngineException("参与者" + former + "已经完成工作，无需移交");

					logException(finished);

					throw finished;
				}
			}
			WorkflowEngineException notFound = new WorkflowEngineException("要移交的参与者不在该工作项的参与者列表内");

			logException(notFound);

			throw notFound;
		}
		
		/// <summary>结束工作项所属的流程实例</summary>
		virtual protected internal void  finishProcess(IMessageProcessor msgProcessor)
		{
			// Delegates to the process instance, passing this item as the one that ended it.
			getProcessInstance().finishProcess(this, msgProcessor);
		}
		
		/// <summary> 获取工作项对应的节点 </summary>
		virtual public com.miletra.dna.workflow.define.Node getActiveNode()
		{
			// The node is cached after the first lookup by activeNodeName; setActiveNode sets both
			// values together.
			if (activeNode == null)
				activeNode = Workflow.Nodes.find(activeNodeName);
			return activeNode;
		}
		
		/// <summary> 获取工作项所属的流程实例 </summary>
		virtual public ProcessInstance getProcessInstance()
		{
			// Loaded once by processGuid and cached. Errors go straight to engine.Logger because
			// logException itself calls getProcessInstance.
			if (process == null)
			{
				try
				{
					EngineStorage storage = this.engine.StorageManager.EngineStorage;
					try
					{
						process = storage.getProcessInstanceByGuid(processGuid, this.env);
					}
					finally
					{
						storage.close();
					}
				}
				catch (System.Exception ex)
				{
					WorkflowEngineException wfe = new WorkflowEngineException(ex, getGuid(), ProcessGuid, ActiveNodeName, null, 0L, this.env.getCurrentUser());
					this.engine.Logger.error(wfe);
					throw wfe;
				}
			}
			return process;
		}
		
		/// <summary> 获取工作项的标识 </summary>
		virtual public System.String getGuid()
		{
			return guid;
		}
		
		/// <summary> 获取工作项的开始时间 </summary>
		virtual public System.DateTime getStartTime()
		{
			return startTime;
		}
		
		/// <summary> 获取工作项的结束时间，未结束时返回2999-01-01 </summary>
		virtual public System.DateTime getFinishTime()
		{
			// MinValue means the item has not finished; 2999-01-01 is returned so open items
			// compare as later than any real date.
			if (finishTime == System.DateTime.MinValue)
				return new System.DateTime(2999, 1, 1);
			else
				return finishTime;
		}
		
		/// <summary> 获取工作项的参与者 </summary>
		virtual public System.Collections.IList getParticipant()
		{
			// The live list is returned, so callers such as sendBack and lock change the item's
			// records directly.
			return participants;
		}
		
		/// <summary> 获取当前进行工作的用户 </summary>
		virtual public System.String getLockedUser()
		{
			return lockedUser;
		}
		
		/// <summary> 获取工作项的状态 </summary>
		virtual public EnumWorkItemState getState()
		{
			return state;
		}
		
		/// <summary> 获取选择的业务动作标识 </summary>
		virtual public int getActionId()
		{
			return actionId;
		}
		
		/// <summary> 设置工作项的guid属性（供CompositeItem使用）
		/// @param guid 工作项标识
		/// </summary>
		virtual public void  setGuid(System.String guid)
		{
			this.guid = guid;
		}
		
		/// <summary> 设置工作项所属的流程实例，并设置对应的流程实例标识 </summary>
		virtual public void  setProcessInstance(ProcessInstance process)
		{
			this.process = process;
			processGuid = process.Guid;
		}
		
		/// <summary> 设置工作项对应的节点，并设置对应的节点名称</summary>
		virtual public void  setActiveNode(com.miletra.dna.workflow.define.Node active)
		{
			activeNode = active;
			activeNodeName = active.Name;
		}
		
		/// <summary> 设置工作项的开始时间 </summary>
		virtual public void  setStartTime(System.DateTime date)
		{
			this.startTime = date;
		}
		
		/// <summary> 设置工作项的结束时间 </summary>
		virtual public void  setFinishTime(System.DateTime date)
		{
			this.finishTime = date;
		}
		
		/// <summary> 设置工作项的参与者 </summary>
		virtual public void  setParticipant(System.Collections.IList participants)
		{
			this.participants = participants;
		}
		
		/// <summary> 设置当前进行工作的用户 </summary>
		virtual public void  setLockedUser(System.String user)
		{
			lockedUser = user;
		}
		
		/// <summary> 设置工作项的状态，如激活，挂起等 </summary>
		virtual public void  setState(EnumWorkItemState state)
		{
			this.state = state;
		}
		
		/// <summary> 设置选择的业务动作标识 </summary>
		virtual public void  setActionId(int id)
		{
			actionId = id;
		}
		
		/// <summary> 首次保存流程实例和工作项及维度属性信息 </summary>
		virtual protected internal void  saveFirst(EngineStorage storage)
		{
			// First save in one caller-owned transaction: the process instance records this guid
			// as its start item and is added, then each process parameter, then the item, then the
			// in-memory dimensions.
			getProcessInstance().StartWorkItem = guid;
			storage.addProcessInstance(getProcessInstance());
			System.Collections.Hashtable paramHash = getProcessInstance().ParamterMap;
			// Iterates over a copy of the keys; keys and values are cast to string, so non-string
			// parameters fail the cast.
			SupportClass.SetSupport set_Renamed = new SupportClass.HashSetSupport(new System.Collections.ArrayList(paramHash.Keys));
			System.Collections.IEnumerator iter = set_Renamed.GetEnumerator();
			while (iter.MoveNext())
			{
				System.Object key = iter.Current;
				storage.addParameter((System.String) key, (System.String) paramHash[(System.String) key], ProcessGuid);
			}
			storage.addWorkItem(this);
			System.Collections.ICollection coll = dm.Values;
			iter = coll.GetEnumerator();
			while (iter.MoveNext())
			{
				storage.addDimension((DimensionObject) iter.Current);
			}
			getProcessInstance().pm = null;
			// From here on the item uses storage for dimensions, activation and completion.
			isFirst_Renamed_Field = false;
		}
		
		/// <summary> 根据节点类型创建不同类型的工作项
		/// @param type	节点类型
		/// @param name	工作项对应节点名称
		/// @return 返回创建的工作项
		/// </summary>
		public static BaseWorkItem createWorkItem(NodeType type, WorkflowEnv env, WorkflowEngine engine)
		{
			// Maps the numeric node type to its subclass: 1 StartItem, 2 FinishItem, 3 AutoItem, 4
			// ManualItem, 5 SubflowItem, 6 RemoteSubflowItem, 7 RouteItem, 8 SplitItem, 9
			// JoinItem; any other value throws ArgumentException.
			BaseWorkItem item = null;
			switch ((int) type.Value)
			{
				
				case 3: 
					item = new com.miletra.dna.workflow.engine.item.AutoItem(env, engine);
					break;
				
				case 2: 
					item = new com.miletra.dna.workflow.engine.item.FinishItem(env, engine);
					break;
				
				case 9: 
					item = new com.miletra.dna.workflow.engine.item.JoinItem(env, engine);
					break;
				
				case 4: 
					item = new com.miletra.dna.workflow.engine.item.ManualItem(env, engine);
					break;
				
				case 6: 
					item = new com.miletra.dna.workflow.engine.item.RemoteSubflowItem(env, engine);
					break;
				
				case 7: 
					item = new com.miletra.dna.workflow.engine.item.RouteItem(env, engine);
					break;
				
				case 8: 
					item = new com.miletra.dna.workflow.engine.item.SplitItem(env, engine);
					break;
				
				case 1: 
					item = new com.miletra.dna.workflow.engine.item.StartItem(env, engine);
					break;
				
				case 5: 
					item = new com.miletra.dna.workflow.engine.item.SubflowItem(env, engine);
					break;
				
				default: 
					throw new System.ArgumentException("未知的节点类型");
				
			}
			return item;
		}
		/// <summary>记录日志操作-日志信息</summary>
		virtual protected internal void  logException(System.String message)
		{
			// Each overload attaches item guid, process guid, node name, workflow guid, version
			// and current user to the error; a WorkflowEngineException raised while building it,
			// for example when loading the process, is rethrown wrapped.
			try
			{
				WorkflowEngineException ex = new WorkflowEngineException(message, getGuid(), ProcessGuid, ActiveNodeName, getProcessInstance().WorkflowGuid, getProcessInstance().WorkflowVersion, this.env.getCurrentUser());
				this.engine.Logger.error(ex);
			}
			catch (WorkflowEngineException ex)
			{
				throw new WorkflowEngineException("记录日志时发生异常", ex);
			}
		}
		
		/// <summary>记录日志操作－异常类</summary>
		virtual protected internal void  logException(System.Exception exception)
		{
			try
			{
				WorkflowEngineException ex = new WorkflowEngineException(exception, getGuid(), ProcessGuid, ActiveNodeName, getProcessInstance().WorkflowGuid, getProcessInstance().WorkflowVersion, this.env.getCurrentUser());
				this.engine.Logger.error(ex);
			}
			catch (WorkflowEngineException ex)
			{
				throw new WorkflowEngineException("记录日志时发生异常", ex);
			}
		}
		
		/// <summary>记录日志操作-日志信息和异常类</summary>
		virtual protected internal void  logException(System.String message, System.Exception exception)
		{
			try
			{
				WorkflowEngineException ex = new WorkflowEngineException(message, exception, getGuid(), ProcessGuid, ActiveNodeName, getProcessInstance().WorkflowGuid, getProcessInstance().WorkflowVersion, this.env.getCurrentUser());
				this.engine.Logger.error(ex);
			}
			catch (WorkflowEngineException ex)
			{
				throw new WorkflowEngineException("记录日志时发生异常", ex);
			}
		}

		/// <summary>向当前工作项中增加时间事件 </summary>
		virtual protected internal void addAndScheduleEvent()
		{
			// Stores and schedules one timer record per time event of the node, each in its own
			// transaction. Failures are logged and printed but never rethrown, so activation goes
			// on without those timers.
			try
			{
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				try
				{
					com.miletra.dna.workflow.define.TimeEvents events = getActiveNode().TimeEvents;
					com.miletra.dna.workflow.define.TimeEvent[] evlist = events.toArray();
					for (int i = 0, count = evlist.Length; i < count; i++)
					{
						com.miletra.dna.workflow.define.TimeEvent event_Renamed = evlist[i];
						TimeEventObject time_Renamed = new TimeEventObject();
						time_Renamed.Guid = System.Guid.NewGuid().ToString("N");
						// MaxCount is cast to int to become the allowed number of executions.
						time_Renamed.ExecTimes = (int) event_Renamed.MaxCount;
						time_Renamed.Name = event_Renamed.Name;
						time_Renamed.WorkItemGuid = getGuid();
						RunTimeEventTask task = new RunTimeEventTask(this.engine, time_Renamed, event_Renamed.Script);
						// The first due time is computed from the current time and the event
						// definition.
						System.DateTime dt = RunTimeEventTask.calcDateTime(System.DateTime.Now, event_Renamed);
						time_Renamed.NextExec = dt;
						storage.beginTransaction();
						try
						{
							storage.addTimeEvent(time_Renamed);
							// The stored event and the scheduled timer must agree, so the commit
							// follows scheduling; the timer gets the due time.
							com.miletra.dna.workflow.bridge.BridgeManager.scheduleTimer(task, ref dt);
							storage.commit();
						}
						catch (StorageException e)
						{
							storage.rollback();
							throw e;
						}
					}
				}
				finally
				{
					storage.close();
				}
			}
			catch (System.Exception exc)
			{
				logException("记录时间事件时出现错误，工作项继续执行，但是相关的时间事件不会被执行", exc);
				SupportClass.WriteStackTrace(exc, System.Console.Error);
			}
		}

        private void runScript(string script, string name)
        {
            throw new NotSupportedException("不支持脚本");
        }
	}
}
