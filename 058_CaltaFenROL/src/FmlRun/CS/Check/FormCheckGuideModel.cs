/*
 * Drives a batch data check from a stepwise wizard: the page fills Provider keys with the chosen
 * task, entities, forms, formula scheme and options, then invokes actions by name. "EntityCheck"
 * trims the entity selection to keys the user may write, and "Submit" fills missing choices with
 * defaults, starts an asynchronous check job, writes a detail log and puts the check id and job id
 * into Provider. When the job ends, the "ProcessModel" listener registered in Load calls
 * OnCheckFinished, which logs the outcome. Provider is the only state these steps share, and every
 * message for the user, errors included, goes through its AlertMessage key.
 */
using System;
using System.Collections.Generic;
using System.Text;

using CaltaFen.Framework;
using CaltaFen.JavaLib.Util;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.FmlRun.CS.Check;
using CaltaFen.ROL.FmlRun.Common;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.EntityTree;

namespace CaltaFen.ROL.FmlRun.CS.Check
{
    /// <summary>
    /// Serializable row for an entity tree holding key data, caption and a CSS class; ToString
    /// returns the caption, so a bound list displays that caption.
    /// </summary>
    [Serializable]
    public class EntityTreeItem
    {
        public string EntityKeyData { get; set; }
        public string RowCaption { get; set; }
        public string EntityCss { get; set; }

        public EntityTreeItem()
        {
        }

        public EntityTreeItem(string entityKeyData, string rowCaption, string entityCss)
        {
            EntityKeyData = entityKeyData;
            RowCaption = rowCaption;
            EntityCss = entityCss;
        }

        public override string ToString()
        {
            return RowCaption;
        }
    }

    /// <summary>
    /// Serializable key/value pair whose ToString yields the value, so a list bound to it displays
    /// the value rather than the key.
    /// </summary>
    [Serializable]
    public class CheckResultItem
    {
        public string Key { get; set; }
        public string Value { get; set; }

        public CheckResultItem(string key, string value)
        {
            Key = key;
            Value = value;
        }

        public override string ToString()
        {
            return Value;
        }
    }

    /// <summary>
    /// Serializable set of four independent switches, one each for error, warning and prompt
    /// results and one for the influenced-report view; all start as false.
    /// </summary>
    [Serializable]
    public class CheckResultOptionItem
    {
        public bool IsShowErrorType { get; set; }
        public bool IsShowWarningType { get; set; }
        public bool IsShowPromptType { get; set; }
        public bool IsShowInfluReport { get; set; }
    }

    /// <summary>
    /// 表单批量审核 核心类
    /// </summary>
    public class FormCheckGuideModel : Model
    {
        #region override

        //为了简单明了，模仿公式任务的模型
        public override void Load()
        {
            // Base loading runs first, so the listener is registered on a fully loaded model; the
            // registration sends completion messages of the check job to OnCheckFinished.
            base.Load();
            RegMessageListener("ProcessModel",
                new MessageListener(OnCheckFinished));
        }

        #endregion

        #region 写日志

        /// <summary>
        /// Module name attached to every log entry written by OnCheckFinished; CreateLogRecord
        /// passes the same text as a literal.
        /// </summary>
        private static readonly string ModuleName = "数据批量审核";

        //获取用户信息
        private static int GetUserId(IContext context)
        {
            // Both helpers read identity from the ROL context wrapped by the given context, so
            // they return whichever user that context carries.
            var rolContext = CaltaFen.Nep.Context.GetRolContext(context);

            return rolContext.UserID;
        }

        private static string GetUserName(IContext context)
        {
            var rolContext = CaltaFen.Nep.Context.GetRolContext(context);

            return rolContext.UserName;
        }

        private void WriteLog(LogKind logKind, String desc, String detail,
            int userId, string moduleName)
        {
            // Builds the entry and inserts it through the model's own Context inside its
            // transaction, whichever context the caller used to look up the user id.
            var log = LogUtils.NewLogInfo(logKind, desc, detail, userId,
                moduleName);
            Context.LogInsideTransaction(log);
        }

        #endregion

