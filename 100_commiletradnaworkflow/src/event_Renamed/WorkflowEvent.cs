/*
 * Defines plain data objects that describe workflow events. Each carries the process instance id
 * and instance, and its subclasses add the completed work item, the subflow about to start or just
 * started, a subflow state change, a subflow's end, or the item that invokes a subflow. Every
 * Remote variant extends its local counterpart with a requestArguments dictionary of subflow start
 * parameters. Constructors only copy their arguments into public fields with no checks, so nulls
 * are kept as given and the fields stay writable afterwards.
 */
using System;

using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine;

namespace com.miletra.dna.workflow.event_Renamed
{
    ///基本工作流事件定义
    public class WorkflowEvent
    {

        /// <summary>
        /// No class here overrides this getter, so every event reports UNKNOWN (0); only the
        /// runtime type, for example an is check, tells the kinds apart.
        /// </summary>
        virtual public int EventCode
        {
            get
            {
                return UNKNOWN;
            }

        }
        public const int UNKNOWN = 0;

        ///流程实例id
        public System.String instanceID;

        /// <summary>
        /// Kept alongside instanceID with no check that the two refer to the same instance.
        /// </summary>
        public ProcessInstance instance;

        public WorkflowEvent(System.String insId, ProcessInstance instance)
        {
            this.instanceID = insId;
            this.instance = instance;
        }
    }

    ///工作项目的完成和确认的事件定义
    public class WorkItemCompleteEvent : WorkflowEvent
    {

        ///工作项的id
        public System.String itemID;

        ///工作项的type
        ///
        ///@see com.miletra.dna.workflow.define.NodeType
        public NodeType itemType;

        ///工作项
        public WorkItem item;

        /// <summary>
        /// itemID, itemType and item are stored separately, so itemType is whatever the caller
        /// passed and is not read from item.
        /// </summary>
        public WorkItemCompleteEvent(System.String insId, ProcessInstance instance, System.String itemID, NodeType itemType, WorkItem item)
            : base(insId, instance)
        {
            this.itemID = itemID;
            this.itemType = itemType;
            this.item = item;
        }
    }

    public class RemoteSubflowItemReadyCompleteEvent : WorkItemCompleteEvent
    {

        ///启动子流程的参数
        public System.Collections.IDictionary requestArguments;

        /// <summary>
        /// requestArguments is kept by reference, so later changes to the caller's dictionary show
        /// through this event.
        /// </summary>
        public RemoteSubflowItemReadyCompleteEvent(System.String insId, ProcessInstance instance, System.String itemID, NodeType itemType, WorkItem item, System.Collections.IDictionary requestArguments)
            : base(insId, instance, itemID, itemType, item)
        {
            this.requestArguments = requestArguments;
        }
    }

    ///子流程启动前的事件定义
    public class SubflowReadyStartEvent : WorkflowEvent
    {

        ///子流程guid
        public System.String subflowID;

        ///子流程实例
        public ProcessInstance subflow;

        /// <summary>
        /// subflowID and subflow are stored independently; subflowID is not derived from subflow.
        /// </summary>
        public SubflowReadyStartEvent(System.String insId, ProcessInstance instance, System.String subflowID, ProcessInstance subflow)
            : base(insId, instance)
        {
            this.subflowID = subflowID;
            this.subflow = subflow;
        }
    }

    public class RemoteSubflowReadyStartEvent : SubflowReadyStartEvent
    {

        ///启动子流程的参数
        public System.Collections.IDictionary requestArguments;

        public RemoteSubflowReadyStartEvent(System.String insId, ProcessInstance instance, System.String subflowID, ProcessInstance subflow, System.Collections.IDictionary requestArguments)
            : base(insId, instance, subflowID, subflow)
        {
            this.requestArguments = requestArguments;
        }
    }

    ///子流程启动后的事件定义
    public class SubflowStartedEvent : WorkflowEvent
    {

        ///子流程guid
        public System.String subflowID;

