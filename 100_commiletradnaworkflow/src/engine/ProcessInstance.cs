/*
 * Represents one running instance of a workflow definition and drives its life cycle. start builds
 * and activates the first work item. suspend, resume and stop change the stored status inside
 * storage transactions, and finishProcess or finishSubflow close the instance out. Parameter
 * values are read and written as strings: in the in-memory pm table once initParameter has filled
 * it, or through EngineStorage while pm is null, with getParam and setParam converting by the
 * parameter's declared data type. Each storage operation fetches an EngineStorage from the engine
 * and closes it in a finally block, and most failures pass through logException, which logs them
 * with the instance and workflow identifiers before they are thrown.
 */
namespace com.miletra.dna.workflow.engine
{
	using Hashtable = System.Collections.Hashtable;
	using IList = System.Collections.IList;
	using DateTimeFormatInfo = System.Globalization.DateTimeFormatInfo;
	using TextWriter = System.IO.TextWriter;
	using DateTime = System.DateTime;
	using Guid = System.Guid;
	using Workflow = com.miletra.dna.workflow.define.Workflow;
	using Dimension = com.miletra.dna.workflow.define.Dimension;
	using Node = com.miletra.dna.workflow.define.Node;
	using Transition = com.miletra.dna.workflow.define.Transition;
	using MapParameterType = com.miletra.dna.workflow.define.MapParameterType;
	using MapType = com.miletra.dna.workflow.define.MapType;
	using Parameter = com.miletra.dna.workflow.define.Parameter;
	using Parameters = com.miletra.dna.workflow.define.Parameters;
	using ParameterMap = com.miletra.dna.workflow.define.ParameterMap;
	using ParameterMaps = com.miletra.dna.workflow.define.ParameterMaps;
	using FinishItem = com.miletra.dna.workflow.engine.item.FinishItem;
	using DimensionObject = com.miletra.dna.workflow.engine.object_Renamed.DimensionObject;
	using SubflowFinishEvent = com.miletra.dna.workflow.event_Renamed.SubflowFinishEvent;
	using RemoteSubflowCallInfo = com.miletra.dna.workflow.engine.remote.RemoteSubflowCallInfo;
	using RemoteWorkflowManager = com.miletra.dna.workflow.engine.remote.RemoteWorkflowManager;
	using EngineStorage = com.miletra.dna.workflow.storage.EngineStorage;
	using StorageException = com.miletra.dna.workflow.storage.StorageException;
	
	[System.Serializable]
	public class ProcessInstance:Process
	{
		
		private const long serialVersionUID = - 9102806045777270145L;
		/// <summary>
		/// Text format for DATETIME parameters. getParam parses with it and setParam formats with
		/// it, so stored date strings must match it exactly.
		/// </summary>
		public const System.String DATE_PATTERN = "yyyy-MM-dd HH:mm:ss";
		private System.String guid;
		private System.String workflowGuid;
		private long workflowVersion;
		private Workflow workflow;
		private System.String sponsor;
		private System.DateTime startTime;
		private System.DateTime finishTime;
		private int overtime;
		private System.String startWorkItem;
		/// <summary>
		/// In-memory state, updated by start, suspend and resume; currentState reads the stored
		/// status instead, so the two can differ.
		/// </summary>
		private EnumProcessState state;
		/// <summary>
		/// Set only for instances started as subflows. Non-null makes Subflow true, and a
		/// RemoteSubflowCallInfo also makes RemoteSubflow true.
		/// </summary>
		private SubflowCallInfo subflowCallInfo;
		/// <summary>
		/// Outcome code passed to the calling work item's complete in finishSubflow.
		/// </summary>
		private int result;
		private WorkflowEnv env;
		private WorkflowEngine engine;
		private System.String workRef;
		private bool ignoreCommission;
		/// <summary>
		/// Parameter values as strings, keyed by name. It is null until initParameter runs, and
		/// while it is null getParamString and setParamString go to storage instead.
		/// </summary>
		internal Hashtable pm;
		/// <summary>
		/// Extra DimensionObject entries that start adds to the first work item after the
		/// workflow's own dimensions; each element is cast, so any other type throws
		/// InvalidCastException there.
		/// </summary>
		private IList dlist;
		
