/*
 * Declares the design-time contract for tasks, task period and expand records, forms, form groups,
 * data regions and data links. Tasks, forms, form groups, regions and links each have Create,
 * Insert (returning an int), Update, Delete and Query methods, and regions and links also have
 * array-based batch variants. The task period and expand methods return bool instead of void. Form
 * report, Excel and text content moves as strings through Set and Get pairs keyed by form id, and
 * many form queries have a WithoutBinaryData variant beside the full one.
 */
using CaltaFen.ROL.Definitions.Common;
using System.Collections.Generic;

namespace CaltaFen.ROL.Definitions
{
	public interface IDesignTimeViewController
	{
		TaskDefine CreateTaskDefine();

		int InsertTaskDefine(TaskDefine taskDefine);

		void UpdateTaskDefine(TaskDefine taskDefine);

		/// <summary>
		/// Adds the updateRelatedParam flag, which the one-argument overload does not take.
		/// </summary>
		void UpdateTaskDefine(TaskDefine taskDefine, bool updateRelatedParam);

		void DeleteTaskDefine(int taskId, bool delLinkedEntity);

		TaskDefine QueryTaskDefine(int taskId);

		TaskDefine QueryTaskDefineByCode(string taskCode);

		TaskDefine QueryTaskDefineByFilefix(string filefix);

		List<TaskDefine> GetAllTaskDefines();

		List<TaskPeriodDurDefine> GetAllTaskPeriodDurDefines();

		List<TaskPeriodDurDefine> GetTaskPeriodDurDefinesByTaskId(int taskId);

		/// <summary>
		/// Keyed by task id and period code together; DelTaskPeriodDurDefineByTaskNPeriodCode takes
		/// the same pair.
		/// </summary>
		TaskPeriodDurDefine GetTaskPeriodDurDefine(int taskId, string periodCode);

		bool AddTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine);

		bool InsertTaskPeriodDurDefines(TaskPeriodDurDefine[] taskPeriodDurDefines);