        private void OnCheckFinished(string modelname, object msg)
        {
            // The cast expects a MsgCheckFinish on this channel, and any other payload throws
            // here. The outcome is chosen in order: an exception wins over FinishInfo, and only
            // the exact string "success" counts as a clean finish.
            var finishMsg = (MsgCheckFinish) msg;

            if (finishMsg.Ex != null)
            {
                // Too many errors stops the job early, and the user is told to correct the errors
                // already found.
                if (finishMsg.Ex is TooManyError)
                {
                    WriteLog(LogKind.Error, "数据审核错误",
                        "错误过多，审核停止", GetUserId(Context),
                        ModuleName);
                    Provider["AlertMessage"] = "由于错误过多，审核提前终止，请修改已有错误。";
                }
                else if (finishMsg.Ex is InvalidDataValueException)
                {
                    WriteLog(LogKind.Error, "数据审核错误",
                        "系统中当前正在运算和审核的用户达到最大人数，请稍候重新尝试。", GetUserId(Context),
                        ModuleName);
                    Provider["AlertMessage"] = "系统中当前正在运算和审核的用户达到最大人数，请稍候重新尝试。";
                    // Busy-server case. Submit stored CheckId in "N" format (32 hex digits, no
                    // hyphens), which the Guid constructor accepts, and the id goes to
                    // DealCheckRecord so the record of this run is processed. If Submit never got
                    // that far, the key is null and nothing more happens.
                    var checkIdObj = Provider["CheckId"];
                    if (checkIdObj != null)
                    {
                        var checkGuid = new Guid(checkIdObj.ToString());
                        ICheckDataAccess checkDataAccess = new CheckDataAccessImpl(Context.Dao);
                        checkDataAccess.DealCheckRecord(checkGuid);
                    }
                }
                else
                {
                    // Any other exception has its message both logged and shown as it is.
                    WriteLog(LogKind.Error, "数据审核错误",
                        finishMsg.Ex.Message, GetUserId(Context),
                        ModuleName);
                    Provider["AlertMessage"] = finishMsg.Ex.Message;
                }
            }
            else if (finishMsg.FinishInfo != "success")
            {
                // No exception but a status other than success: FinishInfo itself is the error
                // text shown to the user.
                WriteLog(LogKind.Error, "数据批量审核错误", finishMsg.FinishInfo, GetUserId(Context),
                    ModuleName);
                Provider["AlertMessage"] = finishMsg.FinishInfo;
            }
            else
            {
                WriteLog(LogKind.Success, "批量审核完成", "", GetUserId(Context),
                    ModuleName);
                Provider["AlertMessage"] = "审核完成";
            }
          
        }

        #region override

        public override void Action(string name)
        {
            // Action names other than these two are ignored without any message.
            switch (name)
            {
                case "EntityCheck":
                    EntityCheck();
                    break;
                case "Submit":
                    Submit();
                    break;
            }
        }

        /// <summary>
        /// Reads the TaskInfo object stored under TaskSelectInfo. Every use below dereferences it,
        /// so it must be set before Submit or EntityCheck runs.
        /// </summary>
        public DataInputEntityTreeModel.TaskInfo TaskSelectInfo
        {
            get
            {
                return
                    ((DataInputEntityTreeModel.TaskInfo)Provider["TaskSelectInfo"]);
            }
        }

        #endregion

