/*
 * Declares the design-time contract for table definitions, field definitions and field groups, and
 * IDataDefinitionsManager.GetDesignTimeController returns it. Table and field definitions follow
 * one pattern: a Create method takes no arguments and returns an object, Insert returns an int,
 * Update takes the object, Delete takes an int id, and array-based variants take or return
 * batches. Queries are keyed by id, code, task, form or group. Field-to-group membership is
 * changed by passing int ids instead of objects.
 */
using CaltaFen.ROL.Definitions.Common;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
	public interface IDataDefinitionsDesignController
	{
		TableDefine CreateTableDefine();

		int InsertTableDefine(TableDefine tableDefine);

		void UpdateTableDefine(TableDefine tableDefine);

		/// <summary>
		/// Besides the table id, callers pass a delLinkedEntities flag, whereas the batch
		/// DeleteTableDefines takes a delFieldDefine flag.
		/// </summary>
		void DeleteTableDefine(int tableId, bool delLinkedEntities);

		void DeleteTableDefineByTask(int taskId);

		TableDefine QueryTableDefine(int tableId);

		/// <summary>
		/// Takes a task id plus a code and returns one definition, while QueryTableDefinesByCode
		/// takes the code alone and also returns one TableDefine.
		/// </summary>
		TableDefine QueryTableDefineByCodeInTask(int taskId, string tableCode);

		TableDefine QueryTableDefinesByCode(string tableCode);

		List<TableDefine> QueryTableDefineByGroupId(int groupId);

		List<TableDefine> QueryAllTableDefineByTask(int taskId);

		List<TableDefine> QueryTableDefineByForm(int formId);

		List<TableDefine> GetAllTableDefine();

		void AddExtColumnForEnum(int tableDefineId, FieldDefine[] extFieldList);

		TableDefine CreateTaskPeriodEnum(int taskId, EnumDefineInfo enumDefineInfo);

		TableDefine CreateTableDefineForEnum(EnumDefineInfo enumDefineInfo);

		/// <summary>
		/// unDelFieldCodes is one string, not a collection.
		/// </summary>
		void UpdateTableStructureForEnum(int tableId, EnumDefineInfo enumDefineInfo, string unDelFieldCodes);

		void ClearTableDataForEnum(int tableDefineId);

		/// <summary>
		/// Enum table data goes in through this method and comes back from GetEnumData as a single
		/// string.
		/// </summary>
		void UpdateTableDataForEnum(int tableDefineId, string dataStr);

		string GetEnumData(int tableDefineId);

		List<TableDefine> GetRefrencedTableByField(FieldDefine field);

		/// <summary>
		/// The batch insert returns List&lt;int&gt;, while InsertTableDefine returns one int.
		/// </summary>
		List<int> InsertTableDefines(TableDefine[] tableDefines);

		void UpdateTableDefines(TableDefine[] tableDefines);

		void DeleteTableDefines(int[] tableIds, bool delFieldDefine);

		List<TableDefine> CreateTableDefines(int count);

		List<TableDefine> QueryTableDefines(int[] tableIds);

		/// <summary>
		/// tableKind is a plain int here, while
		/// IDataDefinitionSyncManager.GetSelectKindTableDefines takes the TableKind enum.
		/// </summary>
		List<TableDefine> QueryTableDefinesByTableKind(int[] tableIds, int tableKind);

		List<TableDefine> GetAllTableDefinesByTableKind(int tableKind);

		FieldDefine CreateFieldDefine();

		int InsertFieldDefine(FieldDefine fieldDefine);

		void UpdateFieldDefine(FieldDefine fieldDefine);

		void DeleteFieldDefine(int fieldId);

		FieldDefine QueryFieldDefine(int fieldId);

		FieldDefine QueryFieldDefineByCode(string fieldDefineCode);

		ICollection<FieldDefine> QueryFieldDefinesByCode(string fieldDefineCode);

		ICollection<FieldDefine> QueryFieldDefinesByTitle(string fieldDefineTitle);

		FieldDefine QueryFieldDefineByCodeInTable(string fieldDefineCode, int tableId);

		List<FieldDefine> GetAllFieldsInTable(int tableId);

		List<FieldDefine> GetAllFieldsInTableByFieldType(int tableId, int fieldType);

		List<FieldDefine> GetAllFieldsInForm(int formId);

		/// <summary>
		/// Takes a table id, unlike CreateFieldDefine, which takes no argument.
		/// </summary>
		FieldDefine CreateOrderField(int tableId);

		List<FieldDefine> GetRefrencedFieldByField(FieldDefine field);

		List<int> InsertFieldDefines(FieldDefine[] fieldDefines);

		void UpdateFieldDefines(FieldDefine[] fieldDefines);

		void DeleteFieldDefines(int[] fieldIds);

		List<FieldDefine> CreateFieldDefines(int count);

		List<FieldDefine> QueryFieldDefines(int[] fieldIds);

		List<FieldDefine> QueryFieldDefinesByTables(int[] tableIds);

		List<FieldDefine> GetAllFields();

		List<string> GetAllFieldCodes();

		FieldDefine GetFilterUserDataFieldInDictionaryTable(int tableId);

		FieldGroup CreateFieldGroup();

		int InsertFieldGroup(FieldGroup fieldGroup);

		void UpdateFieldGroup(FieldGroup fieldGroup);

		/// <summary>
		/// Takes the same kind of delLinkedEntities flag as DeleteTableDefine.
		/// </summary>
		void DeleteFieldGroup(int fieldGroupId, bool delLinkedEntities);

		void DeleteFieldGroupByTask(int taskId);

		FieldGroup QueryFieldGroup(int fieldGroupId);

		List<FieldGroup> QueryFieldGroupByTitleInTask(int taskId, string fieldGroupTitle);

		List<FieldGroup> QueryAllRootFieldGroupsInTask(int taskId);

		List<FieldGroup> QueryAllRootFieldGroups();

		List<FieldGroup> GetChildFieldGroups(int fieldGroupId);

		List<FieldGroup> GetAllFieldGroups();

		List<FieldDefine> GetFloatCodeFields(int taskId, int tableId);

		List<FieldDefine> GetFieldsByFieldValueType(FieldValueType valueType);

		/// <summary>
		/// Both arguments are int, field id first and group id second, so swapping them still
		/// compiles; RemoveFieldFromGroup uses the same order.
		/// </summary>
		void AddFieldToGroup(int fieldId, int fieldGroupId);

		void RemoveFieldFromGroup(int fieldId, int fieldGroupId);

		List<FieldDefine> GetAllFieldsInGroup(int fieldGroupId);

		List<FieldGroup> GetAllFieldGroupByFieldId(int fieldId);

		List<FieldGroup> GetAllFieldGroupByFieldCode(string fieldCode);

		/// <summary>
		/// Returns GroupDefine objects, not FieldGroup.
		/// </summary>
		List<GroupDefine> GetAllFieldGroupLink();
	}
}