		public virtual WorkflowEngine Engine
		{
			get
			{
				return this.engine;
			}
			
		}
		public virtual bool IgnoreCommission
		{
			set
			{
				ignoreCommission = value;
			}
			
			get
			{
				return ignoreCommission;
			}
			
		}
		public virtual System.String WorkRef
		{
			set
			{
				workRef = value;
			}
			
			get
			{
				return workRef;
			}
			
		}
		public virtual IList AdditionalDimensions
		{
			set
			{
				dlist = value;
			}
			
		}
		public virtual Hashtable ParamterMap
		{
			get
			{
				return pm;
			}
			
		}
		public virtual int Result
		{
			set
			{
				result = value;
			}
			
			get
			{
				return result;
			}
			
		}
		public virtual System.String Guid
		{
			set
			{
				guid = value;
			}
			
			get
			{
				return guid;
			}
			
		}
		public virtual System.String WorkflowGuid
		{
			set
			{
				workflowGuid = value;
			}
			
			get
			{
				return workflowGuid;
			}
			
		}
		public virtual long WorkflowVersion
		{
			set
			{
				workflowVersion = value;
			}
			
			get
			{
				return workflowVersion;
			}
			
		}
		public virtual Workflow Workflow
		{
			// Setting the definition also copies its Guid and Version, so a later lazy reload
			// finds the same definition; a null value throws on value.Guid.
			set
			{
				this.workflow = value;
				workflowGuid = value.Guid;
				workflowVersion = value.Version;
			}
			
			// Loads the definition on first use from WorkflowStorage by workflowGuid and
			// workflowVersion and caches it in the field; a StorageException is wrapped as
			// WorkflowEngineException.
			get
			{
				if (this.workflow == null)
				{
					try
					{
						com.miletra.dna.workflow.storage.WorkflowStorage storage = this.engine.StorageManager.WorkflowStorage;
						this.workflow = storage.open(workflowGuid, workflowVersion);
					}
					catch (StorageException e)
					{
						throw new WorkflowEngineException(e);
					}
				}
				return this.workflow;
			}
			
		}
		public virtual System.String Sponsor
		{
			set
			{
				sponsor = value;
			}
			
			get
			{
				return sponsor;
			}
			
		}
		public virtual System.DateTime StartTime
		{
			set
			{
				startTime = value;
			}
			
			get
			{
				return startTime;
			}
			
		}
		public virtual System.DateTime FinishTime
		{
			set
			{
				finishTime = value;
			}
			
			get
			{
				return finishTime;
			}
			
		}
		public virtual EnumProcessState State
		{
			set
			{
				state = value;
			}
			
			get
			{
				return state;
			}
			
		}
		public virtual int Overtime
		{
			set
			{
				overtime = value;
			}
			
			get
			{
				return overtime;
			}
			
		}
		public virtual System.String StartWorkItem
		{
			set
			{
				startWorkItem = value;
			}
			
			get
			{
				return startWorkItem;
			}
			
		}
		/// <summary>
		/// Reads this instance's history items from storage on every call, without caching. A null
		/// storage and any other failure are rethrown through logException, which also wraps the
		/// exception thrown for the null storage.
		/// </summary>
		public virtual IList Histories
		{
			get
			{
				try
				{
					EngineStorage storage = this.engine.StorageManager.EngineStorage;
					if (storage == null)
						throw new WorkflowEngineException("没有获得引擎存储接口");
					try
					{
						return storage.getHistoryItems(guid, this.env);
					}
					finally
					{
						storage.close();
					}
				}
				catch (System.Exception e)
				{
					throw logException(e);
				}
			}
			
		}
		public virtual bool Subflow
		{
			get
			{
				return !(subflowCallInfo == null);
			}
			
		}
		public virtual bool RemoteSubflow
		{
			get
			{
				return subflowCallInfo is RemoteSubflowCallInfo;
			}
			
		}
		
		/// <summary>
		/// Both arguments are required because storage, logging and the current user all come from
		/// them; either being null throws NullReferenceException.
		/// </summary>
		public ProcessInstance(WorkflowEnv env, WorkflowEngine engine)
		{
			bool tempBool;
			tempBool = !(env == null);
			if (!tempBool)
				throw new System.NullReferenceException("构造流程实例需要工作流环境，工作流环境接口不能为空");
			tempBool = !(engine == null);
			if (!tempBool)
				throw new System.NullReferenceException("构造流程实例需要工作流引擎实例，工作流引擎不能为空");
			this.env = env;
			this.engine = engine;
		}
		
