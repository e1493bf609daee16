/*
 * Builds entity queries for an entity view and picks a task's period or unit entity view, in
 * runtime and design-time variants. The runtime methods use the runtime controllers. The
 * design-time methods use the design-time controllers, and their queries also turn off authority
 * row filtering. A caller typically picks a view, builds a query for it, and then calls
 * AddFieldDefines, which returns the column index assigned to each field ID for reading results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.authority;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataState;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    public class EntityManager
    {
        /// <summary>
        /// The runtime and design-time controllers are fetched once per EntityManager, each from
        /// its own factory instance.
        /// </summary>
        private readonly IDataDefinitionsRuntimeController _runtimeController = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        private readonly IDataDefinitionsDesignController _designController = DataDefinitionsManagerFactory.NewInstance().GetDesignTimeController();
        private readonly IEntityViewRuntimeController _entityViewRuntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
        private readonly IEntityViewDesigntimeController _entityViewDesigntimeController = DataDefinitionsManagerFactory.NewInstance().GetEntityViewDesignTimeController();
        public IEntityQuery GetEntityQuery(IContext context, EntityViewDefine entityViewDefine)
        {
            TableDefine tableDefine = _runtimeController.QueryTableDefine(entityViewDefine.TableID);

            var entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            // Entity CSS is loaded only for tables of kind BD_HORI_TREE.
            entityQuery.LoadEntityCss = tableDefine.Kind == TableKind.BD_HORI_TREE;
            // Starts with an empty master-key set, so the query is not narrowed by master keys
            // here.
            entityQuery.MasterKeys = new NameValueSet();
            // AuthBelow loads by authority scope, and the version date is the moment the query is
            // built.
            entityQuery.LoadMode = EntityLoadMode.AuthBelow;
            entityQuery.EntityView = entityViewDefine;
            entityQuery.QueryVersionDate = DateTime.Now;
            entityQuery.WriteDictionary = true;
            return entityQuery;
        }

        /// <summary>
        /// Scans MasterEntitiesID in order and returns the first view whose table is a period
        /// entity; null when none is, or the array is empty.
        /// </summary>
        public EntityViewDefine GetPeriodEntityView(IContext context, TaskDefine taskDefine)
        {
            ISimpleAccess dataAssist = DefaultDataAccessProvider.NewSimpleAccess(context);
            for (int i = 0; i < taskDefine.MasterEntitiesID.Length; i++)
            {
                int entityViewId = taskDefine.MasterEntitiesID[i];
                EntityViewDefine entityViewDefine = _entityViewRuntimeController.QueryEntityView(entityViewId);
                if (dataAssist.IsPeriodEntity(entityViewDefine.TableID))
                {
                    return entityViewDefine;
                }
            }
            return null;
        }

        /// <summary>
        /// Mirror of the period lookup: it returns the first master entity view whose table is not
        /// a period entity, or null.
        /// </summary>
        public EntityViewDefine GetUnitEntityView(IContext context, TaskDefine taskDefine)
        {
            ISimpleAccess dataAssist = DefaultDataAccessProvider.NewSimpleAccess(context);
            for (int i = 0; i < taskDefine.MasterEntitiesID.Length; i++)
            {
                int entityViewId = taskDefine.MasterEntitiesID[i];
                EntityViewDefine entityViewDefine = _entityViewRuntimeController.QueryEntityView(entityViewId);
                if (!dataAssist.IsPeriodEntity(entityViewDefine.TableID))
                {
                    return entityViewDefine;
                }
            }
            return null;
        }

        #region 设计时

        public IEntityQuery GetDesTimeEntityQuery(IContext context, EntityViewDefine entityViewDefine)
        {
            TableDefine tableDefine = _designController.QueryTableDefine(entityViewDefine.TableID);

            var entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            entityQuery.LoadEntityCss = tableDefine.Kind == TableKind.BD_HORI_TREE;
            entityQuery.MasterKeys = new NameValueSet();
            entityQuery.LoadMode = EntityLoadMode.AuthBelow;
            // The only setting that differs from the runtime query: rows are not filtered by
            // authority.
            entityQuery.FilterRowByAuthority = false;
            entityQuery.EntityView = entityViewDefine;
            entityQuery.QueryVersionDate = DateTime.Now;
            entityQuery.WriteDictionary = true;
            return entityQuery;
        }

        /// <summary>
        /// Same selection as the runtime version, but the views come from the design-time
        /// controller.
        /// </summary>
        public EntityViewDefine GetDesTimePeriodEntityView(IContext context, TaskDefine taskDefine)
        {
            ISimpleAccess dataAssist = DefaultDataAccessProvider.NewSimpleAccess(context);
            for (int i = 0; i < taskDefine.MasterEntitiesID.Length; i++)
            {
                int entityViewId = taskDefine.MasterEntitiesID[i];
                EntityViewDefine entityViewDefine = _entityViewDesigntimeController.QueryEntityView(entityViewId);
                if (dataAssist.IsPeriodEntity(entityViewDefine.TableID))
                {
                    return entityViewDefine;
                }
            }
            return null;
        }

        /// <summary>
        /// Same as the runtime unit lookup, using design-time entity views.
        /// </summary>
        public EntityViewDefine GetDesTimeUnitEntityView(IContext context, TaskDefine taskDefine)
        {
            ISimpleAccess dataAssist = DefaultDataAccessProvider.NewSimpleAccess(context);
            for (int i = 0; i < taskDefine.MasterEntitiesID.Length; i++)
            {
                int entityViewId = taskDefine.MasterEntitiesID[i];
                EntityViewDefine entityViewDefine = _entityViewDesigntimeController.QueryEntityView(entityViewId);
                if (!dataAssist.IsPeriodEntity(entityViewDefine.TableID))
                {
                    return entityViewDefine;
                }
            }
            return null;
        }

        #endregion
        /// <summary>
        /// 向数据集添加指标
        /// </summary>
        /// <param name="entityQuery"></param>
        /// <param name="fieldDefines"></param>
        public Dictionary<int,int> AddFieldDefines(IEntityQuery entityQuery, ICollection<FieldDefine> fieldDefines)
        {
            // Maps each field ID to the column index AddColumn returned. Columns are added in the
            // collection's enumeration order, and a repeated field ID throws on Add after its
            // column has already been added.
            Dictionary<int,int> dic = new Dictionary<int, int>();
            for (int i = 0; i < fieldDefines.Count; i++)
            {
                FieldDefine fieldDefine = fieldDefines.ElementAt(i);
                int entityColIndex = entityQuery.AddColumn(fieldDefine);
                dic.Add(fieldDefine.ID,entityColIndex);
            }
            return dic;
        }
    }
}