        private void Submit()
        {
            try
            {
                // CurStep tells which wizard page the user submitted from, and
                // SetSubmitDataToProvider fills in the choices that page left unset. A false
                // return means the error text is already in AlertMessage.
                var step = (int)Provider["CurStep"];
                if (!SetSubmitDataToProvider(step))
                {
                    return;
                }
                int taskId = Convert.ToInt32(TaskSelectInfo.TaskId);
                int fmlSchId = (int)Provider["FormulaSchemeId"];
                // The check API takes a list of scheme ids, but only the one chosen scheme is
                // passed.
                List<int> fmlSchIds = new List<int>(1) { fmlSchId };
                List<int> formIds = (List<int>)Provider["FormSelectResult"];
                // On steps 2 and 3, an empty selection was already replaced by all forms of the
                // task; on step 4 the selection is used as it was sent.
                var forms = CheckFactory.NewCheckForms(formIds, false);
                bool excuteErrorFml = (bool)Provider["ExcuteErrorFml"];
                bool excuteWarningFml = (bool)Provider["ExcuteWarningFml"];
                bool excutePromptFml = (bool)Provider["ExcutePromptFml"];
                // The kind is always All; the three Excute flags read above are passed alongside
                // it to NewAsycCheck.
                const CheckJobKind checkOption = CheckJobKind.All;
                var excuteCheckTitle = Provider["ExcuteCheckTitle"].ToString();
                var period = TaskSelectInfo.PeriodKeyData;
                var dataAreaCode = TaskSelectInfo.DataAreaCode;
                var entityKeys = (List<string>)Provider["EntitySelectKeyDatas"];

                var entitiesCountInfo = 0;
                var formsCountInfo = 0;

                // Both counts must be present and parse as integers. EntityCountInfo is never set
                // in this class, so the page must supply it; FormCountInfo is also set when
                // default forms were chosen. Example: "12" and "5" parse and start the job, while
                // a missing or non-numeric value sends the fetch-failure alert instead.
                if (Provider["EntityCountInfo"] != null
                    && int.TryParse(Provider["EntityCountInfo"].ToString(), out entitiesCountInfo)
                    && Provider["FormCountInfo"] != null
                    && int.TryParse(Provider["FormCountInfo"].ToString(), out formsCountInfo))
                {
                    var entitys = CheckFactory.NewCheckEntity(entityKeys, entitiesCountInfo);
                    var asyncCheck = CheckFactory.NewAsycCheck(taskId, period, dataAreaCode, forms,
                        fmlSchIds, excuteCheckTitle, checkOption, formsCountInfo, excuteErrorFml, excuteWarningFml, excutePromptFml);
                    var errorProcessor = CheckFactory.NewCheckErrorProcesserWithDb(asyncCheck);
                    JobState state = null;
                    try
                    {
                        // NoFormulaException is reported by itself and ends Submit before CheckId
                        // or JobGuid is written, so the page has no job id to poll.
                        state = asyncCheck.BatchRunCheck(Context, entitys, errorProcessor);
                    }
                    catch (NoFormulaException fe)
                    {
                        Provider["AlertMessage"] = fe.Message;
                        return;
                    }

                    // CheckId is stored only after the job has been created; OnCheckFinished reads
                    // it back to process the check record when the server is busy.
                    Provider["CheckId"] = asyncCheck.CheckId.ToString("N");

                    // The detail log is written before JobGuid is published, and it reads the same
                    // Provider keys that were used to start the job.
                    CreateLogRecord(Context);

                    Provider["JobGuid"] = state.Guid.ToString();   //查询审核计划执行的状态
                }
                else
                {
                    Provider["AlertMessage"] = "获取全部单位和全部表单信息出错。";
                }
            }
            catch (Exception ex)
            {
                // Any failure above, including a bad cast from a missing or mistyped Provider
                // value, ends here with only its message shown.
                Provider["AlertMessage"] = ex.Message;
            }
        }

