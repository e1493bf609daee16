/*
 * Resolves the entity cache for a fixed table and, optionally, a named entity view while
 * expressions run, and remembers it in a dictionary stored on the ROL context. GetCache builds a
 * key from the helper's serial number, adding the current period when the table is date-versioned.
 * On a miss, it asks GetEntityCache to pick the entity view and version dates and to fetch the
 * cache from the context's EntityCacheManager. Later calls with the same key reuse that result.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.executors;
using CaltaFen.Framework;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.DataAccess.Impl.Expressions;
using CaltaFen.ROL.DataAccess.Impl.Functions.Data;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.Functions
{
    internal class NodeEntityCacheHelper
    {
        //缓存管理
        private class NodeEntityCacheList : Dictionary<string, EntityCache>
        {
        }

        /// <summary>
        /// Each constructor call takes the next value, so two helpers for the same table still get
        /// distinct key prefixes.
        /// </summary>
        private static long _nodeEntityCacheHelperCount;
        //私有的序列号，可以确保对于不同的参数，生成不同的Key
        private readonly string _serialNumber;

        //实体表名
        private readonly string _entityTableName;

        //实体视图
        private readonly string _entityViewTitle;

        //版本化表是否需要时期版本
        private bool _needPeriodVersion;

        /// <summary>
        /// A null view title makes GetEntityCache fall back to the table's default entity view.
        /// </summary>
        internal NodeEntityCacheHelper(string entityTableName)
            : this(entityTableName, null)
        {
        }

        internal NodeEntityCacheHelper(string entityTableName, string entityViewTitle)
        {
            if (entityTableName == null)
            {
                throw new ArgumentNullException("entityTableName");
            }

            _entityTableName = entityTableName;
            _entityViewTitle = entityViewTitle;

            // For example, the third helper created gets the prefix "NEC2__".
            _serialNumber = "NEC" + _nodeEntityCacheHelperCount + "__";
            _nodeEntityCacheHelperCount++;
        }

        internal EntityCache GetCache(ExprExecContext context)
        {
            // Assumes the global context is a ROLExecContext; any other type fails this cast.
            IContext nepContext = ((ROLExecContext)context.GlobalContext).Context;
            NodeEntityCacheList nodeEntityCacheList = GetNodeEntityCacheList(nepContext);

            string key = GenerateCacheKey(context);
            EntityCache cache;
            // The first miss for a helper looks up a key without a period, because the version
            // flag is not yet known.
            if (!nodeEntityCacheList.TryGetValue(key, out cache))
            {
                cache = GetEntityCache(context);
                // The key is rebuilt because GetEntityCache may have just set _needPeriodVersion,
                // so the entry is stored under the prefix plus the period value, which is the key
                // later calls will generate.
                key = GenerateCacheKey(context);
                nodeEntityCacheList[key] = cache;
            }
            return cache;
        }

        private static NodeEntityCacheList GetNodeEntityCacheList(IContext context)
        {
            ROLContext rolContext = Nep.Context.GetRolContext(context);
            // One dictionary per ROL context is shared by every helper instance, and entries are
            // told apart only by their serial-number prefix.
            NodeEntityCacheList nodeEntityCacheList = rolContext.Get<NodeEntityCacheList>();
            if (nodeEntityCacheList == null)
            {
                nodeEntityCacheList = new NodeEntityCacheList();
                rolContext.Put(nodeEntityCacheList);
            }
            return nodeEntityCacheList;
        }


        private string GenerateCacheKey(ExprExecContext context)
        {
            string key = _serialNumber;
            // Stays false until the first GetEntityCache call on a date-versioned table, and is
            // never reset afterward.
            if (this._needPeriodVersion)
            {
                key = key + context.CurrentDimValues["时期"];
            }
            return key;
        }

        #region private implement
        private EntityCache GetEntityCache(ExprExecContext exprExecContext)
        {
            ROLExecContext rolExecContext = (ROLExecContext)exprExecContext.GlobalContext;
            IContext nepContext = rolExecContext.Context;

            DefinitionsCache dsc = ROLDataUtils.GetDefinitionsCache(nepContext);
            TableDefine tableDefine = dsc.DataDefinitions.GetTableByTableName(_entityTableName);
            IDataDefinitionsManager definitionsManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController entityViewSvr = definitionsManager.GetEntityViewRuntimeController();
            EntityViewDefine ev = null;
            // Title matching is exact and the first match wins; with no match, the default view is
            // used.
            if (!string.IsNullOrEmpty(this._entityViewTitle))
            {
                List<EntityViewDefine> evs = entityViewSvr.GetEntityViewByTable(tableDefine.ID);
                foreach (EntityViewDefine temp in evs)
                    if (temp.Title == this._entityViewTitle)
                    {
                        ev = temp;
                        break;
                    }
            }
            if (ev == null)
            {
                ev = entityViewSvr.GetDefaultEntityViewByTable(tableDefine.ID);
            }
            if (ev == null)
            {
                // The null result is still stored by GetCache, so later lookups with that key
                // return null without searching again.
                return null;
            }

            // These defaults are kept for tables without dated versions and when no period value
            // is present.
            DateTime asTime = TableDefine.DateVersionForAll;
            DateTime dataUsage = TableDefine.DateVersionInvalidValue;

            //版本化，获取版本时间
            if (tableDefine.SupportDatedVersion)
            {
                string curPeriod = exprExecContext.CurrentDimValues["时期"] as string;
                // Set for every versioned table; a missing period still leaves the key without one.
                this._needPeriodVersion = true;
                if (curPeriod != null)
                {
                    this._needPeriodVersion = true;

                    TaskPeriodDurDefine tpdd = dsc.ViewDefinitions.ViewController.GetTaskPeriodDurDefine(rolExecContext.TaskId, curPeriod);
                    // With no duration defined for this task and period, the version window comes
                    // from the period's own first and last dates.
                    if (tpdd == null)
                    {
                        com.miletra.period.PeriodWrapper pw = new com.miletra.period.PeriodWrapper(curPeriod);
                        asTime = pw.GetLastestDate();
                        dataUsage = pw.GetFirstDate();
                    }
                    else
                    {
                        // Each bound replaces its default only when it lies within the allowed
                        // version range; otherwise that default stays.
                        if (TableDefine.DateVersionMinValue <= tpdd.StartDate && TableDefine.DateVersionMaxValue >= tpdd.StartDate)
                        {
                            dataUsage = tpdd.StartDate;
                        }
                        if (TableDefine.DateVersionMinValue <= tpdd.EndDate && TableDefine.DateVersionMaxValue >= tpdd.EndDate)
                        {
                            asTime = tpdd.EndDate;
                        }
                    }
                }
            }
            // The final lookup combines the chosen view, the data area code and the two dates.
            EntityCacheManager nodeEntityCache = (EntityCacheManager)Nep.Context.GetRolContext(nepContext).Instance.EntityCache;
            return nodeEntityCache.GetCache(nepContext, ev, null, rolExecContext.DataAreaCode, asTime, dataUsage);
        }
        #endregion private implement

    }
}
