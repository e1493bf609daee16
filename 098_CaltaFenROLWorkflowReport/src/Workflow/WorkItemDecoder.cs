/*
 * Wraps one workflow engine work item and exposes its process parameters and its active node's
 * settings as typed properties. Task id, period, data area code, unit, form id and unit title can
 * be handed in through a constructor. Any that are missing are read on first access from the
 * process instance with getParam and cached in fields, so later reads skip the engine. Node
 * settings such as CanEdit or CheckOption go back to the active node on every access and are never
 * cached. Users, Participants and Action are each built once and kept. WorkItemGroup compares
 * decoders through these properties to decide which work items belong together.
 */
using System;
using com.miletra.dna.workflow.engine;
using CaltaFen.ROL.Workflow.Report.Action;
using CaltaFen.Framework;
using System.Collections.Generic;
using System.Collections;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Workflow.Report.Common;
using com.miletra.dna.workflow.engine.object_Renamed;
using com.miletra.dna.workflow.define;

namespace CaltaFen.ROL.Workflow.Report.Workflow
{
    /// <summary>
    /// Serializable makes every field below part of a serialized instance, including the engine
    /// objects held in _process, _workItem and _participants.
    /// </summary>
    [Serializable()]
    public class WorkItemDecoder
    {
        /// <summary>
        /// Null until a constructor supplies it or WorkflowInstance first fetches it from the work
        /// item.
        /// </summary>
        private ProcessInstance _process;
        private BaseWorkItem _workItem;
        private string[] _users;
        private Action.Action _action;
        private IList<ParticipantObject> _participants;

        /// <summary>
        /// Zero means "not loaded yet": TaskId and FormId reload whenever their field is zero or
        /// below.
        /// </summary>
        private int _taskId;
        private string _period;
        private string _dataAreaCode;
        private int _formId;
        private string _unit;
        private string _unitTitle;

        /// <summary>
        /// With only the work item, every parameter property falls back to the process instance on
        /// first read. The cast throws InvalidCastException if the item is not a BaseWorkItem.
        /// </summary>
        public WorkItemDecoder(WorkItem workItem)
        {
            this._workItem = (BaseWorkItem)workItem;
        }

        public WorkItemDecoder(WorkItem workItem, Process process)
        {
            this._workItem = (BaseWorkItem)workItem;
            this._process = (ProcessInstance)process;
        }

        /// <summary>
        /// Takes one of the process/parameter pairs returned through the out argument of the
        /// WorkflowController queries. If the pair has no process, all fields stay unset and the
        /// properties load lazily later.
        /// </summary>
        public WorkItemDecoder(WorkItem workItem, KeyValuePair<ProcessInstance, IDictionary<string, string>> processesWithParameters)
        {
            this._workItem = (BaseWorkItem)workItem;

            if (processesWithParameters.Key == null)
            {
                return;
            }

            this._process = processesWithParameters.Key;
            // The keys taskId, period, dataAreaCode, unit and unitTitle must all be present: the
            // dictionary indexer throws for a missing key, and int.Parse throws on non-numeric
            // text.
            this._taskId = int.Parse(processesWithParameters.Value["taskId"]);
            this._period = processesWithParameters.Value["period"];
            this._dataAreaCode = processesWithParameters.Value["dataAreaCode"];
            this._unit = processesWithParameters.Value["unit"];
            
            // formId is optional; when it is absent, _formId stays 0 and FormId fetches it from
            // the process on first read.
            if (processesWithParameters.Value.ContainsKey(Consts.ParamName_FormId))
            {
                this._formId = int.Parse(processesWithParameters.Value["formId"]);
            }
            this._unitTitle = processesWithParameters.Value["unitTitle"];
        }

        /// <summary>
        /// The unit title and the process are not set here, so UnitTitle and WorkflowInstance load
        /// them lazily; a formId of 0 defers FormId to the process as well.
        /// </summary>
        public WorkItemDecoder(WorkItem workItem, int taskId, string period, string dataAreaCode, string unit, int formId)
        {
            this._workItem = (BaseWorkItem)workItem;
            this._taskId = taskId;
            this._period = period;
            this._dataAreaCode = dataAreaCode;
            this._unit = unit;
            this._formId = formId;
        }

