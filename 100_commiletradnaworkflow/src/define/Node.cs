/*
 * Serializable definition of one process-graph node with layout, identity, type, transitions, flow
 * modes, flags and per-node collections. The constructor gives every collection an empty instance,
 * and Clone gives the copy its own collections. Three flags are written through set-only
 * properties and read back through methods of the same name, and extended data lives in a flat
 * key/value string array.
 */
using com.miletra.dna.workflow.core.consts;

namespace com.miletra.dna.workflow.define
{
	using System;
	
	/// <summary> 节点.
	/// <para/>
	/// 每个节点有若干绑定的工作描述，
	/// 
	/// </summary>
	/// <version> 1.0.0 2007-05-25</version>
	[Serializable]
	public class Node:ICloneable
	{
		/// <summary> 位置 上</summary>
		virtual public int Top
		{
			get
			{
				return top;
			}
			
			set
			{
				this.top = value;
			}
			
		}
		/// <summary> 位置 左</summary>
		virtual public int Left
		{
			get
			{
				return left;
			}
			
			set
			{
				this.left = value;
			}
			
		}
		/// <summary> 宽度</summary>
		virtual public int Width
		{
			get
			{
				return width;
			}
			
			set
			{
				this.width = value;
			}
			
		}
		/// <summary> 高度</summary>
		virtual public int Height
		{
			get
			{
				return height;
			}
			
			set
			{
				this.height = value;
			}
			
		}
		/// <summary> 颜色</summary>
		virtual public int Color
		{
			get
			{
				return color;
			}
			
			set
			{
				this.color = value;
			}
			
		}
		/// <summary> 名称</summary>
		virtual public string Name
		{
			get
			{
				return name;
			}
			
			set
			{
				this.name = value;
			}
			
		}
		/// <summary> 标题</summary>
		virtual public string Title
		{
			get
			{
				return title;
			}
			
			set
			{
				this.title = value;
			}
			
		}
		/// <summary> 描述</summary>
		virtual public string Description
		{
			get
			{
				return description;
			}
			
			set
			{
				this.description = value;
			}
			
		}
		
		/// <summary> 节点类型</summary>
		virtual public NodeType NodeType
		{
			get
			{
				return nodeType;
			}
			
			set
			{
				this.nodeType = value;
			}
			
		}
		/// <summary> 进入变迁</summary>
		virtual public Transitions InTransitions
		{
			get
			{
				return inTransitions;
			}
			
			set
			{
				this.inTransitions = value;
			}
			
		}
		/// <summary> 离开变迁</summary>
		virtual public Transitions OutTransitions
		{
			get
			{
				return outTransitions;
			}
			
			set
			{
				this.outTransitions = value;
			}
			
		}
		/// <summary> 节点聚合类型</summary>
		virtual public NodeAggregationType AggregationMode
		{
			get
			{
				return aggregationMode;
			}
			
			set
			{
				this.aggregationMode = value;
			}
			
		}
		/// <summary> 节点连出类型</summary>
		virtual public NodeRadiationType RadiationMode
		{
			get
			{
				return radiationMode;
			}
			
			set
			{
				this.radiationMode = value;
			}
			
		}
		/// <summary> 是否允许审核打回</summary>
		virtual public bool AllowSendback
		{
			// Write-only; the value is read back through allowSendback().
			set
			{
				allowSendback_Field = value;
			}
			
		}
		/// <summary> 是否允许取回</summary>
		virtual public bool AllowRetrieve
		{
			// Write-only; the value is read back through allowRetrieve().
			set
			{
				allowRetrieve_Field = value;
			}
			
		}
		/// <summary> 是否创建新版本</summary>
		virtual public bool NewVersion
		{
			// Write-only; the value is read back through newVersion().
			set
			{
				newVersion_Field = value;
			}
			
		}
		/// <summary> 获取或设置是否允许任意流转.
		/// <para/>
		/// <para/>注意：已作废
		/// </summary>
		/// <deprecated> 以{@link ActionDefine#Script}脚本代替
		/// </deprecated>
		virtual public bool AllowFreeFlow
		{
			// The setter discards its value and allowFreeFlow() returns false, so free flow cannot
			// be switched on through this class.
			set
			{
			}
			
		}
		/// <summary> 获取或设置工作是否以异步方式执行.</summary>
		virtual public bool Async
		{
			get
			{
				return isAsync;
			}
			
			set
			{
				this.isAsync = value;
			}
			
		}
		/// <summary> 获取或设置操作提供者提供的候选操作发现策略.
		/// <para/> 有效值为 {@link Constants.MultiSubscriptAction}中定义.
		/// </summary>
		virtual public int MultiSubscriptAction
		{
			get
			{
				return multiSubscriptAction;
			}
			
			// Stored without range checks; any int is kept as given.
			set
			{
				this.multiSubscriptAction = value;
			}
			
		}
		/// <summary> 获取或设置扩展配置集.</summary>
		/// <deprecated> 以{@link Node#getExtendedData(String)}
		/// - {@link Node#setExtendedData(String, String)}代替
		/// </deprecated>
		virtual internal string[] ExtendedDatas
		{
			// Exposes the array itself, not a copy: keys sit at even indexes with each value at
			// the next odd index, and writes through it bypass the lock in setExtendedData.
			get
			{
				return extendedDatas;
			}
			
			set
			{
				this.extendedDatas = value;
			}
			
		}
		private int top;
		private int left;
		private int width;
		private int height;
		private int color;
		private string name;
		private string title;
		private string description;
		
