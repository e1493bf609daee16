/*
 * Turns the raw results of the eight-step analysis wizard into typed, checked settings and builds
 * the runtime analysis parameters from them. The constructor reads results 1 to 7 by position and
 * wraps any cast or conversion failure in a single exception. Check then validates the required
 * values and loads the analysis task, so a constructed object always has AnalysisTask set.
 * GenerateAnalyzeParams copies the settings into a new AnalyzeParams. GetBaseTaskEntityViewId
 * finds the period or non-period entity view of the analysis task's source task.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    /// <summary>
    /// 任务数据分析的执行参数
    /// </summary>
    internal class AnalysisWizarParameters
    {
        /// <summary>
        /// 向导的步骤数量
        /// </summary>
        internal static readonly int WiazrStepCount = 8;

        /// <summary>
        /// 分析任务
        /// </summary>
        public TaskDefine AnalysisTask { get; private set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId { get; private set; }
        /// <summary>
        /// 时期
        /// </summary>
        public string Period { get; private set; }

        /// <summary>
        /// 数据区域
        /// </summary>
        public string DataAreaCode { get; private set; }

        /// <summary>
        /// 指定的FormIds
        /// </summary>
        public int[] FormIds { get; private set; }

        /// <summary>
        /// Taken from the optional fourth item of the result 7 array; false when that item is
        /// absent.
        /// </summary>
        public bool NeedAutoAuthorize { get; private set; }

        /// <summary>
        /// 是否创建分析实体，否则指定分析实体
        /// </summary>
        public bool CreateNewEntity { get; private set; }

        /// <summary>
        /// 分析实体值
        /// </summary>
        public string AnalysisEntityKey { get; private set; }

        /// <summary>
        /// 如果创建分析实体，保存相关信息
        /// </summary>
        public Dictionary<FieldDefine, object> NewEntityValues { get; private set; }


        /// <summary>
        /// 源任务时期
        /// </summary>
        public string[] BasePeriods { get; private set; }

        /// <summary>
        /// 源任务指定的机构
        /// </summary>
        public string[] BaseUnits { get; private set; }

        /// <summary>
        /// 基础任务的数据区域
        /// </summary>
        public string BaseDataAreaCode { get; private set; }

        /// <summary>
        /// 基础任务的机构视图ID
        /// </summary>
        public int EntityGroupId { get; private set; }

        /// <summary>
        /// Taken from the optional third item of the result 7 array and passed on to AnalyzeParams;
        /// false when absent.
        /// </summary>
        public bool NeedEntityGroupPlusRow { get; private set; }

        internal AnalysisWizarParameters(object[] eachStepResult, IContext rolContext)
        {
            // A null array or fewer than eight results fails at once. Result 0 is not read by this
            // class.
            if (eachStepResult == null || eachStepResult.Length < WiazrStepCount)
            {
                throw new Exception("执行错误：错误的执行参数。");
            }

            // Each result is read by fixed position. A wrong type makes the as cast give null, so
            // the next member access throws. The catch turns that, and any conversion error, into
            // one message that keeps the original text.
            try
            {
                #region 选择的任务、时期和数据区域
                MSGTaskSelect taskSelect = eachStepResult[1] as MSGTaskSelect;
                TaskId = taskSelect.TaskId;
                Period = taskSelect.PeriodKeyData;
                DataAreaCode = taskSelect.DataAreaCode;
                #endregion

                #region 选择的form范围
                // Form ids arrive as strings, and a non-numeric entry throws in Convert.ToInt32.
                string[] ids = eachStepResult[2] as string[];
                FormIds = new int[ids.Length];
                for (int i = 0, count = ids.Length; i < count; i++)
                {
                    FormIds[i] = Convert.ToInt32(ids[i]);
                }
                #endregion

                #region 分析实体信息
                // Item 0 is the create-new flag as text, such as True, and item 1 is the chosen
                // entity key. Result 4 holds the field values used when a new entity is created.
                string[] analysisEntityInfos = eachStepResult[3] as string[];
                CreateNewEntity = Convert.ToBoolean(analysisEntityInfos[0]);
                AnalysisEntityKey = analysisEntityInfos[1];
                NewEntityValues = eachStepResult[4] as Dictionary<FieldDefine, object>;
                #endregion

                #region 源任务信息
                string[] baseTaskPeriods = eachStepResult[5] as string[];
                BasePeriods = new string[baseTaskPeriods.Length];
                for (int i = 0, count = baseTaskPeriods.Length; i < count; i++)
                {
                    BasePeriods[i] = baseTaskPeriods[i];
                }

                string[] baseUnitIds = eachStepResult[6] as string[];
                BaseUnits = new string[baseUnitIds.Length];
                for (int i = 0, count = baseUnitIds.Length; i < count; i++)
                {
                    BaseUnits[i] = baseUnitIds[i];
                }

                // Item 0 is the base data area and item 1 the entity group id, where empty text
                // means 0. The optional items 2 and 3 are the two flags above.
                string[] baseTaskDataAreaInfos = eachStepResult[7] as string[];
                BaseDataAreaCode = baseTaskDataAreaInfos[0];
                EntityGroupId = String.IsNullOrEmpty(baseTaskDataAreaInfos[1]) ? 0 : Convert.ToInt32(baseTaskDataAreaInfos[1]);
                NeedEntityGroupPlusRow = baseTaskDataAreaInfos.Length > 2 ? Convert.ToBoolean(baseTaskDataAreaInfos[2]) : false;
                NeedAutoAuthorize = baseTaskDataAreaInfos.Length > 3 ? Convert.ToBoolean(baseTaskDataAreaInfos[3]) : false;
                #endregion
            }
            catch (Exception ex)
            {
                throw new Exception("执行错误：错误的执行参数：" + ex.Message);
            }

            // Check runs outside the try, so its messages reach the caller unwrapped.
            Check(rolContext);
        }

        private void Check(IContext rolContext)
        {
            // Rejects a task id of 0, an empty period, no forms, no base periods or no base units.
            // The entity rule depends on the mode: a new entity needs field values, and an
            // existing entity needs its key.
            if (TaskId == 0 || string.IsNullOrEmpty(Period) || FormIds.Length <= 0
                || (CreateNewEntity && (NewEntityValues == null || NewEntityValues.Count <= 0))
                || (!CreateNewEntity && string.IsNullOrEmpty(AnalysisEntityKey))
                || BasePeriods == null || BasePeriods.Length <= 0 || BaseUnits == null || BaseUnits.Length <= 0)
            {
                throw new Exception("执行错误：无效的执行参数。");
            }

            IRunTimeViewCtlWithAuthority viewCtr = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
            // The message treats a null task as either missing or not permitted for the current
            // user.
            AnalysisTask = viewCtr.QueryTaskDefine(TaskId);
            if (AnalysisTask == null)
            {
                throw new System.NullReferenceException(
                    string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", CaltaFen.Nep.Context.GetRolContext(rolContext).UserID, TaskId));
            }
            if (AnalysisTask == null)
            {
                throw new Exception("执行错误：无效的分析任务。");
            }

            // The source task, whose id comes from the analysis task's AnalSoureTaskId, is only
            // checked for existence here.
            TaskDefine baseTask = viewCtr.QueryTaskDefine(AnalysisTask.AnalSoureTaskId);
            if (baseTask == null)
            {
                throw new Exception("执行错误：分析任务绑定的基础任务无效。");
            }
        }

        /// <summary>
        /// 构造运行时参数
        /// </summary>
        /// <returns></returns>
        internal AnalyzeParams GenerateAnalyzeParams()
        {
            // The form ids and base periods are copied into new lists, so changes to those lists
            // leave this object's arrays untouched.
            AnalyzeParams analRunParams = new AnalyzeParams(TaskId);
            analRunParams.RunFormIds = new List<int>(FormIds);
            analRunParams.AnalDataArea = DataAreaCode;
            analRunParams.BaseDataArea = BaseDataAreaCode;
            analRunParams.EntityGroupId = EntityGroupId;
            analRunParams.NeedEntityGroupPlusRow = NeedEntityGroupPlusRow;
            analRunParams.BasePeriods = new List<string>(BasePeriods);
            return analRunParams;
        }

        /// <summary>
        /// Walks the source task's master entities. With isGetPeriod true it returns the id of a
        /// view whose table is a period entity; with false, one whose table is not. When several
        /// qualify the last one wins, and when none does it throws.
        /// </summary>
        internal int GetBaseTaskEntityViewId(IContext rolContext, bool isGetPeriod)
        {
            int entityViewId = 0;
            IEntityViewRuntimeController runtimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess access = DefaultDataAccessProvider.NewSimpleAccess(rolContext);

            IRunTimeViewCtlWithAuthority viewCtr = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(rolContext);
            TaskDefine analysisTask = viewCtr.QueryTaskDefine(TaskId);
            if (analysisTask == null)
            {
                throw new System.NullReferenceException(
                    string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", CaltaFen.Nep.Context.GetRolContext(rolContext).UserID, TaskId));
            }

            TaskDefine baseTask = viewCtr.QueryTaskDefine(analysisTask.AnalSoureTaskId);
            if (baseTask == null)
            {
                throw new System.NullReferenceException(
                    string.Format("用户{0}对任务{1}没有权限，或者任务{1}不存在", CaltaFen.Nep.Context.GetRolContext(rolContext).UserID, analysisTask.AnalSoureTaskId));
            }

            foreach (int entityId in baseTask.MasterEntitiesID)
            {
                EntityViewDefine define = runtimeController.QueryEntityView(entityId);
                if (define != null)
                {
                    if (access.IsPeriodEntity(define.TableID))
                    {
                        if (isGetPeriod)
                        {
                            entityViewId = define.ID;
                        }
                    }

                    if (!access.IsPeriodEntity(define.TableID) && !isGetPeriod)
                    {
                        entityViewId = define.ID;
                    }
                }
            }

            if (entityViewId == 0)
            {
                throw new Exception("执行错误：分析源任务实体绑定错误。");
            }

            return entityViewId;
        }
    }
}
