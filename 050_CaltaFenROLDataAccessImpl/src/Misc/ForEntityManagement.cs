/*
 * Checks whether an entity is valid in a data period by looking it up in the entity cache built
 * for that period's end date. Both overloads are obsolete with error enabled, and the one without
 * a task id always throws. The task-id overload resolves the period's end date, finds the table
 * that owns the named dimension, gets that table's entity cache for the date from the context's
 * entity cache manager, and reports whether the key is present.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;

namespace CaltaFen.ROL.DataAccess.Impl.Misc
{
    internal class ForEntityManagement : DataAccess.Misc.ForEntityManagement
    {
        #region implementation of Misc.ForEntityManagement

        [Obsolete("请换成带有任务标识的重载方法", true)]
        public override bool IsEntityValidOnPeriod(IContext rolContext, string dataAreaCode, string dimensionName, object entityKey, string dataPeriod)
        {
            throw new NotSupportedException("缺少参数，不再支持。");
        }

        [Obsolete("请使用IDataAssist.IsEntityValidOnPeriod方法", true)]
        public override bool IsEntityValidOnPeriod(IContext context, string dataAreaCode, string dimensionName, object entityKey, string dataPeriod, int taskId)
        {
            TaskPeriodDurDefine taskPeriodDurDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, dataPeriod);

            // Without a period duration there is no end date to judge against, so the check fails
            // with ROLDataException instead of guessing.
            if (taskPeriodDurDefine == null)
            {
                throw new ROLDataException("无法获取时期的结束日期");
            }

            // The period's end date is the reference date, so an entity counts as valid when it
            // exists as of the end of the period.
            DateTime referenceDate = taskPeriodDurDefine.EndDate;
            var definitionsCache = Nep.Context.GetRolContext(context).Instance.CompiledCache as DefinitionsCache;
            var dataDefinitions = definitionsCache.DataDefinitions;
            var entityCacheMgr = (EntityCacheManager)Nep.Context.GetRolContext(context).Instance.EntityCache;
            // The dimension's owning table decides which entity cache is searched, through that
            // table's default entity view.
            FieldDefine dimField = dataDefinitions.GetDimensionField(dimensionName);
            TableDefine ownerTableDefine = dataDefinitions.GetTable(dimField.OwnerTableID);
            EntityCache entityCache = entityCacheMgr.GetCache(context, dataDefinitions.EntityViewController.GetDefaultEntityViewByTable(ownerTableDefine.ID), ownerTableDefine, dataAreaCode, referenceDate, TableDefine.DateVersionInvalidValue);
            // Valid means only that the key is found in the cache's entity table for the given
            // data area and date.
            return entityCache.EntityTable.FindByEntityKey(entityKey) != null;
        }

        #endregion
    }
}
