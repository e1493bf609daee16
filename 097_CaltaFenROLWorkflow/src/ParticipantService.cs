/*
 * Reads a work item's participants from the data-input engine, and refreshes them through the
 * work-item service.
 */
using System;
using System.Collections.Generic;
using com.miletra.dna.workflow;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.object_Renamed;

namespace CaltaFen.ROL.Workflow
{
    /// <summary>
    /// The server's participant service (ServiceFactory.ParticipantService, found by
    /// LateBindingManager), over the data-input engine (ServiceFactory.FormReportEngineName).
    /// </summary>
    public class ParticipantService : IParticipantService
    {
        public IList<ParticipantObject> QueryWorkItemParticipants(Guid workItemGuid)
        {
            // The guid is passed in "N" form, 32 hex digits without hyphens.
            WorkItem item = ServiceFactory.WorkflowEngineService().GetWorkflowEngine(ServiceFactory.FormReportEngineName)
                .loadWorkItem(workItemGuid.ToString("N"));
            List<ParticipantObject> participants = new List<ParticipantObject>();
            // The result is a new list, separate from the item's own participant collection.
            foreach (ParticipantObject participant in item.getParticipant())
                participants.Add(participant);
            return participants;
        }

        public void ReloadWorkItemParticipants(WorkItem workItem)
        {
            string failedMsg;
            // A failed refresh is raised as a WorkflowException that carries the service's
            // message.
            if (!ServiceFactory.WorkItemService().RefreshWorkItemParticipants(workItem, out failedMsg))
                throw new WorkflowException(failedMsg);
        }
    }
}
