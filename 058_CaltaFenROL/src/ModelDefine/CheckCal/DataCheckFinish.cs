/*
 * Runs the final step of the check wizard. It refreshes the form-scheme step like the calculation
 * wizard does, builds the step results, and puts the selected entities in session. It takes the
 * entity and form totals from the model's provider, builds form, entity and batch-check objects,
 * and starts the check. It then stores the new check id in domain state, logs, tells the page to
 * show progress and poll, and returns the job guid. PrepareAllInfos must run before anything reads
 * the fields.
 */
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model;
using System.Web;
using CaltaFen.ROL.UI.Model.Common;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.ModelDefine.CheckCal.Check.Model;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class DataCheckFinish : IFinishWizard
    {
        /// <summary>
        /// Per-call state set by PrepareAllInfos and read by DealLastStep and CreateLogRecord.
        /// </summary>
        private PeriodTaskStepResult _periodTaskStepResult;
        private EntityStepResult _entityStepResult;
        private FormulaStepResult _formulaStepResult;
        private FormStepResult _formStepResult;
        private CheckOptionStepResult _checkOptionResult;

        private void PrepareAllInfos(StepInfo[] allStepInfo, CaltaFen.Nep.IContext iContext)
        {
            _periodTaskStepResult = new PeriodTaskStepResult(allStepInfo);
            _entityStepResult = new EntityStepResult(allStepInfo, iContext, _periodTaskStepResult.Period);
            _formulaStepResult = new FormulaStepResult(allStepInfo, iContext);
            _formStepResult = new FormStepResult(allStepInfo, iContext);
            _checkOptionResult = new CheckOptionStepResult(allStepInfo, iContext);
        }


        public object DealLastStep(StepInfo[] allStepInfo, CaltaFen.Nep.IContext iContext, Model model)
        {
            //重新获取一下“套表选择”步骤的值
            int formSchemeId;
            if (ModuleInitPara.InitParam.TryGetDefaultFmlId(model, out formSchemeId))
            {
                // Step 3 is replaced before PrepareAllInfos reads the step array, so the step
                // results see the default scheme id.
                allStepInfo[3] = new StepInfo(3, new object[] { formSchemeId });
            }
            PrepareAllInfos(allStepInfo, iContext);


            // Uses HttpContext.Current, so this needs a live request with session state.
            HttpContext.Current.Session["CheckEntityInfos"] = _entityStepResult.Entitys;
            string checkTitle = _checkOptionResult.CheckTitle;
            // The cast to IManagerFormProvider throws if the model's provider does not implement
            // it. Both totals are read from it.
            int countAll = ((IManagerFormProvider)model.Provider).TotalEntityCount;
            //要知道一共选择了多少表
            int countAllV = ((IManagerFormProvider)model.Provider).TotalFormCount;
            List<int> fordd = _formulaStepResult.FmlSchemeId.ToList();
            ICheckForms iccs = CheckFactory.NewCheckForms(_formStepResult.Forms, false);
            ICheckEntitys ice = CheckFactory.NewCheckEntity(_entityStepResult.Entitys, countAll);
            // The three severity flags come from the option step, so only the chosen kinds of
            // formula are checked.
            BatchCheck bc = CheckFactory.NewBatchCheck(_periodTaskStepResult.TaskId,
                                                       _periodTaskStepResult.Period,
                                                       _periodTaskStepResult.DataAreaCode,
                                                       iccs,
                                                       fordd,
                                                       checkTitle,
                                                       CheckJobKind.CheckEntity,
                                                       countAllV,
                                                       _checkOptionResult.IsCheckError,
                                                       _checkOptionResult.IsCheckWarning,
                                                       _checkOptionResult.IsCheckPrompt);
            JobState state = bc.BatchRunCheck(model.Context, ice);
            // CheckId is read after BatchRunCheck, and domain state keeps it under
            // TheCheckIdAfterCheck.
            model.Domain.UserState[CheckEntityResultParam.TheCheckIdAfterCheck] = bc.CheckId;
            CreateLogRecord(iContext);
            model.SendMessage(new MsgPopProcess());
            // The poll interval is 1500 here. Unlike the calculation finish, the log is written
            // before the messages are sent.
            model.SendMessage(new MsgTimerStartEnd(1500, state.Guid));
            return state.Guid;
        }

        private void CreateLogRecord(CaltaFen.Nep.IContext iContext)
        {
            StringBuilder logContent = new StringBuilder(ConvertRolContext.ToString(iContext, "批量审核", "标题为" + _checkOptionResult.CheckTitle));
            logContent.Append("，选择信息如下：")
                .Append(_periodTaskStepResult).Append("；")
                .Append(_entityStepResult).Append("；")
                .Append(_formulaStepResult).Append("；")
                .Append(_formStepResult).Append("；")
                .Append(_checkOptionResult);
            iContext.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.TaskIntoLog, "数据批量审核详细信息",
                                                        logContent.ToString(), GetUserId(iContext),
                                                         "数据批量审核"));
        }

        private static int GetUserId(CaltaFen.Nep.IContext context)
        {
            CaltaFen.Framework.ROLContext rolContext = CaltaFen.Nep.Context.GetRolContext(context);
            return rolContext.UserID;
        }

    }
}
