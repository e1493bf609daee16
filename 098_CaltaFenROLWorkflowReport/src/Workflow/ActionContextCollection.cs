/*
 * Gives a batch of action contexts one shared view: nearly every property reads from the first
 * element, so all contexts in the batch are treated as sharing task, period, unit and action. Only
 * FormIds and WorkItemIds walk every element. GetTaskDefine, GetPeriodRow and GetUnitRow fetch
 * lazily through the data-access factories and cache per collection. The two row getters depend on
 * GetTaskDefine to find which master entity views hold periods and units.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Workflow.Report.Action;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Workflow.Report.Workflow
{
    /// <summary>
    /// Every property that reads this[0] throws ArgumentOutOfRangeException while the list is
    /// empty, so fill the collection before reading any of them.
    /// </summary>
    public class ActionContextCollection : List<ActionContext>
    {
        #region 方法
        /// <summary>
        /// Cache for GetTaskDefine, filled on the first call and kept for the life of this
        /// collection, even if elements are later replaced.
        /// </summary>
        private TaskDefine _taskDefine;
        public Action.Action Action
        {
            get
            {
                return this[0].Action;
            }
        }
        public Nep.IContext Context
        {
            get
            {
                return this[0].Context;
            }
        }
        public int TaskId
        {
            get
            {
                return this[0].TaskId;
            }
        }
        public string Period
        {
            get { return this[0].Period; }
        }
        public string DataAreaCode { get { return this[0].DataAreaCode; } }
        public string Unit { get { return this[0].Unit; } }
        /// <summary>
        /// Unlike its neighbours, this value is stored on the collection itself rather than read
        /// from an element.
        /// </summary>
        public object Data { get; set; }
        public string CommentGroupId
        {
            get { return this[0].CommentGroupId; }
        }
        public string ShortMessageTemplate { get { return this[0].WorkItemDecoder.ShortMessageTemplate; } }
        public com.miletra.dna.workflow.define.Node Node { get { return this[0].WorkItemDecoder.Node; } }
        public bool IsWorkflowAction { get { return this[0].IsWorkflowAction; } }
        public string UnitTitle { get { return this[0].WorkItemDecoder.UnitTitle; } }
        public bool IsMustCheckSucceeded { get { return this[0].WorkItemDecoder.IsMustCheckSucceeded; } }
        public bool IsMustWarnCheckSucceeded { get { return this[0].WorkItemDecoder.IsMustWarnCheckSucceeded; } }
        public FormulaCheckKind CheckOption { get { return this[0].WorkItemDecoder.CheckOption; } }
        public bool IsMustInputWholeComment { get { return this[0].WorkItemDecoder.IsMustInputWholeComment; } }
        public bool IsMustGather { get { return this[0].WorkItemDecoder.IsMustGather; } }
        public bool IsParentMustGather { get { return this[0].WorkItemDecoder.IsParentMustGather; } }
        /// <summary>
        /// Builds a fresh list on each read, with one entry per element in list order; duplicate
        /// form ids are kept, and an empty collection gives an empty list.
        /// </summary>
        public List<Int32> FormIds
        {
            get
            {
                List<Int32> list = new List<int>();

                for (int i = 0, j = this.Count; i < j; i++)
                {
                    list.Add(this[i].FormId);
                }

                return list;
            }
        }

        /// <summary>
        /// Same per-element walk as FormIds but into an array; element i of the result is the work
        /// item id of context i.
        /// </summary>
        public string[] WorkItemIds
        {
            get
            {
                string[] ss = new string[this.Count];

                for (int i = 0, j = ss.Length; i < j; i++)
                {
                    ss[i] = this[i].WorkItemDecoder.Id;
                }

                return ss;
            }
        }
        /// <summary>
        /// Queries with the first context's security context and task id; a null result is not
        /// cached, so the query repeats on the next call.
        /// </summary>
        public TaskDefine GetTaskDefine()
        {
            if (_taskDefine == null)
            {
               IRunTimeViewCtlWithAuthority runTimeViewCtlWithAuthority = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(Context);
               _taskDefine = runTimeViewCtlWithAuthority.QueryTaskDefine(TaskId);
            }
            return _taskDefine;
        }
        #endregion
        #region 缓存
        private IDataRow _periodRow;
        /// <summary>
        /// Looks up the row whose entity key equals Period in the task's period table; null if that
        /// key is not in the authority-filtered table.
        /// </summary>
        public IDataRow GetPeriodRow()
        {
            if (_periodRow == null)
            {
                IEntityTable et = getPeriodTable(this.Context, this.GetTaskDefine());
                _periodRow = et.FindByEntityKey(this.Period);
            }
            return _periodRow;
        }

        private IDataRow _unitRow;
        /// <summary>
        /// Same pattern as GetPeriodRow but keyed on Unit, against the unit table, which is
        /// versioned to the period's dates.
        /// </summary>
        public IDataRow GetUnitRow()
        {
            if (_unitRow == null)
            {
                IEntityTable et = getUnitTable(this.Context, this.GetTaskDefine());
                _unitRow = et.FindByEntityKey(this.Unit);
            }
            return _unitRow;
        }
       
        private IEntityTable getUnitTable(Nep.IContext context, TaskDefine taskDefine)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            IDataDefinitionsManager dataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController dynamicEntityViewController = dataDefinitionsManager.GetEntityViewRuntimeController();
            EntityViewDefine unitEntityViewDefine = null;

            // Every master entity view of the task that is not a period entity is a candidate; if
            // several qualify, the last one in MasterEntitiesID order wins.
            for (int i = 0; i < taskDefine.MasterEntitiesID.Length; i++)
            {
                int entityViewDefineId = taskDefine.MasterEntitiesID[i];
                EntityViewDefine entityViewDefine = dynamicEntityViewController.QueryEntityView(entityViewDefineId);
                if (!simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    unitEntityViewDefine = entityViewDefine;
                }
            }

            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            entityQuery.LoadMode = EntityLoadMode.Browse;
            // Rows the current context may not see are dropped, so lookups on the result only find
            // rows that context is allowed to see.
            entityQuery.FilterRowByAuthority = true;
            entityQuery.EntityView = unitEntityViewDefine;
            // The period's start and end dates set the version window, so unit rows are read as
            // they stood during Period; the period table below has no such window.
            TaskPeriodDurDefine taskPeriodDurDefine = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskDefine.ID, Period);
            entityQuery.QueryVersionDate = taskPeriodDurDefine.EndDate;
            entityQuery.QueryVersionStartDate = taskPeriodDurDefine.StartDate;
            return entityQuery.ExecuteReader(context);
        }

        private IEntityTable getPeriodTable(Nep.IContext context, TaskDefine taskDefine)
        {
            ISimpleAccess simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(context);
            IDataDefinitionsManager dataDefinitionsManager = DataDefinitionsManagerFactory.NewInstance();
            IEntityViewRuntimeController dynamicEntityViewController = dataDefinitionsManager.GetEntityViewRuntimeController();
            EntityViewDefine periodEntityViewDefine = null;

            // Mirror of the unit loop: the last master entity view whose table is a period entity
            // is used.
            for (int i = 0; i < taskDefine.MasterEntitiesID.Length; i++)
            {
                int entityViewDefineId = taskDefine.MasterEntitiesID[i];
                EntityViewDefine entityViewDefine = dynamicEntityViewController.QueryEntityView(entityViewDefineId);
                if (simpleAccess.IsPeriodEntity(entityViewDefine.TableID))
                {
                    periodEntityViewDefine = entityViewDefine;
                }
            }

            IEntityQuery entityQuery = DefaultDataAccessProvider.NewEntityQuery(context);
            entityQuery.LoadMode = EntityLoadMode.Browse;
            entityQuery.FilterRowByAuthority = true;
            entityQuery.EntityView = periodEntityViewDefine;
            return entityQuery.ExecuteReader(context);
        }
        #endregion
    }
}
