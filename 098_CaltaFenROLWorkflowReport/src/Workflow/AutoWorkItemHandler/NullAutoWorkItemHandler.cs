/*
 * Registers an automatic step named "Initialize" whose doWork does nothing, so a workflow can pass
 * through such a node without side effects.
 */
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Workflow.Handler;


// registered with the engines of the server (097 WorkflowEngineService)
[assembly: CaltaFen.ROL.Workflow.Handler.AutoWorkItemHandlerExtension(typeof(CaltaFen.ROL.Workflow.Report.Workflow.AutoWorkItemHandler.NullAutoWorkItemHandler))]

namespace CaltaFen.ROL.Workflow.Report.Workflow.AutoWorkItemHandler
{
    class NullAutoWorkItemHandler : IAutoWorkItemHandler
    {
        const string _name = "Initialize";
        const string _title = "初始化";

        /// <summary>
        /// Private constructor, so other types cannot create instances with new.
        /// </summary>
        private NullAutoWorkItemHandler()
        {
        }

        #region IWorkItemHandler 成员

        /// <summary>
        /// Empty body: the item is accepted and left unchanged.
        /// </summary>
        public void doWork(WorkItem item)
        {
        }

        #endregion

        #region IAutoWorkItemHandler 成员

        public string Name
        {
            get { return _name; }
        }

        public string Title
        {
            get { return _title; }
        }

        #endregion
    }
}
