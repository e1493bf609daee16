/*
 * Describes one work item of a process: its ids, owning process and active node, times, state,
 * lock holder, action id, related data, memo and participant list.
 */
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;
using com.miletra.dna.workflow.engine.object_Renamed;
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Workflow.Facade
{
    public interface IWorkItem
    {
        Guid Id { get; }
        Guid ProcessId { get; }
        IProcess Process { get; }
        string ActiveNodeName { get; }


        Node ActiveNode { get; }
        DateTime? StartTime { get; }
        DateTime? FinishTime { get; }
        /// <summary>
        /// Write-only: callers cannot read the category back through this interface.
        /// </summary>
        string WorkCategory { set; }
        string WorkRef { get; set; }
        string LockedUser { get; }
        EnumWorkItemState State { get; }
        int ActionId { get; }
        string RelatedData { get; }
        string Memo { get; }
        List<ParticipantObject> Participants { get; }
    }
}