		bool DelTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine);

		bool DelTaskPeriodDurDefinesByTaskId(int taskId);

		bool UpdateTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine);

		bool DelTaskPeriodDurDefineByTaskNPeriodCode(int taskID, string periodCode);

		List<TaskExpandDefine> GetAllTaskExpandDefines();

		TaskExpandDefine QueryTaskExpandDefineByTaskId(int taskId);

		bool AddTaskExpandDefine(TaskExpandDefine taskExpandDefine);

		bool DelTaskExpandDefine(TaskExpandDefine taskExpandDefine);

		bool DelTaskExpandDefineByTaskId(int taskId);

		bool UpdateTaskExpandDefine(TaskExpandDefine taskExpandDefine);

		FormDefine CreateFormDefine();

		int InsertFormDefine(FormDefine formDefine);

		/// <summary>
		/// Takes the owning form group id along with the form, whereas InsertFormDefine takes the
		/// form alone; both return an int.
		/// </summary>
		int AddNewFormDefine(FormDefine formDefine, int ownerFormGroupId);

		void UpdateFormDefine(FormDefine formDefine);

		/// <summary>
		/// Only the labels overload takes updateRuntimeFormTimeStamp; plain UpdateFormDefine has no
		/// such flag.
		/// </summary>
		void UpdateFormDefineLabels(FormDefine formDefine, bool updateRuntimeFormTimeStamp);

		void DeleteFormDefine(int formId, bool delLinkedEntity);

		void DeleteFromDefineByTask(int taskId, bool delLinkedEntity);

		void DeleteAllFromDefines();

		FormDefine QueryFormById(int formId);

		/// <summary>
		/// Takes the same single form id as QueryFormById but is a separate method.
		/// </summary>
		FormDefine QueryRuntimeFormDefineById(int formId);

		FormDefine QueryFormByCodeInTask(int taskId, string formDefineCode);

		List<FormDefine> QueryFormsByCode(string formDefineCode);

		List<FormDefine> QueryAllFormDefinesByTask(int taskId);

		List<FormDefine> QueryAllFormDefines();

		/// <summary>
		/// Has the same signature as GetAllFormDefinesWithoutBinaryData below, differing only in
		/// name.
		/// </summary>
		List<FormDefine> GetAllFormDefinesExceptBinaryData();

		/// <summary>
		/// Takes two form ids; ExchangeFormGroup does the same for two group ids.
		/// </summary>
		void ExchangeForm(int formId1, int formId2);

		/// <summary>
		/// Report data is passed as one string and read back by GetReportDataFromForm; the Excel
		/// and text pairs below work the same way.
		/// </summary>
		void SetReportDataToForm(int formId, string reportData);

		string GetReportDataFromForm(int formId);

		void SetExcelDataToForm(int formId, string excelData);

		string GetExcelDataFromForm(int formId);

		void SetTextDataToForm(int formId, string textData);

		string GetTextDataFromForm(int formId);

		List<FormDefine> GetAllFormDefinesWithoutBinaryData();

		List<FormDefine> GetAllFormDefinesInTaskWithoutBinaryData(int taskId);

		List<FormDefine> GetAllFormsInGroupWithoutBinaryData(int formGroupId);

		FormDefine QueryFormDefineByCodeInTaskWithoutBinaryData(int taskId, string formDefineCode);

		List<FormDefine> QueryFormDefineByCodeWithoutBinaryData(string formDefineCode);

		FormDefine QueryFormDefineByIdWithoutBinaryData(int formId);

		/// <summary>
		/// The result maps an int key to a list of forms, built from a list of fields within one
		/// task id.
		/// </summary>
		Dictionary<int, List<FormDefine>> GetFormByField(List<FieldDefine> fieldDefines, int taskId);

		/// <summary>
		/// SyncFormAnalyData, SyncFormStyle and SyncFormLabels each take one FormDefine and return
		/// an int.
		/// </summary>
		int SyncFormAnalyData(FormDefine formDefine);

		int SyncFormStyle(FormDefine formDefine);

		int SyncFormLabels(FormDefine designtimeFormDefine);

		FormGroup CreateFormGroup();

		int InsertFormGroup(FormGroup formGroup);

		void UpdateFormGroup(FormGroup formGroup);

		void DeleteFormGroup(int formGroupId);

		void DeleteFormGroupByTask(int taskId);

		void DeleteAllFormGroups();

		FormGroup QueryFormGroup(int formGroupId);

		List<FormGroup> QueryFormGroupByTitleInTask(int taskId, string formGroupTitle);

		List<FormGroup> QueryFormGroupsByTitle(string formGroupTitle);

		List<FormGroup> QueryRootGroupsByTask(int taskId);

		List<FormGroup> QueryRootGroups();

		List<FormGroup> GetFormGroupsByFormId(int formId);

		List<FormGroup> GetChildFormGroups(int formGroupId);

		void AddFormToGroup(int formId, int formGroupId);

		void RemoveFormFromGroup(int formId, int formGroupId);

		/// <summary>
		/// isRecursion is passed with the group id; the binary-free variant below takes the same
		/// pair.
		/// </summary>
		List<FormDefine> GetAllFormsInGroup(int formGroupId, bool isRecursion);

		List<FormDefine> GetAllFormsInGroupWithoutBinaryData(int formGroupId, bool isRecursion);

		void ExchangeFormGroup(int groupId1, int groupId2);

		List<GroupDefine> GetAllFormGroupLink();

		List<FormGroup> GetAllFormGroups();

		DataRegionDefine CreateDataRegionDefine();

		int InsertDataRegionDefine(DataRegionDefine dataRegionDefine);

		void UpdateDataRegionDefine(DataRegionDefine dataRegionDefine);

		void DeleteDataRegionDefine(int dataRegionId, bool delLinkedEntity);

		DataRegionDefine QueryDataRegionDefine(int dataRegionId);

		List<DataRegionDefine> GetAllRegionsInForm(int formId);

		List<int> InsertDataRegionDefines(DataRegionDefine[] dataRegionDefines);

		void UpdateDataRegionDefines(DataRegionDefine[] dataRegionDefines);

		/// <summary>
		/// The batch region delete keeps the delLinkedEntities flag, while DeleteDataLinkDefines
		/// takes ids only.
		/// </summary>
		void DeleteDataRegionDefines(int[] dataRegionIds, bool delLinkedEntities);

		List<DataRegionDefine> CreateDataRegionDefines(int count);

		List<DataRegionDefine> GetDataRegionsBySingleTableID(int tableID);

		DataLinkDefine CreateDataLinkDefine();

		int InsertDataLinkDefine(DataLinkDefine dataLinkDefine);

		void UpdateDataLinkDefine(DataLinkDefine dataLinkDefine);

		void DeleteDataLinkDefine(int dataLinkId);

		void DeleteDataLinkByRegionId(int dataRegionId);

		DataLinkDefine QueryDataLinkDefine(int dataLinkId);

		List<DataLinkDefine> GetAllLinksInForm(int formId);

		List<EnumSetObject> GetAllEnumsInForms(List<FormDefine> forms);

		List<DataLinkDefine> GetAllLinksInRegion(int dataRegionId);

		List<FieldDefine> GetAllFieldsByLinksInRegion(int dataRegionId);

		List<TableDefine> GetAllTableDefineInRegion(int dataRegionId);

		/// <summary>
		/// This overload finds a link by form id plus two int positions, posX then posY, instead of
		/// by link id.
		/// </summary>
		DataLinkDefine QueryDataLinkDefine(int formId, int posX, int posY);

		List<DataLinkDefine> GetRefrencedDataLinkByField(FieldDefine field);

		List<int> InsertDataLinkDefines(DataLinkDefine[] dataLinkDefines);

		void UpdateDataLinkDefines(DataLinkDefine[] dataLinkDefines);

		void DeleteDataLinkDefines(int[] dataLinkIds);

		List<DataLinkDefine> CreateDataLinkDefines(int count);

		void DeleteDataLinkDefinesByFieldId(int fieldid);

		/// <summary>
		/// The batch form of DeleteDataLinkDefinesByFieldId, taking an array of field ids.
		/// </summary>
		void DeleteDataLinkDefinesByFieldIds(int[] fieldids);

		List<DataLinkDefine> GetAllLinks();
	}
}
