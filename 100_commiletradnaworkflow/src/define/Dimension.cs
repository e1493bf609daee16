/*
 * Serializable definition of one dimension of a process instance: a name that Dimensions.find
 * looks up, a title, a ParameterType for its values and a default value held as a string.
 */
using com.miletra.dna.workflow.core.consts;

namespace com.miletra.dna.workflow.define
{
	using System;

	/// <summary> 流程实例的维度模型定义.
	/// <para/>
	/// 流程实例有若干维度属性，每个维度是不同的。每个维度的值需要有数据类型的定义。
	/// </summary>
	/// <version> 1.0.0 2007-05-25</version>
	[Serializable]
	public class Dimension:ICloneable
	{
		/// <summary> 获取维度名字.</summary>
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
		/// <summary> 获取维度标题.</summary>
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
		/// <summary> 获取维度默认数据类型.</summary>
		virtual public ParameterType DataType
		{
			get
			{
				return dataType;
			}
			
			set
			{
				this.dataType = value;
			}
			
		}
		/// <summary> 获取维度默认值</summary>
		virtual public string DefaultValue
		{
			get
			{
				return defaultValue;
			}
			
			set
			{
				this.defaultValue = value;
			}
			
		}
		private string name;
		private string title;
		/// <summary>
		/// No field is set by a constructor, so every property starts at its type's default until
		/// assigned.
		/// </summary>
		private ParameterType dataType;
		private string defaultValue;
		
		#region ICloneable 成员
		
		/// <summary> 克隆一个对象实例.</summary>
		/// <returns> 复制的通知事件实例;出错时返回 null值.
		/// 如果原对象中的属性是引用类型，不复制此属性；否则复制此属性.
		/// </returns>
		public virtual object Clone()
		{
			try
			{
				// After MemberwiseClone these four assignments store the references the copy
				// already holds, so the clone shares its strings and its ParameterType with the
				// original.
				Dimension tmp = (Dimension) MemberwiseClone();
				tmp.name = name;
				tmp.title = title;
				tmp.dataType = dataType;
				tmp.defaultValue = defaultValue;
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