		/// <summary>
		/// Fills pm with one entry per workflow parameter, using the declared default or, when
		/// there is none, a type-based string. BOOLEAN gets "false", INT and DOUBLE get "0", and
		/// STRING, ARRAY, DATETIME and any other type get an empty string. From then on parameter
		/// reads and writes stay in memory rather than going to storage.
		/// </summary>
		internal virtual void  initParameter()
		{
			pm = new Hashtable();
			Parameters parameters = Workflow.Parameters;
			Parameter[] parameterArray = parameters.toArray();
			for (int i = 0, size = parameterArray.Length; i < size; i++)
			{
				Parameter parameter = parameterArray[i];
				if (parameter.DefaultValue != null)
					pm[parameter.Name] = parameter.DefaultValue;
				else
				{
					System.String defaultValue = "";
					switch (parameter.DataType.Value)
					{
						
						case com.miletra.dna.workflow.define.DataType_Fields.BOOLEAN:
							defaultValue = "false";
							break;
						
						case com.miletra.dna.workflow.define.DataType_Fields.STRING:
						case com.miletra.dna.workflow.define.DataType_Fields.ARRAY:
						case com.miletra.dna.workflow.define.DataType_Fields.DATETIME:
							defaultValue = "";
							break;
						
						case com.miletra.dna.workflow.define.DataType_Fields.INT:
						case com.miletra.dna.workflow.define.DataType_Fields.DOUBLE:
							defaultValue = "0";
							break;
						}
					pm[parameter.Name] = defaultValue;
				}
			}
		}
		
		/// <summary> 开始流程
		/// 
		/// </summary>
		/// <param name="msgProcessor">消息处理接口
		/// </param>
		/// <returns> 开始工作项
		/// </returns>
		/// <exception cref="WorkflowException">工作流异常
		/// </exception>
		public virtual WorkItem start(IMessageProcessor msgProcessor)
		{
			//获得开始节点
			bool tempBool = false;
			// A null processor falls back to the engine's default one; suspend, resume, stop and
			// the finish methods use the same fallback.
			tempBool = !(msgProcessor == null);
			if (!tempBool)
				msgProcessor = this.engine.MessageProcessor;
			// A null state counts as INITIATED, so a freshly built instance can start; any other
			// state means it already ran, and start refuses.
			tempBool = !(state == null);
			if (!tempBool)
				state = EnumProcessState.INITIATED;
			tempBool = state == EnumProcessState.INITIATED;
			if (!tempBool)
				throw logException("流程实例已经开始或结束");
			// Uses the field directly, not the lazy Workflow property, so the definition must be
			// set through the Workflow setter beforehand.
			tempBool = !(this.workflow == null);
			if (!tempBool)
				throw logException("未关联Workflow对象，流程实例无法启动");
			Node startNode = this.workflow.Nodes.StartNode;
			tempBool = !(startNode == null);
			if (!tempBool)
				throw logException("无法找到开始节点，流程实例无法启动");
			// The first work item is not the start node itself but the tail of the start node's
			// first outgoing transition; any further outgoing transitions are ignored here.
			Transition inTransition = startNode.OutTransitions.get_Renamed(0);
			Node node = inTransition.TailNode;
			
			//创建开始工作项
			BaseWorkItem startWorkItem = BaseWorkItem.createWorkItem(node.NodeType, this.env, this.engine);
			// The "N" format gives 32 hex digits with no hyphens.
			startWorkItem.setGuid(System.Guid.NewGuid().ToString("N"));
			startWorkItem.FirstItem = this;
			startWorkItem.setActiveNode(node);
			System.DateTime now = System.DateTime.Now;
			startWorkItem.setStartTime(now);
			
			//新建所有维度
			Dimension[] dimensionArray = this.workflow.Dimensions.toArray();
			for (int i = 0, size = dimensionArray.Length; i < size; i++)
			{
				Dimension dimension = dimensionArray[i];
				DimensionObject object_Renamed = new DimensionObject();
				object_Renamed.DataType = dimension.DataType;
				object_Renamed.Name = dimension.Name;
				object_Renamed.Value = dimension.DefaultValue;
				object_Renamed.WorkitemGuid = startWorkItem.getGuid();
				startWorkItem.setDimensionObject(object_Renamed);
			}
			if (dlist != null)
			{
				for (int i = 0, size = dlist.Count; i < size; i++)
				{
					startWorkItem.setDimensionObject((DimensionObject) dlist[i]);
				}
			}
			
			//初始化参与者
			try
			{
				// A participant setup failure is logged with the item, instance and workflow
				// identifiers and rethrown before the state is touched, so the instance stays
				// INITIATED.
				startWorkItem.initParticipant();
			}
			catch (WorkflowEngineException e)
			{
				this.engine.Logger.error(e, startWorkItem.getGuid(), Guid, startWorkItem.ActiveNodeName, WorkflowGuid, WorkflowVersion, this.env.getCurrentUser());
				throw e;
			}
			
			//尝试活动该工作项
			try
			{
				// State becomes ACTIVE before activation so that code running inside activate sees
				// a running instance. A WorkflowException puts it back to INITIATED, which lets
				// the INITIATED check above pass on a later start.
				state = EnumProcessState.ACTIVE;
				startWorkItem.activate(msgProcessor);
			}
			catch (WorkflowException e)
			{
				state = EnumProcessState.INITIATED;
				throw e;
			}
			
			return (WorkItem) startWorkItem;
		}
		
