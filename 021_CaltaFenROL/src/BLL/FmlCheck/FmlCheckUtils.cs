/*
 * Decides whether a failed formula check on uploaded data must block the upload, and builds the
 * message that explains the refusal. The public overloads all funnel into the private core
 * overload. Workflow callers pass the workflow's allowed check kinds, which are first reduced to
 * one yes/no for the formula's own kind. The core reads the task's submit check level, then any
 * stored error explanations, then the formula's submit strategy, and last the workflow or global
 * allowance. It returns true when the upload must fail.
 */
using System;
using com.miletra.expression.common;
using com.miletra.expression.nodes;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlCheck;
using CaltaFen.ROL.StaticNames.FormulaCheck;

namespace CaltaFen.ROL.BLL.FmlCheck
{
    static class FmlCheckUtils
    {
        /// <summary>
        /// Non-workflow path: the global data-state setting decides whether an explained error may
        /// still be uploaded, and the message is discarded.
        /// </summary>
        public static bool CanFmlCheckErrorMakeUploadFailed(CanFmlCheckErrorMakeUploadFailedParameters parameters)
        {
            string rMsg = "";
            return CanFmlCheckErrorMakeUploadFailed(parameters, false, false, out rMsg);
        }

        public static bool CanFmlCheckErrorMakeUploadFailed(CanFmlCheckErrorMakeUploadFailedParameters parameters, out string failedMessage)
        {
            return CanFmlCheckErrorMakeUploadFailed(parameters, false, false, out failedMessage);
        }

        /// <summary>
        /// Precondition for this and the next overload: CheckExpression.ExtraInfo must hold a
        /// FormulaInfo, or the cast throws before any check runs.
        /// </summary>
        public static bool CanFmlCheckErrorMakeUploadFailed(CanFmlCheckErrorMakeUploadFailedParameters parameters, FormulaCheckKind workFlowCheckOptions)
        {
            FormulaInfo fmlInfo = (FormulaInfo)parameters.CheckExpression.ExtraInfo;
            bool canUploadIfExplainedInWorkflow = CanUploadIfExplainedInWorkflow(workFlowCheckOptions, fmlInfo.CheckKind);
            string rMsg = "";
            return CanFmlCheckErrorMakeUploadFailed(parameters, true, canUploadIfExplainedInWorkflow, out rMsg);
        }

        public static bool CanFmlCheckErrorMakeUploadFailed(CanFmlCheckErrorMakeUploadFailedParameters parameters, FormulaCheckKind workFlowCheckOptions, out string failedMessage)
        {
            FormulaInfo fmlInfo = (FormulaInfo)parameters.CheckExpression.ExtraInfo;
            bool canUploadIfExplainedInWorkflow = CanUploadIfExplainedInWorkflow(workFlowCheckOptions, fmlInfo.CheckKind);
            return CanFmlCheckErrorMakeUploadFailed(parameters, true, canUploadIfExplainedInWorkflow, out failedMessage);
        }

        /// <summary>
        /// Maps the workflow flags to this formula's kind. Example: options Warning|Error with a
        /// Hint formula tests the Hint bit, finds it clear and returns false.
        /// </summary>
        private static bool CanUploadIfExplainedInWorkflow(FormulaCheckKind workFlowCheckOptions, FormulaCheckKind fmlCheckType)
        {
            //workFlowCheckOptions指工作流设置-上报工作流配置-公式检查-允许上报错误
            if (workFlowCheckOptions == FormulaCheckKind.None)
            {
                // With no kinds enabled, nothing explained may be uploaded in a workflow.
                return false;
            }
            //按公式类型（错误、警告、提示）看是否需要可上报
            switch (fmlCheckType)
            {
                case FormulaCheckKind.Hint:
                    return (workFlowCheckOptions & FormulaCheckKind.Hint) == FormulaCheckKind.Hint;
                case FormulaCheckKind.Warning:
                    return (workFlowCheckOptions & FormulaCheckKind.Warning) == FormulaCheckKind.Warning;
                case FormulaCheckKind.Error:
                    return (workFlowCheckOptions & FormulaCheckKind.Error) == FormulaCheckKind.Error;
            }
            // A check kind other than Hint, Warning or Error is treated as uploadable.
            return true;
        }