		private NodeType nodeType;
		private Transitions inTransitions;
		private Transitions outTransitions;
		private NodeAggregationType aggregationMode;
		private NodeRadiationType radiationMode;
		private BindingWorks bindingWorks;
		private Participants participants;
		private Actions actions;
		private NodeEvents nodeEvents;
		private TimeEvents timeEvents;
		private bool allowSendback_Field;
		private bool allowRetrieve_Field;
		private bool newVersion_Field;
		private bool isAsync;
		private int multiSubscriptAction;
		private System.String[] extendedDatas;
		
		/// <summary> 构造节点对象</summary>
		public Node()
		{
			// Every collection starts empty so callers and Clone can dereference it; a setter that
			// later stores null makes Clone return null.
			inTransitions = new Transitions();
			outTransitions = new Transitions();
			bindingWorks = new BindingWorks();
			participants = new Participants();
			actions = new Actions();
			nodeEvents = new NodeEvents();
			timeEvents = new TimeEvents();
		}
		
		/// <summary> 返回节点是否允许审核打回</summary>
		public virtual bool allowSendback()
		{
			return allowSendback_Field;
		}
		
		/// <summary> 返回节点是否允许取回</summary>
		public virtual bool allowRetrieve()
		{
			return allowRetrieve_Field;
		}
		
		/// <summary> 返回节点是否创建新版本</summary>
		public virtual bool newVersion()
		{
			return newVersion_Field;
		}
		
		/// <summary> 返回节点是否允许任意流转</summary>
		/// <deprecated> 以{@link ActionDefine#Script}脚本代替
		/// </deprecated>
		public virtual bool allowFreeFlow()
		{
			// Ignores whatever was given to AllowFreeFlow.
			return false;
		}
		
		/// <summary> 设置配置项的属性.
		/// <para/>
		/// 已存在的属性以新值代替，新的值不存在则新建属性.
		/// <para/>
		/// 当给定的属性值为<code>null</code>，如果已存在则删除属性，否则不执行任何操作.
		/// <para/>
		/// <para/>注意：由于扩展配置集是一对一绑定，不允许2个节点共用一个扩展配置集实例。
		/// </summary>
		/// <param name="key">属性键，不可为<code>null</code>值)
		/// </param>
		/// <param name="value">属性值.
		/// </param>
		/// <deprecated> 仅为移植之前的扩展配置而保留
		/// </deprecated>
		public virtual void  setExtendedData(System.String key, System.String value)
		{
			// Locks on the node so two writers do not lose each other's pairs while the array is
			// being replaced.
			lock(this)
			{
				if (key == null)
					throw new System.ArgumentException("扩展配置的KEY不能为null!");
				// First pair: a null array with a non-null value becomes {key, value}; with a null
				// value nothing is created.
				if (extendedDatas == null)
				{
					if (value != null)
					{
						this.extendedDatas = new System.String[]{key, value};
					}
					return ;
				}
				// Steps by two over key slots; the index + 1 bound skips a dangling last element
				// of an odd-length array.
				for (int index = 0; index + 1 < extendedDatas.Length; index += 2)
				{
					if (key.Equals(extendedDatas[index]))
					{
						// An existing key has its value slot replaced, null included, and the key
						// stays in the array, so a later get returns null for it.
						extendedDatas[index + 1] = value;
						return ;
					}
				}
				// A new key with a null value leaves the array unchanged.
				if (value == null)
					return ;
				// Grows by one pair, e.g. {"a","1"} plus ("b","2") becomes {"a","1","b","2"}; the
				// field is swapped only after the new array is filled.
				System.String[] tmp = new System.String[extendedDatas.Length + 2];
				for (int i = 0; i < extendedDatas.Length; i++)
					tmp[i] = extendedDatas[i];
				tmp[extendedDatas.Length] = key;
				tmp[extendedDatas.Length + 1] = value;
				extendedDatas = tmp;
			}
		}
		