		/// <summary> 挂起流程实例，如果被挂起流程是处于运行状态，则将该流程设置为挂起状态
		/// 如果该流程不处于运行状态，则抛出异常
		/// </summary>
		/// <param name="msgProcessor">
		/// </param>
		public virtual void  suspend(IMessageProcessor msgProcessor)
		{
			try
			{
				bool tempBool;
				tempBool = !(msgProcessor == null);
				if (!tempBool)
					msgProcessor = this.engine.MessageProcessor;
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				tempBool = !(storage == null);
				if (!tempBool)
					throw new WorkflowEngineException("没有获得工作流存储接口");
				try
				{
					// The check uses the stored status rather than the in-memory state field, and
					// it runs before the transaction begins.
					EnumProcessState currentstate = storage.getProcessInstanceStatus(guid);
					tempBool = currentstate == EnumProcessState.ACTIVE;
					if (!tempBool)
						throw new WorkflowEngineException("挂起流程失败,流程实例处于非运行状态");
					storage.beginTransaction();
					storage.setProcessInstanceStatus(guid, EnumProcessState.SUSPENDED);
					state = EnumProcessState.SUSPENDED;
					// For a remote subflow the parent is notified inside the transaction. A
					// notification failure is only reported through msgProcessor.error and does
					// not stop the commit.
					tempBool = !RemoteSubflow;
					if (!tempBool)
					{
						//是一个远程子流程，那么通知父流程，其状态被用户手动挂起
						try
						{
							this.engine.RemoteManager.sendNotify(this, null, 132098, "远程子流程被用户强制挂起", null, msgProcessor);
						}
						catch (System.Exception e)
						{
							msgProcessor.error(18219009, 3, "将状态报告给父流程失败:" + e.Message, this);
						}
					}
					storage.commit();
				}
				catch (StorageException e)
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
				throw logException(e);
			}
			
		}
		
		/// <summary> 恢复流程实例，如果被挂起流程是处于挂起状态，则将该流程设置为运行状态
		/// 如果该流程不处于挂起状态，则抛出异常
		/// </summary>
		/// <param name="msgProcessor">
		/// </param>
		public virtual void  resume(IMessageProcessor msgProcessor)
		{
			try
			{
				bool tempBool;
				tempBool = !(msgProcessor == null);
				if (!tempBool)
					msgProcessor = this.engine.MessageProcessor;
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				tempBool = !(storage == null);
				if (!tempBool)
					throw new WorkflowEngineException("没有获得工作流存储接口");
				try
				{
					// Mirrors suspend: only a stored SUSPENDED status may be resumed, and the
					// stored and in-memory states both become ACTIVE in one transaction.
					EnumProcessState currentstate = storage.getProcessInstanceStatus(guid);
					tempBool = currentstate == EnumProcessState.SUSPENDED;
					if (!tempBool)
						throw new WorkflowEngineException("恢复流程失败,流程实例处于挂起状态");
					storage.beginTransaction();
					storage.setProcessInstanceStatus(guid, EnumProcessState.ACTIVE);
					state = EnumProcessState.ACTIVE;
					tempBool = !RemoteSubflow;
					if (!tempBool)
					{
						//是一个远程子流程，那么通知父流程，其状态被用户手动恢复
						try
						{
							this.engine.RemoteManager.sendNotify(this, null, 131586, "远程子流程被用户手动恢复", null, msgProcessor);
						}
						catch (System.Exception e)
						{
							msgProcessor.error(18219009, 3, "将状态报告给父流程失败:" + e.Message, this);
						}
					}
					storage.commit();
				}
				catch (StorageException e)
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
				throw logException(e);
			}
		}
		
