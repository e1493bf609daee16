/*
 * Imports rows from an IInsertEntityDataSource into the table behind one entity view and reports
 * progress through an in-memory job state. Execute loads every existing record, with no row filter
 * and no authority filter. It builds each source row in an empty scratch table to validate it and
 * get its entity key. A key with no existing record is appended and committed as new. In displace
 * mode an existing key is collected and rewritten in a second pass after an update-permission
 * check; otherwise it is recorded as ignored. Newly inserted records then get data authority, and
 * GetExecuteInfo summarizes the counters and messages Execute filled.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;

using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

using com.miletra.expression.common;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 导入后台处理
    /// </summary>
    public class InsertEntityBAT : IDisposable
    {
        /// <summary>
        /// Backing field for JobGuid. It stays Guid.Empty until the JobGuid getter or setter runs,
        /// and JobState looks the job up by this field directly.
        /// </summary>
        private Guid _jobGuid;

        /// <summary>
        /// Entity keys of rows inserted in the first pass and of displaced rows whose InitRow
        /// succeeded. Both are appended during Execute.
        /// </summary>
        public List<string> ModifyBizKeys = new List<string>();

        /// <summary>
        /// Rows appended to the insert table. They give the inserted count in GetExecuteInfo and
        /// drive the data-authority pass at the end of Execute.
        /// </summary>
        private List<IDataRow> newRows = new List<IDataRow>();

        /// <summary>
        /// Without displace mode this holds existing records matched by a source row and left
        /// unchanged. In displace mode it holds existing records that were rewritten.
        /// GetExecuteInfo reports its count under either label.
        /// </summary>
        private List<IDataRow> updateRows = new List<IDataRow>();

        public IContext Context { get; set; }

        public int EntityViewId { get; set; }

        public DateTime QueryVersionDate { get; set; }


        /// <summary>
        /// One entry per failed or skipped source row, formatted as "行{n}:{message}" with a
        /// one-based row number.
        /// </summary>
        public List<string> ErrorInfo { get; set; }

        /// <summary>
        /// One-based row numbers, as "行{n}", of source rows that matched an existing record outside
        /// displace mode.
        /// </summary>
        public List<string> IgnoreInfo { get; set; }

        /// <summary>
        /// Supplies Count, GetMasterKeySet, InitRow and the IgnoreLogicCheck and IsDisplaceMode
        /// flags that steer Execute. Dispose releases it, so this object owns it.
        /// </summary>
        public IInsertEntityDataSource InsertEntityDataSource { get; set; }


        /// <summary>
        /// Only stores the arguments and creates empty message lists. No query runs until Execute.
        /// </summary>
        public InsertEntityBAT(IContext context, int entityViewId, DateTime queryVersionDate, IInsertEntityDataSource insertEntityDataSource)
        {
            this.Context = context;
            this.EntityViewId = entityViewId;
            this.QueryVersionDate = queryVersionDate;
            this.InsertEntityDataSource = insertEntityDataSource;
            this.ErrorInfo = new List<string>();
            this.IgnoreInfo = new List<string>();
        }

        public void Execute()
        {
            // find if entity table define
            EntityViewDefine view = new EntityViewDefine();
            // The definition is copied into a new object, so clearing RowFilterExpr does not
            // change the object returned by GetEntityViewDefine.
            view.CopyFrom(EntityUtil.GetEntityViewDefine(EntityViewId));

            //去掉权限范围,在导入权限判断
            view.RowFilterExpr = null;
            // Both the row filter and authority filtering are off, so every existing record is
            // visible for duplicate detection. Update permission is checked per row in the
            // displace pass.
            IEntityQuery query = EntityUtil.NewEntityQuery(Context, view, this.QueryVersionDate);
            query.FilterRowByAuthority = false;

            //使用全字段的原因是 数据权限要和数据联动
            EntityUtil.AddAllFields(query, false);

            // Execute query, local data synchronization
            IEntityTable queriedTable = query.ExecuteQuery(Context);
            // Parent-existence checking follows the system option for rows added to this table.
            queriedTable.CheckParentExists = EntityTreeSystemOption.CheckParentExists;
            using (IEntityTable insertTable = queriedTable)
            {
                // Must run before any UpdateJob or FinishJob call, because those read the job
                // state registered here under JobGuid.
                this.StartJob(view.Title);

                // 数据需要更新，所以需要设置为当前日期
                insertTable.UpdateVersion = this.QueryVersionDate;

                // 准备更新表,空表
                view = new EntityViewDefine();
                // Reassigns view to a fresh copy. Later calls that use view.ID and view (the count
                // limit and data authority) read this copy, or the one made in the displace pass
                // if that pass runs.
                view.CopyFrom(EntityUtil.GetEntityViewDefine(EntityViewId));
                view.RowFilterExpr = null;
                IEntityQuery updateQuery = EntityUtil.NewEntityQuery(Context, view, this.QueryVersionDate);
                // "1=0" matches no record, so this table starts empty but has the full field
                // layout. It only serves as a scratch table to build, validate and compute the key
                // of each source row before deciding between insert and existing. Nothing in
                // Execute commits it.
                updateQuery.RowFilter = "1=0";
                updateQuery.FilterRowByAuthority = false;
                //使用全字段的原因是 数据权限要和数据联动
                EntityUtil.AddAllFields(updateQuery, false);

                using (IEntityTable updateTable = updateQuery.ExecuteQuery(Context))
                {
                    // Fixed before the loop. Its value is also the divisor for first-pass
                    // progress, and the loop body runs only when it is positive.
                    int srcDataCount = InsertEntityDataSource.Count;
                    IEntityTable versionEntityTable = null;

                    // A positive id from FindVersionTableId means the entity's table has a related
                    // version table, and every master key set is then checked against that table's
                    // records.
                    VersionEntityWrapper vew = new VersionEntityWrapper(Context, view.TableID, TableDefine.DateVersionForAll);
                    int versionTableId = vew.FindVersionTableId();

                    if (versionTableId > 0)
                    {
                        EntityViewDefine dataVersionEntityViewDefine = EntityUtil.GetDefaultView(versionTableId);
                        // A view with no row filter is read with ExecuteReader. Otherwise an
                        // unfiltered copy is queried with ExecuteQuery, so records outside the
                        // version view's filter can still be found.
                        if (string.IsNullOrEmpty(dataVersionEntityViewDefine.RowFilterExpr))
                        {
                            IEntityQuery dataVersionEntityQuery = EntityUtil.NewEntityQuery(Context, dataVersionEntityViewDefine, TableDefine.DateVersionForAll);
                            dataVersionEntityQuery.FilterRowByAuthority = false;//导入，要取得数据版本表数据，不可用当前操作员过滤。200-09-03
                            versionEntityTable = dataVersionEntityQuery.ExecuteReader(Context);
                        }
                        //如果数据版本存在过滤条件，更换为新的数据视图，取消过滤条件，再进行查询
                        else
                        {
                            EntityViewDefine noFilterDataVersionDefaultView = new EntityViewDefine();
                            noFilterDataVersionDefaultView.CopyFrom(dataVersionEntityViewDefine);
                            noFilterDataVersionDefaultView.RowFilterExpr = null;

                            dataVersionEntityViewDefine = noFilterDataVersionDefaultView;
                            IEntityQuery dataVersionEntityQuery = EntityUtil.NewEntityQuery(Context, dataVersionEntityViewDefine, TableDefine.DateVersionForAll);
                            dataVersionEntityQuery.FilterRowByAuthority = false;//导入，要取得数据版本表数据，不可用当前操作员过滤。200-09-03

                            IEntityTable unFilteredVersionView = dataVersionEntityQuery.ExecuteQuery(Context);
                            versionEntityTable = unFilteredVersionView;
                        }
                    }

                    int insertedRows = 0;
                    // Maps a zero-based source index to its entity key for displace-mode rows that
                    // match an existing record. Each index is added once, so Add never meets a
                    // duplicate key.
                    Dictionary<int, string> displaceSrcIndexAndKeyMapper = new Dictionary<int, string>();
                    // 1 insert local data
                    for (int row = 0; row < srcDataCount; row++)
                    {
                        // A null set gives the row an empty new row. A non-null set appends a row
                        // with those key values.
                        DimValueSet masterSet = InsertEntityDataSource.GetMasterKeySet(row);

                        //校验数据版本是否存在
                        if (versionEntityTable != null && masterSet != null)
                        {
                            // Only the first dimension of the master key is looked up. A null
                            // masterSet skips this check and reaches the null branch below.
                            IDataRow test = versionEntityTable.FindByEntityKey(masterSet[0]);
                            // A row whose first master-key value has no version record is reported
                            // and skipped. It is not counted as inserted, updated or ignored, and
                            // progress is not updated for it.
                            if (test == null)
                            {
                                ErrorInfo.Add(string.Format("行{0}:{1}", row + 1, "关联实体中找不到该记录"));
                                continue;
                            }
                        }

                        IDataRow newRow;
                        bool newRecord = true;
                        try
                        {
                            // With a null masterSet, NewEmptyRow(true) is used and InitRow gets
                            // isNew = true. With a non-null masterSet, AppendRow is used and
                            // InitRow gets isNew = false.
                            if (masterSet == null)
                            {
                                newRow = updateTable.NewEmptyRow(true);
                            }
                            else
                            {
                                newRow = updateTable.AppendRow(masterSet);
                                newRecord = false;
                            }
                            InsertEntityDataSource.InitRow(row, newRow, newRecord);
                            // An exception from InitRow or ValidateAll on the scratch row is
                            // reported, and the row is skipped before the insert table is touched.
                            newRow.ValidateAll(InsertEntityDataSource.IgnoreLogicCheck);
                        }
                        catch (Exception exc)
                        {
                            ErrorInfo.Add(string.Format("行{0}:{1}", row + 1, exc.Message));
                            continue;
                        }
                        // Read after InitRow, so the key reflects the values the data source wrote
                        // into the row.
                        string bizKey = newRow.EntityKeyData;

                        // 更新表在新建表中不存在的记录
                        IDataRow insertedRow = insertTable.FindByEntityKey(bizKey);
                        if (insertedRow == null)
                        {
                            // add new row
                            try
                            {
                                // The row is rebuilt in the insert table with the same new/append
                                // choice, because the validated row belongs to the scratch table.
                                newRecord = true;
                                if (masterSet == null)
                                {
                                    newRow = insertTable.NewEmptyRow(true);
                                }
                                else
                                {
                                    newRow = insertTable.AppendRow(masterSet);
                                    newRecord = false;
                                }
                                InsertEntityDataSource.InitRow(row, newRow, newRecord);
                                // Checked after the row is appended and initialized. When the
                                // limit is exceeded, the exception reaches the catch below, the
                                // row is reported, and it is added to neither newRows nor
                                // ModifyBizKeys.
                                if (EntityCountConfig.Current.IsOverLimitedEntityCount(view.ID, Context))
                                {
                                    throw new Exception("保存失败：您创建的最大实体个数已经超过" + EntityCountConfig.Current.EntityCount + "个");
                                }
                                this.newRows.Add(newRow);
                                ModifyBizKeys.Add(newRow.EntityKeyData);
                            }
                            catch (Exception exc)
                            {
                                ErrorInfo.Add(string.Format("行{0}:{1}", row + 1, exc.Message));
                            }
                        }
                        else
                        {
                            // 置换
                            if (InsertEntityDataSource.IsDisplaceMode)
                                displaceSrcIndexAndKeyMapper.Add(row, bizKey);
                            else
                            {
                                // The existing record stays unchanged. Only the row number and the
                                // matched record are kept.
                                IgnoreInfo.Add(string.Format("行{0}", row + 1));
                                updateRows.Add(insertedRow);
                            }
                        }

                        // Progress covers steps up to 60. With 4 source rows, row 0 gives (0 + 60)
                        // / 4 = 15 and row 3 gives 240 / 4 = 60.
                        insertedRows = row + 1;
                        UpdateJob((row * 60 + 60) / srcDataCount, ":行" + insertedRows + "导入...");
                    }//end of for

                    // 2 commit data
                    this.UpdateJob(61, ":正在提交...请等待! ");
                    // Commits the rows appended to the insert table, with logic checking as the
                    // data source's IgnoreLogicCheck decides.
                    insertTable.CommitChanges(InsertEntityDataSource.IgnoreLogicCheck,false);
                    this.UpdateJob(75, ":正在更新...请等待! ");

                    // The displace pass runs only when at least one existing record was collected.
                    if (displaceSrcIndexAndKeyMapper.Count > 0)
                    {
                        // Re-queries the full unfiltered view, so displaced records are edited on
                        // a fresh table after the insert commit.
                        view = new EntityViewDefine();
                        view.CopyFrom(EntityUtil.GetEntityViewDefine(EntityViewId));
                        view.RowFilterExpr = null;
                        query = EntityUtil.NewEntityQuery(Context, view, this.QueryVersionDate);
                        query.FilterRowByAuthority = false;
                        //使用全字段的原因是 数据权限要和数据联动
                        EntityUtil.AddAllFields(query, false);

                        // Execute query, local data synchronization
                        IEntityTable queriedDisplaceTable = query.ExecuteQuery(Context);
                        queriedDisplaceTable.CheckParentExists = EntityTreeSystemOption.CheckParentExists;
                        // 数据不受版本控制
                        queriedDisplaceTable.UpdateVersion = TableDefine.DateVersionInvalidValue;
                        using (IEntityTable displaceTable = queriedDisplaceTable)
                        {
                            foreach (int displaceSrcIndex in displaceSrcIndexAndKeyMapper.Keys)
                            {
                                IDataRow temp = displaceTable.FindByEntityKey(displaceSrcIndexAndKeyMapper[displaceSrcIndex]);

                                // Update permission is checked per record against this view and
                                // the table's data area. A denied record is reported with
                                // "单位信息无权限修改" and left unchanged.
                                if (!DataAuthority.CanOperateEntity(Context, view, displaceTable.DataAreaCode, temp.EntityKeyData, CaltaFen.ROL.DataAccess.Authority.EntityOperations.Update, TableDefine.DateVersionForAll))
                                {
                                    ErrorInfo.Add(string.Format("行{0}:{1}", displaceSrcIndex + 1, "单位信息无权限修改"));
                                    continue;
                                }

                                try
                                {
                                    // Passing isNew = false makes InitRow write the source row's
                                    // values over the existing record.
                                    InsertEntityDataSource.InitRow(displaceSrcIndex, temp, false);
                                    updateRows.Add(temp);
                                    ModifyBizKeys.Add(temp.EntityKeyData);
                                }
                                catch (Exception exc)
                                {
                                    ErrorInfo.Add(string.Format("行{0}:{1}", displaceSrcIndex + 1, exc.Message));
                                    continue;
                                }
                            }

                            // Commits once, after every collected record has been processed.
                            displaceTable.CommitChanges(InsertEntityDataSource.IgnoreLogicCheck,false);

                        }//end of using
                    }

                    // 5 设置记录的机构权限
                    srcDataCount = newRows.Count;
                    for (int i = 0; i < newRows.Count; i++)
                    {
                        IDataRow row = newRows[i];
                        // Assigns data authority for each newly inserted key within the insert
                        // table's data area.
                        EntityUtil.SetEntityTableDataAuthority(Context, view, insertTable.DataAreaCode, row.EntityKeyData);
                        // Progress runs from just over 90 upward. With 5 new rows, i = 0 gives 10
                        // / 5 + 90 = 92 and i = 4 gives 50 / 5 + 90 = 100, which UpdateJob caps at
                        // 99.
                        UpdateJob((i * 10 + 10) / srcDataCount + 90, ":行" + i + "权限设置！");
                    }

                    // Passing null sets the step to 100 and finishes with the success code 0.
                    this.FinishJob(null);
                }//end of using
            }//end of using
        }//end of import

        /// <summary>
        /// Example: with 10 source rows, 6 inserted, 2 ignored (rows 3 and 7) and 2 errors outside
        /// displace mode, the result is "导入操作完成,共:10行.插入:6行,忽略:2行,失败:2行。", then the separator and
        /// "忽略行号：行3,行7", then each error message on its own separator-joined segment.
        /// </summary>
        public string GetExecuteInfo(string rowSperator)
        {
            string info = string.Format("导入操作完成,共:{0}行.插入:{1}行,{2}:{3}行,失败:{4}行。",
                InsertEntityDataSource.Count, newRows.Count, InsertEntityDataSource.IsDisplaceMode ? "更新" : "忽略", updateRows.Count, ErrorInfo.Count);

            // The ignored row list is appended only outside displace mode, where updateRows holds
            // ignored matches.
            if (this.updateRows.Count > 0 && !InsertEntityDataSource.IsDisplaceMode)
            {
                info = info + rowSperator + "忽略行号：" + String.Join(",", IgnoreInfo.ToArray());
            }
            if (this.ErrorInfo.Count > 0)
            {
                info = info + rowSperator + String.Join(rowSperator, ErrorInfo.ToArray());
            }


            return info;
        }

        /// <summary>
        /// Releases only the data source. The tables queried in Execute are disposed by its using
        /// blocks.
        /// </summary>
        public void Dispose()
        {
            if (this.InsertEntityDataSource != null)
            {
                this.InsertEntityDataSource.Dispose();
            }
        }

        #region IProgressInfo 成员
        /// <summary>
        /// 获取任务状态信息
        /// </summary>
        public CaltaFen.ROL.DataAccess.State.MemJobState JobState
        {
            get
            {
                // The as cast yields null when the registered state is not a MemJobState.
                return CaltaFen.ROL.DataAccess.State.JobStateManager.GetJobState(this._jobGuid) as CaltaFen.ROL.DataAccess.State.MemJobState;
            }
        }

        /// <summary>
        /// 后台导入任务
        /// </summary>
        public Guid JobGuid
        {
            get
            {
                // Assigns a new guid on the first read while the field is empty. A guid set before
                // Execute is kept and used for the job.
                if (this._jobGuid == Guid.Empty)
                    this._jobGuid = Guid.NewGuid();
                return this._jobGuid;
            }
            set { this._jobGuid = value; }
        }

        /// <summary>
        /// 开始任务
        /// </summary>
        /// <param name="title"></param>
        private void StartJob(string title)
        {
            CaltaFen.ROL.DataAccess.State.MemJobState jobState = new CaltaFen.ROL.DataAccess.State.MemJobState(this.JobGuid, title);
            // One hundred steps, so the progress values passed to UpdateJob act as percentages.
            jobState.TotalStepCount = 100;
            CaltaFen.ROL.DataAccess.State.JobStateManager.AddJobState(jobState);
        }

        /// <summary>
        /// 刷新任务进度及状态
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool UpdateJob(int pos, string msg)
        {
            // Once the job state holds an exception, the message and step are left unchanged and
            // false is returned.
            if (this.JobState.ErrorException != null)
                return false;

            this.JobState.CurrentMessage = msg;
            // Capped at 99, so only a successful FinishJob sets step 100.
            this.JobState.CurrentStep = pos > 99 ? 99 : pos;
            return true;
        }

        /// <summary>
        /// 任务完成
        /// </summary>
        /// <param name="err"></param>
        private void FinishJob(Exception err)
        {
            // A non-null error finishes with code 1 and the title plus "发生错误". Otherwise the step
            // is set to 100 and the job finishes with code 0 and the title plus "结束".
            if (err != null)
            {
                this.JobState.FinishJob(1, this.JobState.Title + "发生错误", err);
            }
            else
            {
                this.JobState.CurrentStep = 100;
                this.JobState.FinishJob(0, this.JobState.Title + "结束", null);
            }
        }
        #endregion
    }
}