        public ProcessInstance WorkflowInstance
        {
            get
            {
                if (this._process == null)
                {
                    // Fetched once and cached; every parameter property that falls back to
                    // getParam goes through this.
                    this._process = this._workItem.getProcessInstance();
                }
                return this._process;
            }
        }

        public Node Node
        {
            get
            {
                // Not cached, so every node-setting property asks the work item for its active
                // node again.
                return WorkItem.getActiveNode();
            }
        }

        public DateTime StartTime
        {
            get
            {
                return WorkItem.getStartTime();
            }
        }

        public com.miletra.dna.workflow.define.Workflow Workflow
        {
            get
            {
                return WorkItem.Workflow;
            }
        }
        /// <summary>
        /// 发送短信
        /// </summary>
        public bool IsSendShortMessage
        {
            get
            {
                // Uses the shared boolean parsing in getValueToBool, so a missing setting means no
                // message.
                return this.getValueToBool(Common.Consts.NodeExtendData_IsSendShortMessage);
            }
        }
        /// <summary>
        /// 短信模板
        /// </summary>
        public string ShortMessageTemplate
        {
            get
            {
                // Returned exactly as stored on the node, with no parsing.
                return this.Node.getExtendedData(Common.Consts.NodeExtendData_ShortMessageTemplate);
            }
        }

        /// <summary>
        /// 单位强制汇总
        /// </summary>
        public bool IsMustGather
        {
            get
            {
                return this.getValueToBool(Common.Consts.NodeExtendData_IsMustGather);
            }
        }
        /// <summary>
        /// 强制父单位汇总
        /// </summary>
        public bool IsParentMustGather
        {
            get
            {
                return this.getValueToBool(Common.Consts.NodeExtendData_IsParentMustGather);
            }
        }

        /// <summary>
        /// 强制最后一级汇总单位汇总
        /// </summary>
        public string SureUnitsType
        {
            get
            {
                // Returned as raw text, not through getValueToBool.
                return this.Node.getExtendedData(Common.Consts.NodeExtendData_SureUnitsType);
            }
        }