		/// <summary> 终止流程实例，如果流程正在运行或者处于挂起状态就将其终止
		/// 如果已经完成或者已经终止，抛出异常
		/// </summary>
		/// <param name="msgProcessor">
		/// </param>
		public virtual void  stop(IMessageProcessor msgProcessor)
		{
			try
			{
				bool tempBool;
				tempBool = !(msgProcessor == null);
				if (!tempBool)
					msgProcessor = this.engine.MessageProcessor;
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				tempBool = !(storage == null);
				if (!tempBool)
					throw new WorkflowEngineException("没有获得工作流存储接口");
				try
				{
					// Only COMPLETED is refused; any other stored status passes. Items are
					// terminated before the status change, within the same transaction. Only the
					// stored status changes here; the state field keeps its old value.
					EnumProcessState currentstate = storage.getProcessInstanceStatus(guid);
					tempBool = !(currentstate == EnumProcessState.COMPLETED);
					if (!tempBool)
						throw new WorkflowEngineException("终止流程失败,流程实例已经完成");
					storage.beginTransaction();
					storage.terminiateProcessItems(guid);
					storage.setProcessInstanceStatus(guid, EnumProcessState.TERMINIATED);
					storage.commit();
				}
				catch (StorageException e)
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
				throw logException(e);
			}
		}
		
		/// <summary>
		/// Always asks storage, so the result can differ from the State property, which reflects
		/// only this object's own changes.
		/// </summary>
		public virtual EnumProcessState currentState()
		{
			try
			{
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				if (storage == null)
					throw new WorkflowEngineException("没有获得工作流存储接口");
				try
				{
					return storage.getProcessInstanceStatus(guid);
				}
				finally
				{
					storage.close();
				}
			}
			catch (System.Exception e)
			{
				throw logException(e);
			}
		}
		
		/// <summary> 获得流程实例的参数值，如果该参数不存在，则抛出异常
		/// 该方法会根据参数的数据类型进行一定的转换，比如如果数据类型是整形，则会将其转换为整数，如果是日期类型转换
		/// 为Date引用
		/// 所以该方法只会适合业务逻辑代码使用
		/// </summary>
		/// <param name="name">参数名
		/// </param>
		/// <returns> 参数代表的值
		/// </returns>
		public virtual System.Object getParam(System.String name)
		{
			return getParam(name, false);
		}
		
		/// <summary>
		/// With force set, the raw string is returned without looking up the definition, so an
		/// unknown name gives whatever storage or pm holds, which is null for a missing pm key.
		/// Otherwise the name must be declared, and the string is converted. BOOLEAN compares
		/// case-insensitively with "true", so "True" gives true and "yes" gives false. DATETIME
		/// parses with DATE_PATTERN, INT and DOUBLE use the standard parsers, and STRING, ARRAY and
		/// other types come back unchanged.
		/// </summary>
		public virtual System.Object getParam(System.String name, bool force)
		{
			if (force)
				return getParamString(name);
			Parameter parameter = Workflow.Parameters.find(name);
			if (parameter == null)
			{
				throw new WorkflowEngineException("不存在名为" + name + "的参数");
			}
			System.String svalue = getParamString(parameter.Name);
			try
			{
				switch (parameter.DataType.Value)
				{
					
					case com.miletra.dna.workflow.define.DataType_Fields.BOOLEAN: 
						return svalue.ToUpper().Equals("TRUE");
					
					case com.miletra.dna.workflow.define.DataType_Fields.DATETIME: 
						try
						{
							System.DateTime date = System.DateTime.ParseExact(svalue, DATE_PATTERN, new DateTimeFormatInfo());
							return date;
						}
						catch (System.FormatException e)
						{
							throw new WorkflowEngineException("日期类型格式不正确，无法解析", e);
						}
					
					case com.miletra.dna.workflow.define.DataType_Fields.DOUBLE: 
						return System.Double.Parse(svalue);
					
					case com.miletra.dna.workflow.define.DataType_Fields.INT: 
						return System.Int32.Parse(svalue);
					
					case com.miletra.dna.workflow.define.DataType_Fields.ARRAY: 
					case com.miletra.dna.workflow.define.DataType_Fields.STRING: 
					default: 
						return svalue;
					
				}
			}
			catch (System.FormatException e)
			{
				throw logException("数字类型的参数" + name + "格式不正确，无法解析", e);
			}
		}
		
