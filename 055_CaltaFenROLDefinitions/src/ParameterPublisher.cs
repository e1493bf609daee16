/*
 * Publishes design-time definitions to runtime. Each public publish entry point hands Publish a
 * table selector, the data areas, the servers and whether the whole-system parameter tables go
 * too. Publish runs inside Run, which registers a job, refuses to start while the static
 * _operating flag shows another operation, and stores the outcome in _lastMessage. Within one
 * publish the steps run in a fixed order: new tables are created, then changed tables and their
 * fields are synchronised, then dictionary data is copied, then the parameter tables, and area
 * table copies come last. The remaining helpers work directly, without a job or the busy check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 参数发布：把设计期（DES_）的定义发布到运行期。新的存储表连同指标与物理表建到运行期，改过的存储表与指标更新，
    /// 删去的存储表的定义删去（物理表与数据留下）；字典表的数据（设计期编辑区）覆盖运行期；其余参数表整体同步
    /// （NoSyncParameter 时不同步）；数据区按其编码前缀建表。每次发布为一个作业（JobStateManager），在本次调用中做完。
    /// </summary>
    public class ParameterPublisher : IParameterPublish
    {
        /// <summary>
        /// The parameter tables synchronised as wholes (the table and field definitions go table by table).
        /// </summary>
        private static readonly ParamTableType[] ParamTables =
        {
            ParamTableType.TaskDefine, ParamTableType.TaskLink, ParamTableType.TaskPeriodDur, ParamTableType.FormGroupDefine,
            ParamTableType.FormDefine, ParamTableType.FormGroupLink, ParamTableType.DataRegionDefine, ParamTableType.DataLinkDefine,
            ParamTableType.FieldGroup, ParamTableType.FieldGroupLink, ParamTableType.EntityViewDefine, ParamTableType.TableAuthDefine,
            ParamTableType.FmlScheme, ParamTableType.FmlDefine, ParamTableType.FmlVariableDefine, ParamTableType.FrmScriptDefine,
            ParamTableType.PrintPGroup, ParamTableType.PrintPTemplet
        };

        /// <summary>
        /// Both are static, so the busy check covers publishes started from any ParameterPublisher
        /// instance. The lock guards only reading and setting the flag, never the publish work
        /// itself.
        /// </summary>
        private static readonly object OperateLock = new object();
        private static ParameterOperateType _operating = ParameterOperateType.ParameterNoOperate;

        /// <summary>
        /// Result text of the latest publish, area clearing or dictionary rebuild on this instance.
        /// It is null until one of those has run.
        /// </summary>
        private string _lastMessage;

        public bool PublisAssignedAreaOnly { get; set; }

        public bool SyncUnactiveDataArea { get; set; }

        public bool IsDropTable { get; set; }

        public bool NoSyncParameter { get; set; }

        /// <summary>
        /// Read from AppUtils.CurrentContext on every access and never kept in the instance.
        /// </summary>
        private static IDao Dao
        {
            get { return AppUtils.CurrentContext.Dao; }
        }

        #region 指定数据的发布

        /// <summary>
        /// GetTableByTask returning null becomes an empty list rather than null. An empty list
        /// still filters, because an empty chosen set matches no table, so nothing is widened to
        /// every table.
        /// </summary>
        public Guid ParameterPublishByTask(List<TaskDefine> taskDefines, List<DataAreaDefine> areaDefines)
        {
            return Publish("发布任务", sync => sync.GetTableByTask(taskDefines) ?? new List<TableDefine>(), areaDefines, null, true);
        }

        /// <summary>
        /// Same as the task publish, with the tables taken from the given forms and the parameter
        /// tables synchronised as well.
        /// </summary>
        public Guid ParameterPublishByForm(List<FormDefine> formDefines, List<DataAreaDefine> areaDefines)
        {
            return Publish("发布表单", sync => sync.GetTableByForm(formDefines) ?? new List<TableDefine>(), areaDefines, null, true);
        }

        /// <summary>
        /// The tables are taken by their ids (their codes second), as they stand at design time.
        /// </summary>
        public Guid ParameterPublishByTable(List<TableDefine> tableDefines, List<DataAreaDefine> areaDefines)
        {
            // syncAll is false, so only the listed tables' definitions (and dictionary data) move
            // and the parameter tables stay as they are. A table found neither by id nor by code
            // drops out of the selection without a warning.
            return Publish("发布存储表", sync => tableDefines
                .Select(t => sync.GetTableDefine(t.ID, ParamType.DesignTime) ?? sync.GetDesTableDefineByCode(t.Code))
                .Where(t => t != null).ToList(), areaDefines, null, false);
        }

        /// <summary>
        /// No selector and no areas: every added or changed table is published, runtime definitions
        /// of deleted tables are removed, and CreateAreaTables never runs.
        /// </summary>
        public Guid ParameterPublish()
        {
            return Publish("整体参数发布", null, null, null, true);
        }

        public Guid PublishParameterToDataArea(DataAreaDefine areaDefine)
        {
            // areaDefine.Code is read for the title before the job exists, so a null area throws
            // here instead of ending as a failed job.
            return Publish("发布数据区" + areaDefine.Code, null, new List<DataAreaDefine> { areaDefine }, null, true);
        }

        public Guid PublishParameterByServer(List<Server> servers)
        {
            // Every table is published. The servers reach only SynchronizeParamTableData, and no
            // data area is touched.
            return Publish("服务器发布", null, null, servers, true);
        }

        /// <summary>
        /// Formulas and print templets only: their parameter tables are synchronised.
        /// </summary>
        public Guid PublishFormulaAndPrint(DirectCopyCollection dataItem)
        {
            // Runs as its own job under the same busy check. It passes no servers and leaves table
            // and field definitions alone.
            return Run("发布公式与打印方案", job =>
            {
                DefinitionSyncDAO sync = new DefinitionSyncDAO();
                foreach (ParamTableType type in new[] { ParamTableType.FmlScheme, ParamTableType.FmlDefine, ParamTableType.FmlVariableDefine, ParamTableType.PrintPGroup, ParamTableType.PrintPTemplet })
                {
                    sync.SynchronizeParamTableData(type, null);
                }
                return "公式与打印方案已发布";
            });
        }

        /// <summary>
        /// selectTables null: every table; the whole-system parameter tables are synchronised when
        /// syncAll (and NoSyncParameter is off), the data areas given (else, unless
        /// PublisAssignedAreaOnly, none) get the tables.
        /// </summary>
        private Guid Publish(string title, Func<DefinitionSyncDAO, List<TableDefine>> selectTables, List<DataAreaDefine> areas, List<Server> servers, bool syncAll)
        {
            return Run(title, job =>
            {
                StringBuilder warnings = new StringBuilder();
                DefinitionSyncDAO sync = new DefinitionSyncDAO();
                // The selector runs inside the job, so a failure while choosing tables is caught
                // by Run and recorded as a failed job.
                List<TableDefine> tables = selectTables == null ? null : selectTables(sync);
                // A null chosen set means no filter at all. An empty set filters everything out: a
                // form publish whose forms have no tables gets no added or modified tables, and
                // since chosen is not null, deleted tables are not removed either.
                HashSet<int> chosen = tables == null ? null : new HashSet<int>(tables.Select(t => t.ID));

                // Tables present at design time but missing at runtime, limited to the selection.
                List<TableDefine> added = sync.GetTableDefineAdded(ParamType.DesignTime, ParamType.RunTime).Where(t => chosen == null || chosen.Contains(t.ID)).ToList();
                // The changed tables: at runtime too, with another update time (GetAllTableDefine; MySQL
                // keeps one reader a connection, where GetTableDefineModified nests two)
                List<TableDefine> modified = sync.GetAllTableDefine(ParamType.DesignTime, ParamType.RunTime)
                    .Where(t => (chosen == null || chosen.Contains(t.ID)) && added.All(a => a.ID != t.ID)).ToList();
                // One step per new table, one per changed table, one for the deletion and data
                // pass, and one for the parameter tables. For example, 3 new and 5 changed tables
                // give 10 steps; the data-area loop adds none.
                job.TotalStepCount = added.Count + modified.Count + 2;
                job.CurrentMessage = "正在发布新存储表";
                // All new tables are created in one call before any changed table is handled, and
                // the counter then moves by the whole batch.
                sync.CreateDesTablesToRun(added);
                job.CurrentStep += added.Count;
                foreach (TableDefine table in modified)
                {
                    job.CurrentMessage = "正在发布存储表：" + table.Code;
                    // For each changed table, the table definition is updated first. Then,
                    // comparing design time and runtime for that table id, new fields are added,
                    // changed fields updated and removed fields deleted.
                    sync.SynchronizeTableDefineModified(table);
                    foreach (FieldDefine field in sync.GetFieldDefineAdded(table.ID, ParamType.DesignTime, ParamType.RunTime))
                        sync.SynchronizeFieldDefineAdded(field);
                    foreach (FieldDefine field in sync.GetFieldDefineModified(table.ID, ParamType.DesignTime, ParamType.RunTime))
                        sync.SynchronizeFieldDefineModified(field);
                    // Removed fields go as one id array, which may be empty.
                    sync.SynchronizeFieldDefineDeleted(sync.GetFieldDefineDeleted(table.ID, ParamType.DesignTime, ParamType.RunTime).Select(f => f.ID).ToArray());
                    job.CurrentStep++;
                }
                if (chosen == null)
                {
                    // Runtime definitions of tables gone from design time are removed only by an
                    // unfiltered publish, so a task, form or table publish never removes a table.
                    sync.SynchronizeTableDefineDeleted(sync.GetTableDefineDeleted(ParamType.DesignTime, ParamType.RunTime).Select(t => t.ID).ToArray());
                }
                // CoverData reads each new or changed table again by id at design time. Only those
                // it accepts get their data copied, passed by table code, after all definitions
                // are in place.
                foreach (TableDefine table in added.Concat(modified).Where(t => CoverData(ParamType.DesignTime, t.ID)))
                {
                    sync.SynchronizeTableData(table.Code);
                }
                job.CurrentStep++;

                if (syncAll && !NoSyncParameter)
                {
                    job.CurrentMessage = "正在同步参数表";
                    foreach (ParamTableType type in ParamTables)
                    {
                        // servers is null for every caller except PublishParameterByServer.
                        sync.SynchronizeParamTableData(type, servers);
                    }
                }
                job.CurrentStep++;

                // A null area list means no area work. Areas come last so the copies are made from
                // runtime tables already brought up to date.
                foreach (DataAreaDefine area in areas ?? new List<DataAreaDefine>())
                {
                    job.CurrentMessage = "正在发布数据区：" + area.Code;
                    // With a selection, only the selected tables get area copies. Without one, all
                    // runtime tables are fetched from the runtime controller, anew for each area.
                    CreateAreaTables(area, tables ?? DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllTableDefine().ToList(), warnings);
                }
                // Each warning carries its own leading separator, so an empty builder adds nothing
                // to the message.
                return "发布完成：新存储表" + added.Count + "个，更新存储表" + modified.Count + "个" + warnings;
            });
        }

        /// <summary>
        /// The area's copy of each runtime table (area code and "_" before the table's code), made
        /// empty from the runtime table where it is missing.
        /// </summary>
        private static void CreateAreaTables(DataAreaDefine area, List<TableDefine> tables, StringBuilder warnings)
        {
            IDao dao = Dao;
            // For example, physical area A1 and table T_X give A1_T_X. Other area types join the
            // codes with a dot instead.
            string prefix = area.Code + (area.AreaType == DataAreaType.PHYSICS ? "_" : ".");
            foreach (TableDefine table in tables)
            {
                // A table defined but without a physical table is skipped with a warning instead
                // of failing the publish.
                if (!dao.ExistsTable(table.Code))
                {
                    warnings.Append("；存储表").Append(table.Code).Append("没有物理表");
                    continue;
                }
                if (!dao.ExistsTable(prefix + table.Code))
                {
                    // The always-false condition copies the columns with no rows. An area copy
                    // that already exists is left as it is, so its columns are not changed here.
                    dao.ExecuteNonQuery("create table " + prefix + table.Code + " as select * from " + table.Code + " where 1=0");
                }
            }
        }

        /// <summary>
        /// One job a publish: refused (its message kept) while another parameter operation runs.
        /// </summary>
        private Guid Run(string title, Func<MemJobState, string> work)
        {
            // The job is registered before the busy check, so even a refused publish leaves a
            // finished job with code -1 that the caller can find by the returned Guid.
            MemJobState job = new MemJobState(Guid.NewGuid(), title);
            JobStateManager.AddJobState(job);
            lock (OperateLock)
            {
                // The check and the flag change happen under one lock, so two publishes cannot
                // both pass.
                if (!CanParameterOperate(ParameterOperateType.ParameterPublishing))
                {
                    _lastMessage = "参数正在进行其他操作，不能发布";
                    job.FinishJob(-1, _lastMessage);
                    return job.Guid;
                }
                _operating = ParameterOperateType.ParameterPublishing;
            }
            try
            {
                // The work runs outside the lock; other callers see Publishing until the finally
                // block resets the flag.
                _lastMessage = work(job);
                job.FinishJob(0, _lastMessage);
            }
            catch (Exception ex)
            {
                // Any exception ends the job with code -1 and the exception itself; the method
                // still returns the Guid and does not throw.
                _lastMessage = "发布出错：" + ex.Message;
                job.FinishJob(-1, _lastMessage, ex);
            }
            finally
            {
                lock (OperateLock)
                {
                    // Reset in finally so a failed publish does not leave the flag set.
                    _operating = ParameterOperateType.ParameterNoOperate;
                }
            }
            return job.Guid;
        }

        #endregion

        #region 控制发布的判断

        /// <summary>
        /// An operation may start while no other parameter operation runs.
        /// </summary>
        public bool CanParameterOperate(ParameterOperateType operateType)
        {
            // Asking for NoOperate always passes. Any other type passes only while nothing runs,
            // whatever kind of operation is running. The flag is read here without the lock.
            return operateType == ParameterOperateType.ParameterNoOperate || _operating == ParameterOperateType.ParameterNoOperate;
        }

        public void SyncAssignedParameterRecord(ParamTableType tableType, int id)
        {
            // Goes straight to a new DefinitionSyncDAO, with no busy check and no change to
            // _lastMessage.
            new DefinitionSyncDAO().SyncAssignedParameterRecord(tableType, id);
        }

        public void SyncAssignedParameterGroupLinkRecord(ParamTableType tableType, int id, int groupId)
        {
            // Same as SyncAssignedParameterRecord, with the group id passed along.
            new DefinitionSyncDAO().SyncAssignedParameterGroupLinkRecord(tableType, id, groupId);
        }

        #endregion

        #region 发布相关查询属性

        public string GetPublishErrorAndWarningMessage()
        {
            // Thrown until a publish, area clearing or dictionary rebuild on this instance has set
            // a message.
            if (_lastMessage == null)
                throw new InvalidOperationException("尚未发布");
            return _lastMessage;
        }

        /// <summary>
        /// Empties the area's copies of the runtime tables; false (and the message) on failure.
        /// </summary>
        public bool ClearDataArea(DataAreaDefine areaDefine)
        {
            try
            {
                IDao dao = Dao;
                // Same prefix rule as CreateAreaTables. This runs without a job or busy check.
                string prefix = areaDefine.Code + (areaDefine.AreaType == DataAreaType.PHYSICS ? "_" : ".");
                foreach (TableDefine table in DataDefinitionsManagerFactory.NewInstance().GetRuntimeController().GetAllTableDefine())
                {
                    // Only copies that exist are emptied; rows are deleted and the table is kept.
                    if (dao.ExistsTable(prefix + table.Code))
                        dao.ExecuteNonQuery("delete from " + prefix + table.Code);
                }
                _lastMessage = "数据区" + areaDefine.Code + "已清除";
                return true;
            }
            catch (Exception ex)
            {
                // A failure partway leaves the tables handled before it already emptied.
                _lastMessage = "清除数据区出错：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Drops the dictionary table's runtime table and definition; unless isDeleteTable, builds
        /// them again from design time, with the design-time data.
        /// </summary>
        public bool ReconstructDictionaryTable(string tableCode, bool isDeleteTable)
        {
            try
            {
                DefinitionSyncDAO sync = new DefinitionSyncDAO();
                TableDefine runtime = sync.GetRunTableDefineByCode(tableCode);
                // A missing runtime table is not an error; only the rebuild part runs.
                if (runtime != null)
                    sync.DelAllEnumTable(new List<TableDefine> { runtime });
                if (!isDeleteTable)
                {
                    TableDefine design = sync.GetDesTableDefineByCode(tableCode);
                    // When this returns false, the runtime table has already been dropped if it
                    // existed.
                    if (design == null)
                    {
                        _lastMessage = "字典表" + tableCode + "不存在";
                        return false;
                    }
                    // Rebuilds the table from the design-time definition, then copies its
                    // design-time data by code.
                    sync.CreateAllDesEnumTableToRun(new List<TableDefine> { design });
                    sync.SynchronizeTableData(design.Code);
                }
                _lastMessage = "字典表" + tableCode + "已重建";
                return true;
            }
            catch (Exception ex)
            {
                _lastMessage = "重建字典表出错：" + ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The data of a dictionary (enumeration) table is edited at design time, so its runtime
        /// data is covered by the edit area's; a business table's is not.
        /// </summary>
        public bool CoverData(ParamType masterType, int tableID)
        {
            // masterType chooses which side's definition is read. A table missing on that side
            // gives false.
            TableDefine table = new DefinitionSyncDAO().GetTableDefine(tableID, masterType);
            return table != null && table.Kind == TableKind.EnumTable;
        }

        #endregion
    }
}
