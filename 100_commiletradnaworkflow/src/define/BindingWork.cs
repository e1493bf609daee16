namespace com.miletra.dna.workflow.define
{
	using System;
	using com.miletra.dna.workflow.core.consts;
	
	
	/// <summary> 节点的工作关联.
	/// <para/>
	/// 准备节点成为前环——子流程。子流程工作描述绑定，无需设窗口操作、时间事件、超时参与者
	/// ，不允许绑定工作
	/// 
	/// </summary>
	/// <version> 1.0.0 2007-05-25</version>
	[Serializable]
	public class BindingWork:ICloneable
	{
		/// <summary> 获取工作标题.</summary>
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
		/// <summary> 获取工作处理器.</summary>
		virtual public string Handler
		{
			get
			{
				return handler;
			}
			
			set
			{
				this.handler = value;
			}
			
		}
		/// <summary> 获取工作工作条目.</summary>
		virtual public string WorkItem
		{
			get
			{
				return workItem;
			}
			
			set
			{
				this.workItem = value;
			}
			
		}
		/// <summary> 获取工作工作数据.</summary>
		virtual public string WorkData
		{
			get
			{
				return workData;
			}
			
			set
			{
				this.workData = value;
			}
			
		}
		/// <summary> 获取工作参数映射集.</summary>
		virtual public ParameterMaps ParameterMaps
		{
			get
			{
				return parameterMaps;
			}
			
			set
			{
				this.parameterMaps = value;
			}
			
		}
		/// <summary> 获取工作参照.
		/// <para/>
		/// <para/>注意：已作废
		/// </summary>
		/// <deprecated> use {@link BindingWork#WorkItem}
		/// </deprecated>
		virtual public string WorkRef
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
		private string title;
		private string handler;
		private string workItem;
		private string workData;
		private ParameterMaps parameterMaps;
		
		private string workRef;
		
		/// <summary> 绑定工作</summary>
		public BindingWork()
		{
			// ParameterMaps starts non-null because Clone calls its Clone unconditionally.
			parameterMaps = new ParameterMaps();
		}
		
		#region ICloneable 成员
		
		/// <summary> 克隆一个对象实例.
		/// <para/>
		/// 复制的通知事件实例;出错时返回 null值.
		/// 如果原对象中的属性是引用类型，不复制此属性；否则复制此属性.
		/// </summary>
		/// <returns> 复制的通知事件实例;出错时返回 null值.
		/// 如果原对象中的属性是引用类型，不复制此属性；否则复制此属性.
		/// </returns>
		public virtual Object Clone()
		{
			try
			{
				// The string fields are shared by reference, which is enough because strings are
				// immutable.
				BindingWork tmp = (BindingWork) MemberwiseClone();
				// Only the parameter maps need a separate copy. If ParameterMaps was set to null,
				// this throws and Clone returns null.
				tmp.parameterMaps = (ParameterMaps) parameterMaps.Clone();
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
