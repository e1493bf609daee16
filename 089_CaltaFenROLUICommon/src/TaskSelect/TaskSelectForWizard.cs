/*
 * Task and period selector used as one wizard step. It remembers the last selection passed to
 * SendTaskSelectMessage. When the wizard asks for this step's result through MsgCtrlResultRequest,
 * it validates and submits the selection, optionally checks that the chosen period is writable for
 * the module type, and replies with MsgCtrlResultResponse. The module type also narrows the task
 * list, and the configured task groups narrow the tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.EntityTree.Msg;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Common.Salve;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Common.Wizard.Msg;

namespace CaltaFen.ROL.UI.Common.TaskSelect
{
    public class TaskSelectForWizardProvider : TaskSelectProvider, ITaskSelectForWizardProvider
    {
        /// <summary>
        /// Must equal the StepNum in wizard messages; requests for other steps are ignored.
        /// </summary>
        public int StepNum { get; set; }

        /// <summary>
        /// 模块类型
        /// </summary>
        public string TaskSelectType { get; set; }
    }

    [CaltaFen.ROL.UI.Model.Common.ModelAttribute]
    public class TaskSelectForWizard : TaskSelectModelBase<ITaskSelectForWizardProvider>
    {
        public const string Title = "分析任务时期选择";

        public static string StepModelName
        {
            get { return "UIWizardStepFormTaskSelect"; }
        }

        public TaskSelectForWizard(string name, CaltaFen.ROL.UI.Model.Model.ScopeCode scope)
            : base(name, scope) { }

        /// <summary>
        /// Set only by SendTaskSelectMessage and read when answering a result request, so a
        /// selection must have been sent before the period check uses it.
        /// </summary>
        CaltaFen.ROL.UI.EntityTree.MSGTaskSelect _msgTaskSelect;

        public override void OnInit(System.Web.HttpContext context)
        {
            base.OnInit(context);

            // Only result requests are handled here; the answer is sent as MsgCtrlResultResponse,
            // which StepForm listens for.
            this.Register<MsgCtrlResultRequest>(OnCtrlResultRequest);
        }

        protected override string[] GetFilterGroupNames()
        {
            string taskGroup = string.Empty;
            bool isSetGroup = CaltaFen.ROL.UI.Common.Wizard.ModuleInitPara.InitParam.TryGetDefaultTaskGroup(this, out taskGroup);
            // TryGetDefaultTaskGroup returns true only for a non-empty value other than "default",
            // and that value is split on semicolons into group names.
            if (isSetGroup)
            {
                return taskGroup.Split(';');
            }
            else
            {
                return base.GetFilterGroupNames();
            }
        }

        /// <summary>
        /// 分析任务：将没有配置公式的任务过滤掉
        /// </summary>
        protected override IList<TaskDefine> FilterTasks(IList<TaskDefine> taskDefines)
        {
            // Null or empty input is returned unchanged. For Analysis, only tasks with UseAnal set
            // are kept: five tasks of which two use analysis give a list of two. Other types use
            // the base filter.
            if(taskDefines == null || taskDefines.Count == 0)
	        {
                return taskDefines;
	        }
            IList<TaskDefine> dstDefines = new List<TaskDefine>(taskDefines.Count);
            string taskSelectType = this.Provider.TaskSelectType;
            switch (taskSelectType)
            {
                case "Analysis":
                    foreach (TaskDefine def in taskDefines)
                    {
                        if (def.UseAnal)
                        {
                            dstDefines.Add(def);
                        }
                    }

                    return dstDefines;
                default:
                    return base.FilterTasks(taskDefines);
            }
        }

        private void OnCtrlResultRequest(object sender, MsgCtrlResultRequest msg)
        {
            if (msg.StepNum == this.Provider.StepNum)
            {
                try
                {
                    string errMsg = string.Empty;
                    // A failed check ends the step with a null result and the check's message.
                    if (!CheckTaskSelectResult(out errMsg))
                    {
                        MsgCtrlResultResponse msgRes = new MsgCtrlResultResponse(msg.StepNum, null, errMsg);
                        this.SendMessage(msgRes);
                        return;
                    }
                    Submit(false);
                    // The writable check runs only for module types the table marks as writable. A
                    // period that is not writable keeps the selection as the result but adds the
                    // warning text.
                    if (TaskSelectCanWrite.JudgeWrite(this.Provider.TaskSelectType))
                    {
                        bool isCan = Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().IsCurrentPeriodCanWrite(_msgTaskSelect.TaskId, _msgTaskSelect.PeriodKeyData);
                        if (!isCan)
                        {
                            errMsg = TaskSelectCanWrite.WarningStr(this.Provider.TaskSelectType);
                        }
                    }

                    MsgCtrlResultResponse msgResult = new MsgCtrlResultResponse(msg.StepNum, this._msgTaskSelect, errMsg);

                    this.SendMessage(msgResult);
                }
                catch (Exception ex)
                {
                    // Any exception becomes a response with a null result and the exception
                    // message, so the wizard still gets an answer.
                    this.SendMessage(new MsgCtrlResultResponse(msg.StepNum, null, ex.Message));
                }
            }
        }

        protected override void SendTaskSelectMessage(CaltaFen.ROL.UI.EntityTree.MSGTaskSelect msgTaskSelect, JsonObject args)
        {
            this._msgTaskSelect = msgTaskSelect;
            base.SendTaskSelectMessage(msgTaskSelect, args);
        }
    }
}
