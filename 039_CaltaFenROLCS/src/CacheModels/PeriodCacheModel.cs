/*
 * Handles two actions by walking every task definition and sorting its master entity views into a
 * period view and an entity view, collecting a dimension name for each master view along the way.
 * Any other action name returns without touching Provider. Both actions do the same full scan and
 * then publish only the part that was asked for.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.CS.CacheModels.Common;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.CS.CacheModels
{
    /// <summary>
    /// 日期维度缓存的服务端模型（028 PeriodCacheCtrl 的 ModelNPeriodCache）：GetAllEntityViewIds 给出每个任务的
    /// { 任务ID, 单位视图ID, 时期视图ID }（039 PeriodCacheImpl 按此顺序读取，没有时期视图为 0），
    /// GetAllDimensionNames 给出各任务主体视图的维度名称。
    /// </summary>
    public class PeriodCacheModel : CaltaFen.ROL.UI.Core.Model
    {
        public override void Action(string name)
        {
            if (name != ModelConst.PeriodCacheModel.ActionGetAllEntityViewIds
                && name != ModelConst.PeriodCacheModel.ActionGetAllDimensionNames)
            {
                return;
            }
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);
            IEntityViewRuntimeController views = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            var viewIds = new List<string[]>();
            var dimensionNames = new Dictionary<int, string>();
            foreach (TaskDefine task in ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetAllTaskDefines())
            {
                // A 0 stays in place when a task has no master view of that kind.
                int entityViewId = 0, periodViewId = 0;
                foreach (int masterId in task.MasterEntitiesID ?? new int[0])
                {
                    // A master view whose table is a period entity becomes the period view; a
                    // later one overwrites an earlier one.
                    if (simpleAccess.IsPeriodEntity(views.QueryEntityView(masterId).TableID))
                    {
                        periodViewId = masterId;
                    }
                    else if (entityViewId == 0)
                    {
                        // Only the first non-period master view is kept as the entity view.
                        entityViewId = masterId;
                    }
                    // Names are keyed by view id, so a view shared by several tasks is stored once
                    // and the last name written wins.
                    dimensionNames[masterId] = simpleAccess.GetMasterDimensionName(masterId);
                }
                // Ids are sent as strings in task, entity view, period view order. For example,
                // task 5 with masters 12 (entity) and 30 (period) gives {"5","12","30"}.
                viewIds.Add(new[] { task.ID.ToString(), entityViewId.ToString(), periodViewId.ToString() });
            }
            if (name == ModelConst.PeriodCacheModel.ActionGetAllEntityViewIds)
            {
                Provider[ModelConst.PeriodCacheProviderConst.ResultPeriods] = viewIds.ToArray();
            }
            else
            {
                Provider[ModelConst.PeriodCacheProviderConst.DimensionNames] = dimensionNames;
            }
        }
    }
}
