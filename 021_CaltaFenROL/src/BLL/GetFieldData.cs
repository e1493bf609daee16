/*
 * Reads one field's data for a single entity and period of a task. GetDataTable parses the
 * master-key string, picks out the entity and period values, and runs a data query filtered on
 * those two dimensions within one data area. The dimension names come from the task's master
 * entity views. The helpers look the task up again by its code, walk its master entity ids in
 * order, and take the first view that is a period entity (or, for the entity dimension, the first
 * that is not). If none qualifies, they throw ApplicationException.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;


namespace CaltaFen.ROL.BLL
{
    public class GetFieldData
    {
        /// <summary>
        /// 根据任务ID、数据区域编码、单位条件，获取条件下此批注字段的单位数据 更改 封装datatable
        /// </summary>
        /// <param name="context"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="taskId"></param>
        /// <param name="masterKeys"></param>
        /// <param name="fieldDefine"></param>
        /// <returns></returns>
        public IDataTable GetDataTable(IContext context, string dataAreaCode, int taskId, string masterKeys, FieldDefine fieldDefine)
        {
            // The query returns only the one requested field as a column.
            IDataQuery dq = DefaultDataAccessProvider.NewDataQuery(context);
            dq.AddColumn(fieldDefine);

            NameValueSet rowKeyNsv = new NameValueSet();
            rowKeyNsv.ParseString(masterKeys);
            // Both key names come from the same call, with the flag choosing the entity key
            // (false) or the period key (true). They name the entries in the parsed master keys
            // that hold the entity and period values.
            string entityKey = DataInputCommon.GetEntityFieldKey(context, taskId, false);//通过TaskId获取
            string periodKey = DataInputCommon.GetEntityFieldKey(context, taskId, true);//通过TaskId获取

            string entityValue = rowKeyNsv[entityKey].ToString();
            string periodValue = rowKeyNsv[periodKey].ToString();


            // Each filter list holds exactly one value, so the result is limited to one entity and
            // one period.
            List<string> dimensionEntityList = new List<string>(1);
            dimensionEntityList.Add(entityValue);
            List<string> dimensionPeriodList = new List<string>(1);
            dimensionPeriodList.Add(periodValue);
            TaskDefine taskDefine = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context).QueryTaskDefine(taskId);
            // When the task lookup returns nothing, the method returns null instead of an empty
            // table. The master-key parsing above has already run by then.
            if (taskDefine == null)
            {
                return null;
            }
            // Only the task code is passed on; each helper resolves the task again by code before
            // reading its master entities.
            dq.SetDimensionFilterValueList(GetEntityDimension(taskDefine.TaskSign, context), dimensionEntityList);
            dq.SetDimensionFilterValueList(GetPeriodDimension(taskDefine.TaskSign, context), dimensionPeriodList);
            dq.DataAreaCode = dataAreaCode;
            return dq.ExecuteQuery(context);
        }

        private string GetPeriodDimension(string taskSign, IContext rolContext)
        {
            ISimpleAccess dme = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            EntityViewDefine perEntViewDef = GetPeriodViewDefine(taskSign, rolContext);
            // Turns the chosen view's ID into the master dimension name that is passed to
            // SetDimensionFilterValueList.
            return dme.GetMasterDimensionName(perEntViewDef.ID);
        }

        private EntityViewDefine GetPeriodViewDefine(string taskSign, IContext rolContext)
        {
            TaskDefine taskDef = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefineByCode(taskSign);
            ISimpleAccess dme = DefaultDataAccessProvider.NewSimpleAccess(rolContext);

            int[] intPeriodIds = taskDef.MasterEntitiesID;
            int intPeriodID = 0;
            IDataDefinitionsManager definitionManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController irv = definitionManager.GetEntityViewRuntimeController();
            EntityViewDefine d = null;
            // Example: with MasterEntitiesID {5, 9}, where only view 5's table is a period entity,
            // this loop stops at 5 and the entity lookup below stops at 9. With an empty array the
            // loop never runs and the check below throws.
            for (int i = 0; i < intPeriodIds.Length; i++)
            {
                d = irv.QueryEntityView(intPeriodIds[i]);
                if (dme.IsPeriodEntity(d.TableID))
                {
                    intPeriodID = intPeriodIds[i];
                    break;
                }
            }
            // An id of 0 counts as not found. In that case d may hold the last view queried, but
            // the throw keeps it from being returned.
            if (intPeriodID == 0)
            {
                throw new ApplicationException("没有查找到EntityViewId");
            }
            return d;
        }

        private string GetEntityDimension(string taskSign, IContext rolContext)
        {
            ISimpleAccess dme = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            EntityViewDefine entViewDef = GetEntityViewDefine(taskSign, rolContext);
            return dme.GetMasterDimensionName(entViewDef.ID);
        }

        private EntityViewDefine GetEntityViewDefine(string taskSign, IContext rolContext)
        {
            TaskDefine taskDef = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().QueryTaskDefineByCode(taskSign);
            return GetEntityViewDefine(taskDef, rolContext);
        }

        /// <summary>
        /// Mirror of GetPeriodViewDefine: the first master entity view that is not a period entity.
        /// </summary>
        private EntityViewDefine GetEntityViewDefine(TaskDefine taskDefine, IContext rolContext)
        {
            ISimpleAccess dme = DefaultDataAccessProvider.NewSimpleAccess(rolContext);
            int[] masterEntityIds = taskDefine.MasterEntitiesID;
            int entityViewId = 0;
            IDataDefinitionsManager definitionManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController irv = definitionManager.GetEntityViewRuntimeController();
            EntityViewDefine entityViewDefine = null;
            for (int i = 0; i < masterEntityIds.Length; i++)
            {
                entityViewDefine = irv.QueryEntityView(masterEntityIds[i]);
                if (!dme.IsPeriodEntity(entityViewDefine.TableID))
                {
                    entityViewId = masterEntityIds[i];
                    break;
                }
            }
            if (entityViewId == 0)
            {
                throw new ApplicationException("没有查找到EntityViewId");
            }
            return entityViewDefine;
        }
    }
}
