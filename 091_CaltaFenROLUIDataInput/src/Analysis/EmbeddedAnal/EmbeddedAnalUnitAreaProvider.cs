/*
 * Works out which unit keys take part in a form's embedded analysis. GetUnitArea checks its
 * arguments, then GetProvider maps the form's UnitFindMode string to one of seven shared provider
 * instances. Any other value falls back to the Children provider. Every mode except Self and
 * Selection looks up the task's first non-period master entity view, queries it for the given
 * period and data area with authority filtering, and returns the EntityKeyData of the chosen rows.
 * Static fields are initialized in declaration order, so DefaultModeProvider, declared after
 * InnerChildrenModeProvider, picks up an already-created instance.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using com.miletra.expression.executors;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Definitions.View;

namespace CaltaFen.ROL.UI.DataInput.Analysis.EmbeddedAnal
{
    /// <summary>
    /// 嵌入式分析的分析单位范围提供器
    /// </summary>
    /// <remarks>
    /// 在该类中超过一个静态域用于格式化分析单位，因为静态域的初始化将会按照它们定义的顺序进行<p/>
    /// 即使我们希望分析单位的初始化顺序即列表中的顺序，但是未初始化的静态变量访问静态方法会发生“未将对象引用到对象的实例”的错误
    /// </remarks>
    abstract class EmbeddedAnalUnitAreaProvider
    {
        /// <summary>
        /// Each mode overrides this method. When reached through GetUnitArea, context, period,
        /// unitKey and formAnalDefine have already been checked for null.
        /// </summary>
        internal abstract IList<String> DoGetUnitArea(IContext context, int taskId, String period, String dataArea, String unitKey, FormAnalDefine formAnalDefine);

        #region 格式化的分析单位类别

        /// <summary>
        /// 表达当前表单上录入框中引用的单位全部参与嵌入式分析的分析单位范围的模式
        /// </summary>
        private static readonly AllModeProvider InnerAllModeProvider = new AllModeProvider();
        /// <summary>
        /// 表达当前表单数据所在的单位作为嵌入式分析的分析单位范围的模式
        /// </summary>
        private static readonly SelfModeProvider InnerSelfModeProvider = new SelfModeProvider();
        /// <summary>
        /// 表达当前表单数据所在的单位的同级单位参与嵌入式分析的模式
        /// </summary>
        private static readonly BrothersModeProvider InnerBrothersModeProvider = new BrothersModeProvider();
        /// <summary>
        /// 表达当前表单数据所在的单位的下级单位参与嵌入式分析的模式
        /// </summary>
        private static readonly ChildrenModeProvider InnerChildrenModeProvider = new ChildrenModeProvider();
        /// <summary>
        /// 表达当前表单数据所在的单位的所有级次单位参与嵌入式分析的模式
        /// </summary>
        private static readonly SubTreeModeProvider InnerSubTreeModeProvider = new SubTreeModeProvider();
        /// <summary>
        /// 表达将满足指定的单位条件的分析单位作为嵌入式分析的分析单位范围的模式
        /// </summary>
        private static readonly ConditionModeProvider InnerConditionModeProvider = new ConditionModeProvider();
        /// <summary>
        /// 表达表单的嵌入式分析的分析单位范围需要用户指定的模式
        /// </summary>
        private static readonly SelectionModeProvider InnerSelectionModeProvider = new SelectionModeProvider();
        /// <summary>
        /// 默认模式
        /// </summary>
        private static readonly EmbeddedAnalUnitAreaProvider DefaultModeProvider = InnerChildrenModeProvider;

        #endregion

        #region 范围定义

        /// <summary>
        /// Takes every row the authority-filtered query returns and does not use unitKey.
        /// </summary>
        private class AllModeProvider : EmbeddedAnalUnitAreaProvider
        {
            internal override IList<string> DoGetUnitArea(IContext context, int taskId, string period, string dataArea, string unitKey, FormAnalDefine formAnalDefine)
            {
                // 参与分析的单位为所有录入框中的单位
                EntityViewDefine entityView = GetEntityViewButPeriod(context, taskId);
                // When the task has no non-period master view, an empty list is returned rather
                // than an exception. A task id that does not exist throws inside
                // GetEntityViewButPeriod instead.
                if (entityView == null)
                {
                    return new List<string>();
                }

                IEntityQuery query = CreateEntityQuery(context, entityView, taskId, period, dataArea);
                // The using block disposes the entity table after the keys are copied out, so only
                // the string list leaves this method.
                using (IEntityTable entityTable = query.ExecuteReader(context))
                {
                    List<string> result = new List<string>(entityTable.Count);
                    IList<IDataRow> rows = entityTable.GetAllRows();
                    foreach (IDataRow row in rows)
                    {
                        result.Add(row.EntityKeyData);
                    }
                    return result;
                }
            }
        }
        /// <summary>
        /// Returns a one-element list holding unitKey, without querying anything or checking that
        /// the unit exists.
        /// </summary>
        private class SelfModeProvider : EmbeddedAnalUnitAreaProvider
        {
            internal override IList<string> DoGetUnitArea(IContext context, int taskId, string period, string dataArea, string unitKey, FormAnalDefine formAnalDefine)
            {
                // 参与分析的单位为当前单位本身
                return new List<string>(new String[] { unitKey });
            }
        }
        private class BrothersModeProvider : EmbeddedAnalUnitAreaProvider
        {
            internal override IList<string> DoGetUnitArea(IContext context, int taskId, string period, string dataArea, string unitKey, FormAnalDefine formAnalDefine)
            {
                // 参与分析的单位为当前单位的同级单位
                EntityViewDefine entityView = GetEntityViewButPeriod(context, taskId);
                if (entityView == null)
                {
                    return new List<string>();
                }

                IEntityQuery query = CreateEntityQuery(context, entityView, taskId, period, dataArea);
                using (IEntityTable entityTable = query.ExecuteReader(context))
                {
                    // The current unit must be among the rows the user is authorized to see.
                    // Otherwise this throws rather than returning an empty list.
                    IDataRow row = entityTable.FindByEntityKey(unitKey);
                    if (row == null)
                    {
                        throw new ExecuteException("分析失败：单位" + unitKey + "无效。");
                    }

                    List<string> result = new List<string>();
                    // A unit with no parent key is treated as top level, so every loaded row
                    // counts as its sibling. Otherwise the parent's child rows are used, and those
                    // include the current unit itself. For example, under a parent P with children
                    // A, B and C, unit B yields A, B and C.
                    IList<IDataRow> rows = (row.ParentEntityKey == null) ? entityTable.GetAllRows() : entityTable.GetChildRows(row.ParentEntityKey);
                    foreach (IDataRow temp in rows)
                    {
                        result.Add(temp.EntityKeyData);
                    }
                    return result;
                }
            }
        }
        private class ChildrenModeProvider : EmbeddedAnalUnitAreaProvider
        {
            internal override IList<string> DoGetUnitArea(IContext context, int taskId, string period, string dataArea, string unitKey, FormAnalDefine formAnalDefine)
            {
                // 参与分析的单位为当前单位的直接下级单位
                EntityViewDefine entityView = GetEntityViewButPeriod(context, taskId);
                if (entityView == null)
                {
                    return new List<string>();
                }

                IEntityQuery query = CreateEntityQuery(context, entityView, taskId, period, dataArea);
                using (IEntityTable entityTable = query.ExecuteReader(context))
                {
                    List<string> result = new List<string>();
                    // Unlike Brothers mode, the current unit is not looked up first, so this mode
                    // raises no invalid-unit error of its own.
                    IList<IDataRow> rows = entityTable.GetChildRows(unitKey);
                    foreach (IDataRow temp in rows)
                    {
                        result.Add(temp.EntityKeyData);
                    }
                    return result;
                }
            }
        }
        private class SubTreeModeProvider : EmbeddedAnalUnitAreaProvider
        {
            internal override IList<string> DoGetUnitArea(IContext context, int taskId, string period, string dataArea, string unitKey, FormAnalDefine formAnalDefine)
            {
                // 参与分析的单位为当前单位的所有下级单位
                EntityViewDefine entityView = GetEntityViewButPeriod(context, taskId);
                if (entityView == null)
                {
                    return new List<string>();
                }

                IEntityQuery query = CreateEntityQuery(context, entityView, taskId, period, dataArea);
                using (IEntityTable entityTable = query.ExecuteReader(context))
                {
                    List<string> result = new List<string>();
                    // This mode differs from Children mode only in calling GetAllChildRows in
                    // place of GetChildRows.
                    IList<IDataRow> rows = entityTable.GetAllChildRows(unitKey);
                    foreach (IDataRow temp in rows)
                    {
                        result.Add(temp.EntityKeyData);
                    }
                    return result;
                }
            }
        }
        private class ConditionModeProvider : EmbeddedAnalUnitAreaProvider
        {
            internal override IList<string> DoGetUnitArea(IContext context, int taskId, string period, string dataArea, string unitKey, FormAnalDefine formAnalDefine)
            {
                // 满足过滤表达式的单位参与分析，过滤表达式直接在EntityQuery的行过滤参数中绑定
                EntityViewDefine entityView = GetEntityViewButPeriod(context, taskId);
                if (entityView == null)
                {
                    return new List<string>();
                }

                // FindCondition is passed as the row filter. When it is null or empty no filter is
                // set, and this mode returns the same keys as All mode.
                IEntityQuery query = CreateEntityQuery(context, entityView, taskId, period, dataArea, formAnalDefine.FindCondition);
                using (IEntityTable entityTable = query.ExecuteReader(context))
                {
                    List<string> result = new List<string>(entityTable.Count);
                    IList<IDataRow> rows = entityTable.GetAllRows();
                    foreach (IDataRow row in rows)
                    {
                        result.Add(row.EntityKeyData);
                    }
                    return result;
                }
            }
        }
        private class SelectionModeProvider : EmbeddedAnalUnitAreaProvider
        {
            /// <summary>
            /// Always throws, so a form configured for Selection mode cannot get a unit range
            /// through GetUnitArea.
            /// </summary>
            internal override IList<string> DoGetUnitArea(IContext context, int taskId, string period, string dataArea, string unitKey, FormAnalDefine formAnalDefine)
            {
                // 需要用户选择单位，目前版本不支持，因此直接抛出异常
                throw new ExecuteException("分析失败：表单的嵌入式分析单位范围需要用户指定。");
            }
        }

        #endregion

        /// <summary>
        /// 获取分析单位范围
        /// </summary>
        /// <param name="context">环境</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期定义</param>
        /// <param name="dataArea">分析数据的数据区域，空则为当前数据区域</param>
        /// <param name="unitKey">当前分析单位，仅当表单模式为self或brothers时有效</param>
        /// <param name="formAnalDefine">表单分析定义</param>
        /// <returns>分析单位主键数组</returns>
        internal static IList<string> GetUnitArea(IContext context, int taskId, string period, string dataArea, string unitKey, FormAnalDefine formAnalDefine)
        {
            // dataArea is never checked here. taskId is validated only later, when
            // GetEntityViewButPeriod looks the task up, and Self and Selection modes never do that
            // lookup.
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            if (period == null)
            {
                throw new ArgumentNullException("period");
            }
            if (unitKey == null)
            {
                throw new ArgumentNullException("unitKey");
            }
            if (formAnalDefine == null)
            {
                throw new ArgumentNullException("formAnalDefine");
            }

            EmbeddedAnalUnitAreaProvider provider = GetProvider(formAnalDefine);
            return provider.DoGetUnitArea(context, taskId, period, dataArea, unitKey, formAnalDefine);
        }

        private static EmbeddedAnalUnitAreaProvider GetProvider(FormAnalDefine formAnalDefine)
        {
            // Matching is exact and case-sensitive. For example, "children" or a null mode falls
            // to the default branch, which returns the Children provider.
            switch (formAnalDefine.UnitFindMode)
            {
                case "All":
                    return InnerAllModeProvider;
                case "Brothers":
                    return InnerBrothersModeProvider;
                case "Children":
                    return InnerChildrenModeProvider;
                case "Condition":
                    return InnerConditionModeProvider;
                case "Selection":
                    return InnerSelectionModeProvider;
                case "Self":
                    return InnerSelfModeProvider;
                case "SubTree":
                    return InnerSubTreeModeProvider;
                default:
                    return DefaultModeProvider;
            }
        }
        /// <summary>
        /// 使用一个任务，一个条件查询实体的视图
        /// </summary>
        /// <param name="context">环境</param>
        /// <param name="entityView">实体视图</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期定义</param>
        /// <returns>实体查询接口</returns>
        private static IEntityQuery CreateEntityQuery(IContext context, EntityViewDefine entityView, int taskId, string period, String dataArea)
        {
            // Delegates with a null filter, so no row filter is applied.
            return CreateEntityQuery(context, entityView, taskId, period, dataArea, null);
        }
        /// <summary>
        /// 使用一个任务，一个条件查询实体的视图
        /// </summary>
        /// <param name="context">环境</param>
        /// <param name="entityView">实体视图</param>
        /// <param name="taskId">任务ID</param>
        /// <param name="period">时期</param>
        /// <param name="filterExpression">过滤表达式</param>
        /// <returns>实体查询接口</returns>
        private static IEntityQuery CreateEntityQuery(IContext context, EntityViewDefine entityView, int taskId, string period, String dataArea, string filterExpression)
        {
            IEntityQuery query = DefaultDataAccessProvider.NewEntityQuery(context);
            query.MasterKeys = new NameValueSet();
            query.DataAreaCode = dataArea;
            query.EntityView = entityView;
            // Rows are limited to those the current user is authorized for, unlike the entity
            // queries in AutoAuthorize. Each mode therefore returns only units the user can see.
            query.FilterRowByAuthority = true;
            query.LoadMode = EntityLoadMode.Parent;
            query.DefaultTaskId = taskId;
            // The period is bound as the 时期 master key, so the rows returned are those for that
            // period.
            query.MasterKeys["时期"] = period;
            if (!String.IsNullOrEmpty(filterExpression))
            {
                query.RowFilter = filterExpression;
            }
            return query;
        }
        /// <summary>
        /// 取得任务的固定表视图定义
        /// </summary>
        /// <param name="context">环境</param>
        /// <param name="taskId">任务ID</param>
        /// <returns>实体视图定义</returns>
        private static EntityViewDefine GetEntityViewButPeriod(IContext context, int taskId)
        {
            // Unlike GetEntityView in AutoAuthorize, an unknown task throws ArgumentException
            // here. A task whose master views are all missing or period-based still returns null.
            TaskDefine taskDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefine(taskId);
            if (taskDefine == null)
            {
                throw new ArgumentException("任务ID" + taskId + "不存在", "taskId");
            }
            IEntityViewRuntimeController dataContrl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            ISimpleAccess simpleDataAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            // Master views are tried in MasterEntitiesID order, and the first one with a
            // non-period table is returned.
            foreach (int viewKey in taskDefine.MasterEntitiesID)
            {
                EntityViewDefine entityView = dataContrl.QueryEntityView(viewKey);
                if (entityView != null && !simpleDataAccess.IsPeriodEntity(entityView.TableID))
                {
                    return entityView;
                }
            }
            return null;
        }

        /// <summary>
        /// 避免外部实例化 EmbeddedAnalUnitAreaProvider
        /// </summary>
        protected EmbeddedAnalUnitAreaProvider()
        {

        }
    }
}
