using System;

using com.miletra.authority.resources;

namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 定义基类
	/// </summary>
	[Serializable]
	public class BaseDefine : IResource, IResItem
	{
		/// <summary>
		/// 标识字段
		/// </summary>
		protected int _ID;
		/// <summary>
		/// 标题
		/// </summary>
		private string _Title;
		/// <summary>
		/// 顺序
		/// </summary>
		private string _Order;
		/// <summary>
		/// 标识字段
		/// </summary>
		public int ID
		{
			set { _ID = value; }
			get { return _ID; }
		}
		
		/// <summary>
		/// 标题
		/// </summary>
		public string Title
		{
			get { return _Title; }
			set { _Title = value; }
		}

		/// <summary>
		/// 顺序
		/// </summary>
		public string Order
		{
			get { return _Order; }
			set { _Order = value; }
		}

		#region IResource 成员

		/// <summary>
		/// 资源标识
		/// </summary>
		public virtual object ResKey
		{
			get 
			{
				// Plain definitions use their own ID as the resource key. GroupDefine overrides
				// this so group keys do not clash with item keys.
				return _ID;
			}
		}

		#endregion

		/// <summary>
		/// 检查并修复
		/// </summary>
		public virtual void CheckAndComplete()
		{
			// The base check does nothing, so subclasses can call it first without side effects.
			// Overrides add the checks that throw.
			return;
		}


		/// <summary>
		/// 重载 ToString()方法
		/// </summary>
		/// <returns>输出字符串信息</returns>
		public override string ToString()
		{
            // Produces, for example, "FieldDefine:Sales[12]" for a field with title Sales and ID
            // 12.
            return string.Format("{0}:{1}[{2}]", GetType().Name, Title, ID);
		}
	}
}
