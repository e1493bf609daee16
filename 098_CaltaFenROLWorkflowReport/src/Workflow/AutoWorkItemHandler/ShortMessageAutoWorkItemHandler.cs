/*
 * Collects, per thread, every work item the engine hands to the "ShortMessage" automatic step,
 * without sending anything itself; code on the same thread reads WorkItems afterwards.
 */
using System;
using System.Collections.Generic;
using com.miletra.dna.workflow.engine;


// registered with the engines of the server (097 WorkflowEngineService)
[assembly: CaltaFen.ROL.Workflow.Handler.AutoWorkItemHandlerExtension(typeof(CaltaFen.ROL.Workflow.Report.Workflow.AutoWorkItemHandler.ShortMessageAutoWorkItemHandler))]

namespace CaltaFen.ROL.Workflow.Report.Workflow.AutoWorkItemHandler
{
    public class ShortMessageAutoWorkItemHandler : Handler.IAutoWorkItemHandler
    {
        internal const string name = "ShortMessage";
        const string _title = "手机短信";

        /// <summary>
        /// Each thread has its own list, created lazily by doWork; it is not cleared here, so items
        /// build up until a reader resets it.
        /// </summary>
        [ThreadStatic]
        public static List<WorkItem> WorkItems;

        private ShortMessageAutoWorkItemHandler()
        {
        }

        #region IAutoWorkItemHandler 成员

        public void doWork(WorkItem item)
        {
            if (WorkItems == null)
            {
                WorkItems = new List<WorkItem>();
            }

            WorkItems.Add(item);
        }

        public string Name
        {
            get{return name;}
        }

        public string Title
        {
            get{return _title;}
        }

        #endregion
    }
}
