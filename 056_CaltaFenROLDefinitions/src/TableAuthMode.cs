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
		/// check code entity (RunTimDataAreaCtrlWithAuth)
		/// </summary>
		CheckCodeEntity = 5,
		/// <summary>
		/// check code entity without data (RunTimDataAreaCtrlWithAuth)
		/// </summary>
		CheckCodeEntityWithoutData = 6,
		Default = ta_Default,
		/// <summary>
		/// derive fields (DataAuthAssistImpl)
		/// </summary>
		DeriveFields = 7,
		/// <summary>
		/// dynamic dim collection (DataAuthority)
		/// </summary>
		DynamicDimCollection = 8,
		/// <summary>
		/// field auth (FormFieldLinkCache)
		/// </summary>
		FieldAuth = 9,
		/// <summary>
		/// has row iddimension (DataAuthAssistImpl)
		/// </summary>
		HasRowIDDimension = 10,
		/// <summary>
		/// none (DataAuthAssistImpl)
		/// </summary>
		None = 11,
		/// <summary>
		/// parent response (FormFieldLinkCache)
		/// </summary>
		ParentResponse = 12,
		/// <summary>
		/// self (FormFieldLinkCache)
		/// </summary>
		Self = 13,
		/// <summary>
		/// stand alone and3 dim resource (DataAuthority)
		/// </summary>
		StandAloneAnd3DimResource = 14,
		/// <summary>
		/// standard3 dim resource (DataAuthority)
		/// </summary>
		Standard3DimResource = 15,
		/// <summary>
		/// table (DataAuthAssistImpl)
		/// </summary>
		Table = 16,
	}
}
