/*
 * Finds the table that a table's first business key field refers to, and reads values from it at a
 * given version date. The constructor does the lookup once and keeps the referenced table id, or
 * -1 when there is no table definition, no field definition or no reference. GetReferValues
 * queries that table's default view, finds the row by master key, and re-queries with all fields
 * using the row's selection info. It then maps each of the table's own fields that refers to a
 * returned field onto that field's value.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.UI.EntityTree
{
	/// <summary>
	/// 历史形态封装类
	/// </summary>
	public class VersionEntityWrapper
	{
		/// <summary>
		/// Nep系统上下文
		/// </summary>
		private readonly IContext _Context;
		
		/// <summary>
		/// 查询历史日期
		/// </summary>
		private readonly DateTime _QueryVersionDate;
		
		/// <summary>
		/// 表Id
		/// </summary>
		private readonly int _TableId;
		
		/// <summary>
		/// 表定义
		/// </summary>
		private readonly TableDefine _tableDefine;
		
		/// <summary>
		/// 历史形态表Id
		/// </summary>
		private int _VersionTableId = -1;

		/// <summary>
		/// 表字段
		/// </summary>
		protected ICollection<FieldDefine> _FieldDefines = null;
		#region ...ctor...

		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="context">上下文</param>
		/// <param name="tableId">表Id</param>
		/// <param name="queryVersionDate">历史日期</param>
		public VersionEntityWrapper(IContext context, int tableId, DateTime queryVersionDate)
		{
			_Context = context;
			_TableId = tableId;
			_tableDefine = EntityUtil.GetTableDefine(tableId);
			
			_QueryVersionDate = queryVersionDate;
			
			// The field list is loaded once here and walked by GetReferValues on each call.
			_FieldDefines = EntityUtil.GetAllFieldsInTable(_TableId);

            if (_tableDefine != null)
            {
                // Only the first business key field is checked for a reference.
                FieldDefine fieldDefine =
                    EntityUtil.GetFieldDefine(this._tableDefine.BizKeyFieldsID[0]);
                if (fieldDefine != null)
                {
                    // A ReferField of zero or less means no reference, so _VersionTableId keeps
                    // its initial -1.
                    if (fieldDefine.ReferField > 0)
                    {
                        FieldDefine refFieldDefine =
                            EntityUtil.GetFieldDefine(fieldDefine.ReferField);
                        _VersionTableId = refFieldDefine.OwnerTableID;
                    }
                }
            }
		}
		#endregion

		/// <summary>
		/// 查找历史形态表
		/// </summary>
		/// <returns>历史形态表</returns>
		public int FindVersionTableId()
		{
			// Returns -1 when the constructor found no referenced table.
			return _VersionTableId;
		}

		/// <summary>
		/// 取得基础表的自动取数公式字段内容
		/// </summary>
		/// <param name="masterKey">数据主键</param>
		/// <returns>基础表的自动取数公式字段内容</returns>
		public Dictionary<string, string[]> GetReferValues(string masterKey)
		{
		    // The result stays null, not an empty dictionary, when no referenced table exists;
		    // otherwise a dictionary is returned, possibly empty.
		    Dictionary<string, string[]> formulaResults = null;
			if (_VersionTableId >= 0)
			{
				formulaResults = new Dictionary<string, string[]>();
				EntityViewDefine vView = EntityUtil.GetDefaultView(_VersionTableId);
				IEntityQuery query = EntityUtil.NewEntityQuery(_Context, vView, _QueryVersionDate);
				using (IEntityTable table = query.ExecuteReader(_Context))
				{
					IDataRow row = table.FindByEntityKey(masterKey);

					// The second query uses the same view and date but is restricted by parsing
					// the found row's EntitySelectInfo into its master keys, and all fields are
					// added.
					IEntityQuery referQuery = EntityUtil.NewEntityQuery(_Context, vView, _QueryVersionDate);
					referQuery.MasterKeys.ParseString(row.EntitySelectInfo);
					EntityUtil.AddAllFields(referQuery, false);
					using (IEntityTable refer = referQuery.ExecuteQuery(_Context))
					{
						// Only the first returned row supplies values.
						IDataRow dr = refer.GetAllRows()[0];
						foreach (FieldDefine field in _FieldDefines)
						{
							// Fields are matched by ID among the returned fields: an own field
							// with ReferField 12 gets an entry only if the result contains a field
							// whose ID is 12; other fields are skipped.
							FieldDefine referField = _GetFieldDefine(field.ReferField, refer.FieldsInfo);
							if (referField != null)
							{
								string referValue = dr.GetAsString(referField);
								string text = null;
								// Each entry holds the value and a second slot that stays null
								// here; Dictionary.Add throws if two fields share the same Code.
								formulaResults.Add(field.Code, new string[] { referValue, text });
							}
						}
					}
				}
			}
			return formulaResults;
		}

		/// <summary>
		/// 从字段定义中找出对应标识的字段定义
		/// </summary>
		/// <param name="fieldId">字段标识</param>
		/// <param name="fieldsInfo">字段信息</param>
		/// <returns></returns>
		private FieldDefine _GetFieldDefine(int fieldId, IFieldsInfo fieldsInfo)
		{
			// Ids of zero or less are treated as no reference, so no search runs.
			if (fieldId <= 0)
				return null;
			// A linear scan by position; the first field with a matching ID wins.
			for (int i = 0; i < fieldsInfo.FieldCount; i++)
			{
				FieldDefine one = fieldsInfo.GetFieldDefine(i);
				if (one != null && one.ID == fieldId)
					return one;
			}
			return null;
		}
		
		/// <summary>
		/// 通过编码找字段定义
		/// </summary>
		/// <param name="code">字段编码</param>
		/// <param name="fieldDefines">字段定义的列表</param>
		/// <returns></returns>
		private FieldDefine FineFieldDefineByCode(string code, ICollection<FieldDefine> fieldDefines)
		{
			// Codes are compared with ordinal string equality; the first match is returned, or
			// null when none matches.
			foreach (FieldDefine d in fieldDefines)
			{
				if (d.Code == code)
					return d;
			}
			return null;
		}
	}
}
