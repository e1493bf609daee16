/*
 * Declares the data area merge and detach operations twice: once in the public IDataMergeNDetach,
 * and again in the assembly-internal IDataMergeNDetachManager. The manager repeats most of them
 * and adds lookups of data areas, forms and tables, plus activation and deactivation of data
 * areas. The operations work on lists of FieldItem and on table names passed as strings. Many come
 * in overloads that choose the rows either through a temporary table name or through an explicit
 * list of codes. Some members return a bool, others return strings named as SQL. The two
 * interfaces do not always agree on return types, so check each signature when switching between
 * them.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 数据复制合并与剥离模块业务接口
    /// </summary>
    public interface IDataMergeNDetach
    {
        /// <summary>
        /// 新建一个数据区域
        /// </summary>
        /// <param name="dataAreaProperty"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="newDataAreaTitle"></param>
        /// <returns></returns>
        DataAreaDefine CreateNewDataArea(DataAreaProperty dataAreaProperty, String dataAreaCode, String newDataAreaTitle);

        /// <summary>
        /// 根据区域名称查询区域定义
        /// </summary>
        /// <param name="dataAreaCodeTitle"></param>
        /// <returns></returns>
        DataAreaDefine QueryDataAreaByTitle(String dataAreaCodeTitle);

        /// <summary>
        /// 将不同数据区域的同名报表合并（仅表间有重复，具体数据不重复）
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="originalTable"></param>
        /// <param name="targetTable"></param>
        /// <returns></returns>
        bool DuplicateTableMerge(IList<FieldItem> fields, string originalTable, string targetTable);

        /// <summary>
        /// 关联引用的数据区域合并
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="SQCODEName"></param>
        /// <param name="originalTable"></param>
        /// <param name="targetTable"></param>
        /// <param name="Temp_TableName"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        bool DuplicateTableMerge(IList<FieldItem> fields, string DWZDMCODEName, string SQCODEName, string originalTable, string targetTable, string Temp_TableName, string period);

        /// <summary>
        /// 将不同数据区域的同名报表合并覆盖（相应报表在目标表中存在数据，则删除掉，用原报表表数据覆盖）
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="SQCODEName"></param>
        /// <param name="originalTable"></param>
        /// <param name="targetTable"></param>
        /// <param name="Temp_TableName"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        bool DuplicateTableCover(IList<FieldItem> fields, string DWZDMCODEName, string SQCODEName, string originalTable, string targetTable, string Temp_TableName, string period);

        /// <summary>
        /// Takes an explicit list of codes, dwCodeList, where DuplicateTableCover takes a temporary
        /// table name; both also take a period value and return a bool.
        /// </summary>
        bool TextTableCover(IList<FieldItem> fields, string DWZDMCODEName, string SQCODEName, string originalTable, string targetTable, IList<String> dwCodeList, string period);

        /// <summary>
        /// 将不同数据区域的相同单位合并覆盖（指定单位，单位相同，首先删除目标单位的数据，然后将原单位数据拷贝过去）
        /// </summary>
        /// <param name="fieldItems"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="originalTableName"></param>
        /// <param name="targetTableName"></param>
        /// <param name="Temp_TableName"></param>
        /// <returns></returns>
        bool DuplicateDWCover(IList<FieldItem> fieldItems, string DWZDMCODEName, string originalTableName, string targetTableName, string Temp_TableName);

        /// <summary>
        /// 将不同数据区域的相同单位合并覆盖（指定单位，单位相同，首先删除目标单位的数据，然后将原单位数据拷贝过去）
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="originalTable"></param>
        /// <param name="targetTable"></param>
        /// <param name="DWCODEList"></param>
        bool DuplicateDWCover(IList<FieldItem> fields, string DWZDMCODEName, string originalTable, string targetTable, IList<string> DWCODEList);

        /// <summary>
        /// 将不同数据区域的相同单位合并覆盖（指定单位，单位相同，首先删除目标单位的数据，然后将原单位数据拷贝过去，并保留原单位树型结构的部分）
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="DWZDMCODEName"></param>
        /// <param name="originalTable"></param>
        /// <param name="targetTable"></param>
        /// <param name="Temp_TableName"></param>
        /// <param name="SJDWCODE"></param>
        /// <returns></returns>
        bool DuplicateDWCoverKeepTreeStruct(IList<FieldItem> fields, string DWZDMCODEName, string originalTable, string targetTable, string Temp_TableName, string SJDWCODE);

        /// <summary>
        /// 将指定数据要报表数据从原区域剥离到目标区域
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="originalTable"></param>
        /// <param name="targetTable"></param>
        void DataAreaDetach(IList<FieldItem> fields, string originalTable, string targetTable);
        /// <summary>
        /// Returns CodeNameSet entries for two tables given two column names, with no code list or
        /// temporary table to narrow the selection.
        /// </summary>
        List<CodeNameSet> GetDuplicacyDWCodeSets(IList<FieldItem> fieldItems, string DWZDMCODE, string DWMCCODE, string originalTableName, string targetTableName);
        /// <summary>
        /// Takes the codes already split into groups, as a list of sequences, rather than as one
        /// flat list.
        /// </summary>
        List<CodeNameSet> GetDuplicacyCorpSets(IList<FieldItem> fields, string DWZDMCODEName, string DWMCCODEName, string originalTable, string targetTable, IList<IEnumerable<string>> SlittedDWCODEList);
        /// <summary>
        /// A variant that names a temporary table instead of a code list.
        /// </summary>
        List<CodeNameSet> GetDuplicacyCorpSets(IList<FieldItem> fieldItems, string DWZDMCODEName, string DWMCCODEName, string originalTableName, string targetTableName, string Temp_TableName);
        /// <summary>
        /// The Non counterparts mirror the three GetDuplicacy shapes: tables only, grouped codes,
        /// or a temporary table.
        /// </summary>
        List<CodeNameSet> GetNonDuplicacyCorpSets(IList<FieldItem> fieldItems, string DWZDMCODE, string DWMCCODE, string originalTableName, string targetTableName);
        List<CodeNameSet> GetNonDuplicacyCorpSets(IList<FieldItem> fields, string DWZDMCODEName, string DWMCCODEName, string originalTable, string targetTable, IList<IEnumerable<string>> SplittedDWCODEList);
        List<CodeNameSet> GetNonDuplicacyCorpSets(IList<FieldItem> fieldItems, string DWZDMCODEName, string DWMCCODEName, string originalTableName, string targetTableName, string Temp_TableName);

        /// <summary>
        /// 更新区域定义
        /// </summary>
        /// <param name="dataAreaDefine"></param>
        void UpdateDataArea(DataAreaDefine dataAreaDefine);

        /// <summary>
        /// Takes only the fields and one table name, with no data area code or period involved.
        /// </summary>
        void CheckNCreateTable(IList<FieldItem> fields, string tableName);

        /// <summary>
        /// 构造数据复制合并操作sql语句
        /// </summary>
        /// <param name="fields"></param>
        /// <param name="originalTable"></param>
        /// <param name="targetTable"></param>
        /// <returns></returns>
        string GetTableInsertSql(IList<FieldItem> fields, string originalTable, string targetTable);

        /// <summary>
        /// Adds two column names, a period value and a temporary table name to the three-argument
        /// form above.
        /// </summary>
        string GetTableInsertSql(IList<FieldItem> fields, string DWZDMCODE, string SQCODE, string originalTable, string targetTable, string TEMP_TableName, string period);
        /// <summary>
        /// The same as the previous overload, but it selects through DWCODEList instead of a
        /// temporary table.
        /// </summary>
        string GetTableInsertSql(IList<FieldItem> fields, string DWZDMCODE, string SQCODE, string originalTable, string targetTable, IList<string> DWCODEList, string period);
        /// <summary>
        /// The delete counterpart of the code-list insert; it has no originalTable parameter and
        /// names only the target.
        /// </summary>
        string GetTableDeleteSql(IList<FieldItem> fields, string DWZDMCODE, string SQCODE, string targetTable, IList<string> DWCODEList, string period);
        /// <summary>
        /// The FMDM builders take one code-column name and no SQCODE or period, unlike the table
        /// SQL builders. Their two insert overloads again split into a code list and a temporary
        /// table.
        /// </summary>
        string GetFMDMInsertSql(IList<FieldItem> fields, string DWZDMCODE, string originalTable, string targetTable, IList<string> DWCODEList);
        string GetFMDMInsertSql(IList<FieldItem> fields, string DWZDMCODEName, string originalTable, string targetTable, string Temp_TableName);
        /// <summary>
        /// The delete counterpart of the code-list FMDM insert, taking the target table only.
        /// </summary>
        string GetFMDMDeleteSql(IList<FieldItem> fields, string DWZDMCODE, string targetTable, IList<string> DWCODEList);
        /// <summary>
        /// Reads from a single table and returns CodeNameSet entries for the two named columns.
        /// </summary>
        List<CodeNameSet> QueryFMDMDetailByDataAreaCode(IList<FieldItem> fields, string DWZDMCODEName, string DWMCCODEName, string targetTable);
    }

    /// <summary>
    /// With no access modifier, this interface is internal to its assembly. It repeats most of
    /// IDataMergeNDetach and adds queries and state changes for data areas and definitions.
    /// </summary>
    interface IDataMergeNDetachManager
    {
        /// <summary>
        /// Returns List rather than IList, as every list-returning member of this interface does.
        /// </summary>
        List<DataAreaDefine> GetAllDataAreas();

        /// <summary>
        /// DeactiveDataAreaDefine and ActiveDataAreaDefine take a DataAreaDefine and return
        /// nothing. CreateNewDataAreaDefine and InsertDataAreaDefine are separate members, and only
        /// the insert takes a context and returns Boolean.
        /// </summary>
        void DeactiveDataAreaDefine(DataAreaDefine mDataAreaDefine);

        /// <summary>
        /// Returns DuplicateDataDefine objects for a task, while GetAllFromDefinesByTaskId returns
        /// the FormDefine list.
        /// </summary>
        List<DuplicateDataDefine> GetFormDefines(int taskId);

        List<FormDefine> GetAllFromDefinesByTaskId(int taskId);

        List<TableDefine> GetAllTableDefinesByTaskId(int taskId);

        /// <summary>
        /// Takes the same parameters as CreateNewDataArea in IDataMergeNDetach, with the code named
        /// as a new code.
        /// </summary>
        DataAreaDefine CreateNewDataAreaDefine(DataAreaProperty dataAreaProperty, String newDataAreaCode, String newDataAreaTitle);

        /// <summary>
        /// The lookups by title and by code each return a single DataAreaDefine.
        /// </summary>
        DataAreaDefine QueryDataAreaByTitle(String dataAreaTitle);

        DataAreaDefine QueryDataAreaByCode(String dataAreaCode);

        Boolean InsertDataAreaDefine(Nep.IContext rolContext, DataAreaDefine newDataAreaDefine);

        void ActiveDataAreaDefine(DataAreaDefine newDataAreaDefine);

        /// <summary>
        /// Tables are looked up by table id, by form id, or by task, period and form id together,
        /// and the last of these returns a single TableDefine.
        /// </summary>
        TableDefine GetTableDefineByTableId(int tableId);

        List<TableDefine> QueryTableDefinesByFormId(int formId);

        TableDefine QueryTableDefineByTaskIdNPeriodNFormId(int taskId, string period, int formId);

        /// <summary>
        /// Builds a name from a data area code and a table name; how they are combined is up to the
        /// implementation.
        /// </summary>
        String GetTableFullName(String dataAreaCode, String tableName);

        /// <summary>
        /// Narrows a task's forms by FormType.
        /// </summary>
        List<FormDefine> GetAllFormDefineByType(int taskId, FormType formType);

        List<CodeNameSet> GetDuplicacyDWCodeSets(IList<FieldItem> fieldItems, string DWZDMCODEName, string DWMCCODEName, string originalTableName, string targetTableName);
        List<CodeNameSet> GetDuplicacyCorpSets(IList<FieldItem> fieldItems, string DWZDMCODEName, string DWMCCODEName, string originalTableName, string targetTableName, IList<IEnumerable<string>> SplittedDWCODEList);
        List<CodeNameSet> GetDuplicacyCorpSets(IList<FieldItem> fieldItems, string DWZDMCODEName, string DWMCCODEName, string originalTableName, string targetTableName, string Temp_TableName);
        List<CodeNameSet> GetNonDuplicacyCorpSets(IList<FieldItem> fieldItems, string DWZDMCODEName, string DWMCCODEName, string originalTableName, string targetTableName);
        List<CodeNameSet> GetNonDuplicacyCorpSets(IList<FieldItem> fieldItems, string DWZDMCODEName, string DWMCCODEName, string originalTableName, string targetTableName, IList<IEnumerable<string>> SplittedDWCODEList);
        List<CodeNameSet> GetNonDuplicacyCorpSets(IList<FieldItem> fieldItems, string DWZDMCODEName, string DWMCCODEName, string originalTableName, string targetTableName, string Temp_TableName);
        void DataAreaDetach(IList<FieldItem> fieldItems, String originalTableName, String targetTableName);
        /// <summary>
        /// Unlike IDataMergeNDetach, the manager returns nothing from this temporary-table
        /// DuplicateDWCover and from DuplicateDWCoverKeepTreeStruct. The code-list DuplicateDWCover
        /// and the table cover and merge methods still return Boolean.
        /// </summary>
        void DuplicateDWCover(IList<FieldItem> fieldItems, String DWZDMCODEName, String originalTableName, String targetTableName, String Temp_TableName);
        Boolean DuplicateDWCover(IList<FieldItem> fields, string DWZDMCODEName, string originalTable, string targetTable, IList<string> DWCODEList);
        void DuplicateDWCoverKeepTreeStruct(IList<FieldItem> fieldItems, string DWZDMCODEName, string originalTableName, string targetTableName, string Temp_TableName, string SJDWCODE);
        Boolean DuplicateTableCover(IList<FieldItem> fieldItems, string DWZDMCODEName, string SQCODEName, string originalTableName, string targetTableName, string Temp_TableName, string period);
        Boolean TextTableCover(IList<FieldItem> fieldItems, string DWZDMCODEName, string SQCODEName, string originalTableName, string targetTableName, IList<string> dwCodeList, string period);
        Boolean DuplicateTableMerge(IList<FieldItem> fields, string originalTable, string targetTable);
        Boolean DuplicateTableMerge(IList<FieldItem> fieldItems, string DWZDMCODEName, string SQCODEName, string originalTableName, string targetTableName, string Temp_TableName, string period);

        /// <summary>
        /// CheckNCreateTable and the SQL builders match IDataMergeNDetach one for one. Here the
        /// parameters are always named DWZDMCODEName and SQCODEName, where some public overloads
        /// use DWZDMCODE and SQCODE.
        /// </summary>
        void CheckNCreateTable(IList<FieldItem> fields, string tableName);
        string GetTableInsertSql(IList<FieldItem> fields, string originalTable, string targetTable);
        string GetTableInsertSql(IList<FieldItem> fields, string DWZDMCODEName, string SQCODEName, string originalTable, string targetTable, string TEMP_TableName, string period);
        string GetTableInsertSql(IList<FieldItem> fields, string DWZDMCODEName, string SQCODEName, string originalTable, string targetTable, IList<string> DWCODEList, string period);
        string GetTableDeleteSql(IList<FieldItem> fields, string DWZDMCODEName, string SQCODEName, string targetTable, IList<string> DWCODEList, string period);
        string GetFMDMInsertSql(IList<FieldItem> fields, string DWZDMCODEName, string originalTable, string targetTable, IList<string> DWCODEList);
        string GetFMDMInsertSql(IList<FieldItem> fields, string DWZDMCODEName, string originalTable, string targetTable, string Temp_TableName);
        string GetFMDMDeleteSql(IList<FieldItem> fields, string DWZDMCODEName, string targetTable, IList<string> DWCODEList);
        List<CodeNameSet> QueryFMDMDetailByDataAreaCode(IList<FieldItem> fields, string DWZDMCODEName, string DWMCCODEName, string targetTable);
    }
}
