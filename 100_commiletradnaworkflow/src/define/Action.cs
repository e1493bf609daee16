/*
 * Serializable, cloneable record of one operation on a node's menu: an int id that Actions.find
 * matches on, plus title, description and script strings, all unset until assigned.
 */
namespace com.miletra.dna.workflow.define
{
	using System;
	
	/// <summary> 流程界面菜单操作
	/// <para/>
	/// 流程界面上用户操作执行菜单，通常包括：同意、拒绝、驳回等，并且支持自定义。
	/// </summary>
	[Serializable]
	public class Action:ICloneable
	{
		/// <summary> 获取操作标识.</summary>
		virtual public int Id
		{
			get
			{
				return id;
			}
			
			set
			{
				this.id = value;
			}
			
		}
		/// <summary> 获取操作标题.</summary>
		virtual public string Title
		{
			get
			{
				return title;
			}
			
			set
			{
				this.title = value;
				;
			}
			
		}
		/// <summary> 获取操作描述.</summary>
		virtual public string Description
		{
			get
			{
				return description;
			}
			
			set
			{
				this.description = value;
				;
			}
			
		}
		/// <summary> 获取操作脚本.</summary>
		virtual public string Script
		{
			get
			{
				return script;
			}
			
			set
			{
				this.script = value;
				;
			}
			
		}
		private int id;
		private string title;
		private string description;
		private string script;
		
		#region ICloneable 成员
		
		/// <summary> 克隆一个对象实例.</summary>
		/// <returns> 复制的通知事件实例;出错时返回 null值.
		/// 如果原对象中的属性是引用类型，不复制此属性；否则复制此属性.
		/// </returns>
		public virtual Object Clone()
		{
			try
			{
				// MemberwiseClone copies the id and the three string references; strings are
				// immutable, so changing a property on the copy leaves the original as it was.
				return MemberwiseClone();
			}
			catch (System.Exception)
			{
				return null;
			}
		}
		
		#endregion
	}
}
