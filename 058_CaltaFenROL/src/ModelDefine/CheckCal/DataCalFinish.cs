/*
 * Runs the final step of the calculation wizard. If a default formula scheme id exists, it
 * replaces step 3 with it. It then builds each step's result from the step infos, turns them into
 * FmlCalcParams and an entity/period selection, and starts a batch run. It tells the page to show
 * progress and poll the job, writes a log entry, and returns the job guid. The fields are set by
 * PrepareArgs on each call and read by the other helpers, so PrepareArgs must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.FmlCheck.CheckBusiness;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public class DataCalFinish : IFinishWizard
    {
        /// <summary>
        /// Per-call state: PrepareArgs overwrites all five, and the other private methods only read
        /// them.
        /// </summary>
        private PeriodTaskStepResult _periodTaskStepResult;
        private EntityStepResult _entityStepResult;
        private FormulaStepResult _formulaStepResult;
        private FormStepResult _formStepResult;
        private CalOptionResult _calOptionResult;


        public object DealLastStep(StepInfo[] allStepInfo, CaltaFen.Nep.IContext iContext, Model model)
        {
            //重新获取一下“套表选择”步骤的值
            int formSchemeId;
            if (ModuleInitPara.InitParam.TryGetDefaultFmlId(model, out formSchemeId))
            {
                // Index 3 is the form-scheme step, so allStepInfo must have at least four entries.
                allStepInfo[3] = new StepInfo(3, new object[] { formSchemeId });
            }
            PrepareArgs(allStepInfo, iContext);
            FmlCalcParams fmlCalcParams = PrepareCalParams(allStepInfo);
            Dictionary<int, IList> dicSelectEntity = GetSelectEntityInfo(allStepInfo);
            string title = _calOptionResult.CalTitle;
            
            IFormulaBatchRunner formulaBatchRunner = DefaultDataAccessProvider.NewFormulaBatchRunner(iContext);
            // Prepare must come before BatchExecute, because the runner needs the data area and
            // parameters before it can run.
            formulaBatchRunner.Prepare(_periodTaskStepResult.DataAreaCode,fmlCalcParams);
            CaltaFen.ROL.DataAccess.State.JobState state = formulaBatchRunner.BatchExecute(dicSelectEntity, title);
            model.SendMessage(new MsgPopProcess());
            // The page polls the job every 500 with the returned guid, after the progress popup
            // has been asked to open.
            model.SendMessage(new MsgTimerStartEnd(500, state.Guid));
            //日志
            CreateLogRecord(iContext);
            return state.Guid;
        }

        private void PrepareArgs(StepInfo[] allStepInfo, CaltaFen.Nep.IContext iContext)
        {
            _periodTaskStepResult = new PeriodTaskStepResult(allStepInfo);
            // The period step is built first because the entity step needs its Period.
            _entityStepResult = new EntityStepResult(allStepInfo, iContext, _periodTaskStepResult.Period);
            _formulaStepResult = new FormulaStepResult(allStepInfo, iContext);
            _formStepResult = new FormStepResult(allStepInfo, iContext);
            _calOptionResult = new CalOptionResult(allStepInfo, iContext);
        }

        private Dictionary<int, IList> GetSelectEntityInfo(StepInfo[] allStepInfo)
        {
            Dictionary<int, IList> dicSelectEntity = new Dictionary<int, IList>();
            // Entities go under the entity view id and the single period under the period view id.
            // Dictionary.Add throws if the two ids are equal.
            dicSelectEntity.Add(_entityStepResult.EntityViewId,_entityStepResult.Entitys);
            List<string> period = new List<string>();
            period.Add(_periodTaskStepResult.Period);
            dicSelectEntity.Add(_periodTaskStepResult.PeriodViewId,period);
            return dicSelectEntity;
        }

        private FmlCalcParams PrepareCalParams(StepInfo[] allStepInfo)
        {

            // The first scheme id is the main scheme, so at least one id is needed. RunSchemeIds
            // below gets the full list, including that first one.
            FmlCalcParams fmlCalcParams = new FmlCalcParams(_periodTaskStepResult.TaskId, _formulaStepResult.FmlSchemeId[0]);
            fmlCalcParams.RunFormIds = _formStepResult.Forms;
            // The auto and manual flags are set separately, so both, one or neither kind of
            // formula may run.
            fmlCalcParams.RunAutoCalc = _calOptionResult.IsAuto;
            fmlCalcParams.RunManualCalc = _calOptionResult.IsNotAuto;
            fmlCalcParams.RunSchemeIds = _formulaStepResult.FmlSchemeId.ToList<int>();
            return fmlCalcParams;
        }


        private void CreateLogRecord(CaltaFen.Nep.IContext iContext)
        {
            // The log text is the context summary and title, then each step result's ToString,
            // joined by "；".
            StringBuilder logContent = new StringBuilder(ConvertRolContext.ToString(iContext, "批量运算", "标题为：" + _calOptionResult.CalTitle));
            logContent.Append("，选择信息如下：").Append(_periodTaskStepResult).Append("；");
            logContent.Append(_entityStepResult).Append("；");
            logContent.Append(_formulaStepResult).Append("；");
            logContent.Append(_formStepResult).Append("；");
            logContent.Append(_calOptionResult);
            iContext.LogInsideTransaction(LogUtils.NewLogInfo(LogKind.TaskIntoLog, "数据批量运算详细信息",
                                                        logContent.ToString(), GetUserId(iContext),
                                                        "数据批量运算"));
        }

        private static int GetUserId(CaltaFen.Nep.IContext context)
        {
            CaltaFen.Framework.ROLContext rolContext = CaltaFen.Nep.Context.GetRolContext(context);
            return rolContext.UserID;
        }
    }
}
