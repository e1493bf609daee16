/*
 * Runs a parameter check over design-time definitions as a background job and keeps its findings
 * as check logs. SendCheckRequest registers an in-memory job, queues Run, and returns the job id
 * at once. Run checks tables and their fields, then forms, then formula schemes and formulas,
 * collecting logs in memory. It writes them only at the end, after dropping those below the
 * requested severity. Callers poll GetJobState and GetCheckLogs, can ask for a stop through the
 * shared StopRequests set, and afterwards can repair some problems, clear repaired logs, or ask
 * whether the job allows publishing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.ParamCheck.Data;
using CaltaFen.ROL.ParamCheck.Enum;
using K = CaltaFen.ROL.ParamCheck.ParamCheck.ParamCheckConst;

namespace CaltaFen.ROL.ParamCheck.ParamCheck
{
    /// <summary>
    /// The parameter check: a job that runs the rules of ParamCheckConst over the design-time
    /// definitions asked for (tables with their fields, forms, the formulas of forms), writes one
    /// check log a problem found, and can repair the problems whose rule allows it.
    /// Severity: a missing owner or reference is critical, a malformed or repeated code a warning,
    /// a code differing from its name a suggestion.
    /// </summary>
    public class CheckManager : ICheckManager
    {
        /// <summary>
        /// Stored as the owner module of every job this class starts.
        /// </summary>
        private const string ModuleName = "ParamCheck";
        /// <summary>
        /// Shared by all instances and threads. SendStopCheckRequest adds an id, Run polls it
        /// between steps, and Run's finally removes it. Every access locks on the set itself.
        /// </summary>
        private static readonly HashSet<Guid> StopRequests = new HashSet<Guid>();
        /// <summary>
        /// A code must start with an ASCII letter, followed only by letters, digits or underscores:
        /// "Amt_1" passes, while "1Amt", "Amt-1" and "金额" fail.
        /// </summary>
        private static readonly Regex CodePattern = new Regex("^[A-Za-z][A-Za-z0-9_]*$");

        /// <summary>
        /// Each access asks the factory for a DAO, so no DAO instance is held between calls.
        /// </summary>
        private static ICheckLogDAO Logs
        {
            get { return CaltaFen.ROL.ParamCheck.Data.DataDefinitionsManagerFactory.NewCheckLogDao(); }
        }

        public Guid SendCheckRequest(ParamCheckInfo checkInfo)
        {
            Guid jobId = Guid.NewGuid();
            MemJobState job = new MemJobState(jobId, "参数检查");
            job.SetOwnerInfo(0, ModuleName);
            // The job is registered before the async start, so GetJobState can find the id as soon
            // as it is returned. Run then updates this same object.
            JobStateManager.AddJobState(job);
            AppUtils.CurrentContext.AsyncDo(Run, checkInfo, job);
            return jobId;
        }

        public Guid SendCheckAllRequest()
        {
            return SendCheckRequest(new ParamCheckInfo { IsCheckAllTables = true, IsCheckAllForms = true, IsCheckAllFormulaForms = true });
        }

        /// <summary>
        /// Field asks for the tables with their fields, Form for the forms, Formula for the formulas.
        /// </summary>
        public Guid SendCheckAllRequest(ObjType objtype)
        {
            // The flags are tested bit by bit, so Field | Form asks for all tables and all forms
            // but no formulas.
            return SendCheckRequest(new ParamCheckInfo
            {
                IsCheckAllTables = (objtype & ObjType.Field) != 0,
                IsCheckAllForms = (objtype & ObjType.Form) != 0,
                IsCheckAllFormulaForms = (objtype & ObjType.Formula) != 0
            });
        }

        /// <summary>
        /// Null for a job this server does not know (or no longer keeps).
        /// </summary>
        public JobStateWapper GetJobState(Guid jobID)
        {
            JobState state = JobStateManager.GetJobState(jobID);
            // Null also covers ids created on another server or dropped by JobStateManager.
            if (state == null)
                return null;
            // Only the exception message is copied, not the exception object.
            return new JobStateWapper
            {
                Guid = state.Guid, Title = state.Title, OwnerUser = state.OwnerUser, OwnerModule = state.OwnerModule,
                CurrentMessage = state.CurrentMessage, CurrentStep = state.CurrentStep, TotalStepCount = state.TotalStepCount,
                StartTime = state.StartTime, EndTime = state.EndTime, IsFinished = state.IsFinished, ResultCode = state.ResultCode,
                ResultMessage = state.ResultMessage, ErrorException = state.ErrorException == null ? null : state.ErrorException.Message,
                ExportData = state.ExportData
            };
        }

        public List<CheckLog> GetCheckLogs(Guid jobID)
        {
            return Logs.GetCheckLogs(jobID);
        }

        public void SendStopCheckRequest(Guid jobID)
        {
            lock (StopRequests)
            {
                StopRequests.Add(jobID);
            }
        }

        /// <summary>
        /// A finished job, not stopped and without error, none of whose critical (or worse)
        /// problems is still unrepaired.
        /// </summary>
        public bool GetJobCanPublish(Guid jobID)
        {
            JobState state = JobStateManager.GetJobState(jobID);
            // Run sets ResultCode 0 only when every step ran without a stop; a stopped run gets 1
            // and a failed run -1.
            if (state == null || !state.IsFinished || state.ResultCode != 0)
                return false;
            // Only open logs (UnHandler) of severity Critical or above block publishing. Repaired
            // logs and warnings or suggestions do not.
            return !Logs.GetCheckLogs(jobID).Any(l => l.Serverity >= Serverity.Critical && l.ExceptionUpdateType == ExceptionUpdateType.UnHandler);
        }

        /// <summary>
        /// Repairs each given problem of the job whose rule allows an automatic repair, marks its
        /// log repaired (Auto) and returns the logs repaired.
        /// </summary>
        public List<CheckLog> AutoUpdateCheckResultByLog(List<CheckLog> logs, Guid jobID)
        {
            List<CheckLog> repaired = new List<CheckLog>();
            IDataDefinitionsDesignController data = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController();
            // Logs of other jobs and logs already repaired are skipped, so passing the same list
            // twice repairs nothing a second time.
            foreach (CheckLog log in logs.Where(l => l.JobId == jobID && l.ExceptionUpdateType == ExceptionUpdateType.UnHandler))
            {
                bool done = false;
                if (log.ExceptionNum == K.Field_FieldTableNameNotEqualOwnerTableID_Key || log.ExceptionNum == K.Field_CodeNotEqualName_Key)
                {
                    FieldDefine field = data.QueryFieldDefine(log.ObjectId);
                    TableDefine table = field == null ? null : data.QueryTableDefine(field.OwnerTableID);
                    // A code/name repair needs only the field. A table-name repair also needs the
                    // owner table, whose code becomes the field's TableName.
                    if (field != null && (table != null || log.ExceptionNum == K.Field_CodeNotEqualName_Key))
                    {
                        // Example: Code "AMT" with FieldName "amount" becomes FieldName "AMT".
                        if (log.ExceptionNum == K.Field_CodeNotEqualName_Key)
                            field.FieldName = field.Code;
                        else
                            field.TableName = table.Code;
                        data.UpdateFieldDefine(field);
                        done = true;
                    }
                }
                else if (log.ExceptionNum == K.Table_CodeNotEqualName_Key)
                {
                    TableDefine table = data.QueryTableDefine(log.ObjectId);
                    if (table != null)
                    {
                        table.TableName = table.Code;
                        data.UpdateTableDefine(table);
                        done = true;
                    }
                }
                // A log whose rule has no repair, or whose object is gone, stays UnHandler and is
                // left out of the result.
                if (done)
                {
                    log.ExceptionUpdateType = ExceptionUpdateType.Auto;
                    Logs.UpdateCheckLog(log);
                    repaired.Add(log);
                }
            }
            return repaired;
        }

        /// <summary>
        /// Drops the logs of the job's problems that were repaired; the open ones stay.
        /// </summary>
        public void ClearUpdateCheckResultByJobID(Guid jobID)
        {
            // Both Auto and any other non-open state are deleted, one call per log. Open logs
            // remain, so GetJobCanPublish still sees them.
            foreach (CheckLog log in Logs.GetCheckLogs(jobID).Where(l => l.ExceptionUpdateType != ExceptionUpdateType.UnHandler))
            {
                Logs.DeleteCheckLog(log.Id);
            }
        }

        private static bool StopAsked(Guid jobID)
        {
            lock (StopRequests)
            {
                return StopRequests.Contains(jobID);
            }
        }

        private void Run(IContext context, ParamCheckInfo info, MemJobState job)
        {
            try
            {
                // The log table is prepared before any check runs, so a failure here ends the job
                // with code -1.
                Logs.CreateCheckLogTable();
                List<CheckLog> found = new List<CheckLog>();
                IDataDefinitionsManager definitions = CaltaFen.ROL.Definitions.DataDefinitionsManagerFactory.NewInstance();
                IDataDefinitionsDesignController data = definitions.GetDesignTimeController();
                IDesignTimeViewController view = ViewDefinitionsManagerFactory.NewInstance().GetDesignTimeViewController();

                List<TableDefine> allTables = data.GetAllTableDefine() ?? new List<TableDefine>();
                // When not checking all, a null list means no tables are checked. Uniqueness is
                // still judged against allTables.
                List<TableDefine> tables = info.IsCheckAllTables ? allTables : info.CheckTables ?? new List<TableDefine>();
                List<FormDefine> forms = info.IsCheckAllForms ? view.GetAllFormDefinesWithoutBinaryData() : info.CheckForms ?? new List<FormDefine>();
                // One step per table, one per form, and one for the whole formula check. Example:
                // 3 tables, 2 forms and formulas requested give 6.
                job.TotalStepCount = tables.Count + forms.Count + (info.IsCheckAllFormulaForms || info.CheckFormulaForms != null ? 1 : 0);

                // Group ids are read once for all tables. A table's group is valid only if its id
                // is in this set.
                HashSet<int> groupIds = new HashSet<int>((data.GetAllFieldGroups() ?? new List<FieldGroup>()).Select(g => g.ID));
                foreach (TableDefine table in tables)
                {
                    // A stop is checked before each table, so the loop ends early and CurrentStep
                    // stays below TotalStepCount.
                    if (StopAsked(job.Guid)) break;
                    job.CurrentMessage = "正在检查存储表：" + table.Code;
                    CheckTable(job.Guid, data, table, allTables, groupIds, found);
                    job.CurrentStep++;
                }
                // Task ids serve both the form check and the formula scheme check.
                HashSet<int> taskIds = new HashSet<int>((view.GetAllTaskDefines() ?? new List<TaskDefine>()).Select(t => t.ID));
                foreach (FormDefine form in forms)
                {
                    if (StopAsked(job.Guid)) break;
                    job.CurrentMessage = "正在检查表单：" + form.Code;
                    // The only form rule: the form's task must exist.
                    if (!taskIds.Contains(form.TaskId))
                    {
                        found.Add(Log(job.Guid, K.Form_OwnTaskNotExists_Key, string.Format(K.Form_OwnTaskNotExists_Title, form.ID, form.Code, form.Title, form.TaskId),
                            Serverity.Critical, MasterEntityType.me_Form, ObjType.Form, form.ID, form.Code, form.Title, form.TaskId));
                    }
                    job.CurrentStep++;
                }
                // Skipped when no formula check was asked or a stop arrived. This also keeps
                // CheckFormulas from reading a null CheckFormulaForms.
                if ((info.IsCheckAllFormulaForms || info.CheckFormulaForms != null) && !StopAsked(job.Guid))
                {
                    job.CurrentMessage = "正在检查公式";
                    CheckFormulas(job.Guid, info, taskIds, found);
                    job.CurrentStep++;
                }

                // The filter runs after all checks, so the count in the final message covers only
                // logs at or above info.Serverity.
                found = found.Where(l => l.Serverity >= info.Serverity).ToList();
                // Logs found before a stop are written too.
                Logs.InsertCheckLogs(found);
                // A stop during the last step still finishes with code 1, even if every step ran.
                if (StopAsked(job.Guid))
                    job.FinishJob(1, "检查已中断，发现问题" + found.Count + "个");
                else
                    job.FinishJob(0, "检查完成，发现问题" + found.Count + "个");
            }
            catch (Exception ex)
            {
                // Logs collected so far are not written when an exception ends the run.
                job.FinishJob(-1, "检查出错：" + ex.Message, ex);
            }
            finally
            {
                lock (StopRequests)
                {
                    // Removing the id in every outcome keeps a finished job's stop request from
                    // lingering in the shared set.
                    StopRequests.Remove(job.Guid);
                }
            }
        }

        private static void CheckTable(Guid jobId, IDataDefinitionsDesignController data, TableDefine table, List<TableDefine> allTables, HashSet<int> groupIds, List<CheckLog> found)
        {
            // Binds the table's id, code, title and group as the log's object and owner.
            Func<string, string, Serverity, CheckLog> tableLog = (key, text, serverity) =>
                Log(jobId, key, text, serverity, MasterEntityType.me_Table, ObjType.Field, table.ID, table.Code, table.Title, table.OwnerGroupID);
            // Group 0 means no group and is not checked.
            if (table.OwnerGroupID != 0 && !groupIds.Contains(table.OwnerGroupID))
                found.Add(tableLog(K.Table_OwnerGroupNotExists_Key, string.Format(K.Table_OwnerGroupNotExists_Des, table.ID, table.Code, table.Title, table.OwnerGroupID), Serverity.Critical));
            // The count is case-insensitive over all tables, the table itself included. Codes "T1"
            // and "t1" both give 2, so each of the two tables gets a log when checked.
            if (allTables.Count(t => string.Equals(t.Code, table.Code, StringComparison.OrdinalIgnoreCase)) > 1)
                found.Add(tableLog(K.Table_CodeNotUnique_Key, string.Format(K.Table_CodeNotUnique_Des, table.ID, table.Code, table.Title), Serverity.Warning));
            // Flags more business-key fields than K.Talbe_KeyCount_MaxSize allows.
            if (table.BizKeyFieldsID.Length > K.Talbe_KeyCount_MaxSize)
                found.Add(tableLog(K.Table_KeyCountReachMax_Key, string.Format(K.Table_KeyCountReachMax_Des, table.ID, table.Code, table.Title), Serverity.Critical));
            // An empty TableName is not compared. Differences only in letter case do not count.
            if (!string.IsNullOrEmpty(table.TableName) && !string.Equals(table.TableName, table.Code, StringComparison.OrdinalIgnoreCase))
                found.Add(tableLog(K.Table_CodeNotEqualName_Key, string.Format(K.Table_CodeNotEqualName_Des, table.ID, table.Code, table.Title), Serverity.Suggestion));

            List<FieldDefine> fields = data.GetAllFieldsInTable(table.ID) ?? new List<FieldDefine>();
            if (fields.Count == 0)
                found.Add(tableLog(K.Table_NotContainFiels_Key, string.Format(K.Table_NotContainFiels_Title, table.ID, table.Code, table.Title), Serverity.Warning));
            // Each business-key id that matches none of the table's own fields gets its own
            // Critical log.
            foreach (int keyId in table.BizKeyFieldsID.Where(id => fields.All(f => f.ID != id)))
                found.Add(tableLog(K.Table_KeyFieldNotExists_Key, string.Format(K.Table_KeyFieldNotExists_Des, table.ID, table.Code, table.Title, keyId), Serverity.Critical));

            foreach (FieldDefine field in fields)
            {
                // Binds the field as the logged object and its owner table id as owner.
                Func<string, string, Serverity, CheckLog> fieldLog = (key, text, serverity) =>
                    Log(jobId, key, text, serverity, MasterEntityType.me_Field, ObjType.Field, field.ID, field.Code, field.Title, field.OwnerTableID);
                // Reference 0 means none. Any other id must resolve through the design-time
                // controller, in any table.
                if (field.ReferField != 0 && data.QueryFieldDefine(field.ReferField) == null)
                    found.Add(fieldLog(K.Field_FieldRefFieldNotExists_Key, string.Format(K.Field_FieldRefFieldNotExists_Des, field.ID, field.Code, field.Title, field.ReferField), Serverity.Critical));
                // A field whose TableName names another table gets a Warning, which
                // AutoUpdateCheckResultByLog can repair from the owner table's code.
                if (!string.IsNullOrEmpty(field.TableName) && !string.Equals(field.TableName, table.Code, StringComparison.OrdinalIgnoreCase))
                    found.Add(fieldLog(K.Field_FieldTableNameNotEqualOwnerTableID_Key, string.Format(K.Field_FieldTableNameNotEqualOwnerTableID_Des, field.ID, field.Code, field.Title, table.ID, field.TableName), Serverity.Warning));
                // A null or empty code is flagged by the same rule as a code failing CodePattern.
                if (string.IsNullOrEmpty(field.Code) || !CodePattern.IsMatch(field.Code))
                    found.Add(fieldLog(K.Field_ContainSpKeyWord_Key, string.Format(K.Field_ContainSpKeyWord_Des, field.ID, field.Code, field.Title), Serverity.Warning));
                if (!string.IsNullOrEmpty(field.FieldName) && !string.Equals(field.FieldName, field.Code, StringComparison.OrdinalIgnoreCase))
                    found.Add(fieldLog(K.Field_CodeNotEqualName_Key, string.Format(K.Field_CodeNotEqualName_Des, field.ID, field.Code, field.Title), Serverity.Suggestion));
                // Counted within this table only. With codes "A", "a" and "B", both A fields are
                // flagged.
                if (fields.Count(f => string.Equals(f.Code, field.Code, StringComparison.OrdinalIgnoreCase)) > 1)
                    found.Add(fieldLog(K.Table_FieldCodeNotUnique_Key, string.Format(K.Table_FieldCodeNotUnique_Title, table.ID, table.Code, table.Title, field.ID, field.Code, field.Title), Serverity.Warning));
            }
        }

        /// <summary>
        /// The formula schemes whose task is gone, and the formulas whose scheme is gone (of the
        /// forms asked for, or of all).
        /// </summary>
        private static void CheckFormulas(Guid jobId, ParamCheckInfo info, HashSet<int> taskIds, List<CheckLog> found)
        {
            // Schemes and formulas are read fresh from the formula controller, not from a cache.
            IFormulaDefinitionsDesignController formulas = FormulaDefinitionsManagerFactory.NewInstance().getDesignTimeController();
            List<FormulaSchemeDefine> schemes = formulas.GetAllFormulaSchemes();
            HashSet<int> schemeIds = new HashSet<int>(schemes.Select(s => s.ID));
            // Every scheme is checked, whatever forms were asked for.
            foreach (FormulaSchemeDefine scheme in schemes.Where(s => !taskIds.Contains(s.TaskID)))
            {
                found.Add(Log(jobId, K.FmlScheme_OwnerTaskNotExists_Key, string.Format(K.FmlScheme_OwnerTaskNotExists_Title, scheme.ID, scheme.Title, scheme.TaskID),
                    Serverity.Critical, MasterEntityType.me_FormulaScheme, ObjType.Formula, scheme.ID, scheme.Title, scheme.Title, scheme.TaskID));
            }
            // Null stands for all forms. Otherwise only formulas of the listed FormIDs are checked
            // against the scheme ids.
            HashSet<int> formIds = info.IsCheckAllFormulaForms ? null : new HashSet<int>(info.CheckFormulaForms.Select(f => f.FormID));
            foreach (FormulaDefine formula in formulas.GetAllFormulas().Where(f => formIds == null || formIds.Contains(f.FormID)))
            {
                if (!schemeIds.Contains(formula.SchemeID))
                {
                    found.Add(Log(jobId, K.Fml_OwnerSchemeNotExists_Key, string.Format(K.Fml_OwnerSchemeNotExists_Title, formula.ID, formula.Code, formula.Expression, formula.SchemeID),
                        Serverity.Critical, MasterEntityType.me_Formula, ObjType.Formula, formula.ID, formula.Code, formula.Code, formula.SchemeID));
                }
            }
        }

        private static CheckLog Log(Guid jobId, string key, string text, Serverity serverity, MasterEntityType entityType, ObjType objType,
            int objectId, string code, string title, int ownerId)
        {
            // Every new log starts open (UnHandler) and stamped with local time. The owner id is
            // stored as text.
            return new CheckLog
            {
                JobId = jobId, ExceptionNum = key, ErrorInfo = text, Serverity = serverity, EntityType = entityType, ObjectType = objType,
                ObjectId = objectId, ObjectCode = code, ObjectTitle = title, OwnerObjID = ownerId.ToString(), CheckTime = DateTime.Now,
                ExceptionUpdateType = ExceptionUpdateType.UnHandler
            };
        }
    }
}