        ///子流程实例
        public ProcessInstance subflow;

        ///子流程的首个工作项
        public System.String currentItemID;

        ///子流程的首个工作项
        public WorkItem currentItem;

        /// <summary>
        /// currentItemID and currentItem are also passed separately, in the same way as subflowID
        /// and subflow.
        /// </summary>
        public SubflowStartedEvent(System.String insId, ProcessInstance instance, System.String subflowID, ProcessInstance subflow, System.String currentItemID, WorkItem currentItem)
            : base(insId, instance)
        {
            this.subflowID = subflowID;
            this.subflow = subflow;
            this.currentItemID = currentItemID;
            this.currentItem = currentItem;
        }
    }

    public class RemoteSubflowStartedEvent : SubflowStartedEvent
    {

        ///启动子流程的参数
        public System.Collections.IDictionary requestArguments;

        public RemoteSubflowStartedEvent(System.String insId, ProcessInstance instance, System.String subflowID, ProcessInstance subflow, System.String currentItemID, WorkItem currentItem, System.Collections.IDictionary requestArguments)
            : base(insId, instance, subflowID, subflow, currentItemID, currentItem)
        {
            this.requestArguments = requestArguments;
        }
    }

    ///子流程状态改变的事件定义
    public class SubflowStateChangedEvent : WorkflowEvent
    {

        ///变更的状态
        ///
        ///@see com.miletra.dna.workflow.engine.EnumProcessState
        public EnumProcessState changedState;

        ///子流程的主要工作项的Id
        public System.String primaryItemId;

        ///子流程的主要工作项
        public WorkItem primaryItem;

        /// <summary>
        /// changedState, primaryItemId and primaryItem are all stored exactly as passed, with no
        /// consistency check between id and item.
        /// </summary>
        public SubflowStateChangedEvent(System.String insId, ProcessInstance instance, EnumProcessState changedState, System.String primaryItemId, WorkItem primaryItem)
            : base(insId, instance)
        {
            this.changedState = changedState;
            this.primaryItemId = primaryItemId;
            this.primaryItem = primaryItem;
        }
    }

    public class RemoteSubflowStateChangedEvent : SubflowStateChangedEvent
    {

        ///启动子流程的参数
        public System.Collections.IDictionary requestArguments;

        /// <summary>
        /// The constructor accepts only a RemoteSubflowItem, but primaryItem is stored in the
        /// inherited WorkItem field, so readers must cast it back to reach RemoteSubflowItem
        /// members.
        /// </summary>
        public RemoteSubflowStateChangedEvent(System.String insId, ProcessInstance instance, EnumProcessState changedState, System.String primaryItemId, engine.item.RemoteSubflowItem primaryItem, System.Collections.IDictionary requestArguments)
            : base(insId, instance, changedState, primaryItemId, primaryItem)
        {
            this.requestArguments = requestArguments;
        }
    }

    ///子流程实例生命完结的事件定义
    public class SubflowFinishEvent : WorkflowEvent
    {

        ///父流程启用本子流程的工作项的id
        public System.String callerItemID;

        /// <summary>
        /// Only the id of the caller item is carried; the event holds no reference to that item
        /// itself.
        /// </summary>
        public SubflowFinishEvent(System.String insId, ProcessInstance instance, System.String callerItemID)
            : base(insId, instance)
        {
            this.callerItemID = callerItemID;
        }
    }

    ///调用子流程的事件定义
    public class SubflowInvokeEvent : WorkflowEvent
    {

        ///当前正在执行的工作项
        public WorkItem item;

        ///子流程名称
        public System.String targetWorkfow;

        /// <summary>
        /// targetWorkfow holds the subflow name as a plain string; this class does not resolve it
        /// to a workflow definition.
        /// </summary>
        public SubflowInvokeEvent(System.String insId, ProcessInstance instance, WorkItem item, System.String targetWorkfow)
            : base(insId, instance)
        {
            this.item = item;
            this.targetWorkfow = targetWorkfow;
        }
    }
}