        private bool SetSubmitDataToProvider(int step)
        {
            // This line sits outside the try, so a failure reading the task selection propagates
            // to Submit's handler instead of the catch below.
            var taskId = Convert.ToInt32(TaskSelectInfo.TaskId);
            try
            {
                // Step 2 fills in scheme, forms and options, step 3 forms and options, and step 4
                // options only; any other step changes nothing and still returns true.
                switch (step)
                {
                    case 2:
                        //防止JS没有设置
                        if ((int)Provider["FormulaSchemeId"] == -1)
                        {
                            // -1 means no scheme was chosen. GetDefaultFml throws when the user
                            // can read no scheme or none is auto-executed, and that message
                            // reaches AlertMessage through the catch.
                            var fmlSchId = FmlRunConstMethod.GetDefaultFml(taskId, Context);
                            Provider["FormulaSchemeId"] = fmlSchId;
                        }
                        var forms =
                            (List<int>)Provider["FormSelectResult"];
                        if (forms == null || forms.Count == 0)
                        {
                            // A null or empty selection becomes every form of the task, and
                            // FormCountInfo is set to match so Submit's count check passes; the
                            // list can still be empty, which gives a count of "0".
                            forms = FmlRunConstMethod.GetDefaultForms(taskId, Context);
                            Provider["FormSelectResult"] = forms;
                            Provider["FormCountInfo"] = forms.Count.ToString();
                        }
                        if (
                            Provider["ExcuteCheckTitle"] == null ||
                                string.IsNullOrEmpty(Provider["ExcuteCheckTitle"].ToString()))
                        {
                            // A blank title is taken to mean that no options were set, so all
                            // three formula kinds are switched on and a title is generated.
                            GetDefaultOption();
                        }
                        break;
                    case 3:
                        //防止没进选表单的界面
                        var formIds =
                            (List<int>)Provider["FormSelectResult"];
                        if (formIds == null || formIds.Count == 0)
                        {
                            formIds = FmlRunConstMethod.GetDefaultForms(taskId, Context);
                            Provider["FormSelectResult"] = formIds;
                            Provider["FormCountInfo"] = formIds.Count.ToString();
                        }
                        if (
                            Provider["ExcuteCheckTitle"] == null ||
                                string.IsNullOrEmpty(Provider["ExcuteCheckTitle"].ToString()))
                        {
                            GetDefaultOption();
                        }
                        break;
                    case 4:
                        if (Provider["ExcuteCheckTitle"] == null ||
                            string.IsNullOrEmpty(Provider["ExcuteCheckTitle"].ToString()))
                        {
                            GetDefaultOption();
                        }
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                Provider["AlertMessage"] = ex.Message;
                // False tells Submit to stop; the exception text is already in AlertMessage.
                return false;
            }
        }

        /// <summary>
        /// Switches on prompt, error and warning formulas and titles the run with the current local
        /// time. The format has no zero padding, so a single-digit month, day, hour, minute or
        /// second appears as one digit.
        /// </summary>
        private void GetDefaultOption()
        {
            Provider["ExcutePromptFml"] = true;
            Provider["ExcuteErrorFml"] = true;
            Provider["ExcuteWarningFml"] = true;
            var title = DateTime.Now.ToString( "yyyy-M-d H:m:s");
            Provider["ExcuteCheckTitle"] = title + " 逻辑有效性审核";
        }

        /// <summary>
        /// 校验实体
        /// </summary>
        private void EntityCheck()
        {
            // Only the selected keys plus the task's period and data area are needed;
            // FilterEntitys tags each key 1 when it is writable and -1 otherwise.
            var taskId = Convert.ToInt32(TaskSelectInfo.TaskId);
            var period = TaskSelectInfo.PeriodKeyData;
            var dataAreaCode = TaskSelectInfo.DataAreaCode;
            var entityKeys = (List<string>)Provider["EntitySelectKeyDatas"];

            AuthorityOfDataDic<string, int> filterEntitys =
                FmlRunConstMethod.FilterEntitys(Context, entityKeys.ToArray(), taskId, period, dataAreaCode);
            // The list is requested for 1, the tag FilterEntitys uses for writable keys. A null
            // result, or fewer keys than were selected, raises the alert and replaces the
            // selection with that list; when every key passes, nothing is written.
            List<string> listWithGrantRead = filterEntitys.GetListDataByAuthority(1);
            if (listWithGrantRead == null || listWithGrantRead.Count < entityKeys.Count)
            {
                //获取实体写权限
                Provider["AlertMessage"] = "所选实体中存在无权限进行运算的实体，点击确定按钮系统自动清除无权限的实体";
                Provider["EntitySelectKeyDatas"] = listWithGrantRead;
            }
        }

        private void CreateLogRecord(IContext rolContext)
        {
            // Reads back the same Provider keys Submit used, so it must run after Submit has
            // filled them in.
            var excuteCheckTitle = Provider["ExcuteCheckTitle"].ToString();
            var excuteErrorFml = (bool)Provider["ExcuteErrorFml"];
            var excuteWarningFml = (bool)Provider["ExcuteWarningFml"];
            var excutePromptFml = (bool)Provider["ExcutePromptFml"];
            var entityKeys = (List<string>)Provider["EntitySelectKeyDatas"];
            var fmlSchId = (int)Provider["FormulaSchemeId"];
            var formIds =
                (List<int>)Provider["FormSelectResult"];
            // The detail text starts with the context summary and the title, then adds task,
            // entities, formula scheme, forms and check options, separated by full-width
            // semicolons.
            StringBuilder sb =
                new StringBuilder(ConvertRolContext.ToString(rolContext, "批量审核",
                    "标题为" + excuteCheckTitle));
            sb.Append("，选择信息如下：")
                .Append(LogDetailsInfo.GetTaskInfo(TaskSelectInfo)).Append("；")
                .Append(LogDetailsInfo.GetEntitySelectedInfo(rolContext, entityKeys, TaskSelectInfo)).Append("；")
                .Append(LogDetailsInfo.GetFormulaInfo(fmlSchId)).Append("；")
                .Append(LogDetailsInfo.GetFormSelectedInfo(formIds)).Append("；")
                .Append(LogDetailsInfo.GetCheckOptionInfo(excuteErrorFml, excuteWarningFml, excutePromptFml));
            WriteLog(LogKind.Detail, "数据批量审核详细信息", sb.ToString(), GetUserId(Context), "数据批量审核"
                );
        }
    }

}
