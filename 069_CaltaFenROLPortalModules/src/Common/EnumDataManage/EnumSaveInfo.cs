/*
 * Holds one saved enum row's changes: a Key identifying the row and a map from each modified
 * FieldDefine to its new string value. Both properties are settable, and the parameterless
 * constructor leaves them null.
 */
using System;
using System.Collections.Generic;

using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Portal.Modules.Common.EnumDataManage
{
	/// <summary>
	/// 枚举数据管理：记录每次枚举数据保存时被修改了字段的属性和数据
	/// </summary>
	/// 
	/// 如果某行存在值,但是其枚举字段值为空，则Key相同（均为RowTag + RowType）
	/// 修改存在补值操作，该类存在合理性判断
	/// 
	class EnumSaveInfo
	{
		/// <summary>
		/// 唯一枚举数据标识:打Tag时产生唯一标签
		/// </summary>
		internal String Key { get; set; }
		/// <summary>
		/// 保存修改过的枚举数据的字段定义和字段最新值
		/// </summary>
		internal Dictionary<FieldDefine, string> EnumFieldDataDictionary { get; set; }

		internal EnumSaveInfo()
		{
		}

		internal EnumSaveInfo(String key, Dictionary<FieldDefine, string> enumFieldDataDictionary)
		{
			Key = key;
			EnumFieldDataDictionary = enumFieldDataDictionary;
		}

	}
}