		/// <summary> 设置流程实例的参数，如果该参数不存在，则抛出异常
		/// 该方法会根据参数的数据类型进行一定的转换，比如如果数据类型是整形，那么实参也要是整型
		/// 所以该方法只会适合业务逻辑代码使用
		/// </summary>
		/// <param name="name">参数名
		/// </param>
		/// <param name="value_Renamed">参数值
		/// </param>
		public virtual void  setParam(System.String name, System.Object value_Renamed)
		{
			setParam(name, value_Renamed, false);
		}
		
		/// <summary>
		/// With force set, the value is stored as its ToString text, or null, with no definition
		/// check. Otherwise DATETIME values must be DateTime and are written in DATE_PATTERN. All
		/// other types store ToString, so an int 5 becomes "5" and true becomes "True", which
		/// getParam reads back as true because it upper-cases the text.
		/// </summary>
		public virtual void  setParam(System.String name, System.Object value_Renamed, bool force)
		{
			if (force)
			{
				setParamString(name, value_Renamed != null?value_Renamed.ToString():null);
				return ;
			}
			
			Parameter parameter = Workflow.Parameters.find(name);
			if (parameter == null)
				throw new WorkflowEngineException("不存在名为" + name + "的参数");
			switch (parameter.DataType.Value)
			{
				
				case com.miletra.dna.workflow.define.DataType_Fields.DATETIME: 
					System.DateTime date = (System.DateTime) value_Renamed;
					System.String tempSvalue = date.ToString(DATE_PATTERN);
					setParamString(name, tempSvalue);
					return ;
				
				case com.miletra.dna.workflow.define.DataType_Fields.BOOLEAN: 
				case com.miletra.dna.workflow.define.DataType_Fields.DOUBLE: 
				case com.miletra.dna.workflow.define.DataType_Fields.INT: 
				case com.miletra.dna.workflow.define.DataType_Fields.ARRAY: 
				case com.miletra.dna.workflow.define.DataType_Fields.STRING: 
				default: 
				{
					setParamString(name, value_Renamed.ToString());
					break;
				}
				
			}
		}
		
		/// <summary> 从存储接口获得参数字符串值
		/// </summary>
		/// <param name="name">
		/// </param>
		/// <returns>
		/// </returns>
		internal virtual System.String getParamString(System.String name)
		{
			// The storage handle is opened and closed even when the value comes from pm.
			bool useStorage = pm == null;
			try
			{
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				try
				{
					System.String svalue = null;
					if (useStorage)
						svalue = storage.readParameter(name, Guid);
					else
					{
						svalue = (System.String) pm[name];
					}
					
					if (WorkflowEngine.DEBUG)
					{
						System.Console.Out.WriteLine("【工作流引擎】流程实例『" + guid + "，" + useStorage + "』获取参数『" + name + "』值为『" + svalue + "』");
					}
					return svalue;
				}
				finally
				{
					storage.close();
				}
			}
			catch (System.Exception e)
			{
				throw logException(e);
			}
		}
		
