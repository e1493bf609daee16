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
		ta_CrossAuth = 4,
		/// <summary>
		/// Check code entity: the value RunTimDataAreaCtrlWithAuth.AddEntityRes and RunTimDataAreaCtrlWithAuth.DelEntityRes use.
		/// </summary>
		CheckCodeEntity = 5,
		/// <summary>
		/// Check code entity without data: the value RunTimDataAreaCtrlWithAuth.AddEntityRes and RunTimDataAreaCtrlWithAuth.DelEntityRes use.
		/// </summary>
		CheckCodeEntityWithoutData = 6,
		Default = ta_Default,
		/// <summary>
		/// Derive fields: the value DataAuthAssistImpl.CanOperateRecord uses.
		/// </summary>
		DeriveFields = 7,
		/// <summary>
		/// Dynamic dimension collection mode of every other table kind (DataAuthority.GetTableAuthMode).
		/// </summary>
		DynamicDimCollection = 8,
		/// <summary>
		/// Field auth: the value FormFieldLinkCache.BuildCache uses.
		/// </summary>
		FieldAuth = 9,
		/// <summary>
		/// Has row iddimension: the value DataAuthAssistImpl.CanOperateRecord uses.
		/// </summary>
		HasRowIDDimension = 10,
		/// <summary>
		/// None: the value DataAuthAssistImpl.CanOperateRecord uses.
		/// </summary>
		None = 11,
		/// <summary>
		/// Parent response: the value FormFieldLinkCache.BuildCache uses.
		/// </summary>
		ParentResponse = 12,
		/// <summary>
		/// Self: the value FormFieldLinkCache.BuildCache uses.
		/// </summary>
		Self = 13,
		/// <summary>
		/// Single-dimension single-resource mode of an entity table queried in its own window (DataAuthority.GetTableAuthMode).
		/// </summary>
		StandAloneAnd3DimResource = 14,
		/// <summary>
		/// Standard three-dimension resource mode of entity and re-entity tables (DataAuthority.GetTableAuthMode).
		/// </summary>
		Standard3DimResource = 15,
		/// <summary>
		/// Table: the value DataAuthAssistImpl.CanOperateRecord uses.
		/// </summary>
		Table = 16,
	}
}
