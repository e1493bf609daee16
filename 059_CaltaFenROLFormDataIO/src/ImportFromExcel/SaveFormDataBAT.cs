/*
 * Writes the data of a batch of imported forms into the system and reports progress through a job
 * state. ExecuteAll walks FormDataProviders; for each writable data region it queries the region's
 * links, fills a one-row simple region or syncs a float region's rows from the sheet, and commits.
 * Failures become error OpLogs in _opLogs, which ErrorMessage joins. Any error ends the run before
 * formula calculation; only a clean run calculates per provider and writes one info log. StartJob
 * must precede JobState and UpdateJob, because it fixes the job guid they look up.
 */
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CaltaFen.ROL.FormDataIO.ImportFromExcel
{
    public class SaveFormDataBAT
    {
        /// <summary>
        /// Category name used for the info log written by LogOperate.
        /// </summary>
        public const string Log_SaveFormDataBAT = "批量数据导入";

        readonly IContext _context;
        readonly IRunTimeViewController _runTimeViewControl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
        readonly IDataDefinitionsRuntimeController _dataDefineRuntimeCtl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        /// <summary>
        /// Scheme id per task id, including 0 when no scheme qualifies, so each task's schemes are
        /// queried once per instance.
        /// </summary>
        Dictionary<int, int> _defaultSchemeIdCache = new Dictionary<int, int>();

        /// <summary>
        /// Error entries, including ignored ones from SetAsString; never cleared, so it keeps
        /// growing if ExecuteAll runs again on the same instance.
        /// </summary>
        List<OpLog> _opLogs = new List<OpLog>();
        /// <summary>
        /// Stays Guid.Empty under the single-argument constructor until the JobGuid getter creates
        /// one.
        /// </summary>
        Guid _jobGuid;


        public bool IsAppendMode { get; set; }

        /// <summary>
        /// 结果自动计算
        /// </summary>
        public bool AutoCalc { get; set; }


        /// <summary>
        /// 统一后的构造函数，其他构造函数仅供兼容之前
        /// </summary>
        /// <param name="context"></param>
        /// <param name="guid"></param>
        public SaveFormDataBAT(IContext context, Guid guid)
        {
            _context = context;
            AutoCalc = true;
            FormDataProviders = new List<IFormDataProvider>();
            _jobGuid = guid;
        }

        public SaveFormDataBAT(IContext context)
        {
            _context = context;
            AutoCalc = true;
            FormDataProviders = new List<IFormDataProvider>();
        }

        /// <summary>
        /// Returns the first scheme of the task that the user may read and that has AutoExecute
        /// set. For example, schemes 3 (not auto), 5 (auto, readable) and 7 (auto, readable) give
        /// 5. It returns 0 when none qualifies, and that 0 is cached too.
        /// </summary>
        private int GetDefaultSchemeId(int taskId)
        {
            if (!_defaultSchemeIdCache.ContainsKey(taskId))
            {                
                ICollection<FormulaSchemeDefine> schemes = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(_context).GetAllFormulaSchemeDefines(taskId);
                int schemeId = 0;
                foreach (var item in schemes)
                {
                    if (DataAuthority.CanReadScheme(_context, item.ID))
                    {
                        // The schemeId <= 0 test keeps the first match, so later auto schemes
                        // never replace it.
                        if (schemeId <= 0 && item.AutoExecute)
                        {
                            schemeId = item.ID;
                        }
                    }
                }

                _defaultSchemeIdCache.Add(taskId, schemeId);
            }

            return _defaultSchemeIdCache[taskId];
        }

        public List<IFormDataProvider> FormDataProviders { get; set; }

        /// <summary>
        /// ExecuteAll sets this but never clears it, so a true value set earlier makes the run
        /// report failure.
        /// </summary>
        public bool HasError { get; set; }

        /// <summary>
        /// Only Error-type logs are joined, with HTML line breaks. This includes errors SetAsString
        /// ignored, because they are logged with the same type.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                return string.Join("<br />", OpLog.GetDescriptionByLogType(_opLogs, LogType.Error));
            }
        }

        /// <summary>
        /// 批量保存所有数据
        /// </summary>
        /// <returns>保存成功返回true，失败返回false</returns>
        public bool ExecuteAll()
        {
            // Phase one writes every provider, catching errors per provider. Phase two, reached
            // only if HasError is still false, runs formula calculation and the operation log. It
            // returns false and marks the context exception if either phase fails.
            StartJob("向系统写入数据");
            for (int ii = 0; ii < FormDataProviders.Count; ii++)
            {
                // Declared outside the try so the catch can name the form and the last cell read
                // in its message.
                FormDefine formDefine = null;
                IFormDataProvider provider = null;
                ExcelValue curCell = null;
                try
                {
                    provider = FormDataProviders[ii];

                    formDefine = provider.FormDefine;
                    var dataRegions = provider.DataRegions;
                    var formIsReadOnly = DataInputCommon.IsFormReadOnly(provider.FormDefine.ID, _context, provider.MasterKeys, provider.TaskId, provider.DataAreaCode);
                    // A read-only form aborts only this provider: the exception is logged by the
                    // catch below and the loop goes on to the next provider.
                    if (formIsReadOnly) throw new Exception(string.Format("<br />用户{0}对当前表单没有权限！", Context.GetRolContext(_context).UserName));

                    foreach (var dataRegion in dataRegions)
                    {
                        if (provider.IsDataRegionReadOnly(dataRegion))
                        {
                            continue;
                        }

                        #region 简单区域处理

                        IDataQuery query = DefaultDataAccessProvider.NewDataQuery(_context);
                        query.DataAreaCode = provider.DataAreaCode;
                        query.DefaultTaskId = provider.TaskId;
                        var links = _runTimeViewControl.GetAllLinksInRegion(dataRegion.ID);
                        // Regions with no links have nothing to import.
                        if (links == null || links.Count < 1) continue;
                        var linkCols = provider.DataRecs.GetByRegionId(dataRegion.ID).DataLinks;
                        // Maps each link ID to its column index in the query, for the write check
                        // in the simple-region path. Dictionary.Add throws if two links share an
                        // ID.
                        Dictionary<int, int> linkIndexes = new Dictionary<int, int>();
                        foreach (var link in linkCols)
                        {
                            var index = query.AddColumn(link);
                            linkIndexes.Add(link.ID, index);
                        }
                        query.MasterKeys = provider.MasterKeys;
                        // The region filter restricts which existing rows float regions see and
                        // sync against.
                        query.RowFilter = dataRegion.FilterCondition;

                        //简单区域赋值
                        if (dataRegion.RegionKind == DataRegionKind.DATA_REGION_SIMPLE)
                        {
                            query.RowFilter = null; //简单区域不允许设置行过滤
                            using (var table = query.ExecuteQuery(_context))
                            {
                                if (table == null) continue;
                                // Append mode never overwrites a simple region that already holds
                                // a record.
                                if (IsAppendMode && table.Count > 0) continue; //如果是追加导入模式，简单区域有数据就跳过

                                // An empty table gets one blank row so values can be written.
                                // isEmptyData also tells GetCanWrite that the row is new.
                                bool isEmptyData = table.Count < 1;
                                if (isEmptyData)
                                {
                                    //向DataTable中增加一行
                                    table.AppendRow(new DimValueSet(table.RowDimensions));
                                }

                                //设置为可修改状态
                                if (!formIsReadOnly)
                                {
                                    table[0].ModifyAuthority(true, true);
                                }

                                bool hasAppendValue = false;

                                foreach (var link in linkCols)
                                {
                                    if (table[0].FieldsInfo.GetCanWrite(linkIndexes[link.ID], isEmptyData) && link.EditMode != DataLinkEditMode.Disable)
                                    {
                                        curCell = provider.GetValueAsString(dataRegion, link);
                                        if (!hasAppendValue)
                                        { 
                                            // Set at the first cell with a non-empty original
                                            // value and kept true after that.
                                            hasAppendValue = !string.IsNullOrEmpty(curCell.OriginalValue);
                                        }
                                        SetAsString(table[0], link, curCell);
                                    }
                                }

                                // An empty region whose sheet cells are all blank is not
                                // committed, so no blank record is created.
                                if ((isEmptyData && !hasAppendValue)) continue;
                                CommitChanges(table);
                            }
                        }
                        else
                        {
                            #endregion

                            #region 浮动区域处理
                            //追加模式，忽略bizkey的情况，直接增加行
                            if (IsAppendMode)
                            {
                                using (var table = query.OpenForUpdate(_context))
                                {
                                    if (table == null) continue;
                                    var excelRowCount = provider.GetFloatRowCount(dataRegion, true);
                                    for (var i = 0; i < excelRowCount; i++)
                                    {
                                        // In append mode every sheet row becomes a new row;
                                        // existing rows and business keys are ignored.
                                        var row = table.AddInsertedRow();

                                        //设置为可修改状态
                                        if (!formIsReadOnly)
                                        {
                                            row.ModifyAuthority(true, true);
                                        }

                                        foreach (var link in linkCols)
                                        {
                                            if (table.FieldsInfo.GetCanWrite(table.FieldsInfo.IndexOf(link), true) && link.EditMode != DataLinkEditMode.Disable)
                                            {
                                                curCell = provider.GetFloatValueAsString(dataRegion, i, link, true);
                                                SetAsString(row, link, curCell);
                                            }
                                        }
                                        ValidateAll(row);
                                    }
                                    CommitChanges(table);
                                }
                                continue;
                            }



                            // SaveModeHelper decides whether sheet rows are matched to database
                            // rows by business key or by position.
                            var mode = new SaveModeHelper(links);
                            //需要比较保存模式
                            using (var table = query.OpenForUpdate(_context))
                            {
                                if (table == null) continue;
                                //仅更新模式
                                if (mode.IsOnlyUpdateMode)
                                {
                                    var excelRowCount = provider.GetFloatRowCount(dataRegion, true);
                                    for (var i = 0; i < excelRowCount; i++)
                                    {
                                        IDataQuery tmpQuery = DefaultDataAccessProvider.NewDataQuery(_context);
                                        tmpQuery.DataAreaCode = provider.DataAreaCode;
                                        tmpQuery.DefaultTaskId = provider.TaskId;
                                        // The per-row query works on a copy of the master keys, so
                                        // its settings do not touch the outer query's key set.
                                        tmpQuery.MasterKeys = (NameValueSet)query.MasterKeys.Clone();
                                        DimValueSet newRow = null;

                                        // Only-update mode requires a disabled business-key link,
                                        // so this list has at least one entry.
                                        DataLinkDefine bizKeyDataLink = mode.BizKeyDataLinks[0];
                                        tmpQuery.AddColumn(bizKeyDataLink);

                                        // The link expression is read as a field ID. A non-numeric
                                        // one makes int.Parse throw, and the provider's error is
                                        // logged below.
                                        FieldDefine field = _dataDefineRuntimeCtl.QueryFieldDefine(int.Parse(bizKeyDataLink.LinkExpression));
                                        curCell = provider.GetFloatValueAsString(dataRegion, i, bizKeyDataLink, true);
                                        // A cell may hold several candidate values. Each is tried
                                        // in turn as an exact match, e.g. T[CODE]="A1", or (F) AND
                                        // T[CODE]="A1" when the region has filter F. The first
                                        // value that finds a row wins.
                                        for (int j = 0; j < curCell.Count; j++)
                                        {
                                            curCell.CurrentIndex = j;
                                            tmpQuery.RowFilter = field.TableName + "[" + field.Code + "]=\"" + (string)curCell + "\"";
                                            if (!string.IsNullOrEmpty(dataRegion.FilterCondition))
                                            {
                                                tmpQuery.RowFilter = "(" + dataRegion.FilterCondition + ") AND " + tmpQuery.RowFilter; //行过滤
                                            }
                                            var tmpReader = tmpQuery.ExecuteReader(_context);
                                            if (tmpReader.Count > 0)
                                            {
                                                newRow = tmpReader[0].RowKeys;
                                                break;
                                            }
                                        }

                                        if (newRow != null)
                                        {
                                            var row = table.AddModifiedRow(newRow);
                                            foreach (var link in linkCols)
                                            {
                                                // false tells GetCanWrite that these are existing
                                                // rows, not new ones.
                                                if (table.FieldsInfo.GetCanWrite(table.FieldsInfo.IndexOf(link), false))
                                                {
                                                    curCell = provider.GetFloatValueAsString(dataRegion, i, link, true);
                                                    SetAsString(row,link, curCell);
                                                }
                                            }
                                            continue;
                                        }
                                        // A sheet row with no matching record throws. The rows and
                                        // regions after it in this provider are then not written.
                                        throw new Exception("浮动区域【"+dataRegion.Title+"】内第"+(i+1)+"条记录出错：没有匹配到子系统");
                                    }
                                }
                                else
                                {
                                    // Positional sync: sheet row i overwrites the i-th existing
                                    // row, and the surplus on either side is deleted or inserted.
                                    var tmpReader = query.ExecuteReader(_context);

                                    var dbRowCount = tmpReader.Count; //数据库行数
                                    var excelRowCount = provider.GetFloatRowCount(dataRegion, true); //excel行数

                                    // Example: 5 database rows and 3 sheet rows give excelCount 3,
                                    // insertCount 2 and deleteCount 0. With 2 database rows and 4
                                    // sheet rows: excelCount 2, insertCount 0, deleteCount 2.
                                    var excelCount = Math.Min(dbRowCount, excelRowCount);
                                    var insertCount = dbRowCount - excelRowCount;
                                    var deleteCount = excelRowCount - dbRowCount;
                                    insertCount = insertCount > 0 ? insertCount : 0;
                                    deleteCount = deleteCount > 0 ? deleteCount : 0;
                                    for (var i = 0; i < excelCount; i++)
                                    {
                                        var row = table.AddModifiedRow(tmpReader[i].RowKeys);
                                        foreach (var link in linkCols)
                                        {
                                            if (table.FieldsInfo.GetCanWrite(table.FieldsInfo.IndexOf(link), false))
                                            {
                                                curCell = provider.GetFloatValueAsString(dataRegion, i, link, true);
                                                SetAsString(row, link, curCell);
                                            }
                                        }
                                    }

                                    // insertCount counts database rows beyond the sheet's rows,
                                    // and those rows are deleted; in the first example, database
                                    // rows 3 and 4.
                                    if (insertCount > 0)
                                    {
                                        for (var i = excelCount; i < (excelCount + insertCount); i++)
                                        {
                                            table.AddDeletedRow(tmpReader[i].RowKeys);
                                        }
                                    }
                                    else if (deleteCount > 0)
                                    {
                                        for (var i = excelCount; i < excelRowCount; i++)
                                        {
                                            //向DataTable中增加一行
                                            var row = table.AddInsertedRow();

                                            foreach (var link in linkCols)
                                            {
                                                if (table.FieldsInfo.GetCanWrite(table.FieldsInfo.IndexOf(link), true))
                                                {
                                                    curCell = provider.GetFloatValueAsString(dataRegion, i, link, true);
                                                    SetAsString(row, link, curCell);
                                                }
                                            }
                                            ValidateAll(row);
                                        }
                                    }
                                }

                                // One commit per float region, after all modified, deleted and
                                // inserted rows have been staged.
                                CommitChanges(table);
                            }
                            #endregion
                        }
                    }
                }
                catch (Exception ee)
                {
                    // The message is prefixed with the form's code and title, plus the cell's row
                    // and column when a cell had been read.
                    HasError = true;
                    var msg = ee.Message;
                    if (curCell != null && formDefine != null)
                    {
                        msg = string.Format("表单【{0}，{1}】单元格【{2}，{3}】：",
                            formDefine.Code, formDefine.Title, curCell.RowNum, curCell.ColNum)
                            + msg;
                    }else if (formDefine != null)
                    {
                        msg = string.Format("表单【{0}，{1}】", formDefine.Code, formDefine.Title) + msg;
                    }

                    _opLogs.Add(new OpLog(LogType.Error, msg));
                }
                finally
                {
                    // Each provider is disposed once its write attempt ends, whether it succeeded
                    // or failed.
                    if (provider != null)
                        provider.Dispose();
                }
                // Integer progress before the current provider counts: with 4 providers it reports
                // 0, 25, 50 and 75. UpdateJob caps the step at 99.
                UpdateJob((ii * 100) / FormDataProviders.Count, "向系统写入第" + (ii + 1) + "份数据,共计" + FormDataProviders.Count + "份，已完成总进度的" + ((ii * 100) / FormDataProviders.Count) + "%");
            }

            if (HasError)
            {
                // Guards the index into FormDataProviders, which an empty list would fail on.
                if (FormDataProviders.Count > 0)
                {
                  _context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Error, "操作失败", ErrorMessage, Context.GetRolContext(_context).UserID, "数据批量导入", FormDataProviders[0].TaskId, FormDataProviders[0].DataAreaCode));
                }
                _context.MarkException(new Exception(ErrorMessage));
                return false;
            }

            try
            {
                for (var i = 0; i < FormDataProviders.Count; i++)
                {
                    var provider = FormDataProviders[i];
                    // Calculation runs only when both this instance and the global option allow
                    // it.
                    if (AutoCalc && DataOptions.RunAutoCalcOnFormSave)
                    {
                        IFormulaRunner runner = DefaultDataAccessProvider.NewFormulaRunner(_context);
                        // Uses the task's default scheme, which is 0 when no readable auto-execute
                        // scheme exists.
                        var calcParams = new FmlCalcParams(provider.TaskId, GetDefaultSchemeId(provider.TaskId));
                        calcParams.RunFormId = provider.FormDefine.ID;
                        calcParams.RunManualCalc = false;
                        runner.Prepare(provider.DataAreaCode, calcParams);
                        runner.Execute(provider.MasterKeys);
                    }
                }
            }
            catch
            {
                _context.MarkException(new Exception(ErrorMessage));
                HasError = true;
                return false;
            }
            // The operation log is written only after every provider saved and calculated without
            // error.
            LogOperate();
            return true;
        }

        /// <summary>
        /// 获取默认单位维度值，用于Query对象的MasterKeys属性
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="unitKeyData">单位的bizkey值</param>
        /// <param name="periodKeyData">时期的bizkey值</param>
        /// <returns></returns>
        public static NameValueSet GetMasterKeys(int taskId, string unitKeyData, string periodKeyData, IContext context)
        {
            // Builds master keys for a unit and an optional period. It takes the first default
            // entity view among the task's master entities, reads that view's table, and keys the
            // unit value by the code of the table's first business-key field. The period value
            // goes under "时期" only when it is non-empty.
            IDataDefinitionsRuntimeController _dataDefineRuntimeCtl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            IDataDefinitionsManager defMgr = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewControl = defMgr.GetEntityViewRuntimeController();
            TaskDefine task = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context).QueryTaskDefine(taskId);
            EntityViewDefine defineEntityView = null;
            foreach (var entityViewID in task.MasterEntitiesID)
            {
                var entityView = entityViewControl.QueryEntityView(entityViewID);
                if (entityView.IsDefault)
                {
                    defineEntityView = entityView;//提取出默认实体视图
                    break;
                }
            }
            //实体视图属性设置
            TableDefine tableDefine = _dataDefineRuntimeCtl.QueryTableDefine(defineEntityView.TableID);

            // Only the first business-key field is used, even if the table defines more.
            FieldDefine field = _dataDefineRuntimeCtl.QueryFieldDefine(tableDefine.BizKeyFieldsID[0]);
            var unitKeys = new NameValueSet();
            unitKeys[field.Code] = unitKeyData;
            if (!string.IsNullOrEmpty(periodKeyData)) unitKeys["时期"] = periodKeyData;
            return unitKeys;
        }

        #region 操作日志

        protected void LogOperate()
        {
            // Returns early because the log below indexes FormDataProviders[0].
            if (FormDataProviders.Count == 0)
            {
                return;
            }

            StringBuilder msgRet = new StringBuilder();
            for (var i = 0; i < FormDataProviders.Count; i++)
            {
                var provider = FormDataProviders[i];
                // One line per provider naming the user, the master keys and the form.
                msgRet.AppendFormat("用户({0})对‘{1}’下表单‘{2}，{3}’的数据进行了导入操作<br />",
                       Context.GetRolContext(_context).UserName, provider.MasterKeys.ToString(), provider.FormDefine.Code, provider.FormDefine.Title
                       );
            }

            // All providers share one log entry, attributed to the first provider's task and data
            // area.
            _context.LogInsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Info, "数据批量导入", msgRet.ToString(), Context.GetRolContext(_context).UserID,
                    Log_SaveFormDataBAT, FormDataProviders[0].TaskId, FormDataProviders[0].DataAreaCode));
        }

        /// <summary>
        /// ExcelValue arguments reach this method through their conversion to string. With
        /// ImportNullToNonEmptyField on, a failed write is logged as an ignored error and the
        /// import goes on; HasError stays false. Otherwise the exception reaches ExecuteAll's catch
        /// and fails the provider.
        /// </summary>
        private void SetAsString(IDataRow row, DataLinkDefine dataLinkDefine, string value)
        {
            if (DataOptions.ImportNullToNonEmptyField)
            {
                try
                {
                    row.SetAsString(dataLinkDefine, value);
                }
                catch (Exception ee)
                {
                    _opLogs.Add(new OpLog(LogType.Error, "[忽略错误]：" + ee.Message));
                }
            }
            else
            {
                row.SetAsString(dataLinkDefine, value);
            }
        }

        /// <summary>
        /// With ImportNullToNonEmptyField on, ValidateAll(true) runs and any validation exception
        /// is dropped without a log. Otherwise validation errors fail the provider.
        /// </summary>
        private void ValidateAll(IDataRow row) {
            if (DataOptions.ImportNullToNonEmptyField)
            {
                try
                {
                    row.ValidateAll(true);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                row.ValidateAll();
            }
        }

        /// <summary>
        /// With ImportNullToNonEmptyField on, a commit failure sets HasError and is logged but not
        /// rethrown, so the remaining regions and providers still run.
        /// </summary>
        private void CommitChanges(IDataTable table)
        {
            if (DataOptions.ImportNullToNonEmptyField)
            {
                try
                {
                    table.CommitChanges(true,true);
                }
                catch (Exception ee)
                {
                    HasError = true;
                    _opLogs.Add(new OpLog(LogType.Error, ee.Message));
                }
            }
            else
            {
                table.CommitChanges(true);
            }
        }

        /// <summary>
        /// Same policy for the updater returned by OpenForUpdate; the static type of the argument
        /// picks which overload runs.
        /// </summary>
        private void CommitChanges(IDataUpdator table)
        {
            if (DataOptions.ImportNullToNonEmptyField)
            {
                try
                {
                    table.CommitChanges(true);
                }
                catch (Exception ee)
                {
                    HasError = true;
                    _opLogs.Add(new OpLog(LogType.Error, ee.Message));
                }
            }
            else
            {
                table.CommitChanges();
            }
        }
        #endregion

        #region MemJobState

        public MemJobStateWithOpLog JobState
        {
            // Reads the field, not JobGuid, so it finds the job only after StartJob or the JobGuid
            // getter has set a guid.
            get { return (MemJobStateWithOpLog)JobStateManager.GetJobState(_jobGuid); }
        }

        public Guid JobGuid
        {
            get
            {
                // The first read creates a guid when none was given, so later reads return the
                // same job id.
                if (_jobGuid == Guid.Empty) _jobGuid = Guid.NewGuid();
                return _jobGuid;
            }
            set { _jobGuid = value; }
        }

        /// <summary>
        /// Reuses a job already registered under this guid and only renames it; otherwise it
        /// registers a new job of 100 steps.
        /// </summary>
        private void StartJob(string title)
        {
            var job = (MemJobStateWithOpLog)JobStateManager.GetJobState(JobGuid);
            if (job == null)
            {
                job = new MemJobStateWithOpLog(JobGuid, title) { TotalStepCount = 100 };
                JobStateManager.AddJobState(job);
            }
            else
            {
                job.Title = title;
            }
        }

        /// <summary>
        /// Leaves the job untouched and returns false once the job holds an ErrorException. The
        /// step is capped at 99 so that 100 marks only a finished job.
        /// </summary>
        private bool UpdateJob(int pos, string msg)
        {
            if (JobState.ErrorException != null)
            {
                return false;
            }
            JobState.CurrentMessage = msg;
            JobState.CurrentStep = (pos) > 99 ? 99 : (pos);

            return true;
        }

        private void FinishJob(int code, Exception err, List<OpLog> logs)
        {
            if (logs != null)
            {
                JobState.OpLogList = logs;
            }

            if (err != null)
            {
                JobState.FinishJob(code, JobState.Title + "发生错误", err);
            }
            else
            {
                JobState.CurrentStep = 100;
                JobState.FinishJob(code, JobState.Title + "结束");
            }
        }
        #endregion
    }
}