		/// <summary> 设置参数的字符串值到存储接口
		/// </summary>
		/// <param name="name">
		/// </param>
		/// <param name="value_Renamed">
		/// </param>
		internal virtual void  setParamString(System.String name, System.String value_Renamed)
		{
			bool useStorage = pm == null;
			if (WorkflowEngine.DEBUG)
			{
				System.Console.Out.WriteLine("【工作流引擎】流程实例『" + guid + "，" + useStorage + "』参数『" + name + "』修改为『" + value_Renamed + "』");
			}
			// With pm null, the value is saved in its own storage transaction; otherwise only the
			// in-memory table changes and nothing reaches storage here.
			if (useStorage)
			{
				try
				{
					EngineStorage storage = this.engine.StorageManager.EngineStorage;
					try
					{
						storage.beginTransaction();
						storage.saveParameter(name, value_Renamed, Guid);
						storage.commit();
					}
					catch (StorageException e)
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
					throw logException(e);
				}
			}
			else
			{
				pm[name] = value_Renamed;
			}
		}
		
		/// <summary> 获得当前流程实例下所有活动的工作项
		/// 
		/// </summary>
		/// <returns> 活动工作项的列表
		/// </returns>
		/// <exception cref="WorkflowException">没有存储能力(StorageExeption)或者在存储过程中的出现的其他异常分装(如DBExeption)
		/// </exception>
		public virtual IList activeWorks()
		{
			try
			{
				// Asks storage on every call for the active items of this instance's guid and
				// closes the storage afterwards.
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				if (storage == null)
					throw new WorkflowEngineException("没有获得工作流存储接口");
				try
				{
					return storage.getActiveItems(guid, this.env);
				}
				finally
				{
					storage.close();
				}
			}
			catch (System.Exception e)
			{
				throw logException(e);
			}
		}
		
		/// <summary>
		/// Picks the item of the named node with the latest start time. With start times t1 earlier
		/// than t2, the t2 item wins; on equal times the earlier one in the list stays, and with no
		/// matches it returns null. Only StorageException is wrapped here; other errors pass
		/// through unlogged.
		/// </summary>
		public virtual WorkItem findLastWorkItem(System.String name)
		{
			try
			{
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				try
				{
				IList workItems = storage.findItemsByNodeName(name, Guid, this.env);
				BaseWorkItem result = null;
				for (int i = 0, size = workItems.Count; i < size; i++)
				{
					BaseWorkItem workItem = (BaseWorkItem) workItems[i];
					if (result == null)
						result = workItem;
					if (result.getStartTime() < workItem.getStartTime())
						result = workItem;
				}
				return (WorkItem) result;
				}
				finally
				{
					storage.close();
				}
			}
			catch (StorageException e)
			{
				throw new WorkflowEngineException(e);
			}
		}
		
		
		/// <summary> 结束流程实例，并设置流程实例的结束状态
		/// </summary>
		/// <param name="msgProcessor">
		/// </param>
		internal virtual void  finishProcess(WorkItem finishItem, IMessageProcessor msgProcessor)
		{
			try
			{
				bool tempBool;
				tempBool = !(msgProcessor == null);
				if (!tempBool)
					msgProcessor = this.engine.MessageProcessor;
				EngineStorage storage = this.engine.StorageManager.EngineStorage;
				tempBool = !(storage == null);
				if (!tempBool)
					throw new WorkflowEngineException("没有获得引擎存储接口");
				try
				{
					storage.beginTransaction();
					state = EnumProcessState.COMPLETED;
					finishTime = System.DateTime.Now;
					storage.modifyProcessInstance(this);
					storage.terminiateProcessItems(guid);
					storage.commit();
				}
				catch (StorageException e)
				{
					storage.rollback();
					throw new WorkflowEngineException(e);
				}
				finally
				{
					storage.close();
				}
			}
			catch (StorageException e)
			{
				throw new WorkflowEngineException(e);
			}
		}
		
		
		/// <summary>
		/// Returns control to the caller of a subflow. A remote subflow hands the finishing item to
		/// the RemoteWorkflowManager, and fails with an identified error when there is no manager.
		/// A local asynchronous subflow returns here with nothing more done. A local synchronous
		/// one raises a SubflowFinishEvent, loads the calling work item, copies mapped outputs and
		/// the finishing item's dimensions onto it, and then completes it with Result.
		/// </summary>
		public virtual void  finishSubflow(FinishItem finishItem, IMessageProcessor msgProcessor)
		{
			bool tempBool;
			tempBool = Subflow;
			if (!tempBool)
				throw new WorkflowEngineException("『工作流引擎』【无法结束子流程】当前流程实例不是一个子流程");
			tempBool = !(msgProcessor == null);
			if (!tempBool)
				msgProcessor = this.engine.MessageProcessor;
			
			tempBool = !RemoteSubflow;
			if (!tempBool)
			{
				//如果远程工作流没有启用的话，不能进行远程回传
				RemoteWorkflowManager manager = this.engine.RemoteManager;
				tempBool = !(manager == null);
				if (!tempBool)
				{
					System.String message = "『工作流引擎』【远程模式未启用】";
					throw new WorkflowIdentifiedErrorException(17825793, 2, message, this);
				}
				
				manager.sendback(finishItem, msgProcessor);
			}
			else
			{
				tempBool = !subflowCallInfo.Async;
				if (!tempBool)
					return ;
				
				//发通知消息给父流程
				msgProcessor.nodity(new SubflowFinishEvent(guid, this, subflowCallInfo.ItemID));
				BaseWorkItem tempWorkItem = (BaseWorkItem) this.engine.loadWorkItem(subflowCallInfo.ItemID, null);
				// Only the first binding work of the calling node is consulted for parameter maps.
				ParameterMaps parameterMaps = tempWorkItem.getActiveNode().BindingWorks.get_Renamed(0).ParameterMaps;
				ParameterMap[] pmArray = parameterMaps.toArray();
				for (int i = 0, size = pmArray.Length; i < size; i++)
				{
					ParameterMap pm = pmArray[i];
					//该参数对应调用节点定义的参数输出
					tempBool = pm.MapType == MapType.OUT || pm.MapType == MapType.INOUT;
					if (!tempBool)
						continue;
					
					// 输出的是工作流变量
					tempBool = pm.ParamType == MapParameterType.PARAMETER;
					if (tempBool)
					{
						tempWorkItem.getProcessInstance().setParam(pm.FlowParam, getParam(pm.WorkParam));
					}
				}
				
				System.Collections.IList dimensions = null;
				// A storage failure while reading the finishing item's dimensions is only printed
				// to standard error, and the calling item is then completed without those
				// dimensions.
				try
				{
					EngineStorage storage = this.engine.StorageManager.EngineStorage;
					try
					{
						dimensions = storage.getWorkItemDimensions(finishItem.getGuid());
					}
					finally
					{
						storage.close();
					}
				}
				catch (StorageException e)
				{
					System.Console.Error.WriteLine(e.StackTrace);
				}
				if (dimensions != null)
				{
					for (int i = 0, size = dimensions.Count; i < size; i++)
					{
						tempWorkItem.setDimensionObject((DimensionObject) dimensions[i]);
					}
				}
				tempWorkItem.complete(Result, msgProcessor);
			}
		}
		
