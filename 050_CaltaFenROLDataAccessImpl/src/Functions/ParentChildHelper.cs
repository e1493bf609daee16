/*
 * Answers parent and child lookups for an entity unit during expression evaluation, returning the
 * matching entity keys as one semicolon-terminated string. GetParentResult and GetChildrenResult
 * both first call GetEntityTable. That method works out the entity key and the entity view to
 * query, either from the current dimension values and master keys or from three expression
 * parameters. Results are cached in the context under a key built from the entity key, so a
 * repeated lookup skips the query. Around each query, the nested LoopChecker records the view ID
 * in the ROL context, so a lookup that re-enters for the same view while its query runs returns
 * null instead of querying again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.executors;
using com.miletra.expression.nodes;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    /// <summary>
    /// 父级/子级函数帮助类
    /// </summary>
    internal class ParentChildHelper
    {
        /// <summary>
        /// Suffix for the parents cache key; with entity key "U1" the key becomes "U1_PARENTS".
        /// </summary>
        private const string Const_Parents = "PARENTS";
        /// <summary>
        /// Suffix for the children cache key, which is followed by the mode, for example
        /// "U1_CHILDREN_DIRECT".
        /// </summary>
        private const string Const_Children = "CHILDREN";

        /// <summary>
        /// 查询防止死循环的帮助类
        /// </summary>
        class LoopChecker
        {
            /// <summary>
            /// Never assigned, so it stays null and the comparisons with it below act as null
            /// checks for a checker missing from the context.
            /// </summary>
            static LoopChecker _default;
            /// <summary>
            /// IDs of the entity views whose query is in progress for the owning ROL context; one
            /// checker instance is stored per context through Put.
            /// </summary>
            private HashSet<int> _entityViews = new HashSet<int>();

            /// <summary>
            /// 尝试记录，如果不存在正在查询的实体视图原数据id，则记录
            /// </summary>
            /// <param name="rolContext"></param>
            /// <param name="entityViewId">实体视图原数据id</param>
            /// <returns>true:成功记录；false:不需要记录</returns>
            public static bool TryAddEntityView(ROLContext rolContext, int entityViewId)
            {
                // The checker is created on first use and stored back, so later calls on the same
                // context share the same set.
                var helper = rolContext.Get<LoopChecker>();
                if (helper == _default)
                {
                    helper = new LoopChecker();
                    rolContext.Put<LoopChecker>(helper);
                }
                // Returns true only for the first registration of an ID; an ID already present
                // returns false, which callers treat as a re-entrant lookup.
                if (!helper._entityViews.Contains(entityViewId))
                {
                    helper._entityViews.Add(entityViewId);
                    return true;
                }

                return false;
            }

            /// <summary>
            /// 移除记录
            /// </summary>
            /// <param name="rolContext"></param>
            /// <param name="entityViewId">实体视图原数据id</param>
            public static void RemoveEntityView(ROLContext rolContext, int entityViewId)
            {
                // Also creates the checker when it is absent, so removal works on a context that
                // has not registered anything yet.
                var helper = rolContext.Get<LoopChecker>();
                if (helper == _default)
                {
                    helper = new LoopChecker();
                    rolContext.Put<LoopChecker>(helper);
                }
                // Removing an ID that was never registered changes nothing.
                if (helper._entityViews.Contains(entityViewId))
                {
                    helper._entityViews.Remove(entityViewId);
                }
            }
        }

        /// <summary>
        /// 查询实体数据集的帮助类
        /// </summary>
        /// <param name="exprExecContext"></param>
        /// <param name="parameters"></param>
        /// <param name="isMasterEntityDw"></param>
        /// <param name="entityView"></param>
        /// <param name="defEntityView"></param>
        /// <param name="entityKey"></param>
        /// <returns></returns>
        private static NameValueSet GetEntityTable(ExprExecContext exprExecContext, NodeList parameters, bool isMasterEntityDw, EntityViewDefine entityView,
            ref EntityViewDefine defEntityView, out string entityKey)
        {
            // Direct cast, unlike the public methods' as-cast; those methods have already
            // confirmed that the global context is a ROLExecContext before calling here.
            var egv = (ROLExecContext)exprExecContext.GlobalContext;

            entityKey = string.Empty;
            INameValueProvider currDims = null;
            INameValueProvider masterKeys = null;
            if (exprExecContext.CurrentDimValues != null)
            {
                currDims = exprExecContext.CurrentDimValues;
            }
            if (egv.MasterKeys != null)
            {
                masterKeys = egv.MasterKeys;
            }
            // When neither source holds any values there is nothing to read the entity key from,
            // so the caller gets null and returns a null result.
            if ((currDims == null || currDims.Count == 0) && (masterKeys == null || masterKeys.Count == 0))
            {
                return null;
            }
            // Both sources are merged into one set; the callers read its "时期" entry from it, and
            // master mode also reads the entity dimension from it.
            NameValueSet masterRows = new NameValueSet();
            masterRows.CopyValues(currDims, false, false);
            masterRows.CopyValues(masterKeys, false, false);

            var context = egv.Context;
            var rolContext = Context.GetRolContext(context);
            // Task, table and entity view definitions all come from the compiled definitions cache
            // of the ROL instance.
            DefinitionsCache cache = rolContext.Instance.CompiledCache as DefinitionsCache;

            string chDim;
            TaskDefine currTask;
            EntityViewDefine ev;
            object dimValue;
            string entityKeyName;
            string tableName;

            // Master mode reads the entity key from the merged dimension values; the other mode
            // takes the key, a table code and a view title from the expression parameters.
            if (isMasterEntityDw)
            {
                if (entityView == null)
                {
                    // With no view supplied, the task's master entity views are scanned in order.
                    // The first one whose table is not a period entity becomes the view to query,
                    // and its table dimension becomes the key source.
                    currTask = cache.ViewDefinitions.FindTask(egv.TaskId);
                    chDim = string.Empty;
                    if (currTask != null)
                    {
                        if (currTask.MasterEntitiesID == null || currTask.MasterEntitiesID.Length == 0)
                        {
                            return null;
                        }
                        foreach (var mianstergwId in currTask.MasterEntitiesID)
                        {
                            ev = cache.DataDefinitions.EntityViewController.QueryEntityView(mianstergwId);
                            if (ev == null)
                            {
                                // A missing view aborts the whole lookup rather than moving on to
                                // the next master entity.
                                return null;
                            }
                            if (!cache.DataDefinitions.IsPeriodEntity(ev.TableID))
                            {
                                defEntityView = ev;
                                chDim = cache.DataDefinitions.GetTableDimension(ev.TableID);
                                break;
                            }
                        }
                    }
                    else
                    {
                        throw new ROLDataException("任务或者视图都不合法，无法获取单位的父节点或者子节点。");
                    }
                }
                else
                {
                    chDim = cache.DataDefinitions.GetTableDimension(entityView.TableID);
                }
                // For example, if chDim names the unit dimension and the merged set holds "U1" for
                // it, entityKey becomes "U1"; a null or empty value ends the lookup with null.
                dimValue = masterRows[chDim];
                if (dimValue == null)
                {
                    return null;
                }
                entityKey = dimValue.ToString();
                if (string.IsNullOrEmpty(entityKey))
                {
                    return null;
                }

            }
            else
            {
                // The parameters are positional: 0 is the entity key, 1 is a table code looked up
                // with FindTableByCode, and 2 is the title of one of that table's entity views.
                entityKey = parameters[0].GetResult(exprExecContext).AsString;
                entityKeyName = parameters[1].GetResult(exprExecContext).AsString;
                tableName = parameters[2].GetResult(exprExecContext).AsString;
                if (string.IsNullOrEmpty(entityKey) || string.IsNullOrEmpty(entityKeyName) || string.IsNullOrEmpty(tableName))
                {
                    return null;
                }

                TableDefine td = cache.DataDefinitions.FindTableByCode(entityKeyName);
                if (td == null)
                {
                    return null;
                }
                List<EntityViewDefine> evs = cache.DataDefinitions.EntityViewController.GetEntityViewByTable(td.ID);
                if (evs == null || evs.Count == 0)
                {
                    return null;
                }
                // Titles are compared with exact equality and the first match wins; if none
                // matches, defEntityView stays null and the check below throws.
                foreach (EntityViewDefine evDef in evs)
                {
                    if (evDef.Title == tableName)
                    {
                        defEntityView = evDef;
                        break;
                    }
                }
            }
            // A null here means no usable view was found, and it is treated as an invalid task or
            // view rather than as a null result.
            if (defEntityView == null)
            {
                throw new ROLDataException("任务或者视图都不合法，无法获取单位的父节点或者子节点。");
            }
            return masterRows;
        }

        /// <summary>
        /// 获取父级
        /// </summary>
        /// <param name="exprExecContext"></param>
        /// <param name="parameters"></param>
        /// <param name="isMasterEntityDw">当前节点是否主体单位实体</param>
        /// <returns></returns>
        public static AbstractData GetParentResult(ExprExecContext exprExecContext, NodeList parameters, EntityViewDefine entityView, bool isMasterEntityDw)
        {
            // Any other kind of global context yields a null result without querying.
            var egv = exprExecContext.GlobalContext as ROLExecContext;
            if (egv == null)
            {
                return StringData.NULL;
            }

            var context = egv.Context;
            var rolContext = Context.GetRolContext(context);

            string key, cacheAttribute;
            EntityViewDefine defEntityView = null;
            var masterRows = ParentChildHelper.GetEntityTable(exprExecContext, parameters, isMasterEntityDw, entityView, ref defEntityView, out key);
            if (defEntityView == null || masterRows == null)
            {
                return StringData.NULL;
            }
            // The cache lives in the context and is keyed by entity key only, so the same unit
            // reached through different views shares one cached entry.
            cacheAttribute = string.Format("{0}_{1}", key, Const_Parents);

            // A hit returns the stored text without querying or touching the loop checker.
            if (context.ContainsKey(cacheAttribute))
            {
                string result = context[cacheAttribute].ToString();
                return new StringData(result);
            }

            bool added = false;
            try
            {
                // Registration comes before the query, so a nested lookup for the same view that
                // arrives while this query runs finds the ID and returns null.
                added = LoopChecker.TryAddEntityView(rolContext, defEntityView.ID);
                if (!added)
                {
                    return StringData.NULL;
                }
                // Creates a fresh entity query for the chosen view, scoped to the current data
                // area and task.
                var query = DefaultDataAccessProvider.NewEntityQuery(context);
                query.EntityView = defEntityView;
                query.DataAreaCode = egv.DataAreaCode;
                query.MasterKeys = new NameValueSet();
                // Only the "时期" value from the merged set is passed as a master key, and the unit
                // is then located by key among the rows that the query loads.
                query.MasterKeys["时期"] = masterRows["时期"];
                query.DefaultTaskId = egv.TaskId;
                query.AuthorityOperations = -1;

                using (var eTable = query.ExecuteReader(context))
                {
                    // Builds the hierarchy of the loaded rows before the lookups below use it.
                    eTable.BuildFullTree();
                    var row = eTable.FindByEntityKey(key);
                    // When the unit is absent from the view, null is stored under the cache key
                    // and a null result is returned.
                    if (row == null)
                    {
                        ((IKeyValue)context)[cacheAttribute] = null;
                        return StringData.NULL;
                    }
                    var parents = eTable.GetParentsEntityKeyDataPath(row);
                    if (parents == null || parents.Length == 0)
                    {
                        ((IKeyValue)context)[cacheAttribute] = null;
                        return StringData.NULL;
                    }
                    // Each parent key gets a trailing separator, so parents "A" and "B" give
                    // "A;B;", which is both cached and returned.
                    StringBuilder sb = new StringBuilder(64);
                    foreach (var parentKey in parents)
                    {
                        sb.Append(parentKey).Append(";");
                    }
                    ((IKeyValue)context)[cacheAttribute] = sb.ToString();
                    return new StringData(sb.ToString());
                }
            }
            finally
            {
                // Runs even when the query throws or returns early, so the ID does not stay
                // registered and block later lookups in the same context. Only the caller that
                // added the ID removes it, so the outer caller's entry stays until that caller
                // finishes.
                if (added)
                {
                    LoopChecker.RemoveEntityView(rolContext, defEntityView.ID);
                }
            }
        }

        /// <summary>
        /// ·获取子级
        /// </summary>
        /// <param name="exprExecContext"></param>
        /// <param name="parameters"></param>
        /// <param name="isMasterEntityDw"></param>
        /// <param name="isDirectChild"></param>
        /// <returns></returns>
        public static AbstractData GetChildrenResult(ExprExecContext exprExecContext,
            NodeList parameters, bool isMasterEntityDw, EntityViewDefine entityView, bool isDirectChild)
        {
            // As for parents, any global context other than a ROLExecContext yields a null result.
            var egv = exprExecContext.GlobalContext as ROLExecContext;
            if (egv == null)
            {
                return StringData.NULL;
            }
            var context = egv.Context;
            var rolContext = Context.GetRolContext(context);

            string key, cacheAttribute;
            EntityViewDefine defEntityView = null;
            var masterRows = ParentChildHelper.GetEntityTable(exprExecContext, parameters, isMasterEntityDw, entityView, ref defEntityView, out key);
            if (defEntityView == null || masterRows == null)
            {
                return StringData.NULL;
            }
            // The cache key uses the same shape as the parents key, with "CHILDREN" as the suffix.
            // It also includes the mode, so direct children and all descendants are cached
            // separately for the unit.
            cacheAttribute = string.Format("{0}_{1}_{2}", key, Const_Children, isDirectChild ? "DIRECT" : "ALL");

            // A hit returns the cached text for this unit and mode without running a query.
            if (context.ContainsKey(cacheAttribute))
            {
                var result = context[cacheAttribute].ToString();
                return new StringData(result);
            }

            bool added = false;
            try
            {
                // Unlike the parents lookup, a re-entrant call here returns a plain null rather
                // than StringData.NULL.
                added = LoopChecker.TryAddEntityView(rolContext, defEntityView.ID);
                if (!added)
                {
                    return null;
                }
                var query = DefaultDataAccessProvider.NewEntityQuery(context);
                query.EntityView = defEntityView;
                query.DataAreaCode = egv.DataAreaCode;
                query.MasterKeys = new NameValueSet();
                query.MasterKeys["时期"] = masterRows["时期"];
                query.DefaultTaskId = egv.TaskId;
                query.AuthorityOperations = -1;

                using (var eTable = query.ExecuteReader(context))
                {
                    eTable.BuildFullTree();
                    IList<IDataRow> childRows;
                    // Direct mode takes only the immediate children of the key; otherwise all
                    // descendants come from GetAllChildRows.
                    if (isDirectChild)
                    {
                        childRows = eTable.GetChildRows(key);
                    }
                    else
                    {
                        childRows = eTable.GetAllChildRows(key);
                    }
                    // Only a null list counts as a miss; an empty list falls through, and an empty
                    // string is cached and returned.
                    if (childRows == null)
                    {
                        ((IKeyValue)context)[cacheAttribute] = null;
                        return StringData.NULL;
                    }
                    StringBuilder stringResult = new StringBuilder();
                    foreach (var child in childRows)
                    {
                        // For example, children U2 and U3 give "U2;U3;".
                        stringResult.Append(child.EntityKey).Append(";");
                    }
                    ((IKeyValue)context)[cacheAttribute] = stringResult.ToString();
                    return new StringData(stringResult.ToString());
                }
            }
            finally
            {
                // Same rule as in GetParentResult: only the call that registered the ID removes
                // it, so an outer lookup's entry stays while nested calls finish.
                if (added)
                {
                    LoopChecker.RemoveEntityView(rolContext, defEntityView.ID);
                }
            }
        }

    }
}
