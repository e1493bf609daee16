using System;
namespace CaltaFen.ROL.Definitions {
	/// <summary>
	/// 表权限模式
	/// </summary>
	[Serializable]
	public enum TableAuthMode : byte {
		/// <summary>
		/// 默认权限
		/// </summary>
		ta_Default = 0,

		/// <summary>
		/// 没有权限
		/// </summary>
		ta_NoAuth = 1,

		/// <summary>
		/// 列权限
		/// </summary>
		ta_ColAuth = 2,

		/// <summary>
		/// 行权限
		/// </summary>
		ta_RowAuth = 3,

		/// <summary>
		/// 行列交叉权限
		/// </summary>
		ta_CrossAuth = 4
	}
}