		/// <summary>
		/// Builds a WorkflowEngineException tagged with this instance's guid, the workflow guid and
		/// version and the current user, logs it, and returns it for the caller to throw. The other
		/// two overloads do the same with a cause attached.
		/// </summary>
		private WorkflowEngineException logException(System.String message)
		{
			WorkflowEngineException exception = new WorkflowEngineException(message, null, Guid, null, WorkflowGuid, WorkflowVersion, this.env.getCurrentUser());
			this.engine.Logger.error(exception);
			return exception;
		}
		
		private WorkflowEngineException logException(System.Exception exception)
		{
			WorkflowEngineException workflowException = new WorkflowEngineException(exception, null, Guid, null, WorkflowGuid, WorkflowVersion, this.env.getCurrentUser());
			this.engine.Logger.error(workflowException);
			return workflowException;
		}
		
		private WorkflowEngineException logException(System.String message, System.Exception exception)
		{
			WorkflowEngineException workflowException = new WorkflowEngineException(message, exception, null, Guid, null, WorkflowGuid, WorkflowVersion, this.env.getCurrentUser());
			this.engine.Logger.error(workflowException);
			return workflowException;
		}
		
		/// <summary> 获得启动子流程对象
		/// 
		/// </summary>
		/// <returns>
		/// </returns>
		public virtual SubflowCallInfo getSubflowCallInfo()
		{
			return subflowCallInfo;
		}
		
		/// <summary> 设置子流程调用信息
		/// 
		/// </summary>
		/// <param name="remoteInfo">
		/// </param>
		public virtual void  setSubflowCallInfo(SubflowCallInfo remoteInfo)
		{
			subflowCallInfo = remoteInfo;
		}
	}
}
