/*
 * Supplies the analysis wizard's callbacks through IWizardDelegate properties, each getter
 * wrapping one private method in a new delegate. Step 0 picks the analysis task, period and data
 * area; the task's id, its source task's id and related entity view ids are then written into the
 * control URLs of later steps. When step 0 comes round again, the other steps are marked as not
 * loaded. Navigation skips step 3 in both directions when the create-new flag is false. On finish,
 * the results are validated through AnalysisWizarParameters, a new analysis entity is saved if
 * requested, and an analysis runner is prepared and executed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Common.Wizard.Service;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.BLL.EntityViewUtil;
using CaltaFen.ROL.DataAccess.State;
using com.miletra.expression.common;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    /// <summary>
    /// 任务数据分析向导委托类
    /// </summary>
    public class AnalysisWizardDelegate : IWizardDelegate
    {
        /// <summary>
        /// Acts only for step 0. The step value, init parameter and context are checked first, and
        /// then the analysis task is loaded by the chosen TaskId.
        /// </summary>
        private void GetModifyInitParamFun(int currentStepNum, object currentValue, object initValue, IContext rolContext)
        {
            if (currentStepNum == 0)
            {
                MSGTaskSelect taskSelect = currentValue as MSGTaskSelect;
                if (taskSelect == null)
                {
                    throw new NullReferenceException("第一步值有误！");
                }

                WizardParam wizardInitParam = initValue as WizardParam;
                if (wizardInitParam == null)
                {
                    throw new NullReferenceException("初始化参数为null，错误！");
                }

                if (rolContext == null)
                {
                    throw new NullReferenceException("ROLContext为空！");
                }

                IRunTimeViewCtlWithAuthority viewCtr = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
                TaskDefine analysisTask = viewCtr.QueryTaskDefine(taskSelect.TaskId);
                if (analysisTask == null)
                {
                    throw new System.NullReferenceException(
                        string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", CaltaFen.Nep.Context.GetRolContext(rolContext).UserID, taskSelect.TaskId));
                }

                // The source task id goes to steps 4 and 5, while the analysis task's own id goes
                // to step 1.
                int baseTaskId = analysisTask.AnalSoureTaskId;
                // Three entity views are resolved before any URL is changed: userDefine and
                // periodDefine from the source task, and tempEntityDefine from the analysis task.
                // Their ids go to steps 6, 4 and 2.
                EntityViewDefine userDefine = AnalysisEntityHelper.GetEntityViewDefineExPeriod(baseTaskId, rolContext);
                EntityViewDefine periodDefine = AnalysisEntityHelper.GetPeriodEntityViewId(baseTaskId, rolContext);
                EntityViewDefine tempEntityDefine = AnalysisEntityHelper.GetEntityViewDefineExPeriod(analysisTask.ID, rolContext);

                //将当前选择的任务ID传给第二步
                wizardInitParam.StepParams[1].CtrlUrl = PublicFun.BuildUrl(wizardInitParam.StepParams[1].CtrlUrl, "TaskId", analysisTask.ID.ToString());
                //将基础任务ID传给第五步和第六步
                wizardInitParam.StepParams[4].CtrlUrl = PublicFun.BuildUrl(wizardInitParam.StepParams[4].CtrlUrl, "TaskId", baseTaskId.ToString());
                wizardInitParam.StepParams[4].CtrlUrl = PublicFun.BuildUrl(wizardInitParam.StepParams[4].CtrlUrl, "EntityViewId", periodDefine.ID.ToString());
                wizardInitParam.StepParams[5].CtrlUrl = PublicFun.BuildUrl(wizardInitParam.StepParams[5].CtrlUrl, "TaskId", baseTaskId.ToString());
                int entityViewId, entityGroupId;
                // Step 5 receives the source task's default view and group from
                // GetDefaultDisplayIDs, together with permission to change the view.
                EntityViewUtil.GetDefaultDisplayIDs(rolContext, baseTaskId, out entityViewId, out entityGroupId);
                wizardInitParam.StepParams[5].CtrlUrl = PublicFun.BuildUrl(wizardInitParam.StepParams[5].CtrlUrl, "CanChangeView", true.ToString());
                wizardInitParam.StepParams[5].CtrlUrl = PublicFun.BuildUrl(wizardInitParam.StepParams[5].CtrlUrl, "EntityViewId", entityViewId.ToString());
                wizardInitParam.StepParams[5].CtrlUrl = PublicFun.BuildUrl(wizardInitParam.StepParams[5].CtrlUrl, "EntityGroupId", entityGroupId.ToString());

                //将任务实体视图信息传给第三步
                wizardInitParam.StepParams[2].CtrlUrl = PublicFun.BuildUrl(wizardInitParam.StepParams[2].CtrlUrl, "EntityViewId", tempEntityDefine.ID.ToString());

                //将任务实体视图信息传给第七步
                wizardInitParam.StepParams[6].CtrlUrl = PublicFun.BuildUrl(wizardInitParam.StepParams[6].CtrlUrl, "EntityViewId", userDefine.ID.ToString());
            }
        }

        /// <summary>
        /// Going forward from step 2 when the create-new flag at index 3 is false skips step 3 and
        /// goes to step 4. Going back from step 4 applies the same test and returns to step 2, so
        /// both directions skip the same step. Every other move is a single step.
        /// </summary>
        private int GetNextPrevStepNumAnalysisFun(int currentStepNum, object[] eachStepValues, bool isNext)
        {
            if (isNext)
            {
                if (currentStepNum == 2)
                {
                    string[] info = eachStepValues[currentStepNum + 1] as string[];
                    if (!Convert.ToBoolean(info[0]))
                    {
                        //如果第四步没有选择创建新的分析实体，则直接跳到第五步
                        return currentStepNum + 2;
                    }
                }
                return currentStepNum + 1;
            }
            else
            {
                if (currentStepNum == 4)
                {
                    string[] info = eachStepValues[currentStepNum - 1] as string[];
                    if (!Convert.ToBoolean(info[0]))
                    {
                        //如果第三步没有选择创建新的分析实体，则直接跳到第二步
                        return currentStepNum - 2;
                    }
                }

                return currentStepNum - 1;
            }
        }

        /// <summary>
        /// otherInfo must be the IContext. The AnalysisWizarParameters constructor throws for
        /// missing or invalid results, so nothing is saved or run on bad input.
        /// </summary>
        private JobState GetAnalysisWizardFinishFun(object[] eachStepResult, object otherInfo)
        {
            if (eachStepResult == null)
            {
                throw new NullReferenceException("向导每一步信息有误！");
            }
            IContext rolContext = otherInfo as IContext;

            WizardParam wizardInitParam = eachStepResult[0] as WizardParam;
            WizardParam wizardResult = wizardInitParam.WizardInitParam as WizardParam;

            #region 验证执行参数
            AnalysisWizarParameters exeParams = new AnalysisWizarParameters(eachStepResult, rolContext);
            #endregion

            #region 执行参数
            AnalyzeParams analRunParams = exeParams.GenerateAnalyzeParams();
            string analysisEntityKey = exeParams.AnalysisEntityKey;
            // Two entity view ids of the source task, the non-period one and the period one, later
            // become the keys of the progress totals.
            int baseEntityGroupId = exeParams.GetBaseTaskEntityViewId(rolContext, false);
            int baseEntityPeriodId = exeParams.GetBaseTaskEntityViewId(rolContext, true);
            #endregion           

            // Only in create-new mode is the entity saved first, and the key that call returns
            // replaces the one taken from the step results.
            if (exeParams.CreateNewEntity)
            {
                AnalysisEntityHelper helper = new AnalysisEntityHelper(exeParams.TaskId, exeParams.Period, exeParams.DataAreaCode);
                analysisEntityKey = helper.SaveAnalysisEntityNewValue(exeParams.NewEntityValues, rolContext);
            }

            NameValueSet dimValues = GetAnalysisDimValueSet(exeParams.AnalysisTask, analysisEntityKey, exeParams.Period, rolContext);
            List<string> periodInfos = GetAnalysisPeriodInfo(exeParams.BasePeriods);
            List<string> unitInfos = GetAnalysisUnitInfo(exeParams.BaseUnits);

            #region 设置进度条信息
            // The progress totals map the period view id to the distinct periods and the
            // non-period view id to the distinct units.
            Dictionary<int, IList> totalInfos = new Dictionary<int, IList>(2);
            totalInfos.Add(baseEntityPeriodId, periodInfos);
            totalInfos.Add(baseEntityGroupId, unitInfos);
            string title = string.Format("【{0}】任务数据分析", exeParams.AnalysisTask.Title);
            #endregion
            IAnalRunner runner = DefaultDataAccessProvider.NewAnalRunner(rolContext);
            // Prepare receives the period itself only when exactly one distinct base period was
            // chosen; otherwise it receives null.
            runner.Prepare(rolContext, analRunParams, dimValues, periodInfos.Count == 1 ? periodInfos[0] : null);
            JobState state = runner.Execute(rolContext, dimValues, totalInfos, title);
            return state;
        }

        /// <summary>
        /// 获取计算分析任务的相应的维度值
        /// </summary>
        /// <param name="analysisTask">分析任务</param>
        /// <param name="analysisEntityKey">分析实体值</param>
        /// <param name="period">时期值</param>
        /// <param name="rolContext">上下文</param>
        /// <returns>计算分析任务的相应的维度值</returns>
        private NameValueSet GetAnalysisDimValueSet(TaskDefine analysisTask, string analysisEntityKey, string period, IContext rolContext)
        {
            // Each master entity of the analysis task that has a view contributes one name="value"
            // pair: the period for period entities and the analysis entity key for the others.
            // Only the first entity with a given dimension name sets it, and empty values are left
            // out.
            NameValueSet dimSet = new NameValueSet();
            IEntityViewRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            foreach (int entityId in analysisTask.MasterEntitiesID)
            {
                EntityViewDefine define = runtimeController.QueryEntityView(entityId);
                if (define != null)
                {
                    string dimName = access.GetMasterDimensionName(entityId);
                    string value = null;
                    if (dimSet[dimName] == null)
                    {
                        if (access.IsPeriodEntity(define.TableID))
                        {
                            value = period;
                        }
                        else
                        {
                            value = analysisEntityKey;
                        }
                    }

                    if (!string.IsNullOrEmpty(value))
                    {
                        dimSet.ParseNameValuePair(string.Format("{0}=\"{1}\"", dimName, value));
                    }
                }
            }
            return dimSet;
        }

        /// <summary>
        /// Removes repeated periods while keeping first-seen order, so a, b, a becomes a, b.
        /// </summary>
        private List<string> GetAnalysisPeriodInfo(string[] periods)
        {
            List<string> baseTaskPeriods = new List<string>(periods.Length);
            foreach (string period in periods)
            {
                if (!baseTaskPeriods.Contains(period))
                {
                    baseTaskPeriods.Add(period);
                }
            }
            return baseTaskPeriods;
        }

        /// <summary>
        /// Applies the same first-seen de-duplication to the unit ids.
        /// </summary>
        private List<string> GetAnalysisUnitInfo(string[] units)
        {
            List<string> entityInfos = new List<string>(units.Length);
            foreach (string unitId in units)
            {
                if (!entityInfos.Contains(unitId))
                {
                    entityInfos.Add(unitId);
                }
            }
            return entityInfos;
        }

        /// <summary>
        /// When step 0 comes up, a fresh flag array marks only step 0 as loaded, so each later step
        /// is loaded again after the task choice.
        /// </summary>
        private void StepChangeEventFun(int currentStepNum, WizardForm form)
        {
            if (currentStepNum == 0)
            {
                #region 重置除第一步外各步骤的加载状态
                bool[] newIsEachStepLoaded = new bool[form.Provider.IsEachStepLoaded.Length];
                for (int i = 0; i < newIsEachStepLoaded.Length; i++)
                {
                    newIsEachStepLoaded[i] = false;
                }
                newIsEachStepLoaded[0] = true;
                form.Provider.IsEachStepLoaded = newIsEachStepLoaded;
                #endregion
            }
        }

        /// <summary>
        /// 如果第一步的值有变化，返回true；否则返回false
        /// </summary>
        private bool IsReLoadNextStepAnalysisFun(int nextStepNum, bool[] isPrevStepChanged, bool[] isEachStepLoaded)
        {
            // A next step reloads exactly when step 0 has changed; the other arguments are not
            // consulted.
            return isPrevStepChanged[0];
        }

        private bool IsResultEqualsAnalysisFun(object newValue, object oldValue, int stepNum)
        {
            // Only step 0 is compared. The result is false when task id, period and data area all
            // match, and true otherwise, including the first call where oldValue is null. Every
            // other step gives true.
            switch (stepNum)
            {
                case 0:
                    {
                        if (oldValue == null)//第一次添加该步，此时oldValue为空
                        {
                            return true;
                        }
                        MSGTaskSelect newMsgTaskSelect = newValue as MSGTaskSelect;
                        MSGTaskSelect oldMsgTaskSelect = oldValue as MSGTaskSelect;
                        if (newMsgTaskSelect.TaskId == oldMsgTaskSelect.TaskId && newMsgTaskSelect.PeriodKeyData == oldMsgTaskSelect.PeriodKeyData &&
                            newMsgTaskSelect.DataAreaCode == oldMsgTaskSelect.DataAreaCode)
                        {
                            return false;
                        }
                        return true;
                    }
            }

            return true;
        }
        #region 属性
        /// <summary>
        /// 是否当前步有变化后重新加载下一步的方法委托，对于当前步有变化后，下一步的数据也会跟着变化的步骤才去添加相应的函数
        /// </summary>
        public IsReLoadNextStep IsReloadNextStep
        {
            get
            {
                // A new delegate is created on each get, and the other properties below follow the
                // same pattern.
                return new IsReLoadNextStep(IsReLoadNextStepAnalysisFun);
            }
        }

        /// <summary>
        /// 判断结果是否一样的函数委托，对于需要保存oldResult的步骤，需要为该步骤添加比较函数
        /// </summary>
        public ResultObjectEquals IsResultObjectEquals
        {
            get
            {
                return new ResultObjectEquals(IsResultEqualsAnalysisFun);
            }
        }

        /// <summary>
        /// 修改向导初始化参数的方法委托，当向导初始化参数中有些需要根据实际情况做调整时，指定该函数
        /// </summary>
        public ModifyInitParam ModifyInitParamFun
        {
            get
            {
                return new ModifyInitParam(GetModifyInitParamFun);
            }
        }

        /// <summary>
        /// 获取当前步的上一步或者下一步步骤号的方法委托
        /// </summary>
        public GetNextPrevStepNum GetNextPrevStepNum
        {
            get
            {
                return new GetNextPrevStepNum(GetNextPrevStepNumAnalysisFun);
            }
        }

        /// <summary>
        /// 步骤载入前发生，通过该函数可修改每一步载入的progId
        /// </summary>
        public StepChangeEventFun GetSetEventChangeFun
        {
            get
            {
                return new StepChangeEventFun(StepChangeEventFun);
            }
        }

        /// <summary>
        /// 完成按钮将触发的执行向导最终结果的函数委托
        /// </summary>
        public WizardFinish GetWizardFinishFun
        {
            get
            {
                return new WizardFinish(GetAnalysisWizardFinishFun);
            }
        }
        #endregion
    }
}
