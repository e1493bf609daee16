/*
 * Copies unit (entity) rows and the business data attached to them from one data area to another,
 * for a task and period. It supports merging a whole area into another, detaching chosen units and
 * forms into a target area, applying per-code Cover or Merge decisions, and comparing two areas.
 * Public entry points reject a same-area call and can create or reactivate the target area.
 * Private workers then either run bulk SQL keyed by a temporary table of unit codes or copy form
 * regions row by row through readers and updaters. Codes already in the target come back as Skip
 * entries, which a caller can mark Cover and pass to DuplicateDataMerge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.exception;

using CaltaFen.Base;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library;
using CaltaFen.Library.DAO;
using CaltaFen.Library.MDB.Events;

using CaltaFen.ROL.Definitions;

using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Blob;
using CaltaFen.ROL.DefinitionImpl;
using CaltaFen.ROL.Profile;
using System.Data;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// Holds per-instance state: the context, a manager bound to it, and the accumulated
    /// code-comparison results. The comparison overload of DataAreaCompare and the GetCompareResult
    /// methods must therefore run on the same instance.
    /// </summary>
    public class DataMergeNDetachService : IDataMergeNDetachService
    {

        #region 属性与字段
        /// <summary>
        /// Context for the current user and database. It supplies the rights checks, the user ID
        /// written to operation logs, the entity queries and, in some overloads, the DAO.
        /// </summary>
        private IContext _localRolContext;

        /// <summary>
        /// Performs the table-level SQL work: full table names, insert and cover statements, and
        /// duplicate and non-duplicate code queries. It also runs the data-area definition queries
        /// and updates. It is built once in the constructor from the same context.
        /// </summary>
        private IDataMergeNDetachManager _dataMergeNDetachManager = null;

        /// <summary>
        /// 非重码、重码数据集（当前数据分区与目标分区的比较结果）
        /// </summary>
        private List<DuplicateDataDefine> dataAreaCodeCompareResult = new List<DuplicateDataDefine>();
        #endregion
        #region 构造函数
        /// <summary>
        /// The context is stored first, because the manager built below needs it.
        /// </summary>
        public DataMergeNDetachService(IContext rolContext)
        {
            this._localRolContext = rolContext;

            // At construction the field is still null, so this test always passes and each
            // instance builds its own manager.
            if(this._dataMergeNDetachManager == null)
            {
                this._dataMergeNDetachManager = new DataMergeNDetachManager(this._localRolContext);
            }
        }
        #endregion
        #region 公开方法

        /// <summary>
        /// 获取所有分区列表
        /// </summary>
        /// <returns></returns>
        public List<DataAreaDefine> GetAllDataAreaDefines()
        {
            return this._dataMergeNDetachManager.GetAllDataAreas();
        }

        /// <summary>
        /// 数据分区检测
        /// 如果存在返回true，否则返回false
        /// </summary>
        /// <param name="dataAreaTitle">分区标题</param>
        /// <returns></returns>
        public bool CheckIsExistedDataAreaDefines(string dataAreaTitle)
        {
            // A title longer than 300 characters throws NotAuthorizedException rather than
            // returning false, so callers see a length error before any lookup runs.
            if (dataAreaTitle.Length > 300)
            {
                throw new NotAuthorizedException(string.Format("新数据分区标题：'{0}'长度大于300，请重新输入！", dataAreaTitle));
            }
            // The area counts as existing whenever a definition with this title is found. The
            // definition's active state is not checked here.
            DataAreaDefine dataAreaDefine = this._dataMergeNDetachManager.QueryDataAreaByTitle(dataAreaTitle);
            if (null != dataAreaDefine)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 禁用数据分区
        /// </summary>
        /// <param name="mDataAreaDefine"></param>
        public void DeactiveDataArea(DataAreaDefine mDataAreaDefine)
        {
            this._dataMergeNDetachManager.DeactiveDataAreaDefine(mDataAreaDefine);
        }
        /// <summary>
        /// 通过数据分区标题获取数据分区信息
        /// </summary>
        /// <param name="dataAreaTitle">数据分区标题</param>
        /// <returns></returns>
        public DataAreaDefine QueryDataAreaDefineByTitle(string dataAreaTitle)
        {
            return this._dataMergeNDetachManager.QueryDataAreaByTitle(dataAreaTitle);
        }

        /// <summary>
        /// 通过数据分区CODE号获取数据分区信息
        /// </summary>
        /// <param name="dataAreaCode"></param>
        /// <returns></returns>
        public DataAreaDefine QueryDataAreaDefineByCode(string dataAreaCode)
        {
            // This lookup goes through the shared data-area runtime controller rather than the
            // instance's manager, so it does not depend on this service's context.
            IDataAreaRuntimeManager dataAreaRunTimeManager = DataDefinitionsManagerFactory.NewInstance().GetDataAreaRuntimeController();
            return dataAreaRunTimeManager.QueryDataAreaByCode(dataAreaCode);
        }

        /// <summary>
        /// 获取任务中所有表单及其数据区域
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <returns>IList(表Form)</returns>
        public IList<DetachedFormDefine> GetAllFormsWithRegions(int taskId)
        {
            // Returns one DetachedFormDefine per form of the task. Each one lists only the
            // non-fixed regions, each with an empty filter formula.
            IRunTimeViewController runtimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            IList<FormDefine> forms = runtimeViewController.QueryAllFormDefinesByTask(taskId);
            List<DetachedFormDefine> detachedFormDefines = new List<DetachedFormDefine>();
            foreach (FormDefine form in forms)
            {
                DetachedFormDefine detachedFormDefine = new DetachedFormDefine(); ;
                detachedFormDefine.Table = form;
                //获取表单下的区域定义
                IList<DataRegionDefine> regions = runtimeViewController.GetAllRegionsInForm(form.ID); ;
                foreach (DataRegionDefine item in regions)
                {
                    // Fixed regions are left out here. CopyDataFromOriginalByFilter adds them
                    // itself for fixed forms, and adds every region when a non-fixed form ends up
                    // with none listed.
                    if (item.RegionKind != DataRegionKind.DATA_REGION_FIXED)
                    {
                        DetachedFormDefine.RegionData regionData = new DetachedFormDefine.RegionData();
                        regionData.DataRegion = item;
                        regionData.FilterFormular = string.Empty;
                        detachedFormDefine.RegionDatas.Add(regionData);
                    }
                }

                detachedFormDefines.Add(detachedFormDefine);
            }

            return detachedFormDefines;
        }

        /// <summary>
        /// 按类型（文件表单或非文件表单）获取任务中的表单列表
        /// </summary>
        /// <returns></returns>
        public List<DuplicateDataDefine> GetAllFormDefineByType(int taskId,bool isFileType)
        {
            IRunTimeViewController runtimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();

            IList<FormDefine> forms = runtimeViewController.QueryAllFormDefinesByTask(taskId);
            List<DuplicateDataDefine> duplicateDataDefined = new List<DuplicateDataDefine>();
            foreach (FormDefine form in forms)
            {
                // With isFileType true only file forms are kept; otherwise every other form type
                // is kept. Each kept form becomes a Form entry preset to Skip, with the form's ID,
                // code and title.
                if (isFileType)
                {
                    if (form.FormType == FormType.FORM_TYPE_FILE)
                    {
                        DuplicateDataDefine duplicateDataDefine = new DuplicateDataDefine();
                        duplicateDataDefine.Id = form.ID;
                        duplicateDataDefine.Code = form.Code;
                        duplicateDataDefine.Name = form.Title;
                        duplicateDataDefine.OperateType = DataMergeType.Skip;
                        duplicateDataDefine.DataType = DataObjectType.Form;
                        duplicateDataDefined.Add(duplicateDataDefine);
                    }
                }
                else
                {
                    if (form.FormType != FormType.FORM_TYPE_FILE)
                    {
                        DuplicateDataDefine duplicateDataDefine = new DuplicateDataDefine();
                        duplicateDataDefine.Id = form.ID;
                        duplicateDataDefine.Code = form.Code;
                        duplicateDataDefine.Name = form.Title;
                        duplicateDataDefine.OperateType = DataMergeType.Skip;
                        duplicateDataDefine.DataType = DataObjectType.Form;
                        duplicateDataDefined.Add(duplicateDataDefine);
                    }
                }
            }
            return duplicateDataDefined;
        }

        /// <summary>
        /// 获取数据分区中的单位代码列表
        /// </summary>
        /// <param name="dataAreaCode"></param>
        /// <returns></returns>
        public IList<CodeNameSet> QueryFMDMDetailByDataAreaCode(IContext rolContext, int taskId, string dataAreaCode, string period)
        {
            // Lists the units loaded for one data area and period. Both OriginalName and
            // TargetName are set to the row caption. An empty list is returned when the task has
            // no unit entity view or the query returns null.
            IList<CodeNameSet> resultList = new List<CodeNameSet>();

            // The entity view is resolved with the rolContext argument, but the rows themselves
            // are loaded with the instance context.
            EntityViewDefine DWEntityView = GetEntityViewDefine(taskId, rolContext);
            if (null == DWEntityView)
            {
                return resultList;
            }

            IEntityTable entityTable = GetDWTableData(this._localRolContext, DWEntityView, dataAreaCode, taskId, period);
            if (null != entityTable)
            {
                IList<IDataRow> rows = entityTable.GetAllRows();

                for (int i = 0; i < rows.Count; i++)
                {
                    CodeNameSet codeNameSet = new CodeNameSet();
                    // The unit code is the row's EntityKey converted to a string. The same string
                    // form is what the merge and detach methods compare against.
                    codeNameSet.Code = rows[i].EntityKey.ToString();
                    codeNameSet.OriginalName = rows[i].RowCaption;
                    codeNameSet.TargetName = rows[i].RowCaption;
                    resultList.Add(codeNameSet);
                }
            }

            return resultList;
        }

        #region 数据分区合并
        /// <summary>
        /// 分区合并的内部方法（分区合并与分区分离调用的是内部方法）
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="originalDataAreaCode">源数据分区</param>
        /// <param name="targetDataAreaCode">目标数据分区</param>
        private List<DuplicateDataDefine> DataAreaMerge(IDao dao, int taskId, string period, string originalDataAreaCode, string targetDataAreaCode)
        {
            // Copies into the target area the units that the target lacks, along with their rows
            // in every business table that uses data areas. Units found in both areas are returned
            // as Skip entries. The read and write checks run before the same-area test, so a
            // same-area call without rights still throws.
            List<DuplicateDataDefine> duplicateCorpSets = new List<DuplicateDataDefine>();

            //进行当前用户权限判断-分区
            bool hasReadDataAreaAccess = DataAuthority.CanReadDataArea(this._localRolContext, originalDataAreaCode);
            if (!hasReadDataAreaAccess)
            {
                throw new NotAuthorizedException(string.Format("当前用户没有对分区'{0}'的读权限！", originalDataAreaCode));
            }
            bool hasWriteDataAreaAccess = DataAuthority.CanWriteDataArea(this._localRolContext, targetDataAreaCode);
            if (!hasWriteDataAreaAccess)
            {
                throw new NotAuthorizedException(string.Format("当前用户没有对分区'{0}'的写权限！", targetDataAreaCode));
            }

            //进行相同分区合并的判断
            if (originalDataAreaCode.Equals(targetDataAreaCode))
            {
                // A merge of an area into itself does nothing and returns the empty duplicate
                // list.
                return duplicateCorpSets;
            }

            //获取所有表定义
            List<TableDefine> tableDefines = QueryAllBizTableDefineByTaskId(taskId);
            //获取FMDM对应的实体视图
            EntityViewDefine DWEntityView = GetEntityViewDefine(taskId,_localRolContext);
            // With no unit entity view or no unit table definition there is nothing to copy, so
            // the empty list is returned before any data is loaded.
            if (null == DWEntityView)
            {
                return duplicateCorpSets;
            }
            //获取表定义
            TableDefine DWTable = this._dataMergeNDetachManager.GetTableDefineByTableId(DWEntityView.TableID);
            if (null == DWTable)
            {
                return duplicateCorpSets;
            }

            //拼接FMDM表数据
            IEntityTable originalDataEntityTable = GetDWTableData(this._localRolContext, DWEntityView, originalDataAreaCode, taskId, period);
            // Returns null, not an empty list, when either area's unit table cannot be loaded.
            // Callers must handle both results. Nothing has been opened yet at this point, so no
            // disposal is needed.
            if(null == originalDataEntityTable)
            {
                return null;
            }

            // All unit rows of the source area for this period. They are filtered by the user's
            // rights, because GetDWTableData sets FilterRowByAuthority.
            IList<IDataRow> originalDataRows = originalDataEntityTable.GetAllRows();

            //从目标数据表中查找记录，如果已存在同单位代码，同时间的记录则不进行复制
            IEntityTable targetDataEntityTable = GetDWTableData(this._localRolContext, DWEntityView, targetDataAreaCode, taskId, period);
            if (null == targetDataEntityTable)
            {
                return null;
            }

            // Collects the codes of units appended to the target. These codes later go into the
            // temporary table that drives the bulk SQL copy of business tables.
            List<string> DWCODEList = new List<string>();

            // The period's start and end dates bound the entity-level rights checks made for each
            // row below.
            TaskPeriodDurDefine taskPeriodDurDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period);
            DateTime endDate = taskPeriodDurDefine.EndDate;
            DateTime startDate = taskPeriodDurDefine.StartDate;
            IDataRow IRow;
            bool isReadable;
            bool isWritable;
            // Example: source rows A, B, C and a target holding B. A and C are appended when the
            // rights checks allow it, and B is reported as a Skip duplicate. A unit that fails a
            // rights check is neither appended nor reported.
            for (int i = 0; i < originalDataRows.Count; i++)
            {
                // A unit is looked up in the target by the source row's full row key, not by code
                // alone.
                IRow = targetDataEntityTable.FindRow(originalDataRows[i].RowKeyData);
                if (null == IRow)
                {
                    // Both rights are required: read on the unit in the source area and write on
                    // it in the target area, over the period's date range.
                    isReadable = DataAuthority.CanReadEntity(_localRolContext, DWEntityView, originalDataAreaCode, originalDataRows[i].EntityKey, startDate, endDate);
                    isWritable = DataAuthority.CanWriteEntity(_localRolContext, DWEntityView, targetDataAreaCode, originalDataRows[i].EntityKey, startDate, endDate);
                    if (isReadable&&isWritable)
                    {
                        // The new row keeps the source row's dimensions, but the unit key and the
                        // period key are set explicitly. They are written as name/value pairs and
                        // parsed into the dimension set.
                        DimValueSet dimsValue = new DimValueSet(originalDataRows[i].RowDimensions);
                        NameValueSet nameValues = new NameValueSet();
                        string DWKey = DataInputCommon.GetEntityFieldKey(this._localRolContext, taskId, false);
                        nameValues[DWKey] = originalDataRows[i].EntityKey;
                        string periodKey = DataInputCommon.GetEntityFieldKey(this._localRolContext, taskId, true);
                        nameValues[periodKey] = period;
                        dimsValue.ParseString(nameValues.ToString());

                        // The row is only appended in memory. It is written to the database by
                        // CommitChanges further down, and only when the unit table uses data
                        // areas.
                        IDataRow tempRow = targetDataEntityTable.AppendRow(dimsValue);

                        //复制数据每个字段
                        for (int j = 0; j < targetDataEntityTable.FieldsInfo.FieldCount; j++)
                        {
                            FieldDefine FieldDefine = targetDataEntityTable.FieldsInfo.GetFieldDefine(j);
                            if (null != FieldDefine)
                            {
                                // Values are copied as strings field by field. A null source
                                // value, a field the row reports as not writable, or a record that
                                // cannot be written leaves the target field at its default.
                                string tempString = originalDataRows[i].GetAsString(FieldDefine);
                                if (null != tempString)
                                {
                                    if (tempRow.FieldsInfo.GetCanWrite(j, false)
                                        && tempRow.CanWriteRecord)
                                    {
                                        tempRow.SetAsString(FieldDefine, tempString);
                                    }
                                }
                            }

                        }
                        // Only units actually appended are recorded, so the bulk copy later covers
                        // exactly the new units.
                        DWCODEList.Add(originalDataRows[i].EntityKey.ToString());
                    }
                }
                else
                {
                    // A unit already in the target becomes an Entity entry with Skip. It carries
                    // both areas' unit-table titles, so the caller can decide later whether to
                    // cover or merge it.
                    DuplicateDataDefine duplicateCorpSet = new DuplicateDataDefine();
                    duplicateCorpSet.Code = originalDataRows[i].EntityKey.ToString();
                    duplicateCorpSet.Name = originalDataRows[i].RowCaption;
                    duplicateCorpSet.OriginalTableName = originalDataEntityTable.EntityTableDefine.Title;
                    duplicateCorpSet.TargetTableName = targetDataEntityTable.EntityTableDefine.Title;
                    duplicateCorpSet.OperateType = DataMergeType.Skip;
                    duplicateCorpSet.DataType = DataObjectType.Entity;
                    duplicateCorpSets.Add(duplicateCorpSet);
                }
            }

            //复制单位代码，方便做批量复制
            string Temp_TableName = string.Empty;
            
            // Any failure in the copy or the log write is marked on the current context and
            // rethrown with both area codes. The finally block still drops the temporary table and
            // disposes both entity tables.
            try
            {
                // The bulk copy runs only when at least one unit was appended and the target area
                // code is not empty. Otherwise only the log entry is written.
                if (DWCODEList.Count > 0
                && !targetDataAreaCode.Equals(string.Empty))
                {
                    // The appended unit codes go into a temporary table, whose name each generated
                    // insert statement receives.
                    Temp_TableName = PrepareTempTableData(dao, DWCODEList);

                    string tableInsertSQL;
                    string tableFullName;
                    string tarTableFullName;
                    //1．分别复制每张表的CODE表
                    foreach (TableDefine tableDefine in tableDefines)
                    {
                        // Only business tables that use data areas have a separate physical table
                        // per area. Other tables are shared, so they are not copied.
                        if (tableDefine.UseDataAreas)
                        {
                            // The manager turns an area code and a logical table name into the
                            // physical name of that area's table. An empty result skips the table.
                            tableFullName = this._dataMergeNDetachManager.GetTableFullName(originalDataAreaCode, tableDefine.TableName);
                            tarTableFullName = this._dataMergeNDetachManager.GetTableFullName(targetDataAreaCode, tableDefine.TableName);

                            // The column list comes from the target area's physical table, so the
                            // generated insert covers the columns the target actually has.
                            List<FieldItem> fieldItems = this.GetFieldColumnsByTableName(tarTableFullName);
                            // These are the unit-code and period column names of this table. When
                            // none can be derived, they fall back to DWZDM and SQ.
                            string DWZDMCODE = GetFieldName_Dwzdm(tableDefine.TableName);
                            string periodCode = GetFieldName_Sq(tableDefine.TableName);

                            tableInsertSQL = string.Empty;
                            if (!string.IsNullOrEmpty(tableFullName)
                                && !string.IsNullOrEmpty(tarTableFullName)
                                && !string.IsNullOrEmpty(Temp_TableName))
                            {
                                // The statement is built only when the source, target and
                                // temporary table names are all known. Otherwise it stays empty
                                // and the table is skipped without error.
                                tableInsertSQL = this._dataMergeNDetachManager.GetTableInsertSql(fieldItems, DWZDMCODE, periodCode, 
                                    tableFullName, tarTableFullName, Temp_TableName, period);
                            }
                            try
                            {
                                if (!string.IsNullOrEmpty(tableInsertSQL))
                                {
                                    // A failing statement stops the whole merge. The error names
                                    // the source and target tables and reaches the outer handler,
                                    // which wraps it again with the area codes.
                                    dao.ExecuteNonQuery(tableInsertSQL);
                                }
                            }
                            catch (Exception ex)
                            {
                                AppUtils.CurrentContext.MarkException(ex);
                                throw new Exception(string.Format("进行存储表( 源表：{0} 目标表：{1} )数据复制时出错，出错原因：\r\n" + ex.Message, tableFullName, tarTableFullName));
                            }
                        }
                    }
                    if (DWTable.UseDataAreas)
                    {
                        // The parent-existence check is turned off before committing. The appended
                        // units can then be saved even if their parent units are not in the target
                        // area.
                        targetDataEntityTable.CheckParentExists = false;
                        targetDataEntityTable.CommitChanges(true, true);
                    }

                }
                StringBuilder sbTemp = new StringBuilder();
                sbTemp.Append(string.Format("数据分区：{0}与数据分区：{1}进行数据合并操作。", originalDataAreaCode, targetDataAreaCode));

                // The operation log entry is tied to the target area and the task, and records the
                // acting user's ID.
                int nUserID = Context.GetRolContext(this._localRolContext).UserID;
                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.DATA_OPERATION, sbTemp.ToString(),
                    string.Format("任务:'{0}',时期:'{1}',数据分区：{2}与数据分区：{3}进行数据合并操作。",
                    taskId, period, originalDataAreaCode, targetDataAreaCode),
                    nUserID, "数据分区合并分离", taskId, targetDataAreaCode);
                this._localRolContext.LogInsideTransaction(logInfo);

            }
            catch (Exception ex)
            {
                AppUtils.CurrentContext.MarkException(ex);
                throw new Exception(string.Format("进行分区 '{0}' 与分区 '{1}' 合并时出错，出错原因：\r\n" + ex.Message, originalDataAreaCode, targetDataAreaCode));
            }
            finally
            {
                // The temporary table exists only when PrepareTempTableData returned a name, so an
                // early failure before that point drops nothing.
                if (!string.IsNullOrEmpty(Temp_TableName))
                {
                    DropTempTableData(dao, Temp_TableName);
                }

                if (null != originalDataEntityTable)
                {
                    originalDataEntityTable.Dispose();
                }
                if (null != targetDataEntityTable)
                {
                    targetDataEntityTable.Dispose();
                }
            }
            // The list holds only units found in both areas. A successful merge with no overlap
            // returns it empty.
            return duplicateCorpSets;
        }

        /// <summary>
        /// 分区合并的外部方法（分区合并与分区分离调用的是内部方法）
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="originalDataAreaCode">源数据分区</param>
        /// <param name="targetDataAreaCode">目标数据分区</param>
        /// <param name="targetAreaIsNew"></param>
        /// <returns></returns>
        public List<DuplicateDataDefine> DataAreaMerge(int taskId, string period, string originalDataAreaCode, string targetDataAreaCode, bool targetAreaIsNew)
        {
            // This overload takes its DAO from the current application context. When it creates
            // the target area, the title is the literal prefix followed by the area code.
            IDao dao = AppUtils.CurrentContext.Dao;
            List<DuplicateDataDefine> duplicateCorpSets = new List<DuplicateDataDefine>();
            //进行相同分区合并的判断
            if (originalDataAreaCode.Equals(targetDataAreaCode))
            {
                // The same-area check runs before area creation, so no area is created or logged
                // for a self-merge.
                return duplicateCorpSets;
            }

            //如果是目标分区是新的分区，则创建新的数据分区
            if (targetAreaIsNew)
            {
                // CheckNCreateDataArea either returns true or throws. The creation log entry is
                // therefore written whenever a new target was requested and the area was created
                // or reactivated.
                if (CheckNCreateDataArea(dao, _localRolContext, targetDataAreaCode, "数据分区" + targetDataAreaCode))
                {
                    StringBuilder sbTemp = new StringBuilder();
                    sbTemp.Append("数据分区合并时创建新的分区。");

                    int nUserID = Context.GetRolContext(this._localRolContext).UserID;
                    LogInfo logInfo = LogUtils.NewLogInfo(LogKind.DATA_OPERATION, sbTemp.ToString(),
                        string.Format("任务:'{0}',时期:'{1}',创建新的数据分区:'{2}'",
                        taskId, period, targetDataAreaCode),
                        nUserID, "数据分区合并分离", taskId, targetDataAreaCode);
                    this._localRolContext.LogInsideTransaction(logInfo);
                }
            }

            // Rights checks, the copy and the final log all happen in the private worker. It may
            // return null when a unit table cannot be loaded.
            return DataAreaMerge(dao, taskId, period, originalDataAreaCode, targetDataAreaCode);
        }

        /// <summary>
        /// 数据区合并的外部方法（分区合并与分区分离调用的是内部方法，此处为重载方法）
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="originalDataAreaCode">源数据分区</param>
        /// <param name="targetDataAreaCode">目标数据分区</param>
        /// <param name="targetDataAreaTitle">目标数据分区标题</param>
        /// <param name="targetAreaIsNew"></param>
        /// <returns></returns>
        public List<DuplicateDataDefine> DataAreaMerge(int taskId, string period, string originalDataAreaCode, string targetDataAreaCode, string targetDataAreaTitle, bool targetAreaIsNew)
        {
            // Unlike the other merge overload, this one uses the instance context's DAO and a
            // caller-supplied title for a newly created target area.
            IDao dao = _localRolContext.Dao;

            List<DuplicateDataDefine> duplicateCorpSets = new List<DuplicateDataDefine>();

            //进行相同分区合并的判断
            if (originalDataAreaCode.Equals(targetDataAreaCode))
            {
                return duplicateCorpSets;
            }
            //如果是目标分区是新的分区，则创建新的数据分区
            if (targetAreaIsNew)
            {
                // An existing inactive area with this code is reactivated rather than recreated;
                // see CheckNCreateDataArea.
                if (CheckNCreateDataArea(dao, _localRolContext, targetDataAreaCode, targetDataAreaTitle))
                {
                    StringBuilder sbTemp = new StringBuilder();
                    sbTemp.Append("数据分区合并时创建新的分区。");

                    int nUserID = Context.GetRolContext(this._localRolContext).UserID;
                    LogInfo logInfo = LogUtils.NewLogInfo(LogKind.DATA_OPERATION, sbTemp.ToString(),
                        string.Format("任务:'{0}',时期:'{1}',创建新的数据分区:'{2}'",
                        taskId, period, targetDataAreaCode),
                        nUserID, "数据分区合并分离", taskId, targetDataAreaCode);
                    this._localRolContext.LogInsideTransaction(logInfo);

                }
            }

            // Returns the private worker's result unchanged, which may be null.
            return DataAreaMerge(dao, taskId, period, originalDataAreaCode, targetDataAreaCode);
        }

        /// <summary>
        /// 重码数据合并
        /// </summary>
        public void DuplicateDataMerge(int taskId, IList<IList<DuplicateDataDefine>> mDataRedundantDict, string originalAreaCode, string targetAreaCode, string period, bool keepTreeStruct)
        {
            // Applies the user's per-code decisions from an earlier merge. In the first list, unit
            // entries marked Cover and allowed by the rights checks pick the units to act on.
            // Entries of the second and third lists then choose how each form's tables are copied
            // for those units.
            if (originalAreaCode.Equals(targetAreaCode))
            {
                return;
            }

            // The codes gathered below are the only units that any later step touches, including
            // the table-level copies.
            List<string> DWCODEList = new List<string>();
            IList<DuplicateDataDefine> FMDM_DefinedList = new List<DuplicateDataDefine>();
            // Missing positions in the outer list become empty lists. A caller can therefore pass
            // only the unit list, or the unit list and one table list.
            if (mDataRedundantDict.Count >= 1)
            {
                FMDM_DefinedList = mDataRedundantDict[0];
            }

            IList<DuplicateDataDefine> KJXM_DefinedList = new List<DuplicateDataDefine>();
            if (mDataRedundantDict.Count >= 2)
            {
                KJXM_DefinedList = mDataRedundantDict[1];
            }

            IList<DuplicateDataDefine> KJKM_DefinedList = new List<DuplicateDataDefine>();
            if (mDataRedundantDict.Count >= 3)
            {
                KJKM_DefinedList = mDataRedundantDict[2];
            }


            // The unit entity view and the unit key field name are resolved once and reused for
            // every code below.
            EntityViewDefine DWEntityView = GetEntityViewDefine(taskId, this._localRolContext);
            string DWKeyCode = GetEntityFieldKey(this._localRolContext, taskId, false);

            //复制FMDM，方便做批量复制
            string Temp_TableName = string.Empty;
            IDao dao = AppUtils.CurrentContext.Dao;
            #region 数据操作
            try
            {
                // A null first list is tolerated and leads to an empty code list. In that case
                // nothing is merged at all, whatever the other lists hold.
                if (null != FMDM_DefinedList)
                {
                    TaskPeriodDurDefine taskPeriodDurDefine;
                    foreach (DuplicateDataDefine mdrDefine in FMDM_DefinedList)
                    {
                        if (mdrDefine.OperateType == DataMergeType.Cover)
                        {
                            // The period definition is fetched again for every Cover entry. Its
                            // dates bound the read and write entity checks made in CanOperate.
                            taskPeriodDurDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period);
                            // A unit needs read rights in the source area and write rights in the
                            // target area. Entries that fail are silently left out.
                            if (this.CanOperate(DWEntityView, originalAreaCode, targetAreaCode, mdrDefine.Code, taskPeriodDurDefine.StartDate, taskPeriodDurDefine.EndDate))
                            {
                                DWCODEList.Add(mdrDefine.Code);
                            }

                        }

                    }
                }

                // When no unit qualifies, no temporary table is created and the table lists are
                // ignored.
                if (DWCODEList.Count > 0)
                {
                    Temp_TableName = PrepareTempTableData(dao, DWCODEList);

                    // With an empty target area code the unit rows themselves are not covered, but
                    // the table-level steps below still run.
                    if (!targetAreaCode.Equals(string.Empty))
                    {
                        DuplicateDWMerge(taskId, DWKeyCode, originalAreaCode, targetAreaCode, Temp_TableName, period, keepTreeStruct);
                    }

                    if (null != KJXM_DefinedList)
                    {
                        foreach (DuplicateDataDefine mdrDefine in KJXM_DefinedList)
                        {
                            // Skip entries are passed over here, so the worker only ever receives
                            // Cover or Merge entries.
                            if (mdrDefine.OperateType == DataMergeType.Skip)
                                continue;
                            // Each non-Skip entry is treated as a form ID, and its data-area
                            // tables are covered or merged for every unit in the temporary table.
                            DuplicateTableMerge(taskId, Temp_TableName, mdrDefine, originalAreaCode, targetAreaCode, period);
                        }
                    }

                    if (null != KJKM_DefinedList)
                    {
                        foreach (DuplicateDataDefine mdrDefine in KJKM_DefinedList)
                        {
                            if (mdrDefine.OperateType == DataMergeType.Skip)
                                continue;
                            DuplicateTableMerge(taskId, Temp_TableName, mdrDefine, originalAreaCode, targetAreaCode, period);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are marked on the current application context and rethrown with a general
                // message. The finally block still drops the temporary table.
                AppUtils.CurrentContext.MarkException(ex);
                throw new Exception("进行重码合并时出错，出错原因：\r\n" + ex.Message);
            }
            finally
            {
                if (!string.IsNullOrEmpty(Temp_TableName))
                {
                    DropTempTableData(dao, Temp_TableName);
                }
            }
            #endregion
        }
        /// <summary>
        /// 重码数据合并
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="mDataRedundantDefines">重码数据列表</param>
        /// <param name="detachedFormDefines">需要合并的表单列表</param>
        /// <param name="originalAreaCode">原分区CODE号</param>
        /// <param name="targetAreaCode">目标分区CODE号</param>
        public void DuplicateDataMerge(int taskId, IList<IList<DuplicateDataDefine>> mDataRedundantDefines, IList<DetachedFormDefine> detachedFormDefines, string originalAreaCode, string targetAreaCode, string period, bool keepTreeStruct)
        {
            // Without a form list the call falls through to the overload that treats each entry's
            // ID as a form.
            if (null == detachedFormDefines)
            {
                this.DuplicateDataMerge(taskId, mDataRedundantDefines, originalAreaCode, targetAreaCode, period, keepTreeStruct);
                return;
            }

            // A same-area request is ignored. This check comes after the null-form delegation,
            // which performs the same check itself.
            if (originalAreaCode.Equals(targetAreaCode))
            {
                return;
            }

            IDao dao = AppUtils.CurrentContext.Dao;

            IList<string> DWCODEList = new List<string>();
            IList<DuplicateDataDefine> FMDM_DefinedList = new List<DuplicateDataDefine>();
            if (mDataRedundantDefines.Count >= 1)
            {
                FMDM_DefinedList = mDataRedundantDefines[0];
            }

            IList<DuplicateDataDefine> KJXM_DefinedList = new List<DuplicateDataDefine>();
            if (mDataRedundantDefines.Count >= 2)
            {
                KJXM_DefinedList = mDataRedundantDefines[1];
            }

            IList<DuplicateDataDefine> KJKM_DefinedList = new List<DuplicateDataDefine>();
            if (mDataRedundantDefines.Count >= 3)
            {
                KJKM_DefinedList = mDataRedundantDefines[2];
            }


            // The unit table definition is needed below to spot forms that contain the unit table
            // when the target area code is empty.
            EntityViewDefine DWEntityView = GetEntityViewDefine(taskId, this._localRolContext);
            TableDefine DWTable = this._dataMergeNDetachManager.GetTableDefineByTableId(DWEntityView.TableID);
            string DWKeyCode = GetEntityFieldKey(this._localRolContext, taskId, false);

            //复制FMDM，方便做批量复制
            string Temp_TableName = string.Empty;
            #region 操作数据
            try
            {
                if (null != FMDM_DefinedList)
                {
                    TaskPeriodDurDefine taskPeriodDurDefine;
                    foreach (DuplicateDataDefine mdrDefine in FMDM_DefinedList)
                    {
                        if (mdrDefine.OperateType == DataMergeType.Cover)
                        {
                            taskPeriodDurDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period);
                            if (this.CanOperate(DWEntityView, originalAreaCode, targetAreaCode, mdrDefine.Code, taskPeriodDurDefine.StartDate, taskPeriodDurDefine.EndDate))
                            {
                                DWCODEList.Add(mdrDefine.Code);
                            }
                            
                        }

                    }
                }
                if (DWCODEList.Count > 0)
                {
                    Temp_TableName = PrepareTempTableData(dao, DWCODEList);
                    if (!targetAreaCode.Equals(string.Empty))
                    {
                        DuplicateDWMerge(taskId, DWKeyCode, originalAreaCode, targetAreaCode, Temp_TableName,period , keepTreeStruct);
                    }

                    // A working copy of the form list is built, so forms can be dropped without
                    // changing the caller's list.
                    IList<DetachedFormDefine> tempDetachedFormDefines = new List<DetachedFormDefine>();
                    foreach (DetachedFormDefine item in detachedFormDefines)
                    {
                        tempDetachedFormDefines.Add(item);

                        //是否需要装入该单位的数据
                        if (targetAreaCode.Equals(string.Empty))
                        {
                            // When the target area code is empty, any form that contains the unit
                            // table is removed. That form's data is then not loaded for these
                            // units.
                            List<TableDefine> tableDefines = this._dataMergeNDetachManager.QueryTableDefinesByFormId(item.Table.ID);
                            foreach (TableDefine tem in tableDefines)
                            {
                                if (tem.ID == DWTable.ID)
                                {
                                    // Removing the item from the copy is safe inside this loop,
                                    // because the loop walks the form's table definitions, not the
                                    // copy.
                                    tempDetachedFormDefines.Remove(item);
                                }
                            }
                        }
                    }

                    if (null != KJXM_DefinedList)
                    {
                        foreach (DuplicateDataDefine mdrDefine in KJXM_DefinedList)
                        {
                            if (mdrDefine.OperateType == DataMergeType.Skip)
                                continue;
                            // The form-aware worker also receives the code list, because forms
                            // with filter formulas are copied unit by unit instead of by bulk SQL.
                            DuplicateTableMerge(taskId, Temp_TableName, DWCODEList, mdrDefine, tempDetachedFormDefines, originalAreaCode, targetAreaCode, period);
                        }
                    }

                    if (null != KJKM_DefinedList)
                    {
                        foreach (DuplicateDataDefine mdrDefine in KJKM_DefinedList)
                        {
                            if (mdrDefine.OperateType == DataMergeType.Skip)
                                continue;
                            DuplicateTableMerge(taskId, Temp_TableName, DWCODEList,  mdrDefine, tempDetachedFormDefines, originalAreaCode, targetAreaCode, period);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppUtils.CurrentContext.MarkException(ex);
                throw new Exception("进行重码合并时出错，出错原因：\r\n" + ex.Message);
            }
            finally
            {
                if (!string.IsNullOrEmpty(Temp_TableName))
                {
                    DropTempTableData(dao, Temp_TableName);
                }
            }
            #endregion
        }
        #endregion

        #region 数据分区分离

        /// <summary>
        /// 数据分区分离内部方法
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="DWCODEList">装入单位代码集合</param>
        /// <param name="originalDataAreaCode"></param>
        /// <param name="targetDataAreaCode"></param>
        /// <param name="detachFormList"></param>
        /// <returns></returns>
        private List<DuplicateDataDefine> DataAreaDetach(IDao dao, int taskId, string period, IList<string> DWCODEList, string originalDataAreaCode, string targetDataAreaCode, IList<DetachedFormDefine> detachFormList)
        {
            // Copies the chosen units' form data from the source area into the target area, for
            // units whose codes the target lacks. Units the target already has are returned as
            // Skip entries.
            List<DuplicateDataDefine> duplicateCorpSets = new List<DuplicateDataDefine>();

            //进行当前用户权限判断-分区
            bool hasReadDataAreaAccess = DataAuthority.CanReadDataArea(this._localRolContext, originalDataAreaCode);
            // The rights checks throw before the same-area test, as in the merge worker.
            if (!hasReadDataAreaAccess)
            {
                throw new NotAuthorizedException(string.Format("当前用户没有对分区'{0}'的读权限！", originalDataAreaCode));
            }
            bool hasWriteDataAreaAccess = DataAuthority.CanWriteDataArea(this._localRolContext, targetDataAreaCode);
            if (!hasWriteDataAreaAccess)
            {
                throw new NotAuthorizedException(string.Format("当前用户没有对分区'{0}'的写权限！", targetDataAreaCode));
            }

            //进行相同分区合并的判断
            if (originalDataAreaCode.Equals(targetDataAreaCode))
            {
                return duplicateCorpSets;
            }
            //如果需要装入的单位和表单为空，则不进行数据分区分离
            if ((DWCODEList.Count < 1)
                || (null == detachFormList) || (detachFormList.Count < 1))
            {
                // With no unit codes or no forms there is nothing to detach, so an empty list is
                // returned and no temporary table is created.
                return duplicateCorpSets;
            }
            //FMDM实体视图
            EntityViewDefine DWEntityView = GetEntityViewDefine(taskId,_localRolContext);
            if (null == DWEntityView)
            {
                return duplicateCorpSets;
            }
            //FMDM表定义
            TableDefine DWTable = this._dataMergeNDetachManager.GetTableDefineByTableId(DWEntityView.TableID);
            if (null == DWTable)
            {
                return duplicateCorpSets;
            }

            List<FieldItem> DWTableFieldItems = new List<FieldItem>();
            // The column list used for the duplicate queries comes from the unit table's logical
            // name, not from either area's physical table.
            foreach (KeyValuePair<string, FieldItem> item in DboManager.GetTableFields(DWTable.TableName))
            {
                DWTableFieldItems.Add(item.Value);
            }

            // These physical names identify the unit table in each area. If either one is empty,
            // both duplicate queries are skipped and every code is treated as neither duplicate
            // nor new.
            string tableFullName = this._dataMergeNDetachManager.GetTableFullName(originalDataAreaCode, DWTable.TableName);
            string tarTableFullName = this._dataMergeNDetachManager.GetTableFullName(targetDataAreaCode, DWTable.TableName);

            List<CodeNameSet> duplicateCodeSets = new List<CodeNameSet>();
            List<CodeNameSet> nonDuplicateCodeSets = new List<CodeNameSet>();
            string DWKeyCode = GetEntityFieldKey(this._localRolContext, taskId, false);
            // This is the code of the unit view's first caption field, used as the name column in
            // the duplicate queries. It is null when the view has no caption field.
            string DWMCCODE = GetDWMCCODE(DWEntityView);
            //装入单位临时表与非重码单位临时表
            string allCodeTempTable = string.Empty;
            string nonDuplicateTempTable = string.Empty;
            try
            {
                // The first temporary table holds every requested code. It scopes the query for
                // codes that already exist in the target.
                allCodeTempTable = PrepareTempTableData(dao, DWCODEList);
                if (!string.IsNullOrEmpty(tableFullName)
                    && !string.IsNullOrEmpty(tarTableFullName)
                    && !string.IsNullOrEmpty(allCodeTempTable))
                {
                    // The manager's duplicate query returns code/name pairs for the requested
                    // units that it finds in both areas' unit tables.
                    duplicateCodeSets = this._dataMergeNDetachManager.GetDuplicacyCorpSets(DWTableFieldItems, DWKeyCode, DWMCCODE, tableFullName, tarTableFullName, allCodeTempTable);
                }

                //从装入单位中去掉重码单位
                if (duplicateCodeSets.Count <= DWCODEList.Count)
                {
                    // Duplicate codes are removed from the caller's own list, so after the call
                    // the list holds only the non-duplicate codes. Example: {A, B, C} with
                    // duplicate B leaves {A, C}.
                    foreach (CodeNameSet item in duplicateCodeSets)
                    {
                        DWCODEList.Remove(item.Code);
                    }
                }

                // A second temporary table is built from the reduced list. Only codes it holds can
                // come back as non-duplicates, and only those are copied below.
                if (DWCODEList.Count > 0)
                {
                    nonDuplicateTempTable = PrepareTempTableData(dao, DWCODEList);
                    if (!string.IsNullOrEmpty(tableFullName)
                        && !string.IsNullOrEmpty(tarTableFullName)
                        && !string.IsNullOrEmpty(nonDuplicateTempTable))
                    {
                        // The non-duplicate set supplies the codes that the copy loop below walks
                        // through.
                        nonDuplicateCodeSets = this._dataMergeNDetachManager.GetNonDuplicacyCorpSets(DWTableFieldItems, DWKeyCode, DWMCCODE, tableFullName, tarTableFullName, nonDuplicateTempTable);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures in the duplicate queries are wrapped with both table names. The finally
                // block below still converts whatever duplicates were found.
                throw new Exception(string.Format("获取表：{0} 与表：{1} 重码和非重码数据操作时产生错误，错误信息为：\r\n" + ex.Message, tableFullName, tarTableFullName));
            }
            finally
            {
                // The duplicate entries are added in a finally block, so they are built even when
                // the query step throws. The exception still propagates, though, so the caller
                // never sees the list in that case.
                if (null != duplicateCodeSets)
                {
                    foreach (CodeNameSet item in duplicateCodeSets)
                    {
                        DuplicateDataDefine duplicateCorpSet = new DuplicateDataDefine();
                        duplicateCorpSet.Code = item.Code;
                        duplicateCorpSet.Name = item.OriginalName;
                        duplicateCorpSet.OriginalTableName = item.OriginalName;
                        duplicateCorpSet.TargetTableName = item.TargetName;
                        // Each duplicate is reported as a Skip Entity entry. Its table-name fields
                        // carry the unit's names as the manager returned them for the two areas.
                        duplicateCorpSet.OperateType = DataMergeType.Skip;
                        duplicateCorpSet.DataType = DataObjectType.Entity;
                        duplicateCorpSets.Add(duplicateCorpSet);
                    }
                }
            }

            try
            {
                // The working form list follows the same rule as in DuplicateDataMerge: with an
                // empty target code, forms that contain the unit table are dropped.
                IList<DetachedFormDefine> tempDetachedFormDefines = new List<DetachedFormDefine>();
                foreach (DetachedFormDefine item in detachFormList)
                {
                    tempDetachedFormDefines.Add(item);

                    //是否需要装入该单位的数据
                    if (targetDataAreaCode.Equals(string.Empty))
                    {
                        List<TableDefine> tableDefines = this._dataMergeNDetachManager.QueryTableDefinesByFormId(item.Table.ID);
                        foreach (TableDefine tem in tableDefines)
                        {
                            if (tem.ID == DWTable.ID)
                            {
                                tempDetachedFormDefines.Remove(item);
                            }
                        }
                    }
                }

                // The period dates bound the entity rights checks. A unit the user cannot read in
                // the source or write in the target is skipped silently.
                TaskPeriodDurDefine taskPeriodDurDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period);
                DateTime endDate = taskPeriodDurDefine.EndDate;
                DateTime startDate = taskPeriodDurDefine.StartDate;
                bool isReadable;
                bool isWritable;
                foreach (CodeNameSet codeItem in nonDuplicateCodeSets)
                {
                    isReadable = DataAuthority.CanReadEntity(this._localRolContext, DWEntityView, originalDataAreaCode, codeItem.Code, startDate, endDate);
                    if (!isReadable)
                    {
                        continue;
                    }
                    isWritable = DataAuthority.CanWriteEntity(this._localRolContext, DWEntityView, targetDataAreaCode, codeItem.Code, startDate, endDate);
                    if (!isWritable)
                    {
                        continue;
                    }

                    foreach (DetachedFormDefine detachedFormDefine in tempDetachedFormDefines)
                    {
                        // File forms are copied as whole blob file sets. Normal and fixed forms
                        // are copied region by region. Any other form type is ignored.
                        if (detachedFormDefine.Table.FormType == FormType.FORM_TYPE_FILE)
                        {
                            NameValueSet DWValue = new NameValueSet();
                            string DWField = DataInputCommon.GetEntityFieldKey(this._localRolContext, taskId, false);
                            DWValue[DWField] = codeItem.Code;
                            string periodField = DataInputCommon.GetEntityFieldKey(this._localRolContext, taskId, true);
                            DWValue[periodField] = period;

                            // The file access is keyed by form, unit and period in the source
                            // area. Only when it reports at least one file is a target-area access
                            // opened and saved.
                            FormFileAccess fileAccessFrom = new FormFileAccess(detachedFormDefine.Table.ID, this._localRolContext, DWValue, originalDataAreaCode, taskId);

                            //如果有文件则使用文件装入，如果没有则无需装入
                            if (null != fileAccessFrom.Files
                                && fileAccessFrom.Files.FileCount != 0)
                            {
                                FormFileAccess fileAccessTo = new FormFileAccess(detachedFormDefine.Table.ID, this._localRolContext, DWValue, targetDataAreaCode, taskId);
                                BlobFiles blobFiles = fileAccessFrom.Files;
                                // The whole file set read from the source is saved to the target
                                // area in one call.
                                fileAccessTo.Save(blobFiles, true);
                            }
                        }
                        else if (detachedFormDefine.Table.FormType == FormType.FORM_TYPE_NORMAL || detachedFormDefine.Table.FormType == FormType.FORM_TYPE_FIXED)
                        {
                            // Region data is merged: rows that match in the target are replaced
                            // and new rows are added; see DataEvalution.
                            this.CopyDataFromOriginalByFilter(this._localRolContext, taskId, period, detachedFormDefine, originalDataAreaCode, targetDataAreaCode, codeItem.Code, DataMergeType.Merge);
                        }
                    }
                }

                StringBuilder sbTemp = new StringBuilder();
                sbTemp.Append(string.Format("数据分区：{0}与数据分区：{1}进行数据分离操作。", originalDataAreaCode, targetDataAreaCode));

                int nUserID = Context.GetRolContext(this._localRolContext).UserID;
                LogInfo logInfo = LogUtils.NewLogInfo(LogKind.DATA_OPERATION, sbTemp.ToString(),
                    string.Format("任务:'{0}',时期:'{1}',数据分区：{2}与数据分区：{3}进行数据分离操作。",
                    taskId, period, originalDataAreaCode, targetDataAreaCode),
                    nUserID, "数据分区合并分离", taskId, targetDataAreaCode);
                this._localRolContext.LogInsideTransaction(logInfo);
            }
            catch (NotAuthorizedException ex)
            {
                // Rights failures pass through without the wrapping applied to other errors, so
                // callers can still tell them apart.
                throw ex;
            }
            catch (Exception ex)
            {
                AppUtils.CurrentContext.MarkException(ex);
                throw new Exception(string.Format("进行分区 '{0}' 与分区 '{1}' 数据分离时出错，错误原因：\r\n" + ex.Message, originalDataAreaCode, targetDataAreaCode));
            }
            finally
            {
                // Both temporary tables are dropped here. Whichever was never created has an empty
                // name and is skipped.
                if (!string.IsNullOrEmpty(allCodeTempTable))
                {
                    DropTempTableData(dao, allCodeTempTable);
                }
                if (!string.IsNullOrEmpty(nonDuplicateTempTable))
                {
                    DropTempTableData(dao, nonDuplicateTempTable);
                }
            }

            return duplicateCorpSets;
        }
        /// <summary>
        /// 数据分区分离外部方法
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="DWCODEList"></param>
        /// <param name="originalDataAreaCode"></param>
        /// <param name="targetDataAreaCode"></param>
        /// <param name="detachFormList"></param>
        /// <param name="targetAreaIsNew"></param>
        /// <returns></returns>
        public List<DuplicateDataDefine> DataAreaDetach(int taskId, string period, IList<string> DWCODEList, string originalDataAreaCode, string targetDataAreaCode, IList<DetachedFormDefine> detachFormList, bool targetAreaIsNew)
        {
            // This overload uses the instance context's DAO and, for a newly created target area,
            // uses the area code as its title.
            IDao dao = this._localRolContext.Dao;

            List<DuplicateDataDefine> duplicateCorpSets = new List<DuplicateDataDefine>();
            //进行相同分区合并的判断
            if (originalDataAreaCode.Equals(targetDataAreaCode))
            {
                return duplicateCorpSets;
            }
            //如果是目标分区是新的分区，则创建新的数据分区
            if (targetAreaIsNew)
            {
                // Creation or reactivation happens before the private worker checks area rights.
                // It is logged at once, whatever the detach step does afterwards.
                if (CheckNCreateDataArea(dao, this._localRolContext, targetDataAreaCode, targetDataAreaCode))
                {
                    StringBuilder sbTemp = new StringBuilder();
                    sbTemp.Append("数据分区合并时创建新的分区。");

                    int nUserID = Context.GetRolContext(this._localRolContext).UserID;
                    LogInfo logInfo = LogUtils.NewLogInfo(LogKind.DATA_OPERATION, sbTemp.ToString(),
                        string.Format("任务:'{0}',时期:'{1}',创建新的数据分区:'{2}'",
                        taskId, period, targetDataAreaCode),
                        nUserID, "数据分区合并分离", taskId, targetDataAreaCode);
                    this._localRolContext.LogInsideTransaction(logInfo);

                }
            }

            // The caller's code list is passed through, and the worker removes duplicate codes
            // from it.
            return DataAreaDetach(dao, taskId, period, DWCODEList, originalDataAreaCode, targetDataAreaCode, detachFormList);
        }
        /// <summary>
        /// 数据分区分离外部方法
        /// （内部方法与外部方法定义相同，都是为了形参的不同进入的方法）
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="DWCODEList"></param>
        /// <param name="originalDataAreaCode"></param>
        /// <param name="targetDataAreaCode"></param>
        /// <param name="targetDataAreaTitle"></param>
        /// <param name="detachFormList"></param>
        /// <param name="targetAreaIsNew"></param>
        /// <returns></returns>
        public List<DuplicateDataDefine> DataAreaDetach(int taskId, string period, IList<string> DWCODEList, string originalDataAreaCode, string targetDataAreaCode, string targetDataAreaTitle, IList<DetachedFormDefine> detachFormList, bool targetAreaIsNew)
        {
            // This overload takes its DAO from the current application context and uses the
            // caller-supplied title for a new target area.
            IDao dao = AppUtils.CurrentContext.Dao;

            List<DuplicateDataDefine> duplicateCorpSets = new List<DuplicateDataDefine>();
            //进行相同分区合并的判断
            if (originalDataAreaCode.Equals(targetDataAreaCode))
            {
                return duplicateCorpSets;
            }
            //如果是目标分区是新的分区，则创建新的数据分区
            if (targetAreaIsNew)
            {
                // When the area already exists and is active, creation is a no-op, but true is
                // still returned and the creation entry is logged.
                if (CheckNCreateDataArea(dao, this._localRolContext, targetDataAreaCode, targetDataAreaTitle))
                {
                    StringBuilder sbTemp = new StringBuilder();
                    sbTemp.Append("数据分区合并时创建新的分区。");

                    int nUserID = Context.GetRolContext(this._localRolContext).UserID;
                    LogInfo logInfo = LogUtils.NewLogInfo(LogKind.DATA_OPERATION, sbTemp.ToString(),
                        string.Format("任务:'{0}',时期:'{1}',创建新的数据分区:'{2}'",
                        taskId, period, targetDataAreaCode),
                        nUserID, "数据分区合并分离", taskId, targetDataAreaCode);
                    this._localRolContext.LogInsideTransaction(logInfo);
                }
            }

            // The result holds the Skip entries for units found in both areas, or an empty list
            // when nothing qualified.
            return DataAreaDetach(dao, taskId, period, DWCODEList, originalDataAreaCode, targetDataAreaCode, detachFormList);
        }
        #endregion

        #region 数据分区比较
        /// <summary>
        /// 分区比较（只进行单个个体单位各个表单数据分区的比较）
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="DWCode">单位代码</param>
        /// <param name="formId"></param>
        /// <param name="originalDataAreaCode">原分区</param>
        /// <param name="targetDataAreaCode">目标分区</param>
        /// <returns></returns>
        public List<DataAreaDiffDefine> DataAreaCompare(int taskId, string period, string DWCode, int formId, string originalDataAreaCode, string targetDataAreaCode)
        {
            // Compares one unit's data in one form between two areas and returns one entry per
            // differing field. Each entry maps both area codes to their values.
            List<DataAreaDiffDefine> diffResults = new List<DataAreaDiffDefine>();

            //判断原始分区和目标分区是否为同一个分区
            if(originalDataAreaCode.Equals(targetDataAreaCode))
            {
                // Unlike merge and detach, comparing an area with itself is an error rather than a
                // silent no-op.
                throw new Exception("源数据分区与目标数据分区相同，请检验！");

            }

            //进行权限判断
            //可以通过是否有分区的读写权限来进行数据分区的比较权限
            bool isReadableOriginal = DataAuthority.CanReadDataArea(this._localRolContext, originalDataAreaCode);
            // Comparison needs the same rights as a merge: read on the source area and write on
            // the target area.
            if(!isReadableOriginal)
            {
                throw new NotAuthorizedException(string.Format("当前用户没有对分区'{0}'的读权限！", originalDataAreaCode));
            }
            bool isWritableTarget = DataAuthority.CanWriteDataArea(this._localRolContext, targetDataAreaCode);
            if(!isWritableTarget)
            {
                throw new NotAuthorizedException(string.Format("当前用户没有对分区'{0}'的写权限！", targetDataAreaCode));
            }

            IRunTimeViewController runTimeView = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            // All regions of the form are compared, fixed and floating alike.
            IList<DataRegionDefine> dataRegions = runTimeView.GetAllRegionsInForm(formId);

            //拼写实体维度值
            NameValueSet dimSet = new NameValueSet();
            // The unit code and period are keyed by the task's unit and period entity field names,
            // which is the key shape the data-input conditions expect.
            string DWKey = DataInputCommon.GetEntityFieldKey(this._localRolContext, taskId, false);
            dimSet[DWKey] = DWCode;
            string periodKey = DataInputCommon.GetEntityFieldKey(this._localRolContext, taskId, true);
            dimSet[periodKey] = period;
            //初始化数据输入
            DataInputCondition dataCondition = new DataInputCondition();
            dataCondition.Context = this._localRolContext;
            dataCondition.Period = period;
            dataCondition.EntityKeys = dimSet;
            dataCondition.FormId = formId;
            dataCondition.DataAreaCode = originalDataAreaCode;
            dataCondition.TaskId = taskId;


            foreach (var item in dataRegions)
            {
                // Every region gets an empty filter, so floating regions are read without a row
                // filter.
                dataCondition.FloatRegionFilter.Add(item.ID, "");
            }
            // The target condition is a clone of the source condition with only the area code
            // changed, so both reads use identical keys and filters.
            DataInputCondition targetAreaCondition = (DataInputCondition)dataCondition.Clone();
            targetAreaCondition.DataAreaCode = targetDataAreaCode;

            try
            {
                foreach (DataRegionDefine item in dataRegions)
                {
                    // For each region, the source rows, the target rows and a target updater are
                    // opened. CompareData uses the updater only to add rows whose field layout
                    // drives the comparison.
                    IReadonlyTable orginalDataRows = DataInputCommon.GetData(dataCondition, item);
                    IReadonlyTable targetDataRows = DataInputCommon.GetData(targetAreaCondition, item);
                    IDataUpdator tagDataUpdator = DataInputCommon.GetDataUpdator(targetAreaCondition, item);

                    List<DataAreaDiffDefine> datas = new List<DataAreaDiffDefine>();
                    if (null != orginalDataRows && null != targetDataRows)
                    {
                        // Regions where both sides are empty produce no entries and skip
                        // CompareData.
                        if (orginalDataRows.Count >=1 || targetDataRows.Count >= 1)
                        {
                            datas = CompareData(orginalDataRows, targetDataRows, tagDataUpdator, originalDataAreaCode, targetDataAreaCode);

                        }
                    }
                    foreach (var iTerm in datas)
                    {
                        diffResults.Add(iTerm);
                    }

                    // The readers and the updater are disposed after each region. The updater is
                    // never committed here.
                    if (null != orginalDataRows)
                    {
                        orginalDataRows.Dispose();
                    }
                    if (null != targetDataRows)
                    {
                        targetDataRows.Dispose();
                    }
                    if (null != tagDataUpdator)
                    {
                        tagDataUpdator.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is wrapped with both area codes and the form ID.
                throw new Exception(string.Format("分区 '{0}' 中表单 '{1}' 与分区中 '{2}' 表单 '{3}' 进行数据比较时产生错误，错误原因为：\r\n" + ex.Message, originalDataAreaCode, formId, targetDataAreaCode, formId));
            }

            return diffResults;
        }
        
        /// <summary>
        /// 分区比较（比较两个分区中单位代码的重码与非重码情况，结果保存在比较结果中）
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <param name="originalDataAreaCode"></param>
        /// <param name="targetDataAreaCode"></param>
        public void DataAreaCompare(int taskId, IContext rolContext, string originalDataAreaCode, string targetDataAreaCode)
        {
            // Classifies unit codes into three groups: found in both areas, only in the source,
            // and only in the target. The groups are appended to the instance result list. Results
            // accumulate across calls until ClearCompareResult is called.
            IDao dao = rolContext.Dao;

            //进行相同数据分区判断
            if (originalDataAreaCode.Equals(targetDataAreaCode))
            {
                // A same-area call returns without adding anything to the result list.
                return;
            }

            DataAreaDefine originalAreaQueraDefine;
            //原始数据分区可以为空字符串
            if (!originalDataAreaCode.Equals(string.Empty))
            {
                // An empty area code is allowed and stands for an empty placeholder definition. A
                // non-empty code that has no definition makes the whole method return without
                // doing anything.
                originalAreaQueraDefine = this._dataMergeNDetachManager.QueryDataAreaByCode(originalDataAreaCode);
            }
            else
            {
                originalAreaQueraDefine = new DataAreaDefine();
            }

            DataAreaDefine tarAreaQueraDefine;
            //目标数据分区可以为空字符串
            if (!targetDataAreaCode.Equals(string.Empty))
            {
                tarAreaQueraDefine = this._dataMergeNDetachManager.QueryDataAreaByCode(targetDataAreaCode);
            }
            else
            {
                tarAreaQueraDefine = new DataAreaDefine();
            }

            // The rights checks run only once both area definitions have resolved.
            if (null != originalAreaQueraDefine
                && null != tarAreaQueraDefine)
            {
                //进行分区权限判断
                bool hasReadDataAreaAccess = DataAuthority.CanReadDataArea(this._localRolContext, originalDataAreaCode);
                // The DAO and entity view come from the rolContext argument, but rights, key names
                // and table names come from the instance context.
                if (!hasReadDataAreaAccess)
                {
                    throw new NotAuthorizedException(string.Format("当前用户没有对分区'{0}'的读权限！", originalDataAreaCode));
                }
                bool hasWriteDataAreaAccess = DataAuthority.CanWriteDataArea(this._localRolContext, targetDataAreaCode);
                if (!hasWriteDataAreaAccess)
                {
                    throw new NotAuthorizedException(string.Format("当前用户没有对分区'{0}'的写权限！", targetDataAreaCode));
                }

                //获取相应的数据定义
                EntityViewDefine DWEntityView = GetEntityViewDefine(taskId, rolContext);
                // The unit table's columns, taken from its logical name, are used for all three
                // queries.
                TableDefine DWTable = this._dataMergeNDetachManager.GetTableDefineByTableId(DWEntityView.TableID);
                List<FieldItem> tableFields = new List<FieldItem>();
                foreach (KeyValuePair<string, FieldItem> fieldItem in DboManager.GetTableFields(DWTable.TableName))
                {
                    tableFields.Add(fieldItem.Value);
                }


                // Each area has its own physical unit table; when either name is empty, all three
                // groups stay empty.
                string tableFullName = this._dataMergeNDetachManager.GetTableFullName(originalDataAreaCode, DWTable.TableName);
                string tarTableFullName = this._dataMergeNDetachManager.GetTableFullName(targetDataAreaCode, DWTable.TableName);

                string DWKeyCode = GetEntityFieldKey(this._localRolContext, taskId, false);
                string DWZDMCODE = this.GetDWMCCODE(DWEntityView);

                List<CodeNameSet> CodeNameSets = new List<CodeNameSet>();
                List<CodeNameSet> originalCorpSets = new List<CodeNameSet>();
                List<CodeNameSet> targetCorpSets = new List<CodeNameSet>();
                try
                {
                    if (!string.IsNullOrEmpty(tableFullName)
                                    && !string.IsNullOrEmpty(tarTableFullName))
                    {
                        // The duplicate query here has no temporary table, so it covers every code
                        // in both areas.
                        CodeNameSets = this._dataMergeNDetachManager.GetDuplicacyDWCodeSets(tableFields
                                                            , DWKeyCode
                                                            , DWZDMCODE
                                                            , tableFullName, tarTableFullName);

                        // The same non-duplicate query is called twice with the table arguments
                        // swapped. The first call gives codes only in the source, the second codes
                        // only in the target.
                        originalCorpSets = this._dataMergeNDetachManager.GetNonDuplicacyCorpSets(tableFields
                                                            , DWKeyCode
                                                            , DWZDMCODE
                                                            , tableFullName, tarTableFullName);

                        targetCorpSets = this._dataMergeNDetachManager.GetNonDuplicacyCorpSets(tableFields
                                                            , DWKeyCode
                                                            , DWZDMCODE
                                                            , tarTableFullName, tableFullName);
                    }
                }
                catch (Exception ex)
                {
                    rolContext.MarkException(ex);
                    throw new Exception(string.Format("进行表：{0} 与表：{1} 数据重码查询时产生错误，错误信息为：\r\n" + ex.Message, tableFullName, tarTableFullName));
                }
                finally
                {
                    // The groups are appended in a finally block, so whatever was computed before
                    // a failure is still added. Each entry is an Entity preset to Skip.
                    foreach (CodeNameSet item in CodeNameSets)
                    {
                        DuplicateDataDefine duplicateCorpSet = new DuplicateDataDefine();
                        duplicateCorpSet.Code = item.Code;
                        duplicateCorpSet.Name = item.OriginalName;
                        duplicateCorpSet.OriginalTableName = item.OriginalName;
                        duplicateCorpSet.TargetTableName = item.TargetName;
                        duplicateCorpSet.OperateType = DataMergeType.Skip;

                        duplicateCorpSet.DataType = DataObjectType.Entity;
                        duplicateCorpSet.DuplicateType = DuplicateType.Both;
                        this.dataAreaCodeCompareResult.Add(duplicateCorpSet);
                    }
                    foreach (CodeNameSet item in originalCorpSets)
                    {
                        DuplicateDataDefine duplicateCorpSet = new DuplicateDataDefine();
                        duplicateCorpSet.Code = item.Code;
                        duplicateCorpSet.Name = item.OriginalName;
                        duplicateCorpSet.OriginalTableName = item.OriginalName;
                        duplicateCorpSet.TargetTableName = item.TargetName;
                        duplicateCorpSet.OperateType = DataMergeType.Skip;

                        duplicateCorpSet.DataType = DataObjectType.Entity;
                        // DuplicateType records which side holds the code: Original for
                        // source-only, Target for target-only, Both for duplicates.
                        duplicateCorpSet.DuplicateType = DuplicateType.Original;
                        this.dataAreaCodeCompareResult.Add(duplicateCorpSet);
                    }
                    foreach (CodeNameSet item in targetCorpSets)
                    {
                        DuplicateDataDefine duplicateCorpSet = new DuplicateDataDefine();
                        duplicateCorpSet.Code = item.Code;
                        duplicateCorpSet.Name = item.OriginalName;
                        duplicateCorpSet.OriginalTableName = item.OriginalName;
                        duplicateCorpSet.TargetTableName = item.TargetName;
                        duplicateCorpSet.OperateType = DataMergeType.Skip;

                        duplicateCorpSet.DataType = DataObjectType.Entity;
                        duplicateCorpSet.DuplicateType = DuplicateType.Target;
                        this.dataAreaCodeCompareResult.Add(duplicateCorpSet);
                    }
                }
            }
        }

        /// <summary>
        /// 根据指定的比较类型获取对应的比较结果
        /// </summary>
        /// <param name="dataType"></param>
        /// <returns></returns>
        public List<DuplicateDataDefine> GetCompareResultsByType(DuplicateType dataType)
        {
            // Filters the accumulated results by DuplicateType. A new list is returned, but it
            // shares the same entry objects.
            List<DuplicateDataDefine> resultDefines = new List<DuplicateDataDefine>();
            foreach (DuplicateDataDefine item in this.dataAreaCodeCompareResult)
            {
                if (item.DuplicateType == dataType)
                {
                    resultDefines.Add(item);
                }
            }
            return resultDefines;
        }

        /// <summary>
        /// 获取数据分区比较的结果信息
        /// </summary>
        /// <returns></returns>
        public List<DuplicateDataDefine> GetCompareResult()
        {
            // Returns the instance's own list, not a copy, so changes made by the caller alter the
            // stored results.
            return this.dataAreaCodeCompareResult;
        }

        /// <summary>
        /// 清除数据分区比较的结果信息
        /// </summary>
        /// <returns></returns>
        public bool ClearCompareResult()
        {
            // After Clear the count is always zero, so this returns true.
            this.dataAreaCodeCompareResult.Clear();
            return this.dataAreaCodeCompareResult.Count == 0 ? true : false;
        }
        #endregion
        #endregion


        #region 私有方法
        /// <summary>
        /// 获取激活的数据分区的单位实体数据
        /// </summary>
        /// <param name="DWEntityView"></param>
        /// <param name="dataAreaCode"></param>
        /// <returns></returns>
        private IEntityTable GetDWTableData(IContext rolContext, EntityViewDefine DWEntityView, string dataAreaCode, int taskId, string period)
        {
            // Builds a query for the unit entity rows of one data area. It loads child rows only
            // and filters them by the user's rights.
            IEntityQuery singleDWDataQuery = DefaultDataAccessProvider.NewEntityQuery(rolContext);
            singleDWDataQuery.DataAreaCode = dataAreaCode;
            singleDWDataQuery.LoadMode = EntityLoadMode.CHILDREN_ONLY;
            singleDWDataQuery.FilterRowByAuthority = true;
            singleDWDataQuery.EntityView = DWEntityView;
            singleDWDataQuery.DefaultTaskId = taskId;
            // The period is set as a master key only when the query exposes master keys. Otherwise
            // rows are not limited to the period here.
            if (null != singleDWDataQuery.MasterKeys)
            {
                singleDWDataQuery.MasterKeys["时期"] = period;
            }
            IDataDefinitionsRuntimeController dataRunTimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            // Every field of the unit entity table is added as a column, so the merge can copy all
            // field values from these rows.
            ICollection<FieldDefine> DWTableFields = dataRunTimeController.GetAllFieldsInTable(DWEntityView.TableID);
            foreach (FieldDefine item in DWTableFields)
            {
                singleDWDataQuery.AddColumn(item);
            }

            // The caller owns the returned table and disposes it.
            return singleDWDataQuery.ExecuteQuery(rolContext);
        }

        /// <summary>
        /// 通过表编码获取表达式公式中需要的数据
        /// </summary>
        /// <param name="tableCode"></param>
        /// <returns></returns>
        private static string GetFieldName_Dwzdm(string tableCode)
        {
            // Finds the unit-code column of a business table. It takes the first business key
            // field that is not the period field and references a field owned by an entity table,
            // and returns that field's name.
            IDataDefinitionsRuntimeController runTimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine tableDefine = runTimeController.QueryTableDefineByCode(tableCode);
            //暂时只取第一个需要求的
            foreach (int bizFieldId in tableDefine.BizKeyFieldsID)
            {
                if (bizFieldId != tableDefine.PeriodFieldID
                    && IsDwzdmField(bizFieldId))
                {
                    FieldDefine bizFieldDefine = runTimeController.QueryFieldDefine(bizFieldId);
                    if (null != bizFieldDefine)
                    {
                        return bizFieldDefine.FieldName;
                    }
                }
            }

            // Fallback column name used when no business key field qualifies.
            return "DWZDM";
        }

        /// <summary>
        /// 实体字段是否指向一个机构表
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        private static bool IsDwzdmField(int fieldId)
        {
            // A field counts as a unit-code field when it refers to a field whose owning table is
            // an entity table. An unknown field or a missing reference gives false.
            IDataDefinitionsRuntimeController dataRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            FieldDefine fieldDefine = dataRuntimeController.QueryFieldDefine(fieldId);
            if (null == fieldDefine)
            {
                return false;
            }

            FieldDefine referedFieldDefine = dataRuntimeController.QueryFieldDefine(fieldDefine.ReferField);
            if (null != referedFieldDefine)
            {
                TableDefine tableDefine = dataRuntimeController.QueryTableDefine(referedFieldDefine.OwnerTableID);
                if (null != tableDefine && tableDefine.Kind == TableKind.TABLE_KIND_ENTITY)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 通过表编码获取表示器公式中需要的数据
        /// </summary>
        /// <param name="tableCode"></param>
        /// <returns></returns>
        private static string GetFieldName_Sq(string tableCode)
        {
            try
            {
                // Returns the physical name of the table's period field. It falls back to SQ when
                // the table or field is not found or any lookup throws.
                IDataDefinitionsRuntimeController runTimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
                TableDefine tableDefine = runTimeController.QueryTableDefineByCode(tableCode);
                if (null != tableDefine)
                {
                    FieldDefine perdFieldDefine = runTimeController.QueryFieldDefine(tableDefine.PeriodFieldID);
                    if (null != perdFieldDefine)
                    {
                        return perdFieldDefine.FieldName;
                    }
                }

                return "SQ";
            }
            catch (Exception)
            {
                return "SQ";
            }
        }

        /// <summary>
        /// 单位实体字段键值
        /// </summary>
        /// <param name="context"></param>
        /// <param name="taskId"></param>
        /// <param name="isPeriodEntity">指示是否为时期实体</param>
        /// <returns></returns>
        private string GetEntityFieldKey(IContext context, int taskId, bool isPeriodEntity)
        {
            // Passing false gives the unit entity key name and true gives the period entity key
            // name. Both are used to build the dimension sets throughout.
            return DataInputCommon.GetEntityFieldKey(context, taskId, isPeriodEntity);
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="DWEntity"></param>
        /// <returns></returns>
        private string GetDWMCCODE(EntityViewDefine DWEntity)
        {
            // Returns the code of the first caption field of the unit view. The loop returns on
            // its first pass, so later caption fields are ignored.
            IDataDefinitionsRuntimeController runTimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            foreach (int item in DWEntity.CaptionFieldsID)
            {
                FieldDefine orderTemp = runTimeController.QueryFieldDefine(item);
                return orderTemp.Code;
            }
            // Reached only when the view has no caption fields.
            return null;
        }

        /// <summary>
        /// 查询单位实体视图中单位表信息
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        private TableDefine QueryDWTableDefine(IContext rolContext, int taskId)
        {
            EntityViewDefine DWEntityView = GetEntityViewDefine(taskId, rolContext);
            return this._dataMergeNDetachManager.GetTableDefineByTableId(DWEntityView.TableID);
        }

        /// <summary>
        /// 查询实体视图
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        private EntityViewDefine GetEntityViewDefine(int taskId, IContext rolContext)
        {
            // An unknown task ID gives null. Callers such as the merge and detach workers treat
            // null as nothing to do.
            TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            if (null != taskDefine)
            {
                return this.GetEntityViewDefine(taskDefine, rolContext);
            }
            return null;
        }

        /// <summary>
        /// 查询时期视图
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        private EntityViewDefine GetPeriodViewDefine(int taskId, IContext rolContext)
        {
            TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            if (null != taskDefine)
            {
                return this.GetPeriodViewDefine(taskDefine, rolContext);
            }
            return null;
        }

        /// <summary>
        /// 组装单位实体视图
        /// </summary>
        /// <param name="taskDefine"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        private EntityViewDefine GetEntityViewDefine(TaskDefine taskDefine, IContext rolContext)
        {
            // Picks the task's unit view: the first master entity view whose table is not a period
            // entity.
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);

            int[] DWEntityViewIDs = taskDefine.MasterEntitiesID;
            int tableID = 0;

            IDataDefinitionsManager dataDefinitionManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController instance = dataDefinitionManager.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = null;
            for (int i = 0; i < DWEntityViewIDs.Length; i++)
            {
                // Views are queried in the order the task lists them, and the first non-period one
                // ends the search.
                entityViewDefine = instance.QueryEntityView(DWEntityViewIDs[i]);

                if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    tableID = DWEntityViewIDs[i];
                    break;
                }
            }

            // When every master view is a period view, no view qualifies and an
            // ApplicationException is thrown instead of returning null.
            if (tableID == 0)
            {
                throw new System.ApplicationException("没有查找到EntityViewId");
            }
            return entityViewDefine;
        }

        /// <summary>
        /// 组装时期实体视图
        /// </summary>
        /// <param name="taskDefine"></param>
        /// <param name="rolContext"></param>
        /// <returns></returns>
        private EntityViewDefine GetPeriodViewDefine(TaskDefine taskDefine, IContext rolContext)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(rolContext);

            int[] periodViewIDs = taskDefine.MasterEntitiesID;
            int tableID = 0;

            IDataDefinitionsManager dataDefinitionManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController instance = dataDefinitionManager.GetEntityViewRuntimeController();

            EntityViewDefine entityViewDefine = null;
            for (int i = 0; i < periodViewIDs.Length; i++)
            {
                entityViewDefine = instance.QueryEntityView(periodViewIDs[i]);
                if (simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    tableID = periodViewIDs[i];
                    break;
                }
            }

            if (tableID == 0)
            {
                throw new System.ApplicationException("没有查找到PeriodViewId");
            }
            return entityViewDefine;
        }

        /// <summary>
        /// 通过表名称获取字段集合
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private List<FieldItem> GetFieldColumnsByTableName(string tableName)
        {
            // Collects the column definitions that DboManager reports for the named table.
            List<FieldItem> fieldItems = new List<FieldItem>();

            foreach (KeyValuePair<string, FieldItem> item in DboManager.GetTableFields(tableName))
            {
                fieldItems.Add(item.Value);
            }
            return fieldItems;
        }

        /// <summary>
        /// 通过表名称获取字段编码集合
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private List<string> GetFieldCodesByTableName(string tableName)
        {
            List<string> fieldItems = new List<string>();

            foreach (KeyValuePair<string, FieldItem> item in DboManager.GetTableFields(tableName))
            {
                fieldItems.Add(item.Key);
            }
            return fieldItems;
        }

        /// <summary>
        /// 对单位数据表进行合并
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="mDataRedundantDefine"></param>
        /// <param name="DWZDMCODE"></param>
        /// <param name="originalAreaCode"></param>
        /// <param name="targetAreaCode"></param>
        private void DuplicateDWMerge(int taskId, DuplicateDataDefine mDataRedundantDefine, string DWZDMCODE, string originalAreaCode, string targetAreaCode, string period, bool keepTreeStruct)
        {
            EntityViewDefine DWEntityView = GetEntityViewDefine(taskId, _localRolContext);
            IDataDefinitionsRuntimeController runTimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine DWTable = this._dataMergeNDetachManager.GetTableDefineByTableId(DWEntityView.TableID);

            string tableFullName = this._dataMergeNDetachManager.GetTableFullName(originalAreaCode, DWTable.TableName);
            string tarTableFullName = this._dataMergeNDetachManager.GetTableFullName(targetAreaCode, DWTable.TableName);

            List<FieldItem> fieldItems = new List<FieldItem>();
            foreach (KeyValuePair<string, FieldItem> fieldItem in DboManager.GetTableFields(tarTableFullName))
            {
                fieldItems.Add(fieldItem.Value);
            }
            try
            {
                if (!keepTreeStruct)
                {
                    this._dataMergeNDetachManager.DuplicateDWCover(fieldItems, DWZDMCODE, tableFullName, tarTableFullName, mDataRedundantDefine.Code);
                }
                else//使用递归往下级添加，来保持库的树级结构
                {
                    int parentCodeFieldId = DWEntityView.ParentPointerFieldID;
                    FieldDefine parentCodeFieldDefine = runTimeController.QueryFieldDefine(parentCodeFieldId);
                    string parentCodeFieldName = parentCodeFieldDefine.Code;
                    this._dataMergeNDetachManager.DuplicateDWCoverKeepTreeStruct(fieldItems, DWZDMCODE, tableFullName, tarTableFullName, mDataRedundantDefine.Code, parentCodeFieldName);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(string.Format("进行表：{0} 与表：{1} 数据覆盖操作时产生错误，错误信息为：\r\n" + ex.Message, tableFullName, tarTableFullName));
            }
        }

        /// <summary>
        /// 对单位数据表进行合并
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="DWZDMCODE"></param>
        /// <param name="originalAreaCode"></param>
        /// <param name="targetAreaCode"></param>
        /// <param name="Temp_TableName"></param>
        private void DuplicateDWMerge(int taskId, string DWZDMCODE, string originalAreaCode, string targetAreaCode, string Temp_TableName, string period, bool keepTreeStruct)
        {
            // Covers the target area's unit rows with the source rows for the codes in the
            // temporary table. It runs only when the unit table uses data areas.
            EntityViewDefine DWEntityView = GetEntityViewDefine(taskId, _localRolContext);
            IDataDefinitionsRuntimeController runTimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine DWTable = this._dataMergeNDetachManager.GetTableDefineByTableId(DWEntityView.TableID);


            string tableFullName = this._dataMergeNDetachManager.GetTableFullName(originalAreaCode, DWTable.TableName);
            string tarTableFullName = this._dataMergeNDetachManager.GetTableFullName(targetAreaCode, DWTable.TableName);

            List<FieldItem> fieldItems = new List<FieldItem>();
            // The column list is read from the target area's physical unit table.
            foreach (KeyValuePair<string, FieldItem> fieldItem in DboManager.GetTableFields(tarTableFullName))
            {
                fieldItems.Add(fieldItem.Value);
            }
            try
            {
                // A unit table shared by all areas has no separate copy to cover, so the method
                // returns after the column lookup.
                if (!DWTable.UseDataAreas)
                {
                    return;
                }
                // Without tree preservation a plain cover is run. With it, the manager also
                // receives the parent-pointer column name of the unit view.
                if (!keepTreeStruct)
                {
                    this._dataMergeNDetachManager.DuplicateDWCover(fieldItems, DWZDMCODE, tableFullName, tarTableFullName, Temp_TableName);
                }
                else//使用递归往下级添加，来保持库的树级结构
                {
                    // The parent-pointer field's code is passed as the parent column. That field
                    // must exist on the view, or the lookup result is dereferenced anyway.
                    int parentCodeFieldId = DWEntityView.ParentPointerFieldID;
                    FieldDefine parentCodeFieldDefine = runTimeController.QueryFieldDefine(parentCodeFieldId);
                    string parentCodeFieldName = parentCodeFieldDefine.Code;
                    this._dataMergeNDetachManager.DuplicateDWCoverKeepTreeStruct(fieldItems, DWZDMCODE, tableFullName, tarTableFullName, Temp_TableName, parentCodeFieldName);
                }
            }
            catch (Exception ex)
            {
                // Errors are wrapped with both physical table names.
                throw new Exception(string.Format("进行表：{0} 与表：{1} 数据覆盖操作时产生错误，错误信息为：\r\n" + ex.Message, tableFullName, tarTableFullName));
            }
        }

        /// <summary>
        /// 对指定表单的业务数据表进行合并
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="Temp_TableName">单位代码临时表</param>
        /// <param name="DWCodeList">单位代码集合</param>
        /// <param name="dataRedundantDefine">重码数据定义</param>
        /// <param name="detachedFormDefines">需要合并的表单列表</param>
        /// <param name="originalAreaCode">原数据分区</param>
        /// <param name="targetAreaCode">目标数据分区</param>
        private void DuplicateTableMerge(int taskId, string Temp_TableName, IList<string> DWCodeList, DuplicateDataDefine dataRedundantDefine, IList<DetachedFormDefine> detachedFormDefines, string originalAreaCode, string targetAreaCode, string period)
        {
            // Entity entries are ignored here; units are handled by DuplicateDWMerge.
            if (dataRedundantDefine.DataType == DataObjectType.Entity)
            {
                return;
            }

            //判断需要分离的表
            if (detachedFormDefines.Count <= 0)
            {
                // Returns when the form list is empty, for example after every form containing the
                // unit table was removed.
                return;
            }

            NameValueSet DWValue;
            string DWField;
            string periodField;
            foreach (DetachedFormDefine detachedFormDefine in detachedFormDefines)
            {
                // Only the first form whose ID matches the entry's ID is processed; both branches
                // below break out of the loop.
                if (detachedFormDefine.Table.ID == dataRedundantDefine.Id)
                {
                    // A form with a filter formula cannot be copied by bulk SQL. Each unit is
                    // copied through the data-input layer with Merge, whatever the entry's Cover
                    // or Merge choice.
                    if (detachedFormDefine.IsExistedFilterString)
                    {
                        //这个修改包含区域表对过滤公式的修改
                        foreach (string item in DWCodeList)
                        {
                            DWValue = new NameValueSet();
                            DWField = this.GetEntityFieldKey(this._localRolContext, taskId, false);
                            DWValue[DWField] = item;
                            periodField = this.GetEntityFieldKey(this._localRolContext, taskId, true);
                            DWValue[periodField] = period;
                            this.CopyDataFromOriginalByFilter(this._localRolContext, taskId, period, detachedFormDefine, originalAreaCode, targetAreaCode, item, DataMergeType.Merge);
                        }
                        break;
                    }

                    //判断使用数据分区的变长表和区域表
                    List<TableDefine> tableDefines = this._dataMergeNDetachManager.QueryTableDefinesByFormId(detachedFormDefine.Table.ID);
                    // Without a filter, each data-area table of the form is copied in bulk with
                    // SQL, scoped to the units in the temporary table.
                    foreach (TableDefine tableDefine in tableDefines)
                    {
                        if (tableDefine.UseDataAreas)
                        {
                            string tableFullName = this._dataMergeNDetachManager.GetTableFullName(originalAreaCode, tableDefine.TableName);

                            List<FieldItem> fieldItems = new List<FieldItem>();
                            string tarTableFullName = this._dataMergeNDetachManager.GetTableFullName(targetAreaCode, tableDefine.TableName);
                            foreach (KeyValuePair<string, FieldItem> item in DboManager.GetTableFields(tarTableFullName))
                            {
                                fieldItems.Add(item.Value);
                            }
                            // Example: for a table whose business key holds a period field and a
                            // field referring to the unit table, that unit field's name is used.
                            // Otherwise the defaults DWZDM and SQ are used.
                            string DWZDMCODE = GetFieldName_Dwzdm(tableDefine.TableName);
                            string periodCode = GetFieldName_Sq(tableDefine.TableName);

                            // Cover and Merge call different manager statements with the same
                            // arguments. Skip moves on to the next table, and any other value
                            // throws.
                            switch (dataRedundantDefine.OperateType)
                            {
                                case DataMergeType.Skip:
                                    continue;
                                case DataMergeType.Cover:
                                    try
                                    {
                                        this._dataMergeNDetachManager.DuplicateTableCover(fieldItems, DWZDMCODE, periodCode
                                                                        , tableFullName, tarTableFullName, Temp_TableName, period);
                                    }
                                    catch (Exception ex)
                                    {
                                        throw new Exception(string.Format("进行表：{0} 与表：{1} 数据覆盖操作时产生错误，错误信息为：\r\n" + ex.Message, tableFullName, tarTableFullName));
                                    }

                                    break;
                                case DataMergeType.Merge:
                                    try
                                    {
                                        this._dataMergeNDetachManager.DuplicateTableMerge(fieldItems, DWZDMCODE, periodCode
                                                                        , tableFullName, tarTableFullName, Temp_TableName, period);

                                    }
                                    catch (Exception ex)
                                    {
                                        throw new Exception(string.Format("进行表：{0} 与表：{1} 数据合并操作时产生错误，错误信息为：\r\n" + ex.Message, tableFullName, tarTableFullName));
                                    }
                                    break;
                                default:
                                    // An entry with no recognised operation type stops the whole
                                    // merge with NotAuthorizedException, naming the entry's code.
                                    throw new NotAuthorizedException(string.Format("进行分区合并时，记录：{0} 未指定装入类型。", dataRedundantDefine.Code));
                            }
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// 对业务数据表进行合并
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="Temp_TableName"></param>
        /// <param name="dataRedundantDefine">重码数据定义</param>
        /// <param name="originalAreaCode">原数据分区</param>
        /// <param name="targetAreaCode">目标数据分区</param>
        private void DuplicateTableMerge(int taskId, string Temp_TableName, DuplicateDataDefine dataRedundantDefine, string originalAreaCode, string targetAreaCode, string period)
        {
            // Like the form-aware overload, except that the entry's ID is itself used as the form
            // ID and no filter formulas are considered.
            if (dataRedundantDefine.DataType == DataObjectType.Entity)
            {
                return;
            }

            //判断使用数据分区的变长表和区域表
            List<TableDefine> tableDefines = this._dataMergeNDetachManager.QueryTableDefinesByFormId(dataRedundantDefine.Id);
            // Only tables that use data areas are copied. Every unit in the temporary table is
            // affected.
            foreach (TableDefine tableDefine in tableDefines)
            {
                if (tableDefine.UseDataAreas)
                {
                    string tableFullName = this._dataMergeNDetachManager.GetTableFullName(originalAreaCode, tableDefine.TableName);

                    List<FieldItem> fieldItems = new List<FieldItem>();
                    string tarTableFullName = this._dataMergeNDetachManager.GetTableFullName(targetAreaCode, tableDefine.TableName);
                    foreach (KeyValuePair<string, FieldItem> item in DboManager.GetTableFields(tarTableFullName))
                    {
                        fieldItems.Add(item.Value);
                    }
                    string DWZDMCODE = GetFieldName_Dwzdm(tableDefine.TableName);
                    string periodCode = GetFieldName_Sq(tableDefine.TableName);

                    switch (dataRedundantDefine.OperateType)
                    {
                        case DataMergeType.Skip:
                            continue;
                        case DataMergeType.Cover:
                            try
                            {
                                this._dataMergeNDetachManager.DuplicateTableCover(fieldItems, DWZDMCODE, periodCode
                                                                , tableFullName, tarTableFullName, Temp_TableName, period);
                            }
                            catch (Exception ex)
                            {
                                throw new Exception(string.Format("进行表：{0} 与表：{1} 数据覆盖操作时产生错误，错误信息为：\r\n" + ex.Message, tableFullName, tarTableFullName));
                            }

                            break;
                        case DataMergeType.Merge:
                            try
                            {
                                this._dataMergeNDetachManager.DuplicateTableMerge(fieldItems, DWZDMCODE, periodCode
                                                                , tableFullName, tarTableFullName, Temp_TableName, period);

                            }
                            catch (Exception ex)
                            {
                                throw new Exception(string.Format("进行表：{0} 与表：{1} 数据合并操作时产生错误，错误信息为：\r\n" + ex.Message, tableFullName, tarTableFullName));
                            }
                            break;
                        default:
                            // An unknown operation type throws with the entry's code, which aborts
                            // the calling merge.
                            throw new NotAuthorizedException(string.Format("进行分区合并时，记录：{0} 未指定装入类型。", dataRedundantDefine.Code));
                    }
                }
            }
        }

        /// <summary>
        /// 复制数据（直接拷贝）
        /// </summary>
        /// <param name="srcData"></param>
        /// <param name="tagData"></param>
        private void CopyData(IReadonlyTable srcData, IDataUpdator tagData)
        {
            if (null == srcData || srcData.Count < 1)
                return;
            if (null == tagData)
                return;

            for (int i = 0; i < srcData.Count; i++)
            {
                IDataRow bodyRow = tagData.AddInsertedRow();

                for (int j = 0; j < bodyRow.FieldsInfo.FieldCount; j++)
                {
                    if (bodyRow.FieldsInfo.GetCanWrite(j, true))
                    {
                        object srcString = srcData[i].GetValue(j);
                        bodyRow.SetValue(j, srcString);
                    }
                }
                bodyRow.ValidateAll();
            }
        }

        /// <summary>
        /// 数据装入
        /// </summary>
        /// <param name="srcData">源数据</param>
        /// <param name="tarData">目标数据</param>
        /// <param name="tagDataUpdator">目标数据更新器</param>
        /// <param name="targetCondition">目标数据条件</param>
        /// <param name="dataRegionDefine">数据区域</param>
        private void DataEvalution(IReadonlyTable srcData, IReadonlyTable tarData, IDataUpdator tagDataUpdator, DataInputCondition targetCondition, DataRegionDefine dataRegionDefine)
        {
            // Writes each source row into the target region. A target row with the same row keys
            // is deleted first, so the source row replaces it. Empty or null source data, or a
            // missing updater, does nothing.
            if (null == srcData || srcData.Count < 1)
                return;
            if (null == tagDataUpdator)
                return;

            // Remembers the caller's updater. The caller commits and disposes that one, while this
            // method commits and disposes any replacement it opens.
            IDataUpdator ownUpdator = tagDataUpdator;
            for (int i = 0; i < srcData.Count; i++)
            {
                IDataRow tarDataRow = tarData.FindRow(srcData[i].RowKeys);
                if (null != tarDataRow)
                {
                    // Before deleting, pending inserts are committed, so rows added earlier
                    // survive the switch to a new updater.
                    tagDataUpdator.CommitChanges();
                    if (tagDataUpdator != ownUpdator)
                    {
                        tagDataUpdator.Dispose();
                    }
                    // The delete runs through its own short-lived updater and is committed at
                    // once. A further fresh updater then takes the insert.
                    tagDataUpdator = DataInputCommon.GetDataUpdator(targetCondition, dataRegionDefine);
                    tagDataUpdator.AddDeletedRow(srcData[i].RowKeys);
                    tagDataUpdator.CommitChanges();
                    tagDataUpdator.Dispose();
                    tagDataUpdator = DataInputCommon.GetDataUpdator(targetCondition, dataRegionDefine);
                }
                // Example: source keys K1 and K2, target holding K2. K1 goes into the caller's
                // updater; at K2 that updater is committed, K2 is deleted, and K2 is inserted into
                // a new updater committed below.
                IDataRow insertRow = tagDataUpdator.AddInsertedRow();

                int j;
                for (j = 0; j < insertRow.FieldsInfo.FieldCount; j++)
                {
                    FieldDefine fieldClone = insertRow.FieldsInfo.GetFieldDefine(j);
                    if (null == fieldClone)
                        continue;

                    if (insertRow.FieldsInfo.GetCanWrite(j, true))
                    {
                        string srcString = srcData[i].GetAsString(j);
                        // A non-nullable field with an empty source value is skipped and keeps the
                        // row's default. Nullable fields are always set, even to null.
                        if(!fieldClone.Nullable && string.IsNullOrEmpty(srcString))
                        { continue; }

                        if (fieldClone.Nullable)
                        {
                            insertRow.SetAsString(j, srcString);
                        }
                        else if (null != srcString)
                        {
                            insertRow.SetAsString(j, srcString);
                        }
                    }
                }

                // Each inserted row is validated before the next source row is read.
                insertRow.ValidateAll(true);
            }

            // Rows inserted through an updater opened here are committed here; the caller
            // commits and disposes its own updater.
            if (tagDataUpdator != ownUpdator)
            {
                tagDataUpdator.CommitChanges();
                tagDataUpdator.Dispose();
            }
        }

        /// <summary>
        /// 比较源分区与目标分区的数据差异
        /// </summary>
        /// <param name="srcData"></param>
        /// <param name="tarData"></param>
        /// <param name="tagData"></param>
        /// <param name="srcDataAreaCode"></param>
        /// <param name="tarDAtaAreaCode"></param>
        /// <returns></returns>
        private List<DataAreaDiffDefine> CompareData(IReadonlyTable srcData, IReadonlyTable tarData, IDataUpdator tagData, string srcDataAreaCode, string tarDAtaAreaCode)
        {
            // Pairs source and target rows by position and returns one entry per writable field
            // whose values differ. Each entry maps the two area codes to their values, with an
            // empty string for a missing side.
            List<DataAreaDiffDefine> diffResults = new List<DataAreaDiffDefine>();

            // When only the source has rows, every writable field with a non-null source value
            // becomes an entry with an empty target value.
            if (srcData.Count > 0 && tarData.Count == 0)
            {
                for (int i = 0; i < srcData.Count; i++)
                {
                    // Inserted rows from the target updater supply the field layout and
                    // writability for each column index. The caller disposes the updater without
                    // committing.
                    IDataRow bodyRow = tagData.AddInsertedRow();

                    for (int j = 0; j < bodyRow.FieldsInfo.FieldCount; j++)
                    {
                        FieldDefine fieldClone = bodyRow.FieldsInfo.GetFieldDefine(j);
                        DataAreaDiffDefine diffResult = new DataAreaDiffDefine();
                        diffResult.CurrFieldDefine = fieldClone;

                        if (bodyRow.FieldsInfo.GetCanWrite(j, true))
                        {
                            // The value is cast to AbstractData, so a field with no value object
                            // cannot be compared here.
                            AbstractData srcString = (AbstractData)srcData[i].GetValue(j);
                            //无内容差异的格子不进行对比
                            if (srcString.AsString != null)
                            {
                                diffResult.DiffData.Add(srcDataAreaCode, srcString.AsString);
                                diffResult.DiffData.Add(tarDAtaAreaCode, "");

                                diffResults.Add(diffResult);
                            }
                        }
                    }
                }
            }
            else if (srcData.Count == 0 && tarData.Count > 0)
            {
                // The mirror case: only the target has rows, so every non-null target value is
                // paired with an empty source value.
                for (int i = 0; i < tarData.Count; i++)
                {
                    IDataRow bodyRow = tagData.AddInsertedRow();

                    for (int j = 0; j < bodyRow.FieldsInfo.FieldCount; j++)
                    {
                        FieldDefine fieldClone = bodyRow.FieldsInfo.GetFieldDefine(j);
                        DataAreaDiffDefine diffResult = new DataAreaDiffDefine();
                        diffResult.CurrFieldDefine = fieldClone;
                        if (bodyRow.FieldsInfo.GetCanWrite(j, true))
                        {
                            AbstractData srcString = (AbstractData)tarData[i].GetValue(j);
                            //无内容差异的格子不进行对比
                            if (srcString.AsString != null)
                            {
                                diffResult.DiffData.Add(srcDataAreaCode, "");
                                diffResult.DiffData.Add(tarDAtaAreaCode, srcString.AsString);

                                diffResults.Add(diffResult);
                            }
                        }
                    }
                }
            }
            else
            {
                // Only source row positions are walked, so target rows beyond the source row count
                // are not compared.
                for (int i = 0; i < srcData.Count; i++)
                {
                    IDataRow bodyRow = tagData.AddInsertedRow();

                    for (int j = 0; j < bodyRow.FieldsInfo.FieldCount; j++)
                    {
                        FieldDefine fieldClone = bodyRow.FieldsInfo.GetFieldDefine(j);
                        DataAreaDiffDefine diffResult = new DataAreaDiffDefine();
                        diffResult.CurrFieldDefine = fieldClone;
                        if (bodyRow.FieldsInfo.GetCanWrite(j, true))
                        {
                            // Example: source row 0 holds 10 and target row 0 holds 12 in a field,
                            // giving one entry with 10 and 12. Equal values, or nulls on both
                            // sides, give no entry.
                            AbstractData srcString = (AbstractData)srcData[i].GetValue(j);
                            // This indexes the target by the source row number; source rows past
                            // the end of the target data are compared with an empty value.
                            AbstractData tarString = i < tarData.Count ? (AbstractData)tarData[i].GetValue(j) : null;
                            // A missing target row and a null target value both count as empty
                            // target values here.
                            string tarValue = null == tarString ? null : tarString.AsString;
                            //无内容差异的格子不进行对比
                            if (srcString.AsString != null
                                && tarValue != null
                                && !srcString.AsString.Equals(tarValue))
                            {
                                // Both sides have values and they differ.
                                diffResult.DiffData.Add(srcDataAreaCode, srcString.AsString);
                                diffResult.DiffData.Add(tarDAtaAreaCode, tarValue);

                                diffResults.Add(diffResult);
                            }
                            else if(srcString.AsString != null && tarValue == null)
                            {
                                // Only the source side has a value; the target side is recorded as
                                // an empty string.
                                diffResult.DiffData.Add(srcDataAreaCode, srcString.AsString);
                                diffResult.DiffData.Add(tarDAtaAreaCode, "");

                                diffResults.Add(diffResult);
                            }
                            else if(srcString.AsString == null && tarValue != null)
                            {
                                // Only the target side has a value; the source side is recorded as
                                // an empty string.
                                diffResult.DiffData.Add(srcDataAreaCode, "");
                                diffResult.DiffData.Add(tarDAtaAreaCode, tarValue);

                                diffResults.Add(diffResult);
                            }
                        }
                    }
                }
            }
            return diffResults;
        }

        #region 数据分区复制

        /// <summary>
        /// 按表单区域及过滤条件将源分区中单位的数据复制到目标分区
        /// </summary>
        /// <param name="rolContext"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="detachedFormDefine"></param>
        /// <param name="originalDataAreaCode"></param>
        /// <param name="targetDataAreaCode"></param>
        /// <param name="DWZDMCODE">单位代码</param>
        /// <param name="dataMergeType"></param>
        private void CopyDataFromOriginalByFilter(IContext rolContext, int taskId, string period, DetachedFormDefine detachedFormDefine, string originalDataAreaCode, string targetDataAreaCode, string DWZDMCODE, DataMergeType dataMergeType)
        {
            // Records whether all regions were added automatically. Only then are fixed regions
            // that already hold target data cleared before copying.
            bool exitsRuntimeDefineanaPerdOpen = false;
            //拼写实体维度值
            NameValueSet DWValue = new NameValueSet();
            // The unit code and period are keyed by the task's entity field names, and the same
            // set serves as entity keys for both areas.
            string DWField = DataInputCommon.GetEntityFieldKey(rolContext, taskId, false);
            DWValue[DWField] = DWZDMCODE;
            string periodField = DataInputCommon.GetEntityFieldKey(rolContext, taskId, true);
            DWValue[periodField] = period;

            //未指定区域时装入表单的所有区域
            if (detachedFormDefine.Table.FormType != FormType.FORM_TYPE_FIXED
                && detachedFormDefine.RegionDatas.Count == 0)
            {
                // A non-fixed form with no listed regions copies all its regions. They are added
                // to the caller's object, so a later call with the same object sees them already
                // listed and leaves the flag false.
                exitsRuntimeDefineanaPerdOpen = true;
                IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                IList<DataRegionDefine> dataRegions = runTimeViewController.GetAllRegionsInForm(detachedFormDefine.Table.ID);
                foreach (var item in dataRegions)
                {
                    DetachedFormDefine.RegionData regionData = new DetachedFormDefine.RegionData();
                    regionData.DataRegion = item;
                    regionData.FilterFormular = string.Empty;
                    // IsExistedDataRegion prevents the same region being listed twice when this
                    // method is called repeatedly with one form object.
                    if (!detachedFormDefine.IsExistedDataRegion(regionData))
                    {
                        detachedFormDefine.RegionDatas.Add(regionData);
                    }
                }
            }

            DetachedFormDefine.RegionData tempRegionData;
            //固定表装入固定区域
            if(detachedFormDefine.Table.FormType == FormType.FORM_TYPE_FIXED)
            {
                // A fixed form always gets its fixed regions added, which is how a fixed form from
                // GetAllFormsWithRegions, listed with no regions, gets any data copied.
                IRunTimeViewController runTimeViewController = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
                IList<DataRegionDefine> dataRegions = runTimeViewController.GetAllRegionsInForm(detachedFormDefine.Table.ID);
                foreach (var item in dataRegions)
                {
                    if (item.RegionKind == DataRegionKind.DATA_REGION_FIXED)
                    {
                        tempRegionData = new DetachedFormDefine.RegionData();
                        tempRegionData.DataRegion = item;
                        tempRegionData.FilterFormular = string.Empty;
                        if (!detachedFormDefine.IsExistedDataRegion(tempRegionData))
                        {
                            detachedFormDefine.RegionDatas.Add(tempRegionData);
                        }
                    }
                }
            }

            //初始化数据输入
            DataInputCondition originalCondition = new DataInputCondition();
            // Both conditions use the instance context, not the rolContext argument, which is used
            // only for key names and for marking errors.
            originalCondition.Context = this._localRolContext;
            originalCondition.Period = period;
            originalCondition.EntityKeys = DWValue;
            originalCondition.FormId = detachedFormDefine.Table.ID;
            originalCondition.DataAreaCode = originalDataAreaCode;
            originalCondition.TaskId = taskId;
            foreach (DetachedFormDefine.RegionData regionData in detachedFormDefine.RegionDatas)
            {
                // Each region's filter formula limits which floating rows are read. An empty
                // formula reads them all.
                originalCondition.FloatRegionFilter.Add(regionData.DataRegion.ID, regionData.FilterFormular);
            }
            // The target condition is a clone that differs only in area code, so reads and writes
            // use the same keys and filters.
            DataInputCondition targetCondition = (DataInputCondition)originalCondition.Clone();
            targetCondition.DataAreaCode = targetDataAreaCode;

            IReadonlyTable originalDataRows;
            IReadonlyTable targetDataRows;
            IDataUpdator tarDataUpdator;
            bool isOriginalEmpty;
            IDataUpdator coverDataUpdator;
            try
            {
                foreach (DetachedFormDefine.RegionData regionData in detachedFormDefine.RegionDatas)
                {
                    // For each region, the source rows, the target rows and a target updater are
                    // opened; all three are disposed at the end of the pass.
                    originalDataRows = DataInputCommon.GetData(originalCondition, regionData.DataRegion);
                    targetDataRows = DataInputCommon.GetData(targetCondition, regionData.DataRegion);
                    tarDataUpdator = DataInputCommon.GetDataUpdator(targetCondition, regionData.DataRegion);

                    //固定区域已有数据时先清空目标数据
                    if (null != targetDataRows && targetDataRows.Count > 0)
                    {
                        // Fixed regions that already hold target data are cleared and committed,
                        // then the target rows and updater are reopened. They are cleared only
                        // when regions were added automatically in this call.
                        if (exitsRuntimeDefineanaPerdOpen && regionData.DataRegion.RegionKind == DataRegionKind.DATA_REGION_FIXED)
                        {
                            tarDataUpdator.DeleteAll(true);
                            tarDataUpdator.CommitChanges();
                            tarDataUpdator.Dispose();
                            targetDataRows = DataInputCommon.GetData(targetCondition, regionData.DataRegion);
                            tarDataUpdator = DataInputCommon.GetDataUpdator(targetCondition, regionData.DataRegion);
                        }
                    }

                    isOriginalEmpty = false;
                    // An empty or null source leaves the target region as it is, whatever the
                    // merge type.
                    if (null == originalDataRows || originalDataRows.Count < 1)
                    {
                        isOriginalEmpty = true;
                    }

                    if (!isOriginalEmpty)
                    {
                        // Skip copies nothing. Merge replaces matching rows and adds the rest.
                        // Cover empties the target region first and then writes every source row
                        // through a fresh updater.
                        switch (dataMergeType)
                        {
                            case DataMergeType.Skip:
                                break;
                            case DataMergeType.Merge:
                                // The region's own updater is passed in, so DataEvalution leaves
                                // committing and disposing it to the code below.
                                DataEvalution(originalDataRows, targetDataRows, tarDataUpdator, targetCondition, regionData.DataRegion);
                                break;
                            case DataMergeType.Cover:
                                // For Cover, the delete of the whole region is committed before
                                // the new rows are written through a separate updater.
                                tarDataUpdator.DeleteAll(true);
                                tarDataUpdator.CommitChanges();
                                // The Cover updater is committed and disposed here, separately
                                // from the region updater.
                                coverDataUpdator = DataInputCommon.GetDataUpdator(targetCondition, regionData.DataRegion);
                                DataEvalution(originalDataRows, targetDataRows, coverDataUpdator, targetCondition, regionData.DataRegion);
                                if (null != coverDataUpdator)
                                {
                                    coverDataUpdator.CommitChanges();
                                    coverDataUpdator.Dispose();
                                }
                                break;
                            default:
                                break;
                        }
                    }

                    // Commits whatever the region updater still holds, then releases the updater
                    // and both readers before moving to the next region.
                    if (null != tarDataUpdator)
                    {
                        tarDataUpdator.CommitChanges();
                        tarDataUpdator.Dispose();
                    }
                    if (null != originalDataRows)
                    {
                        originalDataRows.Dispose();
                    }
                    if (null != targetDataRows)
                    {
                        targetDataRows.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are marked on the rolContext argument and rethrown with both area codes
                // and the form.
                rolContext.MarkException(ex);
                throw new Exception(string.Format("分区：'{0}'中表单：'{1}'与分区：'{2}'中表单：'{3}'进行数据拷贝时产生错误，错误原因为：\r\n" + ex.Message, originalDataAreaCode, detachedFormDefine.Table, targetDataAreaCode, detachedFormDefine.Table));
            }
        }
        #endregion
        /// <summary>
        /// 新建数据分区(创建数据也需要记录到日志中去)
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="rolContext"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="dataAreaTitle"></param>
        /// <returns></returns>
        private bool CheckNCreateDataArea(IDao dao, IContext rolContext, string dataAreaCode, string dataAreaTitle)
        {
            // Area codes are limited to two characters; a longer code throws before any lookup.
            if (dataAreaCode.Length > 2)
            {
                throw new Exception(string.Format("新数据分区CODE '{0}' 长度大于2，请重新输入！", dataAreaCode));
            }
            // The new definition is built in memory up front but used only when no area with this
            // code exists.
            DataAreaDefine newDataAreaTemp = this._dataMergeNDetachManager.CreateNewDataAreaDefine(DataAreaProperty.NORMAL, dataAreaCode, dataAreaTitle);
            DataAreaDefine targetDataArea = this._dataMergeNDetachManager.QueryDataAreaByCode(dataAreaCode);

            try
            {
                if (null != targetDataArea)
                {
                    // An existing active area is left alone. An inactive one is reactivated only
                    // when the user may write to it; otherwise NotAuthorizedException is thrown.
                    if (!targetDataArea.Active)
                    {
                        //判断当前人是否拥有激活权限
                        if (DataAuthority.CanWriteDataArea(rolContext, targetDataArea.Code))
                        {
                            this._dataMergeNDetachManager.ActiveDataAreaDefine(targetDataArea);
                        }
                        else
                        {
                            throw new NotAuthorizedException(string.Format("数据分区 '{0}' 处于非激活状态，当前用户没有权限进行激活！", dataAreaCode));
                        }
                    }
                }
                else
                {
                    // A new area is activated only when the insert reports success. Either way the
                    // method then returns true.
                    if (this._dataMergeNDetachManager.InsertDataAreaDefine(rolContext, newDataAreaTemp))
                    {
                        this._dataMergeNDetachManager.ActiveDataAreaDefine(newDataAreaTemp);
                    }
                }
                return true;
            }
            catch (NotAuthorizedException ex)
            {
                rolContext.MarkException(ex);
                // Rights errors are marked and rethrown unchanged. Any other error is wrapped with
                // the area code.
                throw;
            }
            catch (Exception ex)
            {
                rolContext.MarkException(ex);
                throw new Exception(string.Format("创建新分区 '{0}' 时出错，出错原因：\r\n" + ex.Message, dataAreaCode));
            }
        }

        /// <summary>
        /// 根据任务获取任务中所有的业务表定义
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        private List<TableDefine> QueryAllBizTableDefineByTaskId(int taskId)
        {
            // A separate manager instance is built here for the table lookup instead of using the
            // instance field.
            IDataMergeNDetachManager dataMergeNDetachManager = new DataMergeNDetachManager(this._localRolContext);
            List<TableDefine> bizTableDefines = new List<TableDefine>();
            List<TableDefine> allTableDefines = dataMergeNDetachManager.GetAllTableDefinesByTaskId(taskId);
            foreach (TableDefine item in allTableDefines)
            {
                // Only tables of the business kind are kept. The merge then copies each one that
                // uses data areas.
                if (item.Kind == TableKind.TABLE_KIND_BIZ)
                {
                    bizTableDefines.Add(item);
                }
            }

            return bizTableDefines;
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="dwcodeList"></param>
        /// <returns></returns>
        private string PrepareTempTableData(IDao dao, IList<string> dwcodeList)
        {
            try
            {
                // The temporary table's name is the TMP_ prefix followed by a generated string, so
                // concurrent operations use separate tables.
                string tempTableName = "TMP_" + OrderGeneratorForDao.NewStringOrder();
                StringBuilder sbSql = new StringBuilder(256);

                // An Oracle global temporary table with ON COMMIT DELETE ROWS keeps its rows only
                // until the transaction commits. The codes must be used within the same
                // transaction they were inserted in.
                sbSql.Append("CREATE GLOBAL TEMPORARY TABLE ");
                sbSql.Append(tempTableName);
                sbSql.Append("( CODE ");
                // The code column is VARCHAR2(40) and the primary key. Codes must therefore be
                // distinct and no longer than 40 characters, or the bulk insert fails and the
                // error is wrapped.
                sbSql.Append("VARCHAR2(40) PRIMARY KEY )");
                sbSql.Append(" ON COMMIT DELETE ROWS");
                dao.ExecuteNonQuery(sbSql.ToString());

                sbSql.Length = 0;
                // One parameterised insert is run in bulk with the whole code list bound as an
                // array to :P1.
                sbSql.Append("INSERT INTO ").Append(tempTableName).Append("( CODE ) VALUES (:P1)");
                BulkValuesParameter p1 = new BulkValuesParameter("P1", DbType.String, System.Linq.Enumerable.ToArray<string>(dwcodeList));
                IBulkOps bulkOps = dao.ForBulkOps();
                bulkOps.ExecuteNonQuery(sbSql.ToString(), p1);
                return tempTableName;
            }
            catch (Exception ex)
            {
                throw new Exception("创建临时表时出错，出错原因：\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// 删除临时表
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="tempTableName"></param>
        /// <returns></returns>
        private void DropTempTableData(IDao dao, string tempTableName)
        {
            try
            {
                // The table is dropped by name. Callers call this only from finally blocks and
                // only when a name was returned.
                dao.ExecuteNonQuery(@"drop table " + tempTableName);
            }
            catch (Exception ex)
            {
                throw new Exception("删除临时表时出错，出错原因：\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// 判断指定的表是否允许重码
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public bool IsAllowDuplicacyRow(int taskId, int tableId)
        {
            // Decides whether rows of a table may repeat. This requires a business key, the table
            // not being the table of any of the task's master entity views, and at least one
            // business key field holding code values.
            TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            TableDefine tableDefine = runtimeController.QueryTableDefine(tableId);

            // A table without business key fields never allows duplicate rows.
            if (tableDefine.BizKeyFieldCount < 1)
            {
                return false;
            }

            Dictionary<int, bool> keys = new Dictionary<int, bool>();
            EntityViewDefine entityView;
            // The task's master entity tables are gathered into a set, so a table serving as the
            // unit or period entity returns false below.
            foreach (int entityViewID in taskDefine.MasterEntitiesID)
            {
                entityView = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController().QueryEntityView(entityViewID);
                //以实体视图为单位来讨论实体的主键构成
                if (!keys.ContainsKey(entityView.TableID))
                {
                    keys.Add(entityView.TableID, false);
                }
            }

            if (keys.ContainsKey(tableDefine.ID))
            {
                return false;
            }

            FieldDefine filedTemp;
            bool isAllowDuplicacyRow = false;
            // The first business key field with the code value type is enough to allow duplicates;
            // unknown fields are skipped.
            foreach (int fieldId in tableDefine.BizKeyFieldsID)
            {
                filedTemp = runtimeController.QueryFieldDefine(fieldId);
                if (null != filedTemp && filedTemp.ValueType == FieldValueType.CODE_FIELD)
                {
                    isAllowDuplicacyRow = true;
                    break;
                }
            }
            return isAllowDuplicacyRow;
        }

        /// <summary>
        /// 检测是否存在浮动字段
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="tableDefineId"></param>
        /// <returns></returns>
        public bool IsExistFloatCodeFields(int taskId, int tableDefineId)
        {
            // True when the runtime controller reports at least one floating code field for the
            // table within the task.
            IDataDefinitionsRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            List<FieldDefine> floatFieldDefines = runtimeController.GetFloatCodeFields(taskId, tableDefineId);

            return floatFieldDefines.Count > 0;
        }
        #endregion

        #region 权限判断
        private bool CanOperate(EntityViewDefine entityView, string oroginalDataAreaCode, string targetDataAreaCode, string entityCode, DateTime fromDate, DateTime toDate)
        {
            // Both checks always run. The result is true only when the user may read the unit in
            // the source area and write it in the target area over the given dates.
            bool canRead = DataAuthority.CanReadEntity(this._localRolContext, entityView, oroginalDataAreaCode, entityCode, fromDate, toDate);
            bool canWrite = DataAuthority.CanWriteEntity(this._localRolContext, entityView, targetDataAreaCode, entityCode, fromDate, toDate);
            if (canRead)
            {
                return canWrite;
            }
            return false;
        }
        #endregion
    }
}
