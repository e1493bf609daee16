/*
 * Data holder for a participant record. It holds a GUID, user GUID, action code, work item and
 * workflow GUIDs, optional delegation text, and start and finish times. All of these are settable
 * properties with no validation.
 */
using com.miletra.dna.workflow.engine;
using System;
namespace com.miletra.dna.workflow.engine.object_Renamed
{
    /// <summary>
    /// 参与人对象
    /// </summary>
    public class ParticipantObject
    {
        private String guid;
        private String userguid;
        private int action;
        private String workItemGuid;
        /// <summary>
        /// The times are DateTime values, so an unset one reads as DateTime.MinValue rather than
        /// null, and nothing checks that the finish comes after the start.
        /// </summary>
        private DateTime startTime;
        private DateTime finishTime;
        private String commission;
        private String workflowGuid;

        public virtual String WorkflowGuid
        {
            set { this.workflowGuid = value; }
            get { return this.workflowGuid; }
        }

        /// <summary>
        /// 如存在委派信息则读取
        /// </summary>
        public virtual String Commission
        {
            set { this.commission = value; }
            get { return this.commission; }
        }

        public virtual String Guid
        {
            set { this.guid = value; }
            get { return this.guid; }
        }

        public virtual String Userguid
        {
            set
            {
                this.userguid = value;
            }
            get { return userguid; }
        }

        /// <summary>
        /// Action is a raw int; this class neither maps it to named actions nor limits its range.
        /// </summary>
        public virtual int Action
        {
            get { return action; }
            set
            {
                this.action = value;

            }
        }

        public virtual String WorkItemGuid
        {
            set { this.workItemGuid = value; }
            get { return workItemGuid; }
        }

        public virtual DateTime StartTime
        {
            get { return startTime; }
            set
            {
                this.startTime = value;

            }
        }


        public virtual DateTime FinishTime
        {
            get { return finishTime; }
            set { this.finishTime = value; }
        }


    }
}