        /// <summary>
        /// Turns a node setting into a boolean. "TRUE" or "true" gives true and "False" gives
        /// false. Other text is parsed as an integer, so "2" gives true, "0" gives false, and "yes"
        /// fails to parse and gives false. Null or empty gives false.
        /// </summary>
        private bool getValueToBool(string extendDataName)
        {
            string str = this.Node.getExtendedData(extendDataName);
            if (!string.IsNullOrEmpty(str))
            {
                if (str.ToLower() == "true") { return true; }
                else if (str.ToLower() == "false") { return false; }
                else
                {
                    try { return int.Parse(str) > 0; }
                    catch (Exception) { return false; }
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// An empty or missing setting gives 0. Any other text goes straight to int.Parse with no
        /// catch, so a non-numeric value throws from the calling property.
        /// </summary>
        private int getValueToInt(string extendDataName)
        {
            string str = this.Node.getExtendedData(extendDataName);
            if (!string.IsNullOrEmpty(str))
            {
                return int.Parse(str);
            }
            else
            {
                return 0;
            }

        }

        public string[] Users
        {
            get
            {
                // The user list is resolved once. It tries three sources in turn and stops at the
                // first that yields a list: the locked user, then the work item's participants,
                // then the participant service. If all three are empty, _users stays null and the
                // next access tries again.
                if (this._users == null)
                {
                    // A locked-user string may hold several ids separated by commas; "u1,u2"
                    // becomes ["u1","u2"].
                    string lockedUser = this.WorkItem.getLockedUser();
                    if (!string.IsNullOrEmpty(lockedUser))
                    {
                        this._users = new string[1] { lockedUser };
                        this._users = lockedUser.Split(new char[] { ',' });
                    }
                    if (this._users == null)
                    {
                        // Each element is cast to ParticipantObject and reduced to its Userguid.
                        IList participants = this.WorkItem.getParticipant();
                        if (participants != null && participants.Count > 0)
                        {
                            this._users = new string[participants.Count];
                            for (int i = 0; i < participants.Count; i++)
                            {
                                ParticipantObject user = (ParticipantObject)participants[i];
                                this._users[i] = user.Userguid;
                            }
                        }
                    }
                    if (this._users == null)
                    {
                        IParticipantService participantService = ServiceFactory.ParticipantService();
                        // Id must be a GUID string, or the Guid constructor throws
                        // FormatException.
                        IList<ParticipantObject> participants = participantService.QueryWorkItemParticipants(new Guid(Id));
                        if (participants != null && participants.Count > 0)
                        {
                            this._users = new string[participants.Count];
                            for (int i = 0; i < participants.Count; i++)
                            {
                                ParticipantObject user = participants[i];
                                this._users[i] = user.Userguid;
                            }
                        }
                    }
                }

                return this._users;
            }
        }

        public string GetStateTitle()
        {
            // The states are compared by their Value, not by reference. Any state other than the
            // three checked here gets the fallback title.
            EnumWorkItemState state = this.WorkItem.getState();
            //ACTIVE:未完成、ERROR：错误、COMPLETE：完成
            if (state.Value == EnumWorkItemState.ACTIVE.Value)
            {
                return "未完成";
            }
            if (state.Value == EnumWorkItemState.ERROR.Value)
            {
                return "错误";
            }
            if (state.Value == EnumWorkItemState.COMPLETE.Value)
            {
                return "完成";
            }

            return "未知";
        }

        public Action.Action Action
        {
            get
            {
                if (this._action == null)
                {
                    // Resolved by the work item's action id and cached. If FindById returns null,
                    // the lookup runs again on every access.
                    this._action = ActionManager.FindById(this.WorkItem.getActionId());
                }

                return this._action;
            }
        }

        public BaseWorkItem WorkItem
        {
            get
            {
                return _workItem;
            }
        }

        public IList<ParticipantObject> Participants
        {
            get
            {
                // Copies the work item's participant list once, so later changes to that list are
                // not reflected. Unlike Users, this expects getParticipant to return a list,
                // because foreach over null throws.
                if (_participants == null)
                {
                    _participants = new List<ParticipantObject>();
                    IList participants = WorkItem.getParticipant();
                    foreach (object participant in participants)
                    {
                        _participants.Add((ParticipantObject)participant);
                    }
                }

                return _participants;
            }
        }

        public string Id
        {
            get
            {
                return WorkItem.getGuid();
            }
        }

        public int TaskId
        {
            get
            {
                // A stored parameter of "12" becomes 12. A null or empty parameter yields 0, which
                // stays "not loaded", so the process is asked again on each read.
                if (this._taskId <= 0)
                {
                    object value = WorkflowInstance.getParam(Consts.ParamName_TaskId, true);
                    if (value != null && !"".Equals(value))
                    {
                        this._taskId = Convert.ToInt32(value);
                    }
                    else
                    {
                        this._taskId = 0;
                    }
                }

                return this._taskId;
            }
        }

        /// <summary>
        /// 时期
        /// </summary>
        public string Period
        {
            get
            {
                // Reloaded while null or empty. The parameter value is cast to string, so a
                // non-string value throws InvalidCastException.
                if (string.IsNullOrEmpty(this._period))
                {
                    this._period = (string)WorkflowInstance.getParam(Consts.ParamName_Period, true);
                }

                return this._period;
            }
        }

        public string DataAreaCode
        {
            get
            {
                // Only null triggers a reload, so an empty string passed to a constructor is kept
                // as it is.
                if (this._dataAreaCode == null)
                {
                    this._dataAreaCode = (string)WorkflowInstance.getParam(Consts.ParamName_DataAreaCode, true);
                }

                return this._dataAreaCode;
            }
        }

        /// <summary>
        /// 表ID
        /// </summary>
        public int FormId
        {
            get
            {
                // An empty-string parameter leaves 0. A null parameter reaches
                // Convert.ToInt32(object), which returns 0 for null.
                if (this._formId <= 0)
                {
                    object value = WorkflowInstance.getParam(Consts.ParamName_FormId, true);
                    if ((string)value != "")
                    {
                        this._formId = Convert.ToInt32(value);
                    }
                }
                return this._formId;
            }
        }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit
        {
            get
            {
                // Reloaded while null or empty, the same rule as Period.
                if (string.IsNullOrEmpty(this._unit))
                {
                    this._unit = (string)WorkflowInstance.getParam(Consts.ParamName_Unit, true);
                }

                return this._unit;
            }
        }

        public string UnitTitle
        {
            get
            {
                // The process-parameter constructor requires unitTitle; the other constructors
                // leave it to this lazy read.
                if (string.IsNullOrEmpty(this._unitTitle))
                {
                    this._unitTitle = (string)WorkflowInstance.getParam(Consts.ParamName_UnitTitle, true);
                }

                return this._unitTitle;
            }
        }

        public string WorkflowName
        {
            get
            {
                // This is the workflow definition's Guid, not a display title.
                // WorkflowController.QueryNode parses it back with new Guid.
                return Workflow.Guid;
            }
        }

        public long Version
        {
            get
            {
                // Paired with WorkflowName, this lets QueryNode open the exact definition version
                // the item runs under.
                return this.Workflow.Version;
            }
        }

        public string NodeName
        {
            get
            {
                // Used by IsForwardRunned and by WorkItemGroup.CanJoin to match items at the same
                // node.
                return this._workItem.ActiveNodeName;
            }
        }

        /// <summary>
        /// 是否允许编辑
        /// </summary>
        public bool CanEdit
        {
            get
            {
                // The node grants editing only when its canEdit setting parses as true.
                return this.getValueToBool(Consts.NodeExtendData_CanEdit);
            }
        }

        /// <summary>
        /// 等待所有表单到达
        /// </summary>
        public bool WaitToAllFormsArrived
        {
            get
            {
                // WorkItemGroup.IsUsable checks this together with IsForwardRunned before
                // requiring every form of the task to be present.
                return this.getValueToBool(Consts.NodeExtendData_WaitToAllFormsArrived);
            }
        }

        public bool IsForwardRunned
        {
            get
            {
                // forwardMarks holds node names separated by semicolons, for example "Fill;Audit".
                // With NodeName "Audit" this returns true; the match is exact and case-sensitive.
                // It is read fresh on each access.
                string forwardMarks = (string)this.WorkflowInstance.getParam(Consts.ParamName_ForwardMarks, true);
                if (!string.IsNullOrEmpty(forwardMarks))
                {
                    string[] markArr = forwardMarks.Split(';');
                    foreach (string mark in markArr)
                    {
                        if (mark == this.NodeName)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// 检查选项
        /// </summary>
        public FormulaCheckKind CheckOption
        {
            get
            {
                // A missing setting gives 0. The integer is cast to the enum even when no named
                // member has that value.
                return (FormulaCheckKind)getValueToInt(Consts.NodeExtendData_CheckOption);
            }
        }

        public bool IsMustCheckSucceeded
        {
            get
            {
                return getValueToBool(Consts.NodeExtendData_IsMustCheckSucceeded);
            }
        }

        public bool IsMustWarnCheckSucceeded
        {
            get
            {
                return getValueToBool(Consts.NodeExtendData_IsMustWarnCheckSucceeded);
            }
        }

        public bool IsMustInputWholeComment
        {
            get
            {
                return getValueToBool(Consts.NodeExtendData_IsMustInputWholeComment);
            }
        }

        public string ConditionFormula
        {
            get
            {
                // Returned unparsed; interpreting the formula is left to the caller.
                string conditionFormula = this.Node.getExtendedData(Consts.NodeExtendData_ConditionFormula);

                return conditionFormula;
            }
        }
    }
}
