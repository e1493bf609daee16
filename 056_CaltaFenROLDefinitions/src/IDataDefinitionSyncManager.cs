using System.Collections.Generic;
using CaltaFen.ROL.Definitions.Sync;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Contract for moving definitions and parameter rows between databases selected by ParamType.
    /// The Get*Added/Modified/Deleted methods compare a source level with a destination level, and
    /// the matching Synchronize* methods apply one difference at a time. Lists from the Get methods
    /// are meant to be fed back into the Synchronize methods for the same pair of levels.
    /// </summary>
    public interface IDataDefinitionSyncManager
    {
        /// <summary> 获取TableDefine表新增数据 </summary>
        List<TableDefine> GetTableDefineAdded(ParamType srcType, ParamType desType);

        /// <summary> 获取TableDefine表更新数据 </summary>
        List<TableDefine> GetTableDefineModified(ParamType srcType, ParamType desType);

        /// <summary> 获取TableDefine表删除数据 </summary>
        List<TableDefine> GetTableDefineDeleted(ParamType srcType, ParamType desType);

        /// <summary>
        /// 同步TableDefine表新增数据
        /// </summary>
        void SynchronizeTableDefineAdded(TableDefine tableDefine);

        /// <summary> 同步TableDefine表更新数据  </summary> 
        void SynchronizeTableDefineModified(TableDefine tableDefine);

        /// <summary> 同步TableDefine表删除数据  </summary> 
        void SynchronizeTableDefineDeleted(int[] tableDefineIds);

        /// <summary>
        /// 根据表ID获取表定义，只会获取当前层级的定义，不会获取虚拟定义
        /// </summary>
        TableDefine GetTableDefine(int tableDefineId, ParamType paramType);

        /// <summary> 获取FieldDefine表新增数据 </summary>
        List<FieldDefine> GetFieldDefineAdded(int tableId, ParamType srcType, ParamType desType);

        /// <summary> 获取FieldDefine表更新数据 </summary>
        List<FieldDefine> GetFieldDefineModified(int tableId, ParamType srcType, ParamType desType);

        /// <summary> 获取FieldDefine表删除数据 </summary>
        List<FieldDefine> GetFieldDefineDeleted(int tableId, ParamType srcType, ParamType desType);

        /// <summary> 获取指定表内，指定层级的FieldDefine表所有数据 </summary>
        List<FieldDefine> GetFieldDefineInTable(int tableId, ParamType type);

        /// <summary> 根据code获取目标数据库中FieldDefine表定义 </summary>
        FieldDefine GetDesFieldDefineByCode(string code, int tableID);

        /// <summary> 根据code获取run数据库中FieldDefine表定义 </summary>
        FieldDefine GetRunFieldDefineByCode(string code, int tableID);

        /// <summary> 根据code获取目标数据库中TableDefine表定义 </summary>
        TableDefine GetDesTableDefineByCode(string code);

        /// <summary> 根据code获取run数据库中TableDefine表定义 </summary>
        TableDefine GetRunTableDefineByCode(string code);

        /// <summary>
        /// 同步FieldDefine表新增数据
        /// </summary>
        void SynchronizeFieldDefineAdded(FieldDefine fieldDefine);

        /// <summary> 同步FieldDefine表更新数据 </summary> 
        void SynchronizeFieldDefineModified(FieldDefine fieldDefine);

        /// <summary> 同步FieldDefine表删除数据 </summary> 
        void SynchronizeFieldDefineDeleted(int[] fieldIds);

        /// <summary>
        /// 根据指标ID获取指标定义，只会获取当前层级的定义，不会获取虚拟定义
        /// </summary>
        FieldDefine GetFieldDefine(int fieldDefineId, ParamType paramType);

        /// <summary>
        /// 同步FieldGroup表数据
        /// </summary>
        void SynchronizeFieldGroup();

        /// <summary>
        /// 同步FieldGroupLink表数据
        /// </summary>
        void SynchronizeFieldGroupLink();

        /// <summary>
        /// 根据 表 同步参数表
        /// </summary>
        void SynchronizeParamTableData(ParamTableType tableType, List<Server> servers);

        /// <summary>
        /// 同步定义表数据ReportDefine，NodeClass 
        /// </summary>
        void SynchronizeTableData(string tableName);

        /// <summary> 更新目标数据表FieldDefine </summary>
        void UpdateFieldDefine(FieldDefine fieldDefine);

        /// <summary> 更新目标数据表TableDefine </summary>
        void UpdateTableDefine(TableDefine tableDefine);

        /// <summary> 更新运行库中目标数据表TableDefine </summary>
        void UpdateRunTableDefine(TableDefine tableDefine);


        /// <summary> 取得一种类型的表 </summary>
        List<TableDefine> GetSelectKindTableDefines(TableKind kind);


        /// <summary> 取得所有的表单 </summary> 
        List<FormDefine> GetAllFormDefine();

        /// <summary> 更新目标表单 </summary> 
        void UpdateFormDefine(FormDefine define);

        /// <summary> 根据ID取得表单 </summary> 
        FormDefine GetFormDefineById(int id);

        /// <summary>取得差异库存在的表 </summary> 
        List<TableDefine> GetAllTableDefine(ParamType srcType, ParamType tarType);


        /// <summary> 删除所有枚举表 </summary>  
        /// <param name="tables"> 枚举表集合 </param>
        void DelAllEnumTable(List<TableDefine> tables);


        /// <summary> 创建所有的目标数据库的枚举表到运行库 </summary>   
        /// <param name="tables"> 目标数据库的枚举表集合 </param>
        void CreateAllDesEnumTableToRun(List<TableDefine> tables);

        /// <summary> 根据枚举类型查找枚举项合集 </summary>  
        List<FieldDefine> GetFieldsByFieldValueType(FieldValueType valueType, ParamType type);

        /// <summary> 根据任务取得枚举列表 </summary>  
        List<TableDefine> GetTableByTask(List<TaskDefine> taskDefines);

        /// <summary> 根据表单取得枚举列表 </summary>  
        List<TableDefine> GetTableByForm(List<FormDefine> formDefines);


        /// <summary> 获取所有数据维度表 </summary> 
        TableDefine GetDWTable();

        /// <summary> 取得表单集合根据任务 </summary> 
        List<FormDefine> GetFormByTask(TaskDefine taskDefine);

        /// <summary> 获取关键字改变数据区域 </summary> 
        /// <param name="withUnactive">是否取出未激活区域 </param>
        List<DataAreaDefine> GetKeeySyncDataAreaDefine(bool withUnactive);

        /// <summary>
        /// 分配参数的指定记录的同步状态为需同步
        /// </summary>
        void SyncAssignedParameterRecord(ParamTableType tableType, int id);

        /// <summary>
        /// Like SyncAssignedParameterRecord, but for one record's link to a group, so both the
        /// record id and the group id are needed to find the row.
        /// </summary>
        void  SyncAssignedParameterGroupLinkRecord(ParamTableType tableType, int id, int groupId);

        /// <summary> 建立临时表 </summary>  
        /// <param name="type"> 参数表类型 </param>
        void CreateTempTable(ParamType type);

        /// <summary> 删除临时表 </summary>  
        /// <param name="type"> 类型 </param>
        void DelTempTable(ParamType type);

        /// <summary>
        /// Returns the table definitions that the given data area refers to. Use it together with
        /// GetAllFieldInTableFromArea so that tables and their fields come from the same area.
        /// </summary>
        List<TableDefine> GetAllTableDefineFromArea(DataAreaDefine areaDefine);

        /// <summary>
        /// The fields are looked up by table code at the tempType level. With a level other than
        /// the one passed to CreateTempTable, callers may read the wrong fields.
        /// </summary>
        List<FieldDefine> GetAllFieldInTableFromArea(DataAreaDefine areaDefine, string tableCode, ParamType tempType);

        /// <summary>
        /// Takes the table code, not the id, like the other area-driven methods here.
        /// </summary>
        void KeeyTableNewData(string tableCode);

        /// <summary>
        /// Adds the field at the given ParamType level only. Other levels are changed only by later
        /// synchronisation.
        /// </summary>
        void AddField(FieldDefine fieldDefine, ParamType type);

        /// <summary>
        /// Takes the table code as well as the field, so the owning table is named explicitly
        /// rather than derived from the field.
        /// </summary>
        void DelField(FieldDefine fieldDefine, string tableCode, ParamType type);

        #region 批量方法
        //批量更新参数表

        /// <summary> 批量更新公式 </summary>
        void BulkUpdateFormula(List<FormulaDefine> formulas, ParamType type);

        /// <summary> 批量更新公式方案  </summary> 
        void BulkUpdateFormulaScheme(List<FormulaSchemeDefine> formulaScheme, ParamType type);

        /// <summary> 批量更新任务 </summary>
        void BulkUpdateTask(List<TaskDefine> tasks, ParamType type);


        /// <summary> 批量更新区域定义 </summary>
        void BulkUpdateRegion(List<DataRegionDefine> regions, ParamType type);

        /// <summary> 批量更新表单 </summary>
        void BulkUpdateForm(List<FormDefine> forms, ParamType type);

        /// <summary> 批量更新数据链接定义 </summary>
        void BulkUpdateDataLink(List<DataLinkDefine> links, ParamType type);

        /// <summary> 批量更新查询 </summary>
        void BulkUpdateEntityView(List<EntityViewDefine> entityViewDefines, ParamType type);

        /// <summary> 批量更新打印模板 </summary>
        void BulkUpdatePrintTemplet(List<PrintTemplet> printTemplets, ParamType type);

        /// <summary> 批量更新字段组 </summary>
        void BulkUpdateFieldGroup(List<FieldGroup> fieldGroups, ParamType type);

        /// <summary> 批量更新表单组 </summary>
        void BulkUpdateFormGroup(List<FormGroup> formGroups, ParamType type);

        /// <summary> 批量更新表 </summary>
        void BulkUpdateTable(List<TableDefine> tables, ParamType type);

        /// <summary> 批量更新表权限 </summary>
        void BulkUpdateTableAuth(List<TableAuthorityDefine> tableAuths, ParamType type);

        /// <summary> 批量更新打印组 </summary>
        void BulkUpdatePrintGroup(List<PrintTempletGroup> printGroups, ParamType type);

        /// <summary> 批量更新指标</summary>
        void BulkUpdateField(List<FieldDefine> fields, ParamType type);

        /// <summary> 批量更新任务指标检查 </summary>  
        void BulkUpdateTaskLink(List<TaskLinkDefine> taskLinks, ParamType type);

        /// <summary>
        /// Same contract as the other BulkUpdate methods: the whole list is written at the given
        /// level.
        /// </summary>
        void BulkUpdateTaskPeriodDuring(List<TaskPeriodDurDefine> durings, ParamType type);

        /// <summary> 批量更新脚本 </summary>  
        void BulkUpdateFormulaScript(List<FormulaScriptDefine> formulaScript, ParamType type);



        //批量插入参数表

        /// <summary> 批量插入公式 </summary>
        void BulkInsertFormula(List<FormulaDefine> formulas, ParamType type);

        /// <summary> 批量插入公式方案  </summary> 
        void BulkInsertFormulaScheme(List<FormulaSchemeDefine> formulaScheme, ParamType type);

        /// <summary> 批量插入任务 </summary>
        void BulkInsertTask(List<TaskDefine> tasks, ParamType type);


        /// <summary> 批量插入区域定义 </summary>
        void BulkInsertRegion(List<DataRegionDefine> regions, ParamType type);

        /// <summary> 批量插入表单 </summary>
        void BulkInsertForm(List<FormDefine> forms, ParamType type);

        /// <summary> 批量插入数据链接定义 </summary>
        void BulkInsertDataLink(List<DataLinkDefine> links, ParamType type);

        /// <summary> 批量插入查询 </summary>
        void BulkInsertEntityView(List<EntityViewDefine> entityViewDefines, ParamType type);

        /// <summary> 批量插入打印模板 </summary>
        void BulkInsertPrintTemplet(List<PrintTemplet> printTemplets, ParamType type);

        /// <summary> 批量插入字段组 </summary>
        void BulkInsertFieldGroup(List<FieldGroup> fieldGroups, ParamType type);

        /// <summary> 批量插入表单组 </summary>
        void BulkInsertFormGroup(List<FormGroup> formGroups, ParamType type);

        /// <summary> 批量插入表 </summary>
        void BulkInsertTable(List<TableDefine> tables, ParamType type);

        /// <summary> 批量插入表权限 </summary>
        void BulkInsertTableAuth(List<TableAuthorityDefine> tableAuths, ParamType type);

        /// <summary> 批量插入打印组 </summary>
        void BulkInsertPrintGroup(List<PrintTempletGroup> printGroups, ParamType type);

        /// <summary> 批量插入指标</summary>
        void BulkInsertField(List<FieldDefine> fields, ParamType type);

        /// <summary> 批量插入任务指标检查 </summary>  
        void BulkInsertTaskLink(List<TaskLinkDefine> taskLinks, ParamType type);

        /// <summary>
        /// Insert counterpart of BulkUpdateTaskPeriodDuring. Keep the name as it stands, because
        /// callers bind to it.
        /// </summary>
        void BulkInsertTaskPerionDuring(List<TaskPeriodDurDefine> druings, ParamType type);

        /// <summary> 批量插入脚本 </summary>  
        void BulkInsertFormulaScript(List<FormulaScriptDefine> formulaScript, ParamType type);


        //批量删除参数表
        /// <summary> 批量删除公式 </summary>
        void BulkDeleteFormula(List<FormulaDefine> formulas, ParamType type);

        /// <summary> 批量删除公式方案  </summary> 
        void BulkDeleteFormulaScheme(List<FormulaSchemeDefine> formulaScheme, ParamType type);

        /// <summary> 批量删除任务 </summary>
        void BulkDeleteTask(List<TaskDefine> tasks, ParamType type);


        /// <summary> 批量删除区域定义 </summary>
        void BulkDeleteRegion(List<DataRegionDefine> regions, ParamType type);

        /// <summary> 批量删除表单 </summary>
        void BulkDeleteForm(List<FormDefine> forms, ParamType type);

        /// <summary> 批量删除数据链接定义 </summary>
        void BulkDeleteDataLink(List<DataLinkDefine> links, ParamType type);

        /// <summary> 批量删除查询 </summary>
        void BulkDeleteEntityView(List<EntityViewDefine> entityViewDefines, ParamType type);

        /// <summary> 批量删除打印模板 </summary>
        void BulkDeletePrintTemplet(List<PrintTemplet> printTemplets, ParamType type);

        /// <summary> 批量删除字段组 </summary>
        void BulkDeleteFieldGroup(List<FieldGroup> fieldGroups, ParamType type);

        /// <summary> 批量删除表单组 </summary>
        void BulkDeleteFormGroup(List<FormGroup> formGroups, ParamType type);

        /// <summary> 批量删除表 </summary>
        void BulkDeleteTable(List<TableDefine> tables, ParamType type);

        /// <summary> 批量删除表权限 </summary>
        void BulkDeleteTableAuth(List<TableAuthorityDefine> tableAuths, ParamType type);

        /// <summary> 批量删除打印组 </summary>
        void BulkDeletePrintGroup(List<PrintTempletGroup> printGroups, ParamType type);

        /// <summary> 批量删除指标</summary>
        void BulkDeleteField(List<FieldDefine> fields, ParamType type);

        /// <summary> 批量删除任务指标检查 </summary>  
        void BulkDeleteTaskLink(List<TaskLinkDefine> taskLinks, ParamType type);

        /// <summary>
        /// Delete counterpart of BulkUpdateTaskPeriodDuring. The rows to remove are given as
        /// definition objects, not ids.
        /// </summary>
        void BulkDeleteTaskPeriodDuring(List<TaskPeriodDurDefine> durings, ParamType type);

        /// <summary> 批量删除脚本 </summary>  
        void BulkDeleteFormulaScript(List<FormulaScriptDefine> formulaScript, ParamType type);

        #endregion

        /// <summary> 取出对应的参数表数据 </summary>   
        /// <param name="srcType"> 源库的方案类型 </param>
        /// <param name="tarType"> 目标库的方案类型 </param>
        /// <param name="tables"> 目标库存在的和源库不存在的表 </param>
        /// <param name="servers"> 服务器字典 </param>
        List<TableDefine> GetTableData(ParamType srcType, ParamType tarType, List<TableDefine> tables, List<Server> servers);

        /// <summary> 根据数据区域获取表数据  </summary>  
        List<TableDefine> GetTableData(List<TableDefine> tables, DataAreaDefine area);

        /// <summary> 取得删除列表 </summary>  
        List<string> GetDelIdList(ParamTableType tableType, ParamType delType);


        /// <summary> 根据形态和类型获取实体表 </summary>   
        List<TableDefine> GetEnityTable(bool withPeriod, ParamType srcType, ParamType desType);

        /// <summary> 根据类型获取周期表 </summary>  
        List<TableDefine> GetPeriodTable(ParamType type);

        /// <summary>
        /// The result is filtered by both the scheme id and the form id.
        /// DeleteFormulaDefinesByFormInScheme removes the same set.
        /// </summary>
        List<FormulaDefine> GetFormulaInForm(int schemeID, int formID, ParamType type);

        /// <summary>
        /// Looks up a formula scheme by id at the given level.
        /// </summary>
        FormulaSchemeDefine GetFormulaSchemeByID(int formulaSchemeID, ParamType type);
        //批量替换数据库相关

        PrintTemplet QueryPrintTempletByFromId(int groupId, int formId, ParamType type);

        /// <summary>
        /// Companion to QueryPrintTempletByFromId, keyed by the print group id alone.
        /// </summary>
        PrintTempletGroup QueryPrtTmpGroupById(int pgId, ParamType type);

        /// <summary>
        /// Upsert: one call covers both a new formula and an existing one at the given level.
        /// </summary>
        void InsertOrUpdateFormula(FormulaDefine formula, ParamType type);

        /// <summary>
        /// Upsert for a formula scheme at the given level.
        /// </summary>
        void InsertOrUpdateFormulaScheme(FormulaSchemeDefine formulaScheme, ParamType type);

        /// <summary>
        /// Upsert for a print template group at the given level.
        /// </summary>
        void InsertOrUpdatePrtTmpGroup(PrintTempletGroup pg, ParamType type);

        /// <summary>
        /// Upsert for a print template at the given level.
        /// </summary>
        void InsertOrUpdatePrintTemplet(PrintTemplet pt, ParamType type);



        /// <summary>
        /// Removes only the formulas of one form inside one scheme, matching the selection of
        /// GetFormulaInForm.
        /// </summary>
        void DeleteFormulaDefinesByFormInScheme(int formulaSchemeID, int formId, ParamType type);

        /// <summary>
        /// Deletes the scheme passed in at the given level.
        /// </summary>
        void DeleteFormulaScheme(FormulaSchemeDefine formulaScheme, ParamType type);

        #region 需求改进表与主同步表功能及对应UI界面
        /// <summary> 添加同步日志记录 </summary> 
        /// <param name="record">记录</param>
        void AddSyncRecord(DictionarySyncRecord record);

        /// <summary> 删除已同步的记录 </summary> 
        void DeleteSyncedRecord();

        /// <summary> 更新记录同步状态为已同步 </summary> 
        /// <param name="record">记录</param>
        void UpdateRecordSynced(DictionarySyncRecord record);

        /// <summary> 获取需同步的日志记录 </summary> 
        List<DictionarySyncRecord> GetNeedSyncRecord();
        #endregion 需求改进表与主同步表功能及对应UI界面
    }
}
