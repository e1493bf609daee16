/*
 * Serializable holder for ten optional strings on a node, one before and one after each of init,
 * start, suspend, resume and complete. The class only stores and returns them; nothing here reads
 * or runs them, and each stays null until its setter is called.
 */
namespace com.miletra.dna.workflow.define
{
	using System;
	
	/// <summary> 节点通知事件.
	/// <para/>
	/// 节点事件参考节点状态的处理过程.
	/// </summary>
	/// <version> 1.0.0 2007-05-25</version>
	[Serializable]
	public class NodeEvents:ICloneable
	{
		/// <summary> 获取或设置初始化之前的操作.</summary>
		virtual public string BeforeInit
		{
			get
			{
				return beforeInit;
			}
			
			// Setters accept null, which clears the stored entry.
			set
			{
				this.beforeInit = value;
			}
			
		}
		/// <summary> 获取或设置初始化之后的操作.</summary>
		virtual public string AfterInit
		{
			get
			{
				return afterInit;
			}
			
			set
			{
				this.afterInit = value;
			}
			
		}
		/// <summary> 获取或设置开始运行之前的操作.</summary>
		virtual public string BeforeStart
		{
			get
			{
				return beforeStart;
			}
			
			set
			{
				this.beforeStart = value;
			}
			
		}
		/// <summary> 获取或设置开始运行之后的操作.</summary>
		virtual public string AfterStart
		{
			get
			{
				return afterStart;
			}
			
			set
			{
				this.afterStart = value;
			}
			
		}
		/// <summary> 获取或设置中断运行之前的操作.</summary>
		virtual public string BeforeSuspend
		{
			get
			{
				return beforeSuspend;
			}
			
			set
			{
				this.beforeSuspend = value;
			}
			
		}
		/// <summary> 获取或设置中断运行之后的操作.</summary>
		virtual public string AfterSuspend
		{
			get
			{
				return afterSuspend;
			}
			
			set
			{
				this.afterSuspend = value;
			}
			
		}
		/// <summary> 获取或设置继续运行之前的操作.</summary>
		virtual public string BeforeResume
		{
			get
			{
				return beforeResume;
			}
			
			set
			{
				this.beforeResume = value;
			}
			
		}
		/// <summary> 获取或设置继续运行之后的操作.</summary>
		virtual public string AfterResume
		{
			get
			{
				return afterResume;
			}
			
			set
			{
				this.afterResume = value;
			}
			
		}
		/// <summary> 获取或设置完成之前的操作.</summary>
		virtual public string BeforeComplete
		{
			get
			{
				return beforeComplete;
			}
			
			set
			{
				this.beforeComplete = value;
			}
			
		}
		/// <summary> 获取或设置完成之后的操作.</summary>
		virtual public string AfterComplete
		{
			get
			{
				return afterComplete;
			}
			
			set
			{
				this.afterComplete = value;
			}
			
		}
		/// <summary>
		/// Each field backs exactly one property above; nothing is validated when set, so empty
		/// strings are kept as given.
		/// </summary>
		private string beforeInit;
		private string afterInit;
		private string beforeStart;
		private string afterStart;
		private string beforeSuspend;
		private string afterSuspend;
		private string beforeResume;
		private string afterResume;
		private string beforeComplete;
		private string afterComplete;
		
		#region ICloneable 成员
		
		/// <summary> 克隆一个对象实例.<para/>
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
				// All fields are strings, so MemberwiseClone yields a copy whose entries can be
				// reassigned without touching the original.
				NodeEvents tmp = (NodeEvents) MemberwiseClone();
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
