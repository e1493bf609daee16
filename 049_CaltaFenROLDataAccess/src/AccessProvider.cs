/*
 * Declares the contracts for setting up and running data queries and for editing their results,
 * without any implementation. ICommonQuery holds the column, filter, ordering and version settings
 * shared by IDataQuery, IGroupingQuery and IEntityQuery. IDataQuery and IGroupingQuery each raise
 * a BeforeExcuteEvent whose handler receives the query itself as an ICommonQuery. IDataQuery can
 * return a read-only IReadonlyTable, an editable IDataTable or an IDataUpdator, while
 * IGroupingQuery only returns IReadonlyTable. IDataTable and IDataUpdator both extend IDataAssist
 * and IDisposable, so definition lookups stay available on a result and the holder should dispose
 * it; IEntityTable layers entity-tree navigation and versioning over IDataTable.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using com.miletra.expression.parsing;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess
{
    /// <summary>
    /// 基于运行环境数据源文件的数据提供回调接口
    /// </summary>
    public delegate bool BeforeExcuteHandler(ICommonQuery commonQuery);

    /// <summary>
    /// Same signature as BeforeExcuteHandler but a distinct delegate type, so an instance of one
    /// cannot be assigned to the other event; a method group can be attached to either.
    /// </summary>
    public delegate bool BeforeGroupExcuteHandler(ICommonQuery commonQuery);

    /// <summary>
    /// Setup surface shared by data, grouping and entity queries; every AddXxxColumn member returns
    /// an int, while the filter and gather members address columns by an int index.
    /// </summary>
    public interface ICommonQuery
    {
        /// <summary>
        /// Across these overloads a column can be named by a field definition code string, by a
        /// FieldDefine or by a DataLinkDefine.
        /// </summary>
        int AddColumn(String fieldDefineCode);

        int AddColumn(FieldDefine fieldDefine);

        /// <summary>
        /// These two overloads add a PeriodModifier and a NameValueSet dimension restriction to the
        /// field reference; the overloads above carry neither.
        /// </summary>
        int AddColumn(String fieldDefineCode, com.miletra.period.PeriodModifier periodModifier, NameValueSet dimensionRestriction);

        int AddColumn(FieldDefine fieldDefine, com.miletra.period.PeriodModifier periodModifier, NameValueSet dimensionRestriction);

        /// <summary>
        /// The data-link form has no overload with a period modifier or dimension restriction.
        /// </summary>
        int AddColumn(DataLinkDefine dataLink);

        /// <summary>
        /// Expression columns take formula text instead of a definition; the second overload also
        /// names a group, separate from the query-wide DefaultGroupName property.
        /// </summary>
        int AddExpressionColumn(string expression);
        int AddExpressionColumn(string expression, string groupName);

        /// <summary>
        /// The key may be given as a FieldDefine or as a DataLinkDefine, and in both overloads it
        /// is paired with a FieldDefine for the value.
        /// </summary>
        int AddLookupColumn(FieldDefine keyFieldDefine, FieldDefine valueFieldDefine);

        int AddLookupColumn(DataLinkDefine keyDataLink, FieldDefine valueFieldDefine);

        /// <summary>
        /// Caption lookups take an entity view id instead of a value field; the complex variant
        /// exists only for a FieldDefine key.
        /// </summary>
        int AddCaptionLookupColumn(FieldDefine keyFieldDefine, int entityViewID);

        int AddCaptionLookupColumn(DataLinkDefine keyDataLink, int entityViewID);

        int AddComplexCaptionLookupColumn(FieldDefine keyFieldDefine, int entityViewId);

        /// <summary>
        /// Unlike AddOrderByItem, this returns an int and takes an extra sortType code.
        /// </summary>
        int AddSortNoItem(FieldDefine fieldDefine, bool descending, int sortType);

        /// <summary>
        /// SQL text carries no type, so the result FieldType is passed explicitly; belongColumn has
        /// the same name and type as the parameter of QueryTableAlias.
        /// </summary>
        int AddCustomSqlColumn(String sqlExpr, FieldType dataType, int belongColumn);

        String QueryTableAlias(Nep.IContext context, int belongColumn);

        /// <summary>
        /// Ordering can be keyed by a FieldDefine, a DataLinkDefine or an expression string, each
        /// with its own direction; ClearOrderByItems is the reset counterpart.
        /// </summary>
        void AddOrderByItem(FieldDefine fieldDefine, bool descending);

        void AddOrderByItem(DataLinkDefine dataLink, bool descending);

        void AddOrderByItem(String expression, bool descending);

        void ClearOrderByItems();

        int DefaultTaskId { get; set; }

        string DefaultGroupName { get; set; }

        /// <summary>
        /// Settable NameValueSet here, whereas IDataUpdator.MasterKeys and IDataRow.MasterKeys are
        /// read-only INameValueProvider values.
        /// </summary>
        NameValueSet MasterKeys { get; set; }

        string RowFilter { get; set; }

        DynamicDataFinder PriorityDataParser { get; set; }

        /// <summary>
        /// Filters accept integer or string value lists and address their target either by
        /// dimension name or, in the overloads below, by column index.
        /// </summary>
        void SetDimensionFilterValueList(string dimension, List<int> filteredValues);

        void SetDimensionFilterValueList(string dimension, List<string> filteredValues);

        /// <summary>
        /// Formula ids and row key data strings are passed as two separate lists.
        /// </summary>
        void SetCheckErrorFilterList(List<int> formulaIds, List<string> rowKeyDataList);

        void SetColumnFilterValueList(int colIndex, List<int> filteredValues);

        void SetColumnFilterValueList(int colIndex, List<string> filteredValues);

        string DataAreaCode { get; set; }

        bool DesignTimeData { get; set; }

        bool WriteDictionary { get; set; }

        /// <summary>
        /// QueryVersionDate and QueryVersionStartDate are plain DateTime values, while the Versions
        /// collection below supplies the task's version list.
        /// </summary>
        System.DateTime QueryVersionDate { get; set; }

        System.DateTime QueryVersionStartDate { get; set; }

        /// <summary>
        /// 获取包括自动计算的公式
        /// </summary>
        List<Expression> GetIncludingAutoCalcFormulas(Nep.IContext context, int taskId, int schemeId, int formId);

        /// <summary>
        /// 获取所有关联的字段定义
        /// </summary>
        List<FieldDefine> GetAllRelatedFields();

        /// <summary>
        /// 任务所有版本的版本信息
        /// </summary>
        VersionCollection Versions { get; set; }
    }

    /// <summary>
    /// Adds grouping, summarizing, paging and total settings to the common setup; its ExecuteQuery
    /// returns an IReadonlyTable, so grouped results cannot be edited through this interface.
    /// </summary>
    public interface IGroupingQuery : ICommonQuery
    {
        event BeforeGroupExcuteHandler BeforeExcuteEvent;

        /// <summary>
        /// 分组列定义（代替GroupingColumns与RollUp）
        /// </summary>
        GrpByColumnsDef GrpByColumns { get; set; }

        /// <summary>
        /// Get-only list: with no setter, callers change the grouping columns by editing the
        /// returned List&lt;int&gt;.
        /// </summary>
        List<int> GroupingColumns { get; }

        bool RollUp { get; set; }

        SummarizingMethod SummarizingMethod { get; set; }

        bool WantDetail { get; set; }

        bool SortGroupingAndDetailRows { get; set; }

        /// <summary>
        /// The gather type is read and written per column index, matching the index-based column
        /// model of ICommonQuery.
        /// </summary>
        FieldGatherType GetGatherType(int columnIndex);

        void SetGatherType(int columnIndex, FieldGatherType gatherType);

        /// <summary>
        /// IDataQuery declares the same signature.
        /// </summary>
        void SetPagingInfo(int rowsPerPage, int pageIndex);

        /// <summary>
        /// Amount conversion infos and region total infos each have a matching Clear member that
        /// resets what was added.
        /// </summary>
        void AddAmountConversionInfo(AmountConversionInfo amountConversionInfo);

        void ClearAmountConversionInfos();

        void AddDataRegTotalInfo(DataRegTotalInfo dataRegTotalInfo);

        void ClearDataRegTotalInfo();

        IReadonlyTable ExecuteQuery(IContext context);
    }

    /// <summary>
    /// Offers three ways to run: ExecuteReader for a read-only table, ExecuteQuery for an editable
    /// IDataTable, and OpenForUpdate for an IDataUpdator.
    /// </summary>
    public interface IDataQuery : ICommonQuery
    {
        event BeforeExcuteHandler BeforeExcuteEvent;

        void AddAmountConversionInfo(AmountConversionInfo amountConversionInfo);

        void ClearAmountConversionInfos();

        void SetPagingInfo(int rowsPerPage, int pageIndex);

        IReadonlyTable ExecuteReader(Nep.IContext context);

        IDataTable ExecuteQuery(Nep.IContext context);

        IDataUpdator OpenForUpdate(Nep.IContext context);

        /// <summary>
        /// The one-argument overload has no deleteAllExistingData flag.
        /// </summary>
        IDataUpdator OpenForUpdate(Nep.IContext context, bool deleteAllExistingData);

        /// <summary>
        /// 获取相关需要进行关联检查的公式
        /// </summary>
        List<int> GetRelatedCheckFormulaIds(Nep.IContext context, int taskId);

        /// <summary>
        /// 批量执行公式库中的计算公式（如果recursive则迭代执行）
        /// </summary>
        List<int> GetRelatedCalcFormulaIds(Nep.IContext context, int taskId, bool recursive);

        /// <summary>
        /// 获取指定的自动计算的列索引
        /// </summary>
        List<int> GetAutoCalcFieldIndexes(Nep.IContext context, int taskId);
    }

    /// <summary>
    /// 具有主键字段的数据表的基础回调接口
    /// </summary>
    public interface IEntityCache
    {
        /// <summary>
        /// A caption can be looked up by key object, by key data string or by a set of dimension
        /// values.
        /// </summary>
        string GetEntityCaption(Object entityKey);
        string GetEntityCaption(String entityKeyData);
        string GetEntityCaption(INameValueProvider dimValues);
    }

    /// <summary>
    /// Entity rows form a tree; most lookups come in pairs that take the key either as an object or
    /// as a key data string.
    /// </summary>
    public interface IEntityTable : IDataTable
    {
        TableDefine EntityTableDefine { get; }

        bool CheckParentExists { get; set; }

        bool HasBblxField { get; }

        IList<IDataRow> GetAllRows(); //获取所有的实体行

        void BuildFullTree(); //如果多次遍历实体树,请先运行此方法

        IList<IDataRow> GetRootRows(); //获取根结点集合

        IList<IDataRow> GetChildRows(object entityKey); //获取下一级的所有子结点

        IList<IDataRow> GetChildRows(string entityKeyData); //获取下一级的所有子结点

        IList<IDataRow> GetAllChildRows(object entityKey); //获取下属所有的子结点

        IList<IDataRow> GetAllChildRows(string entityKeyData); //获取下属所有的子结点

        /// <summary>
        /// Returns ancestor key data as a string array, the same shape as
        /// IDataRow.ParentsEntityKeyDataPath.
        /// </summary>
        String[] GetParentsEntityKeyDataPath(IDataRow entityRow); //获取指定节点的Key

        IDataRow FindByEntityKey(object entityKey);

        IDataRow FindByEntityKey(string entityKeyData);

        /// <summary>
        /// Looks up a row by a head entity key string, separately from the entity key overloads
        /// above.
        /// </summary>
        IDataRow FindByHeadEntityKey(String headEntityKey);

        IList<IDataRow> SearchRows(string searchText);

        /// <summary>
        /// 给出指定数据间隔的上一个有效实体(开始时间为null表示与终止时间对应的版本间隔一致)
        /// 如果这段时间间及有完整的版本则为null,其结束时间等于下一段的起始时间
        /// 如果与下一版本正好无缝衔接则表示该版本的开始时间将与结束时间相同
        /// </summary>
        /// <param name="rowKeys"></param>
        /// <returns></returns>
        bool X_AdjustRowEndVerDateForSync(DimValueSet rowKeys);

        /// <summary>
        /// Row key data string form of the DimValueSet overload above.
        /// </summary>
        bool X_AdjustRowEndVerDateForSync(String rowKeyData);

        /// <summary>
        ///     从指定时间开始直到永久期终止处理所有的旧版本
        ///     本方法将计算所有往后的有效实体新版本的时间间隔,并构建各种新旧版本创建更改报告记录,并执行更改操作
        /// </summary>
        /// <returns>返回新增行</returns>
        IDataRow X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod(DimValueSet rowKeys);

        /// <summary>
        ///     保存全部数据表的变化到缓存或数据库中
        /// </summary>
        /// <param name="ignoreLogicCheck">是否忽略逻辑性校验</param>
        /// <param name="abandonDataTable">本次保存以后是否关闭当前打开的数据表(Dispose)</param>
        /// <param name="period">当前周期</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>如果未全部提交或更新则返回false</returns>
        bool CommitChanges(bool ignoreLogicCheck, bool abandonDataTable,string period,int taskId);
    }

    /// <summary>
    /// 具有数据修改功能的回调接口
    /// </summary>
    public interface IDataTable : IReadonlyTable, IDataAssist, System.IDisposable
    {
        /// <summary>
        /// Settable DateTime that IDataUpdator also exposes.
        /// </summary>
        System.DateTime UpdateVersion { get; set; }

        /// <summary>
        /// 重算关联数据
        /// </summary>
        bool RecalculateLookupValue { get; set; }

        /// <summary>
        /// Adds a row for the given row keys, whereas NewEmptyRow takes no keys.
        /// </summary>
        IDataRow AppendRow(DimValueSet rowKeys);

        /// <summary>
        /// 以当前表为模板，生成一个空行
        /// </summary>
        ///<param name="initDefaultValues">是否初始化默认值</param>
        /// <returns></returns>
        IDataRow NewEmptyRow(bool initDefaultValues = true);

        /// <summary>
        /// Revoke, delete and backout are separate row operations, each addressed by a DimValueSet
        /// or a row key data string and each returning an int; DeleteByIndex works by position and
        /// returns nothing.
        /// </summary>
        int RevokeRow(DimValueSet rowKeys);

        int RevokeRow(string rowKeyData);

        int DeleteRow(DimValueSet rowKeys);

        int DeleteRow(string rowKeyData);

        int BackoutRow(DimValueSet rowKeys);

        int BackoutRow(string rowKeyData);

        void DeleteByIndex(int index);


        /// <summary>
        /// 删除表中的所有数据
        /// </summary>
        void DeleteAll();
        /// <summary>
        /// 删除表中的所有数据,包括实体的挂接明细
        /// </summary>
        /// <param name="canDeleteEntity">是否强制删除实体</param>
        void DeleteAll(bool canDeleteEntity);

        /// <summary>
        ///     保存全部数据表的变化到缓存或数据库中
        /// </summary>
        /// <param name="abandonDataTable">本次保存以后是否关闭当前打开的数据表(Dispose)</param>
        /// <returns>如果未全部提交或更新则返回false</returns>
        Boolean CommitChanges(Boolean abandonDataTable = false);

        /// <summary>
        ///     保存全部数据表的变化到缓存或数据库中
        /// </summary>
        /// <param name="ignoreLogicCheck">是否忽略逻辑性校验</param>
        /// <param name="abandonDataTable">本次保存以后是否关闭当前打开的数据表(Dispose)</param>
        /// <returns>如果未全部提交或更新则返回false</returns>
        Boolean CommitChanges(Boolean ignoreLogicCheck, Boolean abandonDataTable);


        /// <summary>
        ///     保存全部数据表的变化到缓存或数据库中
        /// </summary>
        /// <param name="ignoreLogicCheck">是否忽略逻辑性校验</param>
        /// <param name="abandonDataTable">本次保存以后是否关闭当前打开的数据表(Dispose)</param>
        /// <param name="cascadeDeletion">是否级联删除指定表关联的子表数据</param>
        /// <param name="doValidateAll">提交前是否对新增与修改的行执行ValidateAll校验</param>
        /// <returns>如果未全部提交或更新则返回false</returns>
        Boolean CommitChanges(bool ignoreLogicCheck, bool abandonDataTable = false, bool cascadeDeletion = true, bool doValidateAll = true);
    }

    /// <summary>
    /// 远程端调用时基础接口
    /// </summary>
    public interface IDataUpdator : IDataAssist, System.IDisposable
    {
        /// <summary>
        /// Edit-only counterpart of IDataTable: it does not extend IReadonlyTable, so it has no row
        /// reading. It creates rows tagged by operation, which CommitChanges then saves.
        /// </summary>
        IFieldsInfo FieldsInfo { get; }

        INameValueProvider MasterKeys { get; }

        DimensionSet MasterDimensions { get; }

        DimensionSet RowDimensions { get; }

        System.DateTime UpdateVersion { get; set; }

        /// <summary>
        /// Only the insert form takes no row keys; deleted, revoked, backed-out and modified rows
        /// are identified by the DimValueSet passed in.
        /// </summary>
        IDataRow AddInsertedRow();

        IDataRow AddDeletedRow(DimValueSet rowKeys);

        IDataRow AddRevokedRow(DimValueSet rowKeys);

        IDataRow AddBackoutedRow(DimValueSet rowKeys);

        IDataRow AddModifiedRow(DimValueSet rowKeys);

        /// <summary>
        /// 删除表中的所有数据
        /// </summary>
        void DeleteAll();
        /// <summary>
        /// 删除表中的所有数据,包括实体的挂接明细
        /// </summary>
        /// <param name="canDeleteEntity">是否强制删除实体</param>
        void DeleteAll(bool canDeleteEntity);

        /// <summary>
        ///     保存全部数据表的变化到缓存或数据库中
        /// </summary>
        /// <returns>如果未全部提交或更新则返回false</returns>
        Boolean CommitChanges();

        /// <summary>
        ///     保存全部数据表的变化到缓存或数据库中
        /// </summary>
        /// <param name="ignoreLogicCheck">是否忽略逻辑性校验</param>
        /// <returns>如果未全部提交或更新则返回false</returns>
        Boolean CommitChanges(Boolean ignoreLogicCheck);

        /// <summary>
        ///     保存全部数据表的变化到缓存或数据库中
        /// </summary>
        /// <param name="ignoreLogicCheck">是否忽略逻辑性校验</param>
        /// <param name="cascadeDeletion">是否级联删除指定表关联的子表数据</param>
        /// <returns>如果未全部提交或更新则返回false</returns>
        Boolean CommitChanges(bool ignoreLogicCheck, bool cascadeDeletion);
    }
}