		/// <summary> 获取配置项的属性.
		/// <para/>
		/// 获取属性集中符合键值的属性，如果给定的属性键为<code>null</code>时抛出异常.
		/// </summary>
		/// <param name="key">属性键，不可为<code>null</code>值)
		/// </param>
		/// <returns> 符合键值的属性，如果不存在对应的值返回<code>null</code>.
		/// </returns>
		/// <deprecated> 仅为移植之前的扩展配置而保留
		/// </deprecated>
		public virtual System.String getExtendedData(System.String key)
		{
			if (key == null)
				throw new System.ArgumentException("扩展配置的KEY不能为null!");
			if (extendedDatas == null)
				return null;
			// Same walk as in setExtendedData; the first matching key wins, and a missing key and
			// a key stored with a null value both give null.
			for (int index = 0; index + 1 < extendedDatas.Length; index += 2)
			{
				if (key.Equals(extendedDatas[index]))
				{
					return extendedDatas[index + 1];
				}
			}
			return null;
		}
		
		/// <summary> 绑定工作</summary>
		virtual public BindingWorks BindingWorks
		{
			get
			{
				return bindingWorks;
			}
			
			set
			{
				this.bindingWorks = value;
			}
			
		}
		/// <summary> 参与者</summary>
		virtual public Participants Participants
		{
			get
			{
				return participants;
			}
			
			set
			{
				this.participants = value;
			}
			
		}
		/// <summary> 界面操作</summary>
		virtual public Actions Actions
		{
			get
			{
				return actions;
			}
			
			set
			{
				this.actions = value;
			}
			
		}
		/// <summary> 通知事件</summary>
		virtual public NodeEvents NodeEvents
		{
			get
			{
				return nodeEvents;
			}
			
			set
			{
				this.nodeEvents = value;
			}
			
		}
		/// <summary> 时间事件</summary>
		virtual public TimeEvents TimeEvents
		{
			get
			{
				return timeEvents;
			}
			
			set
			{
				this.timeEvents = value;
			}
			
		}

		#region ICloneable 成员
		
		/// <summary> 克隆一个对象实例.</summary>
		/// <returns> 复制的通知事件实例;出错时返回 null值.
		/// 如果原对象中的属性是引用类型，不复制此属性；否则复制此属性.
		/// </returns>
		public virtual Object Clone()
		{
			try
			{
				// Scalars, strings and the type instances come over by MemberwiseClone; the
				// extended-data array is copied so each node owns its own set.
				Node tmp = (Node) MemberwiseClone();
				// Copied only when present, so a node without extended data keeps null in the
				// clone.
				if (extendedDatas != null)
					tmp.extendedDatas = (System.String[]) extendedDatas.Clone();
				// Each collection is replaced by its own Clone; a null field throws here and the
				// catch turns that into a null result.
				tmp.bindingWorks = (BindingWorks) bindingWorks.Clone();
				tmp.participants = (Participants) participants.Clone();
				tmp.actions = (Actions) actions.Clone();
				tmp.nodeEvents = (NodeEvents) nodeEvents.Clone();
				tmp.timeEvents = (TimeEvents) timeEvents.Clone();
				// New Transitions lists are filled entry by entry, so adding or removing a
				// transition on the clone leaves the original's lists unchanged.
				tmp.inTransitions = new Transitions();
				for (int i = 0; i < inTransitions.size(); i++)
					tmp.inTransitions.add(inTransitions.get_Renamed(i));
				tmp.outTransitions = new Transitions();
				for (int i = 0; i < outTransitions.size(); i++)
					tmp.outTransitions.add(outTransitions.get_Renamed(i));
				return tmp;
			}
			catch (System.Exception)
			{
				return null;
			}
		}
		#endregion
	}
}