        /// <summary>
        /// When the result is false, failedMessage is always empty, because a message is only set
        /// on the paths that return true.
        /// </summary>
        private static bool CanFmlCheckErrorMakeUploadFailed(CanFmlCheckErrorMakeUploadFailedParameters parameters, bool isWorkflow, bool canUploadIfExplainedInWorkflow, out string failedMessage)
        {
            bool strategyLimitUpload = false;
            //公式检查类型（错误、警告、提示）
            FormulaInfo fmlInfo = (FormulaInfo) parameters.CheckExpression.ExtraInfo;
            int taskId = parameters.TaskId;
            // Throws ArgumentException when no task has this ID, so the caller must pass an
            // existing task.
            TaskSubmitCheckLevel submitCheckLevel = GetTaskSubmitCheckLevelByTaskId(taskId);
            var currentDimValues = parameters.CurrentDimValues;
            var checkDataAccess = new CheckDataAccessImpl(parameters.Context.Dao);
            bool failed = false;
            string messageType = "";
            string message = "";
            // A stricter kind needs a broader task level to pass outright. Hint passes at All,
            // Hint or Warning, Warning passes at Warning or All, and Error passes only at All.
            // Example: task level Warning with an Error formula leaves strategyLimitUpload false,
            // so the explanation checks below decide.
            switch (fmlInfo.CheckKind)
            {
                case FormulaCheckKind.Hint:
                    strategyLimitUpload = submitCheckLevel == TaskSubmitCheckLevel.All || submitCheckLevel == TaskSubmitCheckLevel.Hint || submitCheckLevel == TaskSubmitCheckLevel.Warning;
                    messageType = FormulaCheckKindName.Hint;
                    break;
                case FormulaCheckKind.Warning:
                    strategyLimitUpload = submitCheckLevel == TaskSubmitCheckLevel.Warning || submitCheckLevel == TaskSubmitCheckLevel.All;
                    messageType = FormulaCheckKindName.Warning;
                    break;
                case FormulaCheckKind.Error:
                    strategyLimitUpload = submitCheckLevel == TaskSubmitCheckLevel.All;
                    messageType = FormulaCheckKindName.Error;
                    break;
            }
            //工作流审核中的公式检查的错误，禁止上报
            // 以任务级别看是否需要可上报
            if (!strategyLimitUpload)
            {
                //此处允许错误相对工作流有三层判断：1）

                //公式定义检查策略（错误、警告、提示为true：必须审核通过；false：可以填写出错说明）
                bool mustSubmitSuccess = fmlInfo.FormulaDefine.SubmitCheckStrategy == SubmitCheckStrategy.MustSubmitSuccess;
                var checkErrorExplainInfos = new System.Collections.Generic.Dictionary<string, CheckErrorExplainInfo>();
                // Explanations are looked up by entity key, formula ID, the current dimension
                // values as text and the expression's wildcard value, so an explanation only
                // counts for this exact cell context.
                checkErrorExplainInfos = checkDataAccess.GetErrorExplain(Convert.ToString(parameters.EntityKey), fmlInfo.FmlId, currentDimValues.ToString(), parameters.CheckExpression.WildcardValue, true);
                // Starts false, so every branch that does not grant permission falls into the
                // blocking test below.
                bool canUploadIfExplained = false;
                //没有填写出错说明，则直接禁止上报
                if (checkErrorExplainInfos.Count <= 0)
                {
                    // No stored explanation blocks the upload whatever the workflow or global
                    // settings say.
                    message = string.Format("存在没有填写出错说明的【{0}】错误，不能上报。", messageType);
                    failed = true;
                }
                else
                {
                    //若出错说明策略限制必须通过，则禁止上报
                    if (mustSubmitSuccess)
                    {
                        message = string.Format("【{0}】公式必须审核通过，不能上报。", messageType);
                        failed = true;
                    }
                    else
                    {
                        //   2）若配置了允许错误保存但禁止上报则禁止上报，若允许上报，则可以继续进入工作流

                        //工作流中上报的公式检查错误是否可以上报（工作流设置-上报工作流配置-公式检查），以工作流级别看是否需要可上报
                        //workFlowCheckOptions指工作流设置-上报工作流配置-公式检查-允许上报错误
                        if (isWorkflow)
                        {
                            canUploadIfExplained = canUploadIfExplainedInWorkflow;
                        }
                        else//任务状态中查询公式检查的错误是否可以上报（系统设置-全局设置-数据状态设置-允许上报错误）
                        {
                            // The global setting is checked per check kind and per task.
                            canUploadIfExplained = DataOptions.CanUploadIfExplained(fmlInfo.CheckKind, taskId);
                        }

                        if (!canUploadIfExplained)
                        {
                            message = string.Format("【{0}】填写了出错说明也不允许上报，不能上报。", messageType);
                        }
                    }
                }
                // Also catches the path where explanations exist but the allowance is off, which
                // sets a message without setting failed.
                if (failed || !canUploadIfExplained)
                {
                    failedMessage = message;
                    return true;
                }
            }
            failedMessage = message;
            return false;
        }

        /// <summary>
        /// A new view-definitions manager is created on each call, so each evaluation queries the
        /// task definition again.
        /// </summary>
        static TaskSubmitCheckLevel GetTaskSubmitCheckLevelByTaskId(int taskId)
        {
            IViewDefinitionsManager viewMgr = ViewDefinitionsManagerFactory.NewInstance();
            IRunTimeViewController rt = viewMgr.GetRuntimeViewController();
            TaskDefine task = rt.QueryTaskDefine(taskId);
            if (task == null)
            {
                throw new ArgumentException(string.Format("没有任务ID为{0}的任务！", taskId));
            }
            return task.SubmitCheckLevel;
        }
    }

    /// <summary>
    /// Bundles the inputs of the check so the overloads keep short signatures.
    /// </summary>
    public class CanFmlCheckErrorMakeUploadFailedParameters
    {
        public CanFmlCheckErrorMakeUploadFailedParameters(CheckExpression checkExpression, CaltaFen.Nep.IContext context,
            int taskId, INameValueProvider currentDimValues, string entityKey)
        {
            CheckExpression = checkExpression;
            Context = context;
            TaskId = taskId;
            CurrentDimValues = currentDimValues;
            EntityKey = entityKey;
        }

        /// <summary>
        /// Getters are internal while setters are public, so code outside this assembly can fill
        /// the object but only this assembly reads it.
        /// </summary>
        public CheckExpression CheckExpression { internal get; set; }
        public CaltaFen.Nep.IContext Context { internal get; set; }
        public int TaskId { internal get; set; }
        public INameValueProvider CurrentDimValues { internal get; set; }
        public string EntityKey { internal get; set; }
    }
}
