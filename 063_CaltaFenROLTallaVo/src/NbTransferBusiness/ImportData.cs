/*
 * Imports a transferred data package for one task, period and data area: entity codes, table rows,
 * attachment archives, error explanations and entity check records, then optionally runs a batch
 * check, a batch calculation and an upload of each entity. Every step reads the entity list given
 * to the constructor, and that list loses an entry whenever an invalid-entity error is added, so
 * later steps skip those entities; most public steps return at once when the list is empty.
 * PrepareImport must run before ImportTable, because it creates and fills the temporary entity
 * table whose name ImportTable hands to DeleteData. AutoCheck and AutoCal start background jobs
 * and poll them with Thread.Sleep, and ModifyEntityUploadState walks the entity tree
 * children-first, choosing a workflow script call or a direct upload for each entity. Every
 * message leaves through the RecordLog event, including messages relayed from helper objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.IO;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
using CaltaFen.ROL.DataTransfer.Impl;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.DataAccess.State;
using System.Threading;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.BLL.FormOperation;
using CaltaFen.Nep;
using CaltaFen.Nep.Async;
using CaltaFen.ROL.UI.CommonForm;
using CaltaFen.ROL.DataAccess.Blob;
using System.Collections;
using CaltaFen.ROL.DataTransfer;
using CaltaFen.JavaLib.DB;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.ROL.DataTransfer.TransferBusiness;
using CaltaFen.ROL.DataState;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
using com.miletra.expression.common;
using com.miletra.util;
using CaltaFen.ROL.DataTransfer.ErrorExplain;
using CaltaFen.ROL.UI.EntityTree.StaticTree;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.Gather.Log;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using System.Web.Script.Serialization;
using CaltaFen.ROL.TallaVo.NbTransferBusiness;
using CaltaFen.ROL.TallaVo.Common;
using CaltaFen.ROL.UI.Common.Mapping.EntityMapping;
namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    /// <summary>
    /// Holds the state of one import run: the task, period and data area fixed at construction, the
    /// shrinking entity list, the collected invalid-entity errors, the temporary table name, and
    /// lazily filled caches for workflow membership, form IDs and the workflow script instance.
    /// </summary>
    public class ImportData:IDisposable
    {
        /// <summary>
        /// True while at least one entity is left. It becomes false once error events have removed
        /// every entity, and after that most import steps return without doing anything.
        /// </summary>
        public bool CanGoOnImport
        {
            get
            {
                return _entitys.Count != 0;
            }
        }

        /// <summary>
        /// The only way messages leave this class. When nothing is subscribed, Log drops every
        /// message.
        /// </summary>
        public event RecordLogInfo RecordLog;

        private void Log(object sender, LogInfoForShow logInfo)
        {
            if (null != RecordLog)
            {
                RecordLog(sender, logInfo);
            }
        }

        /// <summary>
        /// Used only by TryGetNormalFieldInfos, to read the business key field IDs of the table
        /// that owns the remaining fields.
        /// </summary>
        private IDataDefinitionsRuntimeController _controller = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        /// <summary>
        /// Three-state cache read by GetScriptObj. A bool, which is the initial false, means the
        /// script is not resolved yet. Null means resolving failed. Any other value is the script
        /// instance used for workflow uploads. It is resolved at most once per object.
        /// </summary>
        private object _scriptUploadObj = false;
        /// <summary>
        /// Used twice: to fetch the script instance from the script cache, and to find the method
        /// of the same name on that instance through reflection.
        /// </summary>
        private string _methodName = "UploadFormsInWorkFlow";

        /// <summary>
        /// Number of polls allowed per entity when waiting for a check or calculation job. Each
        /// poll sleeps RefreshTime, so 120 polls × 5000 ms gives about 600 seconds per entity. For
        /// 3 entities the limit is 360, the loop runs at most 361 times, and the wait is about 30
        /// minutes.
        /// </summary>
        private const int CalCheckTimeForEachEntity = 120;
        /// <summary>
        /// Sleep between job state polls, in milliseconds, because it is passed to Thread.Sleep.
        /// </summary>
        private const int RefreshTime = 5000;
        private readonly int _taskId;
        private readonly string _period;
        private readonly string _dataArea;
        /// <summary>
        /// Collects entity keys whose data failed to import. Rows, attachment files and temporary
        /// table entries for these keys are skipped or removed in later steps.
        /// </summary>
        private readonly InvalidEntityErrorInfos _invalidEntityErrorInfos;
        /// <summary>
        /// The caller's list object, stored without copying. Removals made by
        /// EntityErrorInfosChangedFunc are therefore visible to the caller too.
        /// </summary>
        private readonly IList<string> _entitys;
        /// <summary>
        /// Stays null until PrepareImport runs. ImportTable and
        /// DeleteEntityInTmpEntityByErrorEntityInfo build SQL with it.
        /// </summary>
        private string _entityTmpTableName;
        /// <summary>
        /// Recomputed and overwritten on every SetValue call; nothing else reads it.
        /// </summary>
        private string _entityDimension;
        private string _moduleName;
        /// <summary>
        /// Set each time an error info is added and cleared after the temporary table rows are
        /// deleted. Because of it, the delete statement runs only when new errors have come in
        /// since the last purge.
        /// </summary>
        private bool _deleteEntityTmpTable;
        /// <summary>
        /// Replaced by AutoCheck on each run that gets past its early returns. It stays null when
        /// AutoCheck is never called or returns early.
        /// </summary>
        internal TaltalixImportCheckErrorProcess CheckErrorProcess;
        /// <summary>
        /// Set to true only when the check job fails with TooManyError. Nothing in this class sets
        /// it back to false.
        /// </summary>
        internal bool IsTooManyError;
        /// <summary>
        /// Set by the caller. When true, AutoCheck checks through the parameterless form factory
        /// and AutoCal sets RunFormIds to null instead of passing the given forms.
        /// </summary>
        internal bool IsUpload;

        /// <summary>
        /// Subscribes the handler right away, so any error info added through the event from this
        /// point on prunes the entity list and is logged.
        /// </summary>
        public ImportData(int taskId, string period, string dataArea, IList<string> entitys)
        {
            this._taskId = taskId;
            this._period = period;
            this._dataArea = dataArea;
            this._invalidEntityErrorInfos = new InvalidEntityErrorInfos();
            this._invalidEntityErrorInfos.EntityErrorInfoAddedEvent += new EntityErrorInfosAdded(EntityErrorInfosChangedFunc);
            this._entitys = entitys;
        }

        /// <summary>
        /// 设置模块名
        /// </summary>
        /// <param name="moduleName"></param>
        public void SetModule(string moduleName)
        {
            this._moduleName = moduleName;
        }

        /// <summary>
        /// Event handler for every added invalid-entity record. It marks the temporary table for
        /// purging, logs the error, then drops the entity from the shared list.
        /// </summary>
        private void EntityErrorInfosChangedFunc(InvalidEntityValueInfo entityErrorInfo)
        {
            this._deleteEntityTmpTable = true;
            LogEntityImportWithError(entityErrorInfo);
            // Scans from the end and stops at the first hit, so a single event removes at most one
            // entry: the last entity whose key now has an error record.
            for (int i = this._entitys.Count - 1; i >= 0; i--)
            {
                if (this._invalidEntityErrorInfos.IsEntityKeyExist(this._entitys[i]))
                {
                    this._entitys.RemoveAt(i);
                    break;
                }
            }
        }

        #region int log

        /// <summary>
        /// 表中不存在任何文件
        /// </summary>
        /// <param name="tableDefine"></param>
        private void LogNoFileCanImport(TableDefine tableDefine, int userId)
        {
            // Logged as an error, both to the database and in the UI, and tagged with the module
            // name and user so it can be traced per operator.
            LogInfoForShow log = new LogInfoForShow(LogKind.Error, ResImportData.ImportData,
                                                    String.Format(ResImportData.NoDataFileForTable, tableDefine.Code), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        /// <summary>
        /// 单位导入含错误值
        /// </summary>
        /// <param name="entityErrorInfo"></param>
        private void LogEntityImportWithError(InvalidEntityValueInfo entityErrorInfo)
        {
            // Unlike most helpers here, this entry carries no module name or user ID, because it
            // uses the shorter constructor.
            LogInfoForShow log = new LogInfoForShow(LogKind.Error, ResImportData.ImportData,
                                                    String.Format(ResImportData.EntityImportWithError, entityErrorInfo.EntityKey, entityErrorInfo.ErrorMsg));
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        /// <summary>
        /// 某行字段个数与指标个数不相符
        /// </summary>
        /// <param name="lineIndex"></param>
        /// <param name="filePath"></param>
        /// <param name="lineContent"></param>
        /// <param name="lineValueCount"></param>
        /// <param name="fieldCount"></param>
        private void LogLineValueCountNotEqualFieldCount(int lineIndex, string filePath, string lineContent, int lineValueCount, int fieldCount,int userId)
        {
            // Recorded in the database only and not shown in the UI. The message holds the file
            // path, the 1-based line number, the raw line text, and the actual and expected column
            // counts.
            LogInfoForShow log = new LogInfoForShow(
                LogKind.Warning, ResImportData.ImportData,
                string.Format(ResImportData.LineValueCountNotEqualFieldsCount,
                              filePath, lineIndex, lineContent,
                              lineValueCount, fieldCount),this._moduleName,userId);
            log.IsLogToDb = true;
            log.IsShowInUi = false;
            Log(this, log);
        }

        /// <summary>
        /// 无法导入任何字段值
        /// </summary>
        /// <param name="tableDefine"></param>
        private void LogNoFieldValueCanImport(TableDefine tableDefine, int userId)
        {
            LogInfoForShow log = new LogInfoForShow(LogKind.Error, ResImportData.ImportData,
                String.Format(ResImportData.NoValidDataInFileForTable, tableDefine.Code), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }
        private void LogUpdateSuccess(string code,int userId)
        {
            // Written to both the database and the UI after UpdateEntity reports a full success.
            LogInfoForShow log = new LogInfoForShow(LogKind.Ok,ResImportData.ImportData,
                String.Format(ResImportData.UpdateEntitySuccess, code), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogUpdateSuccessWithWarning(string code,int userId)
        {
            // Uses LogKind.Error even though the update finished; ImportDw calls it when
            // DoUpdateEntity returned false and some entities were rejected.
            LogInfoForShow log = new LogInfoForShow(LogKind.Error,ResImportData.ImportData,
                String.Format(ResImportData.UpdateEntityFinishedWithWarning, code), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }
        /// <summary>
        /// 表中不包含任何可导入的指标列
        /// </summary>
        /// <param name="tableDefine"></param>
        private void LogNoFieldCanImport(TableDefine tableDefine, int userId)
        {
            // Database only. ImportTable logs this when, after attachment fields are removed, only
            // the two business key fields are left.
            LogInfoForShow log = new LogInfoForShow(LogKind.Error, ResImportData.ImportData,
                String.Format(ResImportData.NoNormalFieldCanImport, tableDefine.Code), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = false;
            Log(this, log);
        }

        private void LogNoSqKey(TableDefine tableDefine, int userId)
        {
            // Database only; ImportTable stops for the table when none of its business fields
            // matches the period field ID.
            LogInfoForShow log = new LogInfoForShow(LogKind.Warning, ResImportData.ImportData,
                String.Format(ResImportData.NoSqField, tableDefine.Code), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = false;
            Log(this, log);
        }

        private void LogNoDwzdmKey(TableDefine tableDefine, int userId)
        {
            // Database only. ImportTable writes it when no field refers to an entity, and also
            // when the entity column cannot be found in the given field list.
            LogInfoForShow log = new LogInfoForShow(LogKind.Warning, ResImportData.ImportData,
                String.Format(ResImportData.NoDwzdmField, tableDefine.Code), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = false;
            Log(this, log);
        }

        private void LogImportTableHasException(TableDefine tableDefine, Exception exception, int userId)
        {
            LogInfoForShow log = new LogInfoForShow(LogKind.Exception, ResImportData.ImportData,
                                                    String.Format(ResImportData.ImportTableHasException, tableDefine.Code,exception.Message+";" + exception.StackTrace), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = false;
            Log(this, log);
        }

        private void LogImportFinish(string code,int deleteCount,int insertCount,TimeSpan timeSpan,int userId)
        {
            // The elapsed time is formatted through LogInfoForShow.GetTimeSpanStr before it is put
            // into the message.
            LogInfoForShow log = new LogInfoForShow(LogKind.Ok, ResImportData.ImportData,
                String.Format(ResImportData.ImportTableDataFinish,code,deleteCount,insertCount,LogInfoForShow.GetTimeSpanStr(timeSpan)), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogCheckOutTime(int checkOutTime,int userId)
        {
            // The number in the message is the poll limit passed in by AutoCheck, not a count of
            // seconds.
            LogInfoForShow log = new LogInfoForShow(LogKind.Warning, ResImportData.ImportData,
                String.Format(ResImportData.CheckOutTime, checkOutTime), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogCalOutTime(int calOutTime,int userId)
        {
            LogInfoForShow log = new LogInfoForShow(LogKind.Warning, ResImportData.ImportData,
                String.Format(ResImportData.CalOutTime, calOutTime), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogCheckFinished(JobState jobState, CheckErrorProcessWithStatic checkErrorProcess,int userId)
        {
            // The duration comes from the job's start and end times. On success the message
            // reports how many entities GetAllEntitysWithErrorCount returns. TooManyError is shown
            // as a fixed resource text, and any other failure shows its exception message. All
            // three cases are logged as LogKind.Ok.
            string info;
            if (jobState.ErrorException == null)
            {
                ICollection<EntityCheckResultForStatic> withErrorCount = checkErrorProcess.GetAllEntitysWithErrorCount();
                TimeSpan time = jobState.EndTime - jobState.StartTime;
                info = string.Format(ResImportData.CheckFinishedSuccess, time, withErrorCount.Count);
            }
            else
            {
                TimeSpan time = jobState.EndTime - jobState.StartTime;
                if (jobState.ErrorException is TooManyError)
                {
                    info = string.Format(ResImportData.CheckFinishedWithError, time, ResImportData.TooManyError);
                }
                else
                {
                    info = string.Format(ResImportData.CheckFinishedWithError, time, jobState.ErrorException.Message);
                }
            }
            LogInfoForShow log = new LogInfoForShow(LogKind.Ok, ResImportData.ImportData, info, this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogCheckTooMany()
        {

        }


        private void LogAutoCalFinished(JobState jobState,int userId)
        {
            // Same layout as LogCheckFinished but without error counts: a success message with the
            // duration, or a failure message with the duration and the exception message.
            string info;
            if (jobState.ErrorException == null)
            {

                TimeSpan time = jobState.EndTime - jobState.StartTime;
                info = string.Format(ResImportData.CalFinishedSuccess, time);
            }
            else
            {
                TimeSpan time = jobState.EndTime - jobState.StartTime;
                info = string.Format(ResImportData.CalFinishedWithError, time, jobState.ErrorException.Message);
            }
            LogInfoForShow log = new LogInfoForShow(LogKind.Ok, ResImportData.ImportData, info, this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogUploadEntitySuccess(StaticTreeDataItem treeDataItem, int userId)
        {
            // Written after TryUploadInWorkFlow or TryUploadNotInWorkFlow returned true for the
            // entity.
            LogInfoForShow log = new LogInfoForShow(
                LogKind.Ok, ResUploadEntity.UploadEntity,
                string.Format(ResUploadEntity.UploadEntitySuccess,
                              treeDataItem.Code,
                              treeDataItem.Title), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogNoFormulaCanCheck()
        {
            // Logged when the check throws NoFormulaException; it uses the short constructor, so
            // no module name or user is attached.
            LogInfoForShow log = new LogInfoForShow(LogKind.Ok, ResUploadEntity.UploadEntity,
                                                    ResUploadEntity.NoFormulaCanCheck);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogUploadEntityWithException(StaticTreeDataItem treeDataItem, Exception e, int userId)
        {
            // Writes two entries: a UI-only one with the exception message, and a database-only
            // one that adds the stack trace, which keeps stack traces out of the UI.
            LogInfoForShow log = new LogInfoForShow(LogKind.Ok, ResUploadEntity.UploadEntity,
                                                    string.Format(ResUploadEntity.UploadEntityWithException, treeDataItem.Code, treeDataItem.Title, e.Message), this._moduleName, userId);
            log.IsLogToDb = false;
            log.IsShowInUi = true;
            Log(this, log);
            log = new LogInfoForShow(LogKind.Ok, ResUploadEntity.UploadEntity,
                string.Format(ResUploadEntity.UploadEntityWithException, treeDataItem.Code, treeDataItem.Title, e.Message + ";" + e.StackTrace), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = false;
            Log(this, log);



        }

        private void LogCanntUploadEntityWithoutAuth(StaticTreeDataItem treeDataItem, int userId)
        {
            // The entity failed the DataAuthority.CanOperateEntity check in UploadItem, so no
            // upload was attempted.
            LogInfoForShow log = new LogInfoForShow(
                LogKind.Error, ResUploadEntity.UploadEntity,
                string.Format(ResUploadEntity.UploadEnittyWithoutAuth,
                              treeDataItem.Code,
                              treeDataItem.Title), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogCanntUploadEntity(StaticTreeDataItem treeDataItem, string msg, int userId)
        {
            // The message text comes from IsCanReport on the check error processor and is inserted
            // as it is.
            LogInfoForShow log = new LogInfoForShow(
                LogKind.Error, ResUploadEntity.UploadEntity,
                string.Format(ResUploadEntity.CanntUploadEntityWithMsg,
                              treeDataItem.Code,
                              treeDataItem.Title,
                              msg), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogCanntUploadEntityTimeOutDeadLine(StaticTreeDataItem treeDataItem, int userId)
        {
            // Logged when the upload deadline has passed and the entity's current state is still
            // UnUploaded.
            LogInfoForShow log = new LogInfoForShow(
                LogKind.Error, ResUploadEntity.UploadEntity,
                string.Format(ResUploadEntity.CanntUploadForTimeOutDeadTime,
                              treeDataItem.Code,
                              treeDataItem.Title), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogCanntUploadEntityWithNoGather(StaticTreeDataItem treeDataItem, int userId)
        {
            // Logged when the task options require a gather before upload and GatherLog reports
            // none for this entity.
            LogInfoForShow log = new LogInfoForShow(
                LogKind.Error, ResUploadEntity.UploadEntity,
                string.Format(ResUploadEntity.CanntUploadEntityForNoGather,
                              treeDataItem.Code,
                              treeDataItem.Title), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogImportAttachFailure(string zipFilePath, ServerFieldInfo fieldInfo, string message,int userId)
        {
            // The message names the field by its full name and gives the exception message; one
            // entry per failed archive.
            LogInfoForShow log = new LogInfoForShow(
                LogKind.Warning, ResImportData.ImportAttach,
                string.Format(ResImportData.ImportAttachFailureWithException,
                              fieldInfo.FieldFullName, message), this._moduleName, userId);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogImportAttachSuccess()
        {
            // Logged once after all archives, and only when none of them threw.
            LogInfoForShow log = new LogInfoForShow(LogKind.Ok,ResImportData.ImportAttach,
                		ResImportData.ImportAttachSuccess);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }
        private void LogNoAttachCanImport()
        {
            // Logged when no file in the data folder matches the archive name pattern.
            LogInfoForShow log = new LogInfoForShow(LogKind.Ok, ResImportData.ImportAttach,
                ResImportData.NoAttachCanImport);
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        #endregion
        /// <summary>
        /// 准备导入数据
        /// </summary>
        /// <param name="context"></param>
        public void PrepareImport(IContext context)
        {
            // Needs a DDL-capable DAO from the context; the table created here must exist before
            // ImportTable and the error purge run.
            IDdlOps ddl = context.Dao.ForDdlOps();
            // A fresh order string gives each run its own temporary table name.
            string uuid = OrderGenerator.NewStringOrder();
            this._entityTmpTableName = "TmpEntity_" + uuid;
            // The always-false condition copies the DWZDM column structure of DW without copying
            // any rows.
            ddl.DoCreate("Create Table  " + this._entityTmpTableName + " as select " + "DWZDM" + " from DW where 1=0 ");
            // Registers the table to be dropped when the context's transaction completes, so it
            // lives only as long as that transaction.
            TempTableDropper dropper = new TempTableDropper(this._entityTmpTableName);
            dropper.DropTempTablesOnTransactionCompleted(context.Dao);
            // The empty table is still created when there are no entities; only the fill step is
            // skipped.
            if (this._entitys == null || this._entitys.Count == 0)
            {
                return;
            }
            // Runs the insert through the context's async handler, then Join blocks until it
            // finishes. The empty array means no other handles are waited on.
            var handle = ((IAsyncHandler)context).AsyncDo(new Action<IContext>(InsertTempValue));
            ((IAsyncHandler)context).Join(handle, new IAsyncHandle[0]);
        }

        private void InsertTempValue(IContext context)
        {
            // Bulk-inserts one row per entity key in a single statement call by binding the whole
            // key array to one parameter. Only the parameter prefix differs between Oracle and SQL
            // Server, and any other database type throws DatabaseException.
            switch (context.Dao.DatabaseType)
            {
                case DatabaseType.Oracle:
                    {
                        StringBuilder sqlBuilder = new StringBuilder();
                        sqlBuilder.Append(" insert into ");
                        sqlBuilder.Append(this._entityTmpTableName);
                        sqlBuilder.Append("( ");
                        sqlBuilder.Append("DWZDM");
                        sqlBuilder.Append(" ) values( :");
                        sqlBuilder.Append("DWZDM");
                        sqlBuilder.Append(" )");
                        // The array allocated here is replaced right away by the one ToArray
                        // returns.
                        string[] entitys = new string[this._entitys.Count];
                        entitys = this._entitys.ToArray();
                        var parameters = new[] {
												new BulkValuesParameter(
													":DWZDM",
													DbType.String,
													entitys)};
                        var dao = context.Dao.ForBulkOps();
                        dao.ExecuteNonQuery(sqlBuilder.ToString(), parameters);

                        break;
                    }
                case DatabaseType.SqlServer:
                    {
                        StringBuilder sqlBuilder = new StringBuilder();
                        sqlBuilder.Append(" insert into ");
                        sqlBuilder.Append(this._entityTmpTableName);
                        sqlBuilder.Append("( ");
                        sqlBuilder.Append("DWZDM");
                        sqlBuilder.Append(" ) values( ?");
                        sqlBuilder.Append("DWZDM");
                        sqlBuilder.Append(" )");

                        string[] entitys = this._entitys.ToArray();
                        var parameters = new[] { 
												new BulkValuesParameter(
												   "?DWZDM",
													DbType.String,
													entitys)};
                        var dao = context.Dao.ForBulkOps();
                        dao.ExecuteNonQuery(sqlBuilder.ToString(), parameters);
                        break;
                    }
                default:
                    throw new DatabaseException(String.Format("不支持的数据库类型！{0}", context.Dao.DatabaseType));
            }
        }

        /// <summary>
        /// 导入单位代码
        /// </summary>
        /// <param name="context"></param>
        /// <param name="filePath"></param>
        /// <param name="fieldDefines"></param>
        /// <param name="tableDefine"></param>
        /// <param name="isCheckParentExist"></param>
        /// <param name="entityUpdateMode"></param>
        public void ImportDw(IContext context, string[] filePath, IList<FieldDefine> fieldDefines, TableDefine tableDefine, bool isCheckParentExist,int entityUpdateMode)
        {
            // A null context throws at once, while a missing file list is only logged.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            int userId = Context.GetRolContext(context).UserID;
            if (filePath == null || filePath.Length == 0)
            {
                LogNoFileCanImport(tableDefine,userId);
                return;
            }
            // Finds the position i of the DWZDM business key in the field list, and that position
            // is used to spot invalid entities in each line. For example, with fields [A, DWZDM,
            // B], i is 1. When the key is missing, i ends equal to Count and ArgumentException is
            // thrown.
            FieldDefine dwzdmFieldDefine = XmlDataTransform.GetDwzdmFieldInBizkey(tableDefine);
            int i = 0;
            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                if (fieldDefine.ID == dwzdmFieldDefine.ID)
                {
                    break;
                }
                i++;
            }
            if (i == fieldDefines.Count)
            {
                throw new ArgumentException("指标列表中不含单位主代码主键。");
            }
            // Each value has single quotes stripped from both ends, so 'E001' becomes E001, and
            // then passes through the escape config.
            char[] escape = new[] { '\'' };
            char[] split = new[] { '\t' };
            // The escape config is reloaded from its ini file on every call, so changes to it take
            // effect on the next import.
            IEscapeStrConfig config = EscapeStrConfigManager.NewInstance(true);
            config.ReOpenIniFile();
            List<string[]> values = new List<string[]>();
            foreach (string fileName in filePath)
            {
                int lineIndex = 0;
                // Files are read with Encoding.Default, the system ANSI code page, not UTF-8.
                using (StreamReader sr = new StreamReader(fileName, Encoding.Default))
                {
                    string line = sr.ReadLine();
                    int index = 0;
                    // Reading stops at the first empty line as well as at end of file, so lines
                    // after a blank line in the same file are not read.
                    while (!String.IsNullOrEmpty(line))
                    {
                        lineIndex++;
                        string[] lineValue = line.Split(split);
                        // A line whose tab-split column count differs from the field count is
                        // logged and skipped. lineIndex counts every read line, skipped ones
                        // included, so the logged number matches the position in the file.
                        if (lineValue.Length != fieldDefines.Count)
                        {
                            LogLineValueCountNotEqualFieldCount(lineIndex, fileName, line, lineValue.Length, fieldDefines.Count,userId);
                            line = sr.ReadLine();
                            continue;
                        }
                        index = 0;
                        string[] temp = new string[lineValue.Length];
                        bool hasFindInvalidEntity = false;
                        // When column i holds a key that already has an error record, the loop
                        // breaks and the whole row is dropped; columns after the key are never
                        // unescaped.
                        foreach (string value in lineValue)
                        {
                            temp[index] = value.TrimEnd(escape).TrimStart(escape);
                            temp[index] = config.ReturnEscapeStr(temp[index]);

                            //跳过错误单位
                            if (_invalidEntityErrorInfos != null && index == i &&
                                _invalidEntityErrorInfos.IsEntityKeyExist(temp[index]))
                            {
                                hasFindInvalidEntity = true;
                                break;
                            }                  
                            index++;
                        }
                        if (!hasFindInvalidEntity)
                        {
                            values.Add(temp);
                        }
                        line = sr.ReadLine();
                    }
                }
            }
            // Rows from all files are gathered first, and nothing is written when no row survives.
            if (values.Count == 0)
            {
                LogNoFieldValueCanImport(tableDefine, userId);
                return;
            }
            // UpdateEntity receives every gathered row at once. A false result means some entities
            // were rejected: their error infos are merged into the shared collection, so later
            // steps skip them, and a warning is logged.
            using (UpdateEntity entityDataUpdater = new UpdateEntity(this._taskId, this._period, this._dataArea, tableDefine.Code, fieldDefines, values, isCheckParentExist))
            {
                entityDataUpdater.SetModuleName(this._moduleName);
                InvalidEntityErrorInfos errorInfos;
                if (entityDataUpdater.DoUpdateEntity((EntityUpdateModeEnum)entityUpdateMode, context, out errorInfos))
                {
                    LogUpdateSuccess(tableDefine.Code,userId);
                    return;
                }
                this._invalidEntityErrorInfos.Combine(errorInfos);
                LogUpdateSuccessWithWarning(tableDefine.Code,userId);
            }
        }
        
        /// <summary>
        /// 导入表数据
        /// </summary>
        /// <param name="context"></param>
        /// <param name="filePath"></param>
        /// <param name="fieldDefines"></param>
        /// <param name="tableDefine"></param>
        public void ImportTable(IContext context, string[] filePath, IList<FieldDefine> fieldDefines, TableDefine tableDefine)
        {
            // Returns silently, with no log, when earlier steps have removed every entity.
            if (this._entitys.Count == 0)
            {
                return;
            }
            // Maps field name to true for the first field that refers to an entity and to false
            // for the period field. These two columns are what DeleteData gets to find the rows to
            // remove.
            Dictionary<string, bool> entityFieldNameDic = new Dictionary<string, bool>();
            DateTime time = DateTime.Now;
            FieldDefine[] tableFieldDefines = XmlDataTransform.GetTableBizFieldDefine(tableDefine.ID);
            bool hasWriteEntity = false;
            bool hasWriteForm = false;
            int userId = Context.GetRolContext(context).UserID;
            foreach (FieldDefine fieldDefine in tableFieldDefines)
            {
                // The period test runs first, so a field matching PeriodFieldID is never taken as
                // the entity field, and only the first match of each kind is kept.
                if (!hasWriteForm && fieldDefine.ID == tableDefine.PeriodFieldID)
                {
                    entityFieldNameDic.Add(fieldDefine.FieldName, false);
                    hasWriteForm = true;
                }
                else if (!hasWriteEntity && FormOperationHelper.IsFieldRefEntity(fieldDefine.ID))
                {
                    entityFieldNameDic.Add(fieldDefine.FieldName, true);
                    hasWriteEntity = true;
                }
            }
            // Without both an entity field and a period field the table is skipped, with only a
            // warning in the database.
            if (!hasWriteEntity)
            {
                LogNoDwzdmKey(tableDefine, userId);
                return;
            }
            if (!hasWriteForm)
            {
                LogNoSqKey(tableDefine, userId);
                return;
            }
            // Finds the entity column in the import field list by matching each field's Code
            // against the dictionary keys. For example, codes [P, E, X] with P the period field
            // and E the entity field give index 1. Non-matching fields and the period field both
            // advance the index.
            int index = 0;
            foreach (FieldDefine fieldDefine in fieldDefines)
            {
                bool value;
                if (!entityFieldNameDic.TryGetValue(fieldDefine.Code, out value))
                {
                    index++;
                    continue;
                }
                if (value)
                {
                    break;
                }
                index++;
            }
            // When no entity column is found, a warning is logged but the import goes on, and
            // index equals the field count.
            if (index == fieldDefines.Count)
            {
                LogNoDwzdmKey(tableDefine, userId);
            }
            int importCount = 0;
            int deleteCount = 0;
            try
            {
                // Messages from the ImportTable helper are relayed through this object's
                // RecordLog.
                ImportTable importTable = new ImportTable(context);
                importTable.RecordLog += TaltalixImportOnRecordLog;
                importTable.ModuleName = this._moduleName;
                importTable.TableFields = XmlDataTransform.GetTableFields(fieldDefines, tableFieldDefines.ToList(), this._taskId);
                // Removes invalid entities from the temporary table before its name is passed to
                // DeleteData.
                this.DeleteEntityInTmpEntityByErrorEntityInfo(this._invalidEntityErrorInfos, context);
                // With no files, an error is logged and nothing is deleted or imported; no
                // exception is raised.
                if (filePath == null || filePath.Length == 0)
                {
                    LogNoFileCanImport(tableDefine,userId);
                }
                else
                {
                    string tableName = tableDefine.TableName;
                    // A missing physical table throws, and the catch below logs it and marks the
                    // context.
                    if (!context.Dao.ExistsTable(tableName))
                    {
                        throw new ApplicationException(String.Format("表{0}不存在", tableName));
                    }
                    // Existing data is deleted before the attachment-only check, so rows are
                    // removed even when no normal field can be imported afterwards.
                    deleteCount = importTable.DeleteData(tableName, entityFieldNameDic, this._entityTmpTableName, this._period);
                    // Attachment fields are removed from fieldDefines here, so the files below are
                    // imported with only the non-attachment fields.
                    bool canImportNormalField = TryGetNormalFieldInfos(ref fieldDefines);
                    if (canImportNormalField)
                    {
                        foreach (string fileName in filePath)
                        {
                            // Counts from all files are summed for the finish message.
                            importCount += importTable.ImportTxtToTable(fileName, tableName, fieldDefines, true, index, this._invalidEntityErrorInfos);
                        }
                        LogImportFinish(tableDefine.Code, deleteCount, importCount, DateTime.Now - time,userId);
                    }
                    else
                    {
                        LogNoFieldCanImport(tableDefine,userId);
                    }
                }
            }
            catch (Exception e)
            {
                // Details go to the database and a short failure message to the UI. The exception
                // is recorded on the context with MarkException instead of being rethrown.
                LogImportTableHasException(tableDefine,e,userId);
                LogImportTableFailure(tableDefine);
                context.MarkException(e);
            }
        }

        private void LogImportTableFailure(TableDefine tableDefine)
        {
            LogInfoForShow log = new LogInfoForShow(LogKind.Exception, ResImportData.ImportData,
                                                    String.Format(ResImportData.ImportTableFailure, tableDefine.Code));
            log.IsLogToDb = true;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void TaltalixImportOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            Log(sender, logInfo);
        }

        //判断普通指标是否为空，不为空需要额外导入
        private bool TryGetNormalFieldInfos(ref IList<FieldDefine> fieldDefines)
        {
            // Removes every field whose type is at or above FieldType.Attachment, which relies on
            // the enum ordering. Example: [E, P, A1] with A1 an attachment leaves 2 fields and
            // attachCount 1; if E and P are both business keys the result is false, otherwise
            // NotSupportedException is thrown. [E, P, X, A1] leaves 3 fields and returns true, and
            // a list made only of attachments returns false.
            int attachCount = 0;
            for (int i = fieldDefines.Count - 1; i >= 0; i--)
            {
                if (fieldDefines[i].Type >= FieldType.Attachment)
                {
                    fieldDefines.RemoveAt(i);
                    attachCount++;
                    continue;
                }
            }
            if (fieldDefines.Count == 2 && attachCount > 0)
            {
                // Only reached when exactly two fields remain and at least one attachment was
                // removed; the owning table's business key IDs decide the outcome.
                TableDefine tableDefine = this._controller.QueryTableDefine(fieldDefines[0].OwnerTableID);
                HashSet<int> fieldIds = new HashSet<int>(tableDefine.BizKeyFieldsID);
                if (fieldIds.Contains(fieldDefines[0].ID) && fieldIds.Contains(fieldDefines[1].ID))
                {
                    return false;
                }
                throw new NotSupportedException("不支持表中只有两个指标时，这两个指标不是DWZDM和SQ指标，同时其他指标是附件的情况。");
            }
            return fieldDefines.Count > 0;
        }

        private void DeleteEntityInTmpEntityByErrorEntityInfo(InvalidEntityErrorInfos invalidEntityErrorInfos, IContext context)
        {
            // Does nothing when there are no errors or no new error has been added since the last
            // purge.
            if (invalidEntityErrorInfos == null || invalidEntityErrorInfos.Count == 0 || !this._deleteEntityTmpTable)
            {
                return;
            }
            StringBuilder sqlBuilder = new StringBuilder();
            sqlBuilder.Append(" delete from ");
            sqlBuilder.Append(this._entityTmpTableName);
            sqlBuilder.Append(" where " + "DWZDM");
            sqlBuilder.Append(" = ");
            sqlBuilder.Append(":DWZDM");
            // Gathers every invalid key, not just the new ones. One bulk call deletes them all by
            // binding the key array to the DWZDM parameter.
            string[] entityKeys = new string[invalidEntityErrorInfos.Count];
            int index = 0;
            foreach (InvalidEntityValueInfo entityValueInfo in invalidEntityErrorInfos)
            {
                entityKeys[index++] = entityValueInfo.EntityKey;
            }
            var parameters = new[] {
												new BulkValuesParameter(
													":DWZDM",
													DbType.String,
													entityKeys)};
            var dao = context.Dao.ForBulkOps();
            dao.ExecuteNonQuery(sqlBuilder.ToString(), parameters);
            // Cleared only after the delete succeeds; if the statement throws, the flag stays set
            // and the next call tries again.
            this._deleteEntityTmpTable = false;
        }

        //导入附件
        public void ImportAttach(IContext context, Dictionary<string, ServerFieldInfo> attachFields, string dataFolder)
        {
            // A missing folder throws even when no entities are left, because this check comes
            // before the entity check.
            if (!Directory.Exists(dataFolder))
            {
                throw new DataUpDownLoadException("文件夹或文件不存在");
            }
            if (this._entitys.Count == 0)
            {
                return;
            }
            // Only * is a wildcard in this pattern; the brackets and underscores are literal. A
            // name therefore needs an underscore, a bracketed segment, another underscore and the
            // .zip extension. The base name is later split on every underscore: part 0 is the
            // entity key, part 1 the field full name, and the remaining parts are dimension
            // values, so K_T[F]_V.zip splits to [K, T[F], V].
            const string match = "*_*[*]_*.zip";
            string[] attachFilesPath = Directory.GetFiles(dataFolder, match, SearchOption.TopDirectoryOnly);
            if (attachFilesPath == null || attachFilesPath.Length == 0)
            {
                LogNoAttachCanImport();
                return;
            }
            bool hasException = false;
            foreach (String filePath in attachFilesPath)
            {
                string[] nameInfos = GetFileInfosInFileName(filePath);
                ServerFieldInfo fieldInfo = null;
                //不存在该字段
                attachFields.TryGetValue(nameInfos[(byte)ZipNameInfo.FieldFullName], out fieldInfo);
                if (fieldInfo == null)
                {
                    continue;
                }
                // Archives belonging to entities with an error record are skipped.
                if (this._invalidEntityErrorInfos.Count != 0)
                {
                    string entityKey = nameInfos[(byte)ZipNameInfo.EntityKey];
                    if (this._invalidEntityErrorInfos.IsEntityKeyExist(entityKey))
                    {
                        continue;
                    }
                }
                object obj = null;
                try
                {
                    // Each archive is extracted into its own folder. A CLOB takes the first file's
                    // text, a BLOB the first file's stream, and a BLOB set every file's stream.
                    // Any other database type reaches continue, which inside the switch moves to
                    // the next archive.
                    switch (fieldInfo.DbType)
                    {
                        case FieldInfoDbType.Type.Clob:
                            obj = GetClobString(UnZipFile(filePath, dataFolder));
                            break;
                        case FieldInfoDbType.Type.Blob:
                            obj = GetBlobFile(UnZipFile(filePath, dataFolder));
                            break;
                        case FieldInfoDbType.Type.BlobSet:
                            obj = GetBlobFiles(UnZipFile(filePath, dataFolder));
                            break;
                        default:
                            continue;
                    }
                    // SetValue writes the value, then CloseBlob closes the file streams
                    // GetBlobFile or GetBlobFiles opened; the catch closes them too, so streams
                    // are released on failure.
                    SetValue(obj, context, fieldInfo, nameInfos);
                    CloseBlob(obj, fieldInfo.DbType);
                }
                catch (Exception e)
                {
                    // One failing archive does not stop the rest; its field is logged and the
                    // final success message is withheld.
                    hasException = true;
                    LogImportAttachFailure(filePath, fieldInfo, e.Message, Context.GetRolContext(context).UserID);
                    CloseBlob(obj, fieldInfo.DbType);
                }
            }
            // The success message is also logged when every archive was skipped and nothing was
            // written.
            if (!hasException)
            {
                LogImportAttachSuccess();
            }
        }

        /// <summary>
        /// Incremented for each extraction, so two archives for the same field get separate folders
        /// within one ImportData instance.
        /// </summary>
        private int _order;

        //把压缩包解压到dataFolder中以序号和字段名命名的文件夹，并返回该文件夹路径
        private string UnZipFile(string zipFile, string dataFolder)
        {
            string folderName = GetFileInfosInFileName(zipFile)[(byte)ZipNameInfo.FieldFullName];
            // Example: data folder D, counter 0, field part T[F] gives D\0_T[F] on Windows; the
            // counter is read and then incremented.
            string folderPath = string.Format("{0}{1}{2}_{3}", dataFolder, Path.DirectorySeparatorChar, _order++,folderName);
            SharpZipLibHelper.Decompress(zipFile, folderPath);
            return folderPath;
        }

        private string GetClobString(string folderPath)
        {
            // Reads only the first file of the folder, as UTF-8. Null is returned for an empty
            // folder or a read failure, and SetValue ignores null, so nothing is written in those
            // cases.
            string[] filePath = Directory.GetFiles(folderPath);
            if (filePath == null || filePath.Length == 0)
            {
                return null;
            }
            string clobStr = string.Empty;
            try
            {
                clobStr = File.ReadAllText(filePath[0], Encoding.UTF8);
            }
            catch (Exception)
            {
                return null;
            }
            return clobStr;
        }

        private void CloseBlob(object blob, FieldInfoDbType.Type type)
        {
            // Null means no value was built, so there is nothing to close.
            if (blob == null)
            {
                return;
            }
            switch (type)
            {
                // A CLOB value is a plain string with no stream to close.
                case FieldInfoDbType.Type.Clob:
                    return;
                case FieldInfoDbType.Type.Blob:
                    BlobFile blobFile = blob as BlobFile;
                    if (blobFile == null)
                    {
                        return;
                    }
                    // The stream opened in GetBlobFile is closed before the BlobFile itself is
                    // disposed.
                    BlobSection lobFileSection = blobFile.File;
                    if (lobFileSection.DataStream != null)
                    {
                        lobFileSection.DataStream.Close();
                    }
                    blobFile.Dispose();
                    break;
                case FieldInfoDbType.Type.BlobSet:
                    BlobFiles blobFiles = blob as BlobFiles;
                    if (blobFiles == null)
                    {
                        return;
                    }
                    // Each section's stream in the set is closed, and then the set is disposed.
                    for (int i = 0; i < blobFiles.FileCount; i++)
                    {
                        BlobSection lobFileSections = blobFiles[i];
                        if (lobFileSections.DataStream != null)
                        {
                            blobFiles[i].DataStream.Close();
                        }
                    }
                    blobFiles.Dispose();
                    break;
                default:
                    // ImportAttach only reaches here with CLOB, BLOB or BLOB set, because other
                    // types are skipped before a value is built.
                    throw new DataUpDownLoadException("指标类型错误");

            }
        }

        private void SetValue(object blob, IContext rolContext, ServerFieldInfo fieldInfo, string[] nameInfos)
        {
            // Null values from the readers end the call without touching the database.
            if (blob == null)
            {
                return;
            }
            // A relation field name, when present, is written to instead of the archive's own
            // field name.
            string fieldFullCode = String.IsNullOrEmpty(fieldInfo.RelationFieldFullName) ? fieldInfo.FieldFullName : fieldInfo.RelationFieldFullName;
            FieldDefine fieldDefine = XmlDataTransform.GetFieldDefineByFullName(rolContext, fieldFullCode, this._taskId);
            if (fieldDefine == null)
            {
                return;
            }
            FieldDefine[] dimFieldDefines = XmlDataTransform.GetTableBizFieldDefine(fieldInfo.TableCode, this._taskId);
            // The archive name must carry one value per business key field after the entity key
            // and field name. For a table with 3 business key fields that means 5
            // underscore-separated parts; any other count makes the archive be ignored without a
            // log entry.
            if (nameInfos.Length - 2 != dimFieldDefines.Length)
            {
                return;
            }
            string entityKey = nameInfos[(byte)ZipNameInfo.EntityKey];
            IDataQuery query = DefaultDataAccessProvider.NewDataQuery(rolContext);
            foreach (FieldDefine dimFieldDefine in dimFieldDefines)
            {
                query.AddColumn(dimFieldDefine);
            }
            query.AddColumn(fieldDefine);
            query.MasterKeys = new NameValueSet();
            // The entity dimension name is looked up again on every call, and the query is
            // filtered on that entity, the period and the data area.
            this._entityDimension = XmlDataTransform.GetEntityDimension(this._taskId, rolContext);
            query.MasterKeys[this._entityDimension] = entityKey;
            query.MasterKeys["时期"] = this._period;
            query.DataAreaCode = this._dataArea;
            using (IDataTable table = query.ExecuteQuery(rolContext))
            {
                // j starts at 1 and is incremented first, so the first business key field reads
                // nameInfos[2]. A field whose dimension is not among the row dimensions is skipped
                // but still uses up its position in the name.
                DimValueSet pk = new DimValueSet(table.RowDimensions);
                int j = 1;
                foreach (FieldDefine dimFieldDefine in dimFieldDefines)
                {
                    j++;
                    string dimName = table.GetFieldDimensionName(dimFieldDefine);
                    if (!pk.Dimensions.Contains(dimName))
                    {
                        continue;
                    }
                    object obj = nameInfos[j];
                    switch (dimFieldDefine.Type)
                    {
                        // Date-type key values are converted with Convert.ToInt32, and a
                        // non-numeric part throws FormatException, which ImportAttach catches and
                        // logs.
                        case FieldType.ZBXX_DATE:
                            obj = Convert.ToInt32(obj);
                            break;
                    }
                    table.SetKey(pk, dimFieldDefine, obj);
                }
                // Updates the existing row for this key when there is one, otherwise appends a new
                // row, then commits the change.
                IDataRow rowValues = table.FindRow(pk);
                if (rowValues == null)
                {
                    rowValues = table.AppendRow(pk);
                }
                rowValues.SetValue(fieldDefine, blob);
                table.CommitChanges(false);
            }
        }

        private BlobFile GetBlobFile(string folderPath)
        {
            // Wraps only the first file of the folder. Its FileStream stays open until CloseBlob
            // closes it; null is returned for an empty folder.
            string[] filePath = Directory.GetFiles(folderPath);
            if (filePath == null || filePath.Length == 0)
            {
                return null;
            }
            BlobFile file = new BlobFile();
            FileInfo info = new FileInfo(filePath[0]);
            BlobSection section = new BlobSection();
            section.FileName = info.Name;
            // The modify time is the import time as a culture-formatted string, not the file's own
            // timestamp.
            section.ModifyTime = DateTime.Now.ToString();
            section.DataStream = new FileStream(filePath[0], FileMode.Open);
            file.File = section;
            return file;
        }

        private BlobFiles GetBlobFiles(string folderPath)
        {
            // Every file in the folder becomes one section with an open stream. DataType receives
            // Path.GetExtension, which includes the leading dot, such as .pdf.
            BlobFiles files = new BlobFiles();
            string[] filePath = Directory.GetFiles(folderPath);
            // With no files, null is returned and the BlobFiles object created above is left
            // unused.
            if (filePath == null || filePath.Length == 0)
            {
                return null;
            }
            foreach (string path in filePath)
            {
                BlobSection section = new BlobSection();
                FileInfo info = new FileInfo(path);
                section.FileName = info.Name;
                section.ModifyTime = DateTime.Now.ToString();
                section.DataType = Path.GetExtension(info.Name);
                section.DataStream = new FileStream(path, FileMode.Open);
                files.AddFile(section);
            }
            return files;
        }

        private static readonly char[] _FileNameSplit = new[] { '_' };
        /// <summary>
        /// Splits the base name on every underscore with no limit, so an underscore inside any part
        /// shifts all later positions.
        /// </summary>
        private string[] GetFileInfosInFileName(string filePath)
        {
            string fileInfo = Path.GetFileNameWithoutExtension(filePath);
            return fileInfo.Split(_FileNameSplit);
        }

        /// <summary>
        /// Positions of the parts in a split archive name; SetValue reads dimension values starting
        /// at position 2.
        /// </summary>
        private enum ZipNameInfo : byte
        {
            EntityKey,
            FieldFullName,
            PrimaryKey
        }

        /// <summary>
        /// 批量审核
        /// </summary>
        /// <param name="context"></param>
        /// <param name="fmlCheckIds"></param>
        /// <param name="forms"></param>
        /// <param name="credential"></param>
        public void AutoCheck(IContext context,List<int>fmlCheckIds,List<FormDefine> forms,string credential)
        {
            // Any of the three lists being empty means there is nothing to check, so the method
            // returns without logging.
            if (forms.Count == 0)
            {
                return;
            }
            if (this._entitys.Count == 0)
            {
                return;
            }
            if (fmlCheckIds.Count == 0)
            {
                return;
            }
            List<int> formIds = new List<int>(forms.Count);
            foreach (FormDefine form in forms)
            {
                formIds.Add(form.ID);
            }
            // The number of forms the user may see in the task is passed to the check job together
            // with the selected forms.
            IList<FormDefine> allForms = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context).GetAllFormByTask(this._taskId);
            ICheckForms checkForms;
            // When IsUpload is true the form list is built without the selected IDs; otherwise
            // only the selected forms are checked.
            if (IsUpload)
            {
                
                checkForms = CheckFactory.NewCheckForms();
            }
            else
            {
                checkForms = CheckFactory.NewCheckForms(formIds, true, false);
            }
            AsycCheck check = CheckFactory.NewAsycCheck(this._taskId, this._period,
                 this._dataArea, checkForms, fmlCheckIds, "数据上传后批量审核", allForms.Count);
            ICheckEntitys entity = CheckFactory.NewCheckEntitysForUpload(this._entitys);
            // Records, for each entity, whether a workflow config exists for the task and period.
            // ContainsKey stops a repeated key in the entity list from throwing.
            Dictionary<string, bool> entityInWorkFlowDic = new Dictionary<string, bool>();
            WorkflowController controller = new WorkflowController();
            TaskConfig config;
            foreach (string entityKey in this._entitys)
            {
                config = controller.QueryConfigByTaskIdAndUnit(this._taskId, entityKey, this._period);
                if (!entityInWorkFlowDic.ContainsKey(entityKey))
                {
                    entityInWorkFlowDic.Add(entityKey, config != null);
                }
            }
            // A new check error processor is created for every run and exposed through the public
            // field for later upload steps.
            CheckErrorProcess = CheckFactory.NewTaltalixImportCheckErrorProcess(check, entityInWorkFlowDic);
            try
            {
                //开始执行批量审核
                JobState jobState = check.BatchRunCheck(context, entity, CheckErrorProcess);
                //加入到缓存中
                TransferFactory.GetCheckProcessManagerInstance().SetCheckJobState(credential, jobState);
                // Polls every RefreshTime for at most checkTime plus one rounds. With 2 entities
                // checkTime is 240, giving up to 241 polls, about 20 minutes. A finished job is
                // logged and ends the loop at once.
                int checkTime = this._entitys.Count * CalCheckTimeForEachEntity;
                int i = 0;
                int userId = Context.GetRolContext(context).UserID;
                do
                {
                    Thread.Sleep(RefreshTime);
                    jobState = JobStateManager.GetJobState(jobState.Guid);
                    if (jobState.IsFinished)
                    {
                        this.LogCheckFinished(jobState, CheckErrorProcess, userId);
                        break;
                    }
                } while (i++ < checkTime);
                // On timeout the job is only marked as timed out for this credential; nothing here
                // stops it.
                if (!jobState.IsFinished)
                {
                    LogCheckOutTime(checkTime,userId);
                    TransferFactory.GetCheckProcessManagerInstance().SetCheckOutTime(credential);
                }
                // The per-entity error count file is written only for a job that finished without
                // an exception.
                if (jobState.IsFinished && jobState.ErrorException == null)
                {
                    WriteEntityCheckError(credential, CheckErrorProcess);
                }
                // TooManyError only sets IsTooManyError and lets the import go on; any other job
                // exception is rethrown to the caller.
                if (jobState.ErrorException != null)
                {
                    if (jobState.ErrorException is TooManyError)
                    {
                        IsTooManyError = true;
                    }
                    else
                    {
                        throw jobState.ErrorException;
                    }
                }
            }
            catch (NoFormulaException)
            {
                // A check with no usable formula is logged as a normal outcome instead of being
                // treated as a failure.
                LogNoFormulaCanCheck();
            }
        }

        private void WriteEntityCheckError(string order,CheckErrorProcessWithStatic checkErrorProcess)
        {
            if (checkErrorProcess == null)
            {
                return;
            }
            // The file path comes from the credential passed in as order, and any existing file is
            // overwritten.
            string filePath = TaltalixDownConst.GetCheckEntityErrorFile(order);
            using (StreamWriter writer = new StreamWriter(filePath, false, Encoding.Default))
            {
                ICollection<EntityCheckResultForStatic> checkResults = checkErrorProcess.GetAllEntitysWithErrorCount();
                // Writes a tab-separated header of five columns, then one line per entity that
                // GetAllEntitysWithErrorCount returns.
                string[] titles = new[] { "单位主代码", "单位名称", "错误", "警告", "提示" };
                writer.WriteLine(string.Join("\t", titles));
                foreach (EntityCheckResultForStatic checkResult in checkResults)
                {
                    string[] values = new string[5];
                    values[0] = checkResult.EntityKey;
                    // Tab characters in entity titles are written as a backslash and t, which
                    // keeps each line at exactly five columns.
                    values[1] = checkResult.EntityTitle.Replace("\t","\\t");
                    // Columns three to five hold the counts for MustCorrect, Warning and Tip
                    // results, in that order.
                    values[2] = checkResult.GetErrorCount(FormulaCheckKind.MustCorrect).ToString();
                    values[3] = checkResult.GetErrorCount(FormulaCheckKind.Warning).ToString();
                    values[4] = checkResult.GetErrorCount(FormulaCheckKind.Tip).ToString();

                    writer.WriteLine(string.Join("\t", values));
                }
            }
        }

        private Dictionary<int, IList> GetEntityInfos(IContext context, IEnumerable<string> entitys)
        {
            // The batch runner gets one entry keyed by the entity view ID with every entity key,
            // and one keyed by the period view ID with the single period. If both views share an
            // ID, Dictionary.Add throws ArgumentException.
            EntityViewDefine entView = XmlDataTransform.GetEntityViewDefine(this._taskId, context);
            EntityViewDefine periodView = XmlDataTransform.GetPeriodViewDefine(this._taskId, context);
            Dictionary<int, IList> map = new Dictionary<int, IList>(2);
            List<string> entList = entitys.ToList();
            map.Add(entView.ID,entList);
            map.Add(periodView.ID, new List<string>() { this._period });
            return map;
        }

        /// <summary>
        /// 批量计算，计算报表，主要是计算公式 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="formulaSchemeIds"></param>
        /// <param name="forms"></param>
        /// <param name="credential"></param>
        public void AutoCal(IContext context, List<int> formulaSchemeIds,IList<FormDefine> forms, string credential)
        {
            // Like AutoCheck, it returns without logging when there are no forms, entities or
            // formula schemes.
            if (forms.Count == 0)
            {
                return;
            }
            if (this._entitys.Count == 0)
            {
                return;
            }
            if (formulaSchemeIds.Count == 0)
            {
                return;
            }
            // The parameters are built with the first scheme ID, and RunSchemeIds later receives
            // the full list.
            FmlCalcParams calcParams = new FmlCalcParams(this._taskId, formulaSchemeIds[0]);
            // Both automatic and manual calculation formulas are run.
            calcParams.RunAutoCalc = true;
            calcParams.RunManualCalc = true;
            if (IsUpload)
            {
                // With IsUpload, RunFormIds is left null instead of holding the selected forms.
                calcParams.RunFormIds = null;
            }
            else
            {
                List<int> formIds = new List<int>(forms.Count);
                foreach (FormDefine form in forms)
                {
                    formIds.Add(form.ID);
                }
                formIds.Add(0);	//虚拟表单的ID需要特殊处理一下
                calcParams.RunFormIds = formIds;
            }
            calcParams.RunSchemeIds = formulaSchemeIds;
            IFormulaBatchRunner runner = DefaultDataAccessProvider.NewFormulaBatchRunner(context);
            // Prepare must run with the data area and parameters before BatchExecute starts the
            // job under a new GUID.
            runner.Prepare(this._dataArea, calcParams);
            string jobId = Guid.NewGuid().ToString();
            JobState state = runner.BatchExecute(GetEntityInfos(context,this._entitys),jobId);
            // The job state is stored under the credential the same way AutoCheck stores its check
            // state.
            TransferFactory.GetCheckProcessManagerInstance().SetCalJobState(credential, state);
            // Uses the same polling budget as AutoCheck: at most entity count × 120 + 1 polls, 5
            // seconds apart.
            int checkTime = this._entitys.Count * CalCheckTimeForEachEntity;
            int i = 0;
            int userId = Context.GetRolContext(context).UserID;
            do
            {
                Thread.Sleep(RefreshTime);
                state = JobStateManager.GetJobState(state.Guid);
                if (state.IsFinished)
                {
                    this.LogAutoCalFinished(state,userId);
                    break;
                }
            } while (i++ < checkTime);
            // On timeout a warning is logged and the credential is marked, but nothing here stops
            // the job.
            if (!state.IsFinished)
            {
                LogCalOutTime(checkTime,userId);
                TransferFactory.GetCheckProcessManagerInstance().SetCalOutTime(credential);
            }
            // Any exception recorded on the job state is rethrown, whether or not the job finished
            // within the wait.
            if (state.ErrorException != null)
            {
                throw state.ErrorException;
            }
        }

        /// <summary>
        /// 导入错误说明 
        /// </summary>
        /// <param name="context"></param>
        /// <param name="jobCredential"></param>
        /// <param name="dataFolder"></param>
        public void ImportErrorExplain(IContext context, string jobCredential, string dataFolder)
        {
            // All three mapping files are optional; a missing one leaves its value null, and null
            // is passed on to the explain reader.
            string entityMapFilePath = TaltalixDownConst.GetEntityMapFile(true, jobCredential);
            string formMapFilePath = TaltalixDownConst.GetFormMapFile(true, jobCredential);
            string formulaMapFilePath = TaltalixDownConst.GetFormulaMapFile(true, jobCredential);
            string explainFilePath = Path.Combine(dataFolder, "Sys_CCSHSM.txt");
            // The paths are built first, but nothing is read when no entities remain.
            if (this._entitys.Count == 0)
            {
                return;
            }
            EntityMappingData entityMapData = null;
            if (File.Exists(entityMapFilePath))
            {
                entityMapData = new EntityMappingData(entityMapFilePath);
            }
            string readFilePath =  explainFilePath;

            List<KeyValue> forms = null;
            if (File.Exists(formMapFilePath))
            {
                CaltaFen.ROL.UI.Common.Mapping.Tool.IniReader reader = new CaltaFen.ROL.UI.Common.Mapping.Tool.IniReader(formMapFilePath);
                forms = reader.GetSectionValues(CaltaFen.ROL.UI.Common.Mapping.EntityMapping.BaseMappingConst.FormMappingConst.IniSection);
            }
            FormulaMappingData formulaMapData = null;
            if (File.Exists(formulaMapFilePath))
            {
                formulaMapData = FormulaMappingDataManager.GetDataFormFile(formulaMapFilePath, this._taskId);
            }
            // Without the explain file in the data folder the method does nothing more, and no log
            // entry is written.
            bool hasFile = File.Exists(readFilePath);
            if (hasFile)
            {
                //取得错误说明信息
                ErrorExplainInfoOper errorExplainInfoOper = new ErrorExplainInfoOper(this._taskId, context);
                errorExplainInfoOper.RecordLog += ErrorExplainRecordLog;
                errorExplainInfoOper.SetModules(this._moduleName);
                errorExplainInfoOper.MapEntity = entityMapData;
                // The reader gets the shared invalid-entity errors, so explanations for rejected
                // entities can be left out.
                errorExplainInfoOper.EntityErrorInfos = this._invalidEntityErrorInfos;
                List<ErrorExplainInfo> erroInfo = errorExplainInfoOper.ReadTxt(readFilePath, this._period, this._taskId, this._dataArea, forms, formulaMapData);
                ErrorExplainDao dao = new ErrorExplainDao(context);
                // Old explanations for the period are deleted before the new ones are saved under
                // the current user's name.
                dao.DeleteOldErrorExplain(this._entitys, this._invalidEntityErrorInfos, this._period);
                dao.UpdateExplainInfo(erroInfo, Context.GetRolContext(context).UserName);
            }
        }



        private void ErrorExplainRecordLog(object sender, LogInfoForShow logInfo)
        {
            Log(sender, logInfo);
        }

        public void ImportEntityCheck(IContext context, string jobCredential, string dataFolder)
        {
            // The check records file is read from the data folder, while the task ini and entity
            // map paths are derived from the job credential.
            string entityCheckFilePath = Path.Combine(dataFolder, "SYS_JSHDB.txt");
            string taskIniPath = TaltalixDownConst.GetTaskIniFile(true, jobCredential);
            string entityMapFilePath = TaltalixDownConst.GetEntityMapFile(true, jobCredential);
            if (this._entitys.Count == 0)
            {
                return;
            }
            EntityMappingData entityMapData = null;
            if (File.Exists(entityMapFilePath))
            {
                entityMapData = new EntityMappingData(entityMapFilePath);
            }
            EntityCheckTransfer entityCheck = new EntityCheckTransfer(this._taskId, this._period, entityCheckFilePath, taskIniPath, "JSYY");
            entityCheck.RecordLog += EntityCheckTransferOnRecordLog;
            // When an entity map with entries exists, keys are translated through GetRoKey;
            // otherwise GetDefaultRoValue returns each key unchanged.
            EntityCheckTransfer.GetRoDwzdm getRoDwzdm = (entityMapData != null && entityMapData.HasEntityMap) ? new EntityCheckTransfer.GetRoDwzdm(entityMapData.GetRoKey) : new EntityCheckTransfer.GetRoDwzdm(GetDefaultRoValue);
            entityCheck.EntityCheckUp(context, getRoDwzdm);
        }

        private void EntityCheckTransferOnRecordLog(object sender, LogInfoForShow logInfo)
        {
            Log(sender, logInfo);
        }

        /// <summary>
        /// Identity mapping used when no entity map applies.
        /// </summary>
        private string GetDefaultRoValue(string nbDwzdm)
        {
            return nbDwzdm;
        }

        public void ModifyEntityUploadState(IContext context, TaltalixImportCheckErrorProcess checkErrorProcesser)
        {
            // The entity tree is built as of the period's start date, and it only holds the keys
            // still in the shared entity list.
            DateTime periodStartDate = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController()
                .GetTaskPeriodDurDefine(_taskId, _period).StartDate;
            EntityViewDefine entityViewDefine = XmlDataTransform.GetEntityViewDefine(_taskId, context);
            using (
                EntityKeysListStaticTreeDataSource entityTree = new EntityKeysListStaticTreeDataSource(this._entitys.ToList(), context, entityViewDefine, periodStartDate, false, 0)
                )
            {
                // checkErrorProcesser may be null, for example when AutoCheck was not run;
                // UploadItem then falls back to its own workflow lookup and uploads with
                // CheckState.NoCheck.
                var root = entityTree.GetRootItems();
                UploadChildren(context, entityTree, root, checkErrorProcesser);
            }
        }


        private void UploadChildren(IContext context, EntityKeysListStaticTreeDataSource entityTree, List<StaticTreeDataItem> root, TaltalixImportCheckErrorProcess checkErrorWithStatics)
        {
            // Null or empty child lists end the recursion.
            if (root == null || root.Count == 0)
            {
                return;
            }
            foreach (StaticTreeDataItem item in root)
            {
                // Depth-first: each item's children, and their descendants, are uploaded before
                // the item itself. The recursion depth grows with the depth of the tree.
                var children = entityTree.GetChildrenItems(item.Code);
                UploadChildren(context, entityTree, children, checkErrorWithStatics);
                UploadItem(context,item, checkErrorWithStatics);
            }
        }

        /// <summary>
        /// Lazily built set of entities that have a workflow config; it stays null until
        /// IsInWorkFlow is first called.
        /// </summary>
        private HashSet<string> _isEntityInWorkFlow;

        private bool IsInWorkFlow(string entityKey)
        {
            // The set is filled once from the entity list as it stands at the first call. Entities
            // removed later stay in it, and a key not in the list returns false.
            if (_isEntityInWorkFlow == null)
            {
                _isEntityInWorkFlow = new HashSet<string>();
                WorkflowController controller = new WorkflowController();
                TaskConfig config;
                foreach (string entityKeyStr in this._entitys)
                {
                    config = controller.QueryConfigByTaskIdAndUnit(this._taskId, entityKeyStr, this._period);
                    if (!this._isEntityInWorkFlow.Contains(entityKeyStr) && config != null)
                    {
                        this._isEntityInWorkFlow.Add(entityKeyStr);
                    }
                }
            }
            return this._isEntityInWorkFlow.Contains(entityKey);
        }

        private void UploadItem(IContext context,StaticTreeDataItem treeDataItem, TaltalixImportCheckErrorProcess checkErrorWithStatics)
        {
            // Without a check error processor the upload uses CheckState.NoCheck, and workflow
            // membership comes from IsInWorkFlow.
            CheckState checkState = CheckState.NoCheck;
            bool isInWorkFlow;
            if (checkErrorWithStatics != null)
            {
                bool canReport;
                string msg;
                // A false return means the entity may not be reported, so its message is logged
                // and it is skipped. Otherwise canReport chooses between the Qualified and
                // UnQualified states.
                if (!checkErrorWithStatics.IsCanReport(treeDataItem.Code, out canReport, out msg))
                {
                    LogCanntUploadEntity(
                        treeDataItem,
                        msg, Context.GetRolContext(context).UserID);
                    return;
                }
                checkState = canReport ? CheckState.Qualified : CheckState.UnQualified;
                isInWorkFlow = checkErrorWithStatics.IsInWorkFlow(treeDataItem.Code);
            }
            else
            {
                isInWorkFlow = IsInWorkFlow(treeDataItem.Code);
            }
            // The period's start and end dates limit the authority check below.
            EntityViewDefine entityViewDefine = XmlDataTransform.GetEntityViewDefine(this._taskId, context);
            TaskPeriodDurDefine durDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController()
                                                                         .GetTaskPeriodDurDefine(this._taskId, this._period);
            DateTime endDateTime = durDefine.EndDate;
            DateTime startDateTime = durDefine.StartDate;
            try
            {
                string entityKey = treeDataItem.Code;
                // The checks run in a fixed order: authority, deadline, gather, then upload. The
                // first failing check logs its own message and ends processing for this entity.
                if (!DataAuthority.CanOperateEntity(context, entityViewDefine,
                                                             this._dataArea, entityKey, 4
                                                             , startDateTime, endDateTime))
                {
                    LogCanntUploadEntityWithoutAuth(treeDataItem,Context.GetRolContext(context).UserID);
                    return;
                }
                // Being past the deadline blocks only entities whose current state is UnUploaded;
                // entities already in another state may still be uploaded.
                if (!UpLoadDeadlineJudger.Instance.CanUpload(this._taskId, this._period) &&
                    DataUploadManager.Instance.GetCurrentState(this._taskId, 0, this._period, this._dataArea, entityKey) ==
                    RolDataState.UnUploaded)
                {
                    LogCanntUploadEntityTimeOutDeadLine(treeDataItem, Context.GetRolContext(context).UserID);
                    return;
                }
                DataOptions options = new DataOptions(this._taskId);
                // The gather requirement applies only when the task options enable both
                // UploadInOrder and GatherBeforeUpload.
                if (options.UploadInOrder && options.GatherBeforeUpload && !GatherLog.HasGatheredOfPublishByTask(context, this._taskId, this._period, this._dataArea, entityKey))
                {
                    LogCanntUploadEntityWithNoGather(treeDataItem, Context.GetRolContext(context).UserID);
                    return;
                }
                // Workflow entities go through the script call; the others go straight to
                // DataUploadManager with the computed check state.
                if (!isInWorkFlow)
                {
                    if (!this.TryUploadNotInWorkFlow(context, treeDataItem, checkState))
                    {
                        return;
                    }
                }
                else
                {
                    if (!this.TryUploadInWorkFlow(context, treeDataItem))
                    {
                        return;
                    }
                }
                // Logged only when the chosen upload path returned true; failed paths have already
                // logged their reason.
                LogUploadEntitySuccess(treeDataItem,Context.GetRolContext(context).UserID);
            }
            catch (Exception e)
            {
                // Any exception is logged and swallowed, so one entity failing does not stop the
                // walk over the rest of the tree.
                LogUploadEntityWithException(treeDataItem, e,Context.GetRolContext(context).UserID);
            }
        }

        private List<int> _allForms;
        private List<int> GetAllForms()
        {
            // Form IDs for the task are loaded on first use and then reused for every workflow
            // upload in this run. A null form list throws ROLDataException.
            if (this._allForms == null)
            {
                IList<FormDefine> forms = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().
                                                                        QueryAllFormDefinesByTask(this._taskId);
                if (forms == null)
                {
                    throw new ROLDataException(string.Format("任务【{0}】下不存在任何表单。", this._taskId));
                }
                this._allForms = new List<int>(forms.Count);
                foreach (FormDefine form in forms)
                {
                    this._allForms.Add(form.ID);
                }
            }
            return this._allForms;
        }
        /// <summary>
        /// 获取工作流脚本任务
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private object GetScriptObj(IContext context)
        {
            // Only the first call resolves the script, because after it the field holds either the
            // instance or null and is no longer a bool.
            if (this._scriptUploadObj is bool)
            {
                try
                {
                    string methodName2 = "ResetWorkFlowBuffer";
                    IScriptManager mgr = (IScriptManager)Context.GetRolContext(context).Instance.ScriptCache;
                    // Both script instances must exist. The reset method runs once, through
                    // reflection, with task, period and data area, and only then is the upload
                    // instance cached.
                    object workFlowObj = mgr.GetScriptInstance(context, 0, this._methodName);
                    object resetCacheObj = mgr.GetScriptInstance(context, 0, methodName2);
                    if (workFlowObj != null && resetCacheObj != null)
                    {
                        resetCacheObj.GetType().GetMethod(methodName2).Invoke(resetCacheObj, new object[] { this._taskId, this._period, this._dataArea });
                        this._scriptUploadObj = workFlowObj;
                        
                    }
                    else
                    {
                        this._scriptUploadObj = null;

                    }
                }
                catch (Exception e)
                {
                    // On failure null is cached, so every later workflow entity is logged as a
                    // script error without retrying.
                    LogGetScriptMethodFailure(e);
                    this._scriptUploadObj = null;
                }
            }
            return this._scriptUploadObj;
        }

        private void LogUploadWithScriptError(StaticTreeDataItem treeData)
        {
            // UI only; the details of the failure were logged to the database earlier by
            // LogGetScriptMethodFailure.
            LogInfoForShow log = new LogInfoForShow(LogKind.Exception, ResUploadEntity.UploadEntity,
                string.Format(ResUploadEntity.CanntUploadEntityWithScriptError, treeData.Code, treeData.Title));
            log.IsLogToDb = false;
            log.IsShowInUi = true;
            Log(this, log);
        }

        private void LogGetScriptMethodFailure(Exception e)
        {
            // Writes two entries: the exception message and stack trace to the database only, and
            // a general script error text to the UI only.
            LogInfoForShow log = new LogInfoForShow(LogKind.Exception, ResUploadEntity.UploadEntity,
                                                    string.Format(ResUploadEntity.CanntUploadEntityWithScriptEx, e.Message, e.StackTrace));
            log.IsLogToDb = true;
            log.IsShowInUi = false;
            Log(this, log);
            log = new LogInfoForShow(LogKind.Exception, ResUploadEntity.UploadEntity,
                                        ResUploadEntity.CanntUploadForScriptError);
            log.IsLogToDb = false;
            log.IsShowInUi = true;
            Log(this, log);
       
        }

        private bool TryUploadInWorkFlow(IContext context, StaticTreeDataItem treeDataItem)
        {
            try
            {
                // A null script instance means resolving it failed earlier, so the entity is
                // logged and reported as not uploaded.
                object scriptObj = GetScriptObj(context);
                if (scriptObj == null)
                {
                    LogUploadWithScriptError(treeDataItem);
                    return false;
                }
                // Calls the upload method through reflection with the entity code, every form ID
                // of the task, the task ID, the period and the data area, in that order.
                scriptObj.GetType().GetMethod(this._methodName).Invoke(scriptObj, new Object[] { treeDataItem.Code, GetAllForms(), this._taskId, this._period, this._dataArea });
                return true;
            }
            catch (DataStateException ex)
            {
                // Only DataStateException is caught and turned into a false result; other
                // exceptions go up to UploadItem's catch.
                LogUploadEntityWithException(treeDataItem, ex,Context.GetRolContext(context).UserID);
            }
            return false;
        }

        private bool TryUploadNotInWorkFlow(IContext context, StaticTreeDataItem treeDataItem, CheckState checkState)
        {
            try
            {
                // A DataStateException from the upload is logged and returns false; any other
                // exception goes up to UploadItem.
                DataUploadManager.Instance.Upload(context, this._taskId, 0, this._period, this._dataArea, treeDataItem.Code, checkState, true);
                return true;
            }
            catch (DataStateException ex)
            {
                LogUploadEntityWithException(treeDataItem, ex,Context.GetRolContext(context).UserID);
            }
            return false;
        }

        public void Dispose()
        {
            
        }
    }
}
