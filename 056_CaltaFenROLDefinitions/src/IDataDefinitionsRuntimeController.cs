/*
 * Declares the run-time lookups for table definitions, field definitions and field groups, and
 * IDataDefinitionsManager.GetRuntimeController returns it. Only query and check methods are
 * declared, with no insert, update or delete. Most collection results are typed as ICollection,
 * while the form, float-code, filter and referenced-field lookups return List.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
	/// <summary>
	/// 描述：运行时的数据定义控制器
	/// </summary>
	public interface IDataDefinitionsRuntimeController
	{
		TableDefine QueryTableDefine(int tableId);

		TableDefine QueryTableDefineByCodeInTask(int taskId, string tableDefineCode);

		TableDefine QueryTableDefineByCode(string tableDefineCode);

		ICollection<TableDefine> QueryAllTableDefineByTask(int taskId);

		ICollection<TableDefine> GetAllTableDefine();

		ICollection<TableDefine> QueryTableDefineByGroupId(int fieldGroup);

		/// <summary>
		/// This overload adds the isRecursive flag; the one-argument overload above takes only the
		/// int, which is named fieldGroup but passed where a group id goes.
		/// </summary>
		ICollection<TableDefine> QueryTableDefineByGroupId(int fieldGroup, bool isRecursive);

		ICollection<TableDefine> QueryTableDefineByForm(int formId);

		FieldDefine QueryFieldDefine(int fieldId);

		FieldDefine QueryFieldByCodeInTable(string fieldCode, int tableId);

		ICollection<FieldDefine> QueryFieldByCode(string fieldCode);


        /// <summary>
        /// 根据指标代码查找指标定义
        /// </summary>
        /// <param name="fieldDefineCode">指标代码</param>
        /// <returns>指标定义</returns>
        FieldDefine FindFieldDefine(string fieldDefineCode);

		ICollection<FieldDefine> GetAllFieldsInTable(int tableId);

		List<FieldDefine> GetAllFieldsInForm(int formId);

		List<FieldDefine> GetFloatCodeFields(int taskId, int tableId);

		ICollection<FieldDefine> GetFieldsByFieldValueType(FieldValueType valueType);

		/// <summary>
		/// Answers a yes-or-no question for a table id, while the design-time controller has
		/// CreateOrderField for the same table id.
		/// </summary>
		bool HasOrderField(int tableId);

		FieldDefine GetFilterUserDataFieldInDictionaryTable(int tableId);

		List<TableDefine> GetAllFilterUserDataTable();

		List<FieldDefine> GetRefrencedFieldsByField(FieldDefine field);

		#region Field group api

		FieldGroup QueryFieldGroup(int fieldGroupId);

		ICollection<FieldGroup> QueryAllRootFieldGroupsInTask(int taskId);

		ICollection<FieldGroup> QueryAllRootFieldGroups();

		ICollection<FieldGroup> GetChildFieldGroups(int fieldGroupId);

		/// <summary>
		/// Returns a string for a group id; the design-time controller declares no such method.
		/// </summary>
		string GetFieldGroupPath(int fieldGroupId);

		/// <summary>
		/// 检索所有字段组定义
		/// </summary>
		ICollection<FieldGroup> QueryAllFieldGroups();

		/// <summary>
		/// 检索字段组内所有指标定义
		/// </summary>
		ICollection<FieldDefine> GetAllFieldsInGroup(int fieldGroupId);

		ICollection<FieldGroup> GetAllFieldGroupByFieldId(int fieldId);

		ICollection<FieldGroup> GetAllFieldGroupByFieldCode(string fieldCode);

		#endregion
	}
}
