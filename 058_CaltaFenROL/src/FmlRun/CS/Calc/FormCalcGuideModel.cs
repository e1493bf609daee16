/*
 * Runs the formula batch-calculation wizard: it checks that the task period is open, narrows the
 * chosen entities, and fills defaults for the current wizard step. Submit then builds
 * FmlCalcParams and an entity map from Provider slots, prepares a formula batch runner for the
 * data area, executes it, writes a detail log and stores the job's Guid in the "JobGuid" slot. A
 * listener registered in Load for "ProcessModel" messages logs the outcome and sets the alert. All
 * state passes through Provider slots named in FormCalcGuideModelConst.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.ModelDefine.CheckCal;
using CaltaFen.ROL.FmlRun.Common;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.StaticNames;
using CaltaFen.Nep;
using FormCalcGuideConst = CaltaFen.ROL.FmlRun.CS.Calc.FormCalcGuideModelConst;

namespace CaltaFen.ROL.FmlRun.CS.Calc {
    public class FormCalcGuideModel : Model {
        private static readonly string ModuleName = "数据批量运算";
        public override void Load() {
            base.Load();
            // The listener is what turns the finish message into a log entry and an alert for the
            // user.
            this.RegMessageListener("ProcessModel",
                new MessageListener(OnCalcFinished));
        }

        private int GetUserId(IContext context) {
            var rolContext = Nep.Context.GetRolContext(Context);
            return rolContext.UserID;
        }

        private void WriteLog(LogKind logKind, string desc, string detail, int userId, string moduleName) {
            Context.LogInsideTransaction(LogUtils.NewLogInfo
            (logKind, desc, detail, userId, moduleName));
        }

        /// <summary>
        /// msg must be a MsgCheckFinish; only the exact string "success" counts as a good run, and
        /// any other FinishInfo is shown to the user as the error text.
        /// </summary>
        private void OnCalcFinished(string modelname, object msg) {

            MsgCheckFinish msgCheckFinish = (MsgCheckFinish)msg;
            if (msgCheckFinish.FinishInfo != "success") {
                WriteLog(LogKind.Error, "数据批量运算出错", msgCheckFinish.FinishInfo, GetUserId(Context), ModuleName);
                Provider[FormCalcGuideConst.AlertMessage] = msgCheckFinish.FinishInfo;
            } else {
                WriteLog(LogKind.Info, "数据批量运算向导完成", "", GetUserId(Context), ModuleName);
                Provider[FormCalcGuideConst.AlertMessage] = "运算完成";
            }
        }

        public override void Action(string name) {
            switch (name) {
                case FormCalcGuideConst.ActionSubmit:
                    Submit();
                    break;
                case FormCalcGuideConst.ActionEntityCheck:
                    EntityCheck();
                    break;
                case FormCalcGuideConst.ActionTaskCheck:
                    TaskCheck();
                    break;
            }
        }

        public DataInputEntityTreeModel.TaskInfo TaskSelectInfo {
            get {
                return (DataInputEntityTreeModel.TaskInfo)Provider[FormCalcGuideConst.TaskSelectInfo];
            }
        }

        /// <summary>
        /// As in the batch-delete form, a closed period only sets an alert and blocks nothing here.
        /// </summary>
        private void TaskCheck() {
            int taskId = Convert.ToInt32(TaskSelectInfo.TaskId);
            string period = TaskSelectInfo.PeriodKeyData;
            //查询任务是否允许填报
            bool canWrite = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().IsCurrentPeriodCanWrite(taskId, period);
            if (!canWrite)
            {
                Provider[FormCalcGuideConst.AlertMessage] = "当前任务在此时期下填报功能关闭，不能进行批量运算操作。";
            }
        }

        private void EntityCheck()
        {
            int taskId = Convert.ToInt32(TaskSelectInfo.TaskId);
            string period = TaskSelectInfo.PeriodKeyData;
            string dataArea = TaskSelectInfo.DataAreaCode;
            List<string> entityKeys = (List<string>)Provider[FormCalcGuideConst.EntitySelectKeyDatas];
            //过滤出有权限的实体
            AuthorityOfDataDic<string, int> dic = FmlRunConstMethod.FilterEntitys(
                Context, entityKeys.ToArray(), taskId, period, dataArea);
            List<string> filteredEntityKeys = dic.GetListDataByAuthority(1);
            // A null list means no selected entity is writable; it is stored back, so the
            // selection slot becomes null.
            if (filteredEntityKeys == null)
            {
                //所有已选择实体都没有权限
                Provider[FormCalcGuideConst.AlertMessage] = "所有已选择实体都没有权限进行运算，请重新选择。";
                Provider[FormCalcGuideConst.EntitySelectKeyDatas] = filteredEntityKeys;
                return;
            }
            string hasEntityOnlyUploadPartialFormMessage;
            // When some entity has only part of its forms uploaded, the method stops with that
            // message. The selection slot is then left as it was, without the filtering that
            // follows.
            if (CheckCalInfo.HasEntityOnlyUploadPartialForm(Context, filteredEntityKeys, taskId, period, dataArea, out hasEntityOnlyUploadPartialFormMessage))
            {
                //选择实体有打特例，部分提交
                Provider[FormCalcGuideConst.AlertMessage] = hasEntityOnlyUploadPartialFormMessage;
                return;
            }
            string warning = FmlRunConstMethod.GetNoWriteEntityWarning(dic.GetListDataByAuthority(-1), taskId, Context);
            string notRepotedEntityWarning = string.Empty;
            string dataAreaCode = TaskSelectInfo.DataAreaCode;
            // Only entities not yet uploaded remain for the run; the joined warning replaces any
            // earlier alert even when both parts are empty.
            List<string> unUploadEntitys = CheckCalInfo.GetUnUpLoadEntitys(filteredEntityKeys, taskId, period, dataAreaCode, Context, out notRepotedEntityWarning);
            string msg = warning + notRepotedEntityWarning;
            Provider[FormCalcGuideConst.AlertMessage] = msg;
            Provider[FormCalcGuideConst.EntitySelectKeyDatas] = unUploadEntitys;
        }
    
        /// <summary>
        /// Defaults are filled first because PrepareCalParams, GetSelectEntityInfo and
        /// CreateLogRecord cast those slots directly. If filling the defaults throws, the alert
        /// holds the message and no run starts.
        /// </summary>
        private void Submit() {
            int step = (int)Provider[FormCalcGuideConst.CurStep];
            if (!SetSubmitDataToProvider(step)) {
                return;
            }

            FmlCalcParams runParams = PrepareCalParams();
            Dictionary<int, IList> entityInfo = GetSelectEntityInfo();
            var title = Provider[FormCalcGuideConst.ExcuteCalTitle].ToString();
            string dataArea = TaskSelectInfo.DataAreaCode;
            var batchRunner = DefaultDataAccessProvider.NewFormulaBatchRunner(Context);
            batchRunner.Prepare(dataArea, runParams);
            // The returned state carries the Guid that is stored below under "JobGuid" so the job
            // can be followed.
            var state = batchRunner.BatchExecute(entityInfo, title);
            // The detail log is written only after BatchExecute returns, so a run that throws here
            // leaves no detail record.
            CreateLogRecord(Context);
            Provider["JobGuid"] = state.Guid.ToString();
        }

        /// <summary>
        /// Fills only what the given wizard step may have left empty: step 2 fills the scheme,
        /// forms and options, step 3 the forms and options, and step 4 only the options. Any other
        /// step number changes nothing. Returns false, with the exception text in the alert, when a
        /// default lookup throws.
        /// </summary>
        private bool SetSubmitDataToProvider(int step)
        {
            int taskId = Convert.ToInt32(TaskSelectInfo.TaskId);
            int defaultFmlId;
            List<int> formIds;
            try
            {
                switch (step)
                {
                    case 2:
                        // 编辑公式方案Id和表单Id集合
                        if ((int)Provider[FormCalcGuideConst.FormulaSchemeId] == -1)
                        {
                            defaultFmlId = FmlRunConstMethod.GetDefaultFml(taskId, Context);
                            Provider[FormCalcGuideConst.FormulaSchemeId] = defaultFmlId;
                        }
                        formIds = (List<int>)Provider[FormCalcGuideConst.FormSelectResult];
                        if (formIds == null || formIds.Count == 0)
                        {
                            formIds = FmlRunConstMethod.GetDefaultForms(taskId, Context);
                            Provider[FormCalcGuideConst.FormSelectResult] = formIds;
                        }
                        // An empty or missing title is taken to mean the options were never set,
                        // so GetDefaultOption resets both calculation switches and the title
                        // together.
                        if (Provider[FormCalcGuideConst.ExcuteCalTitle] == null || string.IsNullOrEmpty(
                            (Provider[FormCalcGuideConst.ExcuteCalTitle]).ToString()))
                        {
                            GetDefaultOption();
                        }
                        break;
                    case 3:
                        formIds = (List<int>)Provider[FormCalcGuideConst.FormSelectResult];
                        if (formIds == null || formIds.Count == 0)
                        {
                            formIds = FmlRunConstMethod.GetDefaultForms(taskId, Context);
                            Provider[FormCalcGuideConst.FormSelectResult] = formIds;
                        }
                        if (Provider[FormCalcGuideConst.ExcuteCalTitle] == null || string.IsNullOrEmpty(
                            (Provider[FormCalcGuideConst.ExcuteCalTitle]).ToString()))
                        {
                            GetDefaultOption();
                        }
                        break;
                    case 4:
                        if (Provider[FormCalcGuideConst.ExcuteCalTitle] == null || string.IsNullOrEmpty(
                            (Provider[FormCalcGuideConst.ExcuteCalTitle]).ToString()))
                        {
                            GetDefaultOption();
                        }
                        break;
                }
            }
            catch (Exception e)
            {
                Provider[FormCalcGuideConst.AlertMessage] = e.Message;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Turns on both automatic and manual formulas and builds a title from the local time, with
        /// unpadded month, day, hour, minute and second fields, followed by a fixed suffix.
        /// </summary>
        private void GetDefaultOption() {
            Provider[FormCalcGuideConst.ExcuteAutoFml] = true;
            Provider[FormCalcGuideConst.ExcuteUnAutoFml] = true;
            string now = System.DateTime.Now.ToString("yyyy-M-d H:m:s");
            Provider[FormCalcGuideConst.ExcuteCalTitle] = now + " 逻辑有效性运算";
        }

        /// <summary>
        /// Joins the task, entity, formula scheme, form and option descriptions with full-width
        /// separators into one detail entry. The two bool casts fail unless the user or
        /// GetDefaultOption has set those slots.
        /// </summary>
        private void CreateLogRecord(IContext iContext) {
            //任务选择信息、实体信息
            List<string> entityselectKey = (List<string>)Provider[FormCalcGuideConst.EntitySelectKeyDatas];
            int formulaId = (int)Provider[FormCalcGuideConst.FormulaSchemeId];
            List<int> formIds = (List<int>)Provider[FormCalcGuideConst.FormSelectResult];
            bool autoExec = (bool)Provider[FormCalcGuideConst.ExcuteAutoFml];
            bool manualExec = (bool)Provider[FormCalcGuideConst.ExcuteUnAutoFml];
            string exTitle = Provider[FormCalcGuideConst.ExcuteCalTitle].ToString();
            StringBuilder sb = new StringBuilder(ConvertRolContext.ToString(iContext, "批量运算", "标题为" + exTitle));
            sb.Append("，选择信息如下：").Append(LogDetailsInfo.GetTaskInfo(this.TaskSelectInfo))
                .Append("；").Append(LogDetailsInfo.GetEntitySelectedInfo(iContext, entityselectKey, this.TaskSelectInfo))
                .Append("；").Append(LogDetailsInfo.GetFormulaInfo(formulaId))
                .Append("；").Append(LogDetailsInfo.GetFormSelectedInfo(formIds))
                .Append("；").Append(LogDetailsInfo.GetCalcOptionInfo(autoExec, manualExec));
            WriteLog(LogKind.Info, "数据批量运算详细信息", sb.ToString(), GetUserId(Context), "数据批量运算");
        }

        /// <summary>
        /// Maps each view id to its key list: the entity view to the selected keys, and the period
        /// view to a one-item list holding the current period. The two view ids must differ, since
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        private Dictionary<int, IList> GetSelectEntityInfo() {
            int entityViewId = (int)Provider[FormCalcGuideConst.EntityViewId];
            //entityKeyDatas
            List<string> entityKeyDatas = (List<string>)Provider[FormCalcGuideConst.EntitySelectKeyDatas];
            Dictionary<int, IList> entitys = new Dictionary<int, IList>();
            entitys.Add(entityViewId, entityKeyDatas);
                //periods
            List<string> periods = new List<string>();
            periods.Add(this.TaskSelectInfo.PeriodKeyData);
            entitys.Add(Convert.ToInt32(this.TaskSelectInfo.PeriodViewId), periods);

            return entitys;
        }

        /// <summary>
        /// Copies the chosen scheme, form list and the two run switches from the Provider into
        /// FmlCalcParams; the form list is passed as it stands.
        /// </summary>
        private FmlCalcParams PrepareCalParams() {
            int taskId = Convert.ToInt32(TaskSelectInfo.TaskId);
            //拿下批量运算被选中的公式方案号和表单组
            //公式方案
            int formulaSchemeId = (int)Provider[FormCalcGuideConst.FormulaSchemeId];
            //表单组
            List<int> curFormIds = (List<int>)Provider[FormCalcGuideConst.FormSelectResult];
            //首选项值
            FmlCalcParams calcParams = new FmlCalcParams(taskId, formulaSchemeId);
            calcParams.RunFormIds = curFormIds;
            //自动运算是否需要被计算
            calcParams.RunAutoCalc = (bool)Provider[FormCalcGuideConst.ExcuteAutoFml];
            //手动运算是否需要被计算
            calcParams.RunManualCalc = (bool)Provider[FormCalcGuideConst.ExcuteUnAutoFml];
            return calcParams;
        }
    }
}
