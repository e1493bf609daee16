/*
 * Decides whether a form's embedded analysis is unusable, automatic or manual for a given task,
 * period and unit, and prepares the inputs an analysis run needs. The mode checks read the form's
 * analysis definition first, then the task. They then evaluate the optional show condition against
 * a name-value set of the task's master dimensions, where period dimensions take the period and
 * the rest take the unit key. CreateAnalyzeParams stores one base period, the data area and the
 * form id. GenerateAnalEntityInfo later reads these back to fill each master entity with periods,
 * a computed unit area or a user-selected one. Definitions are fetched from the factories on each
 * call and no state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.View;
using CaltaFen.Nep;
using com.miletra.expression.common;
using CaltaFen.ROL.DataAccess;
using com.miletra.expression.parsing;
using com.miletra.expression.executors;
using Portal.API;
using com.miletra.expression.executing;

namespace CaltaFen.ROL.UI.DataInput.Analysis.EmbeddedAnal
{
    /// <summary>
    /// EmbeddedAnalysisHelper工具类
    /// </summary>
    public static class EmbeddedAnalUtil
    {
        /************************************************分析操作Api－Begin***********************************************/
        /// <summary>
        /// 获得基本内置分析设置。
        /// </summary>
        /// <param name="form">指定表单。</param>
        /// <returns>基本内置分析情况。</returns>
        public static FormAnalDefine GetFormAnalDefine(FormDefine form)
        {
            // A null form throws here; otherwise its AnalData goes straight to
            // FormAnalDefine.ToAnalDefine.
            if (form == null)
            {
                throw new ArgumentNullException("form");
            }
            return FormAnalDefine.ToAnalDefine(form.AnalData);
        }

        /// <summary>
        /// 判断嵌入是否可点击
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="formId">报表ID</param>
        /// <param name="entityKey">单位Key</param>
        /// <param name="period">时期</param>
        /// <param name="context">上下文</param>
        /// <returns></returns>
        /// <remarks>在大数据上下文环境下应模式切换，否则本法不工作（抛异常）。</remarks>
        internal static EmbeddedAnalMode JudgeEmbeddedAnalMode(IContext context, string period, string entityKey, int taskId, int formId)
        {
            // Parameter order differs from the public overloads: period and entityKey come before
            // taskId here. The form is loaded by id so its analysis definition can be read.
            IRunTimeViewController ctrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            FormDefine form = ctrl.QueryFormById(formId);
            if (form == null)
            {
                throw new ArgumentException(string.Concat("任务", formId, "不存在。"));
            }

            FormAnalDefine formAnal = GetFormAnalDefine(form);
            // Goes through the public overload, so the null-context check applies here as well.
            return JudgeEmbeddedAnalMode(context, taskId, period, entityKey, formAnal);
        }

        /// <summary>
        /// 判断嵌入是否可点击
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="formAnalDefine">分析定义</param>
        /// <param name="entityKey">单位Key</param>
        /// <param name="period">时期</param>
        /// <param name="context">上下文</param>
        /// <returns></returns>
        /// <remarks>在大数据上下文环境下应模式切换，否则本法不工作（抛异常）。</remarks>
        public static EmbeddedAnalMode JudgeEmbeddedAnalMode(IContext context, int taskId, string period, string entityKey, FormAnalDefine formAnalDefine)
        {
            // Checked here rather than in the inner method, because the form-id overload and the
            // out-caption overload both pass through this one.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }

            return InnerJudgeEmbeddedAnalMode(context, taskId, period, entityKey, formAnalDefine);
        }

        /// <summary>
        /// 判断嵌入是否可点击
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="formAnalDefine">分析定义</param>
        /// <param name="entityKey">单位Key</param>
        /// <param name="period">时期</param>
        /// <param name="context">上下文</param>
        /// <param name="embeddedAnalShowCaption">嵌入分析触发点标题。</param>
        /// <returns></returns>
        /// <remarks>在大数据上下文环境下应模式切换，否则本法不工作（抛异常）。</remarks>
        public static EmbeddedAnalMode JudgeEmbeddedAnalMode(IContext context, int taskId, string period, string entityKey, FormAnalDefine formAnalDefine, out string embeddedAnalShowCaption)
        {
            EmbeddedAnalMode mode = JudgeEmbeddedAnalMode(context, taskId, period, entityKey, formAnalDefine);
            // The custom caption is used only in Manual mode and only when it is non-empty; every
            // other case, including Automatic mode with a caption set, yields "分析". When
            // formAnalDefine is null the mode is UnUsable, so ShowCaption is never read.
            embeddedAnalShowCaption = (mode == EmbeddedAnalMode.Manual) ?
                ((string.IsNullOrEmpty(formAnalDefine.ShowCaption)) ? "分析" : formAnalDefine.ShowCaption)
                : "分析";

            return mode;
        }

        /// <summary>
        /// 根据表单的基本内置分析情况定义获得内置分析的模式。
        /// </summary>
        /// <param name="taskId">任务ID.</param>
        /// <param name="period">时期。</param>
        /// <param name="context">上下文。</param>
        /// <param name="entityKey">实体单位。</param>
        /// <param name="formAnalDefine">表单分析定义。</param>
        /// <returns>内置分析模式。</returns>
        private static EmbeddedAnalMode InnerJudgeEmbeddedAnalMode(IContext context, int taskId, string period, string entityKey,
            FormAnalDefine formAnalDefine)
        {
            // The definition is checked before anything else. No definition, embedded analysis
            // switched off, or no fetch formulas all give UnUsable without loading the task.
            if (formAnalDefine == null || !formAnalDefine.EmbeddedAnalysisSet
                || formAnalDefine.FetchFormulas == null || formAnalDefine.FetchFormulas.Count == 0)
            {
                return EmbeddedAnalMode.UnUsable;
            }

            // 表单是否允许分析
            TaskDefine task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            if (task == null)
            {
                // A definition that passes the checks above but names a missing task throws
                // instead of returning UnUsable.
                throw new ArgumentException(string.Concat("任务ID", taskId, "不存在。"));
            }

            // Because of the short-circuit, the show condition is evaluated only when the task's
            // UseAnal flag is false; a set flag gives UnUsable directly.
            if (task.UseAnal || !EmbeddedAnalShowConditionIsTrue(context, task, period, entityKey, formAnalDefine.ShowCondition))
            {
                return EmbeddedAnalMode.UnUsable; //不能分析
            }

            // AutoExecute only chooses between the two usable modes; it has no effect once the
            // checks above have returned UnUsable.
            if (formAnalDefine.AutoExecute)
            {
                //准备自动分析
                return EmbeddedAnalMode.Automatic; //自动分析
            }
            else
            {
                return EmbeddedAnalMode.Manual; //手动分析
            }
        }

        /// <summary>
        /// 获得嵌入分析标题。
        /// </summary>
        /// <param name="formAnalDefine">分析定义</param>
        /// <returns>嵌入式分析标题。</returns>
        public static string GetEmbeddedAnalShowCaption(FormAnalDefine formAnalDefine)
        {
            if (formAnalDefine == null)
            {
                throw new ArgumentNullException("formAnalDefine");
            }

            // Only null falls back to "分析" here, so an empty ShowCaption is returned as an empty
            // string. The out overload of JudgeEmbeddedAnalMode instead treats empty like null.
            return formAnalDefine.ShowCaption ?? "分析";
        }

        /// <summary>
        /// 判断嵌入式分析显示条件（是否为真）。
        /// </summary>
        /// <param name="context">上下文。</param>
        /// <param name="task">任务。</param>
        /// <param name="period">时期。</param>
        /// <param name="entityKey">单位。</param>
        /// <param name="conditionExpression">条件表达式。</param>
        /// <returns>嵌入式分析显示条件是否为真。</returns>
        private static bool EmbeddedAnalShowConditionIsTrue(IContext context, TaskDefine task, string period, string entityKey, string conditionExpression)
        {
            // No condition means the analysis is shown, and no data access object is created.
            if (string.IsNullOrEmpty(conditionExpression))
            {
                return true;
            }

            ISimpleAccess simpleAssist = DefaultDataAccessProvider.NewSimpleAccess(context);
            // The row locator fixes every master dimension to the given period and unit, so the
            // condition is judged at those dimension values for this task.
            simpleAssist.RowLocator = GenerateMasterNameValueSet(context, task, period, entityKey);
            return simpleAssist.JudgeCondition(task.ID, conditionExpression, null);
        }

        /// <summary>
        /// 构建任务维度值对集合。
        /// </summary>
        /// <param name="context">上下文接口。</param>
        /// <param name="task">任务。</param>
        /// <param name="period">时期。</param>
        /// <param name="entityKey">实体关键字。</param>
        /// <returns>维度值对集合的实例。</returns>
        /// <remarks>
        /// <para>集合内容为任务的所有主维及其在指定的时期与单位下的关键字。</para>
        /// </remarks>
        private static com.miletra.expression.common.NameValueSet GenerateMasterNameValueSet(IContext context, TaskDefine task, string period, string entityKey)
        {
            // Builds one name="value" pair per master entity of the task. For example, a period
            // dimension named D1 with period P1 gives the pair D1="P1", while non-period
            // dimensions get entityKey instead. A missing entity view throws
            // NullReferenceException, whereas CreateAnalyzeNameValueProvider skips it.
            IEntityViewRuntimeController entityViewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();

            ISimpleAccess simpleAssist = DefaultDataAccessProvider.NewSimpleAccess(context);

            com.miletra.expression.common.NameValueSet nameValues = new com.miletra.expression.common.NameValueSet();

            foreach (int entityID in task.MasterEntitiesID)
            {
                EntityViewDefine entityDefine = entityViewController.QueryEntityView(entityID);
                if (entityDefine == null)
                {
                    throw new NullReferenceException(string.Concat("实体视图ID", entityID, "不存在。"));
                }

                string masterDimensionName = simpleAssist.GetMasterDimensionName(entityID);
                string masterDimensionKey = simpleAssist.IsPeriodEntity(entityDefine.TableID) ? period : entityKey;

                nameValues.ParseNameValuePair(string.Format("{0}=\"{1}\"", masterDimensionName, masterDimensionKey));
            }

            return nameValues;
        }

        #region 选择嵌入式分析单位区域

        /// <summary>
        /// 获得一个值，指示基本内置分析定义是否需要用户手动输入单位区域。
        /// </summary>
        /// <param name="formAnalDefine">指定分析定义。</param>
        /// <returns>是否需要用户手动输入单位区域。</returns>
        public static bool NeedSelectEmbeddedAnalEntityArea(FormAnalDefine formAnalDefine)
        {
            if (formAnalDefine == null)
            {
                throw new ArgumentNullException("formAnalDefine");
            }

            // The comparison is ordinal and case-sensitive, so only the exact text Selection
            // enables manual unit selection.
            return formAnalDefine.UnitFindMode == "Selection";
        }

        /// <summary>
        /// 获得一个值，指示分析表单是否需要重新选择单位区域。
        /// </summary>
        /// <param name="formId">指定表单ID。</param>
        /// <returns>是否需要用户手动输入单位区域。</returns>
        internal static bool NeedSelectEmbeddedAnalEntityArea(int formId)
        {
            // Same lookup as the form-id overload of JudgeEmbeddedAnalMode; a missing form throws
            // ArgumentException.
            IRunTimeViewController ctrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            FormDefine form = ctrl.QueryFormById(formId);
            if (form == null)
            {
                throw new ArgumentException(string.Concat("任务", formId, "不存在。"));
            }

            return NeedSelectEmbeddedAnalEntityArea(GetFormAnalDefine(form));
        }

        /// <summary>
        /// 获得分析的单位区域。
        /// </summary>
        /// <param name="context">上下文。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期关键字。</param>
        /// <param name="dataArea">当前数据区域。</param>
        /// <param name="unitKey">当前分析单位。</param>
        /// <param name="formId">表单ID。</param>
        /// <returns>分析的单位区域。</returns>
        public static IList<string> GetEmbeddedAnalEntityArea(IContext context, int taskId, string period, string dataArea, string unitKey, int formId)
        {
            IRunTimeViewController ctrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            FormDefine form = ctrl.QueryFormById(formId);
            if (form == null)
            {
                throw new ArgumentException(string.Concat("表单", formId, "不存在。"));
            }

            // The unit area itself comes from EmbeddedAnalUnitAreaProvider with the form's
            // analysis definition; this method only resolves the form from its id.
            return EmbeddedAnalUnitAreaProvider.GetUnitArea(context, taskId, period, dataArea, unitKey, GetFormAnalDefine(form));
        }

        /// <summary>
        /// 创建分析参数。
        /// </summary>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期。</param>
        /// <param name="dataArea">数据区域。</param>
        /// <param name="formId">表单ID。</param>
        /// <returns>分析参数。</returns>
        public static AnalyzeParams CreateAnalyzeParams(int taskId, string period, string dataArea, int formId)
        {
            // The constructor receives taskId for both of its arguments. The analysis and base
            // data areas are then set to the same value.
            AnalyzeParams analParameters = new AnalyzeParams(taskId, taskId);
            analParameters.AnalDataArea = analParameters.BaseDataArea = dataArea;
            // Exactly one base period is added. GenerateAnalEntityInfo reads BasePeriods[0] when
            // it computes the unit area, so parameters built elsewhere need at least one period.
            analParameters.BasePeriods.Add(period);
            analParameters.RunFormId = formId;

            return analParameters;
        }

        /// <summary>
        /// 创建分析表达式环境的维度名值提供者。
        /// </summary>
        /// <param name="context">上下文。</param>
        /// <param name="taskId">任务ID。</param>
        /// <param name="period">时期。</param>
        /// <param name="unitKey">单位关键字。</param>
        /// <returns>分析表达式环境的维度名值提供者实例。</returns>
        public static INameValueProvider CreateAnalyzeNameValueProvider(IContext context, int taskId, string period, string unitKey)
        {
            TaskDefine task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            if (task == null)
            {
                // Unlike the mode checks, a missing task here is reported as ExecuteException, the
                // same type GenerateAnalEntityInfo throws.
                throw new ExecuteException(string.Concat("分析失败：任务ID ", taskId, "不存在"));
            }

            com.miletra.expression.common.NameValueSet nameValues = new com.miletra.expression.common.NameValueSet();

            IEntityViewRuntimeController entityViewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();

            ISimpleAccess simpleAssist = DefaultDataAccessProvider.NewSimpleAccess(context);

            foreach (int entityID in task.MasterEntitiesID)
            {
                EntityViewDefine entityDefine = entityViewController.QueryEntityView(entityID);
                // Missing entity views are skipped rather than thrown.
                if (entityDefine != null)
                {
                    string masterDimensionName = simpleAssist.GetMasterDimensionName(entityID);
                    // When two master entities map to the same dimension name, only the first
                    // one's value is kept.
                    if (nameValues[masterDimensionName] == null)
                    {
                        string masterDimensionKey = simpleAssist.IsPeriodEntity(entityDefine.TableID) ? period : unitKey;

                        nameValues.ParseNameValuePair(string.Format("{0}=\"{1}\"", masterDimensionName, masterDimensionKey));
                    }
                }
            }

            return nameValues;
        }

        /// <summary>
        /// 产生分析实体数据。
        /// </summary>
        /// <param name="context">系统上下文。</param>
        /// <param name="analParameters">分析参数。</param>
        /// <param name="analUnitKey">分析单位。</param>
        /// <param name="selectedAnalUnitArea">选定的分析单位。</param>
        /// <returns>分析实体数据。</returns>
        public static Dictionary<int, IList> GenerateAnalEntityInfo(IContext context, AnalyzeParams analParameters, string analUnitKey, IList<string> selectedAnalUnitArea)
        {
            Dictionary<int, IList> analEntityInfo = new Dictionary<int, IList>();
            // The task is used without a null check, so analParameters.TaskId must name an
            // existing task.
            TaskDefine task = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(analParameters.TaskId);
            IEntityViewRuntimeController entityViewController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();

            ISimpleAccess simpleAssist = DefaultDataAccessProvider.NewSimpleAccess(context);
            // The result maps each master entity view id to a list: the base periods for period
            // entities, and otherwise the unit area.
            foreach (int entityID in task.MasterEntitiesID)
            {
                EntityViewDefine entityDefine = entityViewController.QueryEntityView(entityID);
                if (entityDefine != null)
                {
                    if (simpleAssist.IsPeriodEntity(entityDefine.TableID))
                    {
                        analEntityInfo[entityDefine.ID] = analParameters.BasePeriods;
                    }
                    else if (selectedAnalUnitArea == null)
                    {
                        // With no user selection, the area is computed for analUnitKey from the
                        // first base period, the analysis data area and the run form.
                        analEntityInfo[entityDefine.ID] = GetEmbeddedAnalEntityArea(
                            context,
                            analParameters.TaskId,
                            analParameters.BasePeriods[0],
                            analParameters.AnalDataArea,
                            analUnitKey,
                            analParameters.RunFormId
                        ) as IList;
                    }
                    else
                    {
                        // A user-supplied area is accepted only when the run form's UnitFindMode
                        // is Selection; otherwise the run fails with ExecuteException. The form is
                        // reloaded for each non-period master entity that reaches this branch.
                        if (!EmbeddedAnalUtil.NeedSelectEmbeddedAnalEntityArea(analParameters.RunFormId))
                        {
                            throw new ExecuteException("分析失败：单位不允许自行指定。");
                        }
                        analEntityInfo[entityDefine.ID] = selectedAnalUnitArea as IList;
                    }
                }


            }
            return analEntityInfo;
        }
        #endregion

        /************************************************分析操作Api－Begin***********************************************/
    }
}
