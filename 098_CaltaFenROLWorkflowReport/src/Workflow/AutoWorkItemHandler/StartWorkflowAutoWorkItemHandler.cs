/*
 * Starts follow-on workflows for a chosen set of units when the engine runs an automatic work item
 * registered as "StartWorkflow". doWork decodes the item, picks a unit-selection strategy by its
 * SureUnitsType name from a static list of five, and asks it for rows from UnitTable around Unit.
 * For each returned unit that has a task configuration for the item's task and period, the
 * configured workflow is started on the data-input engine. The strategies cover the unit itself,
 * its direct parent, all ancestors, direct children and all descendants.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.ROL.Workflow.Report.StartWorkflow;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Workflow.Handler;
using CaltaFen.ROL.Workflow.MsgProcessor;

// registered with the engines of the server (097 WorkflowEngineService)
[assembly: CaltaFen.ROL.Workflow.Handler.AutoWorkItemHandlerExtension(typeof(CaltaFen.ROL.Workflow.Report.Workflow.AutoWorkItemHandler.StartWorkflowAutoWorkItemHandler))]

namespace CaltaFen.ROL.Workflow.Report.Workflow.AutoWorkItemHandler
{
    public class StartWorkflowAutoWorkItemHandler : IAutoWorkItemHandler
    {
        internal const string name = "StartWorkflow";
        const string _title = "启动新流程";

        /// <summary>
        /// Built once in the static constructor and shared by every instance; FindByName searches
        /// it in insertion order.
        /// </summary>
        static List<ISureUnitsType> _sureUnitsTypes;

        [ThreadStatic]
        public string Unit;
        [ThreadStatic]
        public IEntityTable UnitTable;

        private StartWorkflowAutoWorkItemHandler()
        {
        }

        #region IWorkItemHandler 成员

        /// <summary>
        /// Example: an item whose SureUnitsType is "Children" for unit U gets U's direct children;
        /// a child whose code has no task configuration for this task and period is skipped, and
        /// each of the rest gets a new workflow.
        /// </summary>
        public void doWork(WorkItem item)
        {
            WorkItemDecoder wid = new WorkItemDecoder(item);
            // An unknown or empty strategy name yields null, and the method returns without doing
            // anything.
            ISureUnitsType sureUnitsType = FindByName(wid.SureUnitsType);
            if (sureUnitsType != null)
            {
                List<IDataRow> units = sureUnitsType.GetUnits(Unit, UnitTable, wid);

                // The controller, engine and log processor are only created when there is at least
                // one target unit, and are then shared by every start in the loop.
                if (units != null && units.Count > 0)
                {
                    WorkflowController wc = new WorkflowController();
                    string engineName = WorkflowController.DataInputEngineName;
                    com.miletra.dna.workflow.engine.WorkflowEngine truthDataInputEngine = wc.GetWorkflowEngineByName(engineName);
                    IMessageProcessorToLog msg = ServiceFactory.MessageService().NewMessageProcessorToLog(engineName);

                    foreach (IDataRow item1 in units)
                    {
                        // The row's entity key is the unit code used both for the configuration
                        // lookup and as the unit of the new workflow.
                        string code = item1.EntityKeyData;
                        TaskConfig.TaskConfig taskConfig = wc.QueryConfigByTaskIdAndUnit(wid.TaskId, code, wid.Period);
                        if (taskConfig != null)
                        {
                            com.miletra.dna.workflow.define.Workflow workflow = wc.GetWorkflow(engineName, taskConfig.WORKFLOWID);
                            // A fresh helper per unit, since each unit can map to a different
                            // workflow definition.
                            WfStartHelper wfs = new WfStartHelper(truthDataInputEngine, workflow, msg);
                            // Task, period, data area and form come from the triggering item; only
                            // the unit code and its caption change per iteration.
                            wfs.StartWf(wid.TaskId, wid.Period, wid.DataAreaCode, code, item1.RowCaption, wid.FormId);
                        }
                    }
                }
            }
        }

        #endregion
        static StartWorkflowAutoWorkItemHandler()
        {
            _sureUnitsTypes=new List<ISureUnitsType>();

            _sureUnitsTypes.Add(new SureUnitsTypeCurrent());
            _sureUnitsTypes.Add(new SureUnitsTypeParent());
            _sureUnitsTypes.Add(new SureUnitsTypeParents());
            _sureUnitsTypes.Add(new SureUnitsTypeChildren());
            _sureUnitsTypes.Add(new SureUnitsTypeAllChildren());
        }

        /// <summary>
        /// Returns the shared list itself, so anything a caller adds or removes changes what
        /// FindByName finds.
        /// </summary>
        public static List<ISureUnitsType> GetAllSureUnitsType()
        {
            return _sureUnitsTypes;
        }


        /// <summary>
        /// Exact, case-sensitive match on Name; the first match wins.
        /// </summary>
        public static ISureUnitsType FindByName(string name)
        {
            foreach (ISureUnitsType sureUnitsType in _sureUnitsTypes)
            {
                if (sureUnitsType.Name == name) return sureUnitsType;
            }
            return null;
        }

        #region IAutoWorkItemHandler 成员


        public string Name
        {
            get { return name; }
        }

        public string Title
        {
            get { return _title; }
        }

        #endregion
    }

    public class SureUnitsTypeCurrent : ISureUnitsType
    {
        #region ISureUnitsType 成员

        public string Name
        {
            get { return "Current"; }
        }

        public string Title
        {
            get { return "当前单位"; }
        }

        /// <summary>
        /// Returns a list of zero or one row: the unit's own row, or nothing when the key is not in
        /// the table.
        /// </summary>
        public List<IDataRow> GetUnits(string unit, IEntityTable unitTable, WorkItemDecoder workItemDecoder)
        {
            List<IDataRow> units = new List<IDataRow>();
            IDataRow dataRow = unitTable.FindByEntityKey(unit);
            if (dataRow != null)
            {
                units.Add(dataRow);
            }
            return units;
        }

        #endregion
    }

    public class SureUnitsTypeParent : ISureUnitsType
    {
        #region ISureUnitsType 成员

        public string Name
        {
            get { return "Parent"; }
        }

        public string Title
        {
            get { return "直接上级"; }
        }

        public List<IDataRow> GetUnits(string unit, IEntityTable unitTable, WorkItemDecoder workItemDecoder)
        {
            List<IDataRow> units = new List<IDataRow>();
            IDataRow dataRow = unitTable.FindByEntityKey(unit);
            if (dataRow != null)
            {
                // The last key of the ancestor path is taken as the direct parent; for a path of
                // A, A01 on unit A0101 that is A01.
                string[] parentKeys = dataRow.ParentsEntityKeyDataPath;
                // A unit with no ancestors, meaning a null or empty path, yields an empty list.
                if (parentKeys != null && parentKeys.Length > 0)
                {
                    // A parent key missing from the authority-filtered table adds nothing.
                    IDataRow parentRow = unitTable.FindByEntityKey(parentKeys.Last());
                    if (parentRow != null)
                    {
                        units.Add(parentRow);
                    }
                }
            }
            return units;
        }

        #endregion
    }

    public class SureUnitsTypeParents : ISureUnitsType
    {
        #region ISureUnitsType 成员

        public string Name
        {
            get { return "Parents"; }
        }

        public string Title
        {
            get { return "所有上级"; }
        }

        /// <summary>
        /// Adds every ancestor on the path in order; keys not found are skipped.
        /// </summary>
        public List<IDataRow> GetUnits(string unit, IEntityTable unitTable, WorkItemDecoder workItemDecoder)
        {
            List<IDataRow> units = new List<IDataRow>();
            IDataRow dataRow = unitTable.FindByEntityKey(unit);
            if (dataRow != null)
            {
                string[] parentKeys = dataRow.ParentsEntityKeyDataPath;
                // A null path gives an empty list; otherwise the result keeps the path's order.
                if (parentKeys != null)
                {
                    foreach (string item in parentKeys)
                    {
                        IDataRow ancestorRow = unitTable.FindByEntityKey(item);
                        if (ancestorRow != null)
                        {
                            units.Add(ancestorRow);
                        }
                    }
                }
            }
            return units;
        }

        #endregion
    }

    public class SureUnitsTypeChildren : ISureUnitsType
    {
        #region ISureUnitsType 成员

        public string Name
        {
            get { return "Children"; }
        }

        public string Title
        {
            get { return "直接下级"; }
        }

        /// <summary>
        /// Child lookup is left to the table, and its result must be a List&lt;IDataRow&gt; for the
        /// cast to succeed.
        /// </summary>
        public List<IDataRow> GetUnits(string unit, IEntityTable unitTable, WorkItemDecoder workItemDecoder)
        {
            return (List<IDataRow>)unitTable.GetChildRows(unit);
        }

        #endregion
    }

    public class SureUnitsTypeAllChildren : ISureUnitsType
    {
        #region ISureUnitsType 成员

        public string Name
        {
            get { return "AllChildren"; }
        }

        public string Title
        {
            get { return "所有下级"; }
        }

        /// <summary>
        /// Like Children but covering every level below the unit, as returned by GetAllChildRows;
        /// the same cast rule applies.
        /// </summary>
        public List<IDataRow> GetUnits(string unit, IEntityTable unitTable, WorkItemDecoder workItemDecoder)
        {
            return (List<IDataRow>)unitTable.GetAllChildRows(unit);
        }

        #endregion
    }
}
