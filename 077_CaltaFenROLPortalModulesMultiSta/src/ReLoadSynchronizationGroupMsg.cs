/*
 * Data-only message types that modules of the multi-stage deploy portal pass to one another, as
 * GroupLinkScheme does with SendMessage and Register. Most store their constructor arguments in
 * properties; a few carry nothing and only signal an event. The Serializable ones also have
 * parameterless constructors. TaskSQSelectMsg alone derives values: it unpacks a three-part string
 * array and looks up a period end date.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    /// <summary>
    /// 重新加载同步分组的消息
    /// </summary>
    public class ReLoadSynchronizationGroupMsg
    {
        /// <summary>
        /// Carries one integer key with the reload request.
        /// </summary>
        public ReLoadSynchronizationGroupMsg(int selectedKey)
        {
            SelectedKey = selectedKey;
        }

        public int SelectedKey
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 重新加载同步方案列表的消息
    /// </summary>
    public class ReLoadSynchronizationSchemeMsg
    {
        /// <summary>
        /// No payload. GroupLinkScheme sends it after a successful SetFinish.
        /// </summary>
        public ReLoadSynchronizationSchemeMsg()
        {
        }
    }

    public class SynchronizationSchemeOperateMsg
    {
        /// <summary>
        /// Pairs a command name with its argument string, both stored unchanged.
        /// </summary>
        public SynchronizationSchemeOperateMsg(string commandname, string commandargs)
        {
            this.CommandName = commandname;
            this.CommandArgs = commandargs;
        }
        public string CommandName { get; set; }

        public string CommandArgs { get; set; }
    }

    public class SynchronizationGroupTreeSelectMsg
    {
        public SynchronizationGroupTreeSelectMsg(string id)
        {
            this.GroupId = id;
        }
        public string GroupId { get; set; }
    }

    public class SynchRecordSearchMsg
    {
        /// <summary>
        /// The time bounds are kept as the strings supplied; no parsing happens here.
        /// </summary>
        public SynchRecordSearchMsg(string[] selectedCondition, string fromTime, string toTime)
        {
            this.SelectedCondition = selectedCondition;
            this.FromTime = fromTime;
            this.ToTime = toTime;
        }

        public string[] SelectedCondition { get; set; }

        public string FromTime { get; set; }

        public string ToTime { get; set; }
    }
    public class PageMsg
    {
        /// <summary>
        /// Pairs a page name with a page index; neither value is checked.
        /// </summary>
        public PageMsg(string pageName, int pageIndex)
        {
            this.PageName = pageName;
            this.PageIndex = pageIndex;
        }
        public string PageName { get; set; }
        public int PageIndex { get; set; }
    }

    public class ServerTree_ToolbarItemStateMsg
    {
        /// <summary>
        /// Private setters fix the three values once the constructor has run.
        /// </summary>
        public ServerTree_ToolbarItemStateMsg(string operateType, string serverId, string serverTag)
        {
            this.OperateType = operateType;
            this.ServerId = serverId;
            this.ServerTag = serverTag;
        }

        public string OperateType { get; private set; }

        public string ServerId { get; private set; }

        public string ServerTag { get; private set; }
    }

    public class SynchronizationGroup_ToolbarItemStateMsg
    {
        public SynchronizationGroup_ToolbarItemStateMsg(string operateType, string groupId, string groupTag)
        {
            this.OperateType = operateType;
            this.GroupId = groupId;
            this.GroupTag = groupTag;
        }

        public string OperateType { get; private set; }

        public string GroupId { get; private set; }

        public string GroupTag { get; private set; }
    }

    public class AddGroupToSchemeMsg
    {
        /// <summary>
        /// GroupLinkScheme reads SelectedGroups as comma-separated group ids, and only when
        /// ModelName is GroupToScheme.
        /// </summary>
        public AddGroupToSchemeMsg(string modelName, string selectedGroups)
        {
            this.ModelName = modelName;
            this.SelectedGroups = selectedGroups;
        }

        public string ModelName { get; private set; }

        public string SelectedGroups { get; private set; }
    }

    public class AddTargetServerMsg
    {
        /// <summary>
        /// Same shape as AddGroupToSchemeMsg, with a server selection string in place of the
        /// groups.
        /// </summary>
        public AddTargetServerMsg(string modelName, string selectedServers)
        {
            this.ModelName = modelName;
            this.SelectedServers = selectedServers;
        }

        public string ModelName { get; private set; }

        public string SelectedServers { get; private set; }
    }

    public class SynchRecordOperateMsg
    {
        /// <summary>
        /// Same shape as SynchronizationSchemeOperateMsg: a command name and its argument string.
        /// </summary>
        public SynchRecordOperateMsg(string commandname, string commandargs)
        {
            this.CommandName = commandname;
            this.CommandArgs = commandargs;
        }
        public string CommandName { get; set; }

        public string CommandArgs { get; set; }
    }
    /// <summary>
    /// 执行一次数据同步
    /// </summary>
    public class ExecuteSynchSchemeMsg
    {
        /// <summary>
        /// 方案ID
        /// </summary>
        public ExecuteSynchSchemeMsg(string schemeId, CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchManualPara synchManualPara)
        {
            // The scheme id is carried as a string, together with the manual parameters supplied
            // by the front end.
            this.SchemeId = schemeId;
            this.SynchManualPara = synchManualPara;
        }

        /// <summary>
        /// 方案ID
        /// </summary>
        public string SchemeId
        {
            get;
            set;
        }

        /// <summary>
        /// 手动同步时前台传入的参数
        /// </summary>
        public CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchManualPara SynchManualPara
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 同步参数方案选择消息
    /// </summary>
    [System.Serializable]
    public class SelectSchemesMsg
    {
        /// <summary>
        /// 选定的方案ID
        /// </summary>
        public string[] Schemids
        {
            get;
            set;
        }

        public SelectSchemesMsg()
        {

        }

        /// <summary>
        /// Stores the given array reference as the selected scheme ids.
        /// </summary>
        public SelectSchemesMsg(string[] schemids)
        {
            this.Schemids = schemids;
        }
    }

    [System.Serializable]
    public class SelectSynType
    {
        public CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchType SynType
        {
            get;
            set;
        }

        public SelectSynType()
        {

        }

        /// <summary>
        /// Holds one SynchType value; the parameterless constructor leaves it at the enum default.
        /// </summary>
        public SelectSynType(CaltaFen.ROL.MultiStageDeploy.DataDefine.SynchType synType)
        {
            this.SynType = synType;
        }
    }

    [System.Serializable]
    public class SelectSynIncrement
    {
        public bool Increment
        {
            get;
            set;
        }

        public SelectSynIncrement()
        {

        }

        public SelectSynIncrement(bool increment)
        {
            this.Increment = increment;
        }
    }

    [System.Serializable]
    public class TaskSelectMsg
    {
        public int TaskID { get; set; }

        public TaskSelectMsg()
        {

        }

        public TaskSelectMsg(int taskid)
        {
            this.TaskID = taskid;
        }
    }

    [System.Serializable]
    public class TaskSQSelectMsg
    {
        /// <summary>
        /// Expected layout: element 0 is the task id, element 1 the period mode and element 2 the
        /// SQ string. The getters below read these positions.
        /// </summary>
        public string[] TaskModeSQids
        {
            get;
            set;
        }

        public int TaskID
        {
            get
            {
                // Returns 0 when no array is set; otherwise converts element 0 with
                // Convert.ToInt32.
                if (TaskModeSQids != null)
                    return Convert.ToInt32(TaskModeSQids[0]);
                return 0;
            }
        }

        public int PeriodMode
        {
            get
            {
                if (TaskModeSQids != null)
                    return Convert.ToInt32(TaskModeSQids[1]);
                return 0;
            }
        }

        public string SQ
        {
            get
            {
                // Returns an empty string when no array is set.
                if (TaskModeSQids != null)
                    return TaskModeSQids[2];
                return string.Empty;
            }
        }

        public long LastestDate
        {
            get
            {
                // Encoded with DateTime.ToBinary, which keeps the Kind along with the ticks;
                // DateTime.FromBinary turns it back into a date.
                return GetLastestDate().ToBinary();
            }
        }

        private DateTime GetLastestDate()
        {
            // Falls back to the current local time. Any exception from the lookup is swallowed and
            // this value is returned.
            DateTime resDate = DateTime.Now;
            try
            {
                // Looks up the period definition for TaskID and SQ and takes its EndDate.
                var period = CaltaFen.ROL.Definitions.ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(TaskID, SQ);
                resDate = period.EndDate;
            }
            catch (Exception)
            {
            }
            return resDate;
        }

        public TaskSQSelectMsg()
        {

        }

        public TaskSQSelectMsg(string[] taskModeSQids)
        {
            this.TaskModeSQids = taskModeSQids;
        }
    }

    public class ViewErrorMsg
    {
        public string EntityId
        {
            get;
            set;
        }

        /// <summary>
        /// Carries one entity id; the parameterless constructor leaves it null.
        /// </summary>
        public ViewErrorMsg(string entityId)
        {
            this.EntityId = entityId;
        }

        public ViewErrorMsg()
        {

        }

    }


    #region 数据引擎修改
    /// <summary>
    /// 重新加载表结构信息
    /// </summary>
    public class ReloadTableStructMsg
    {
        /// <summary>
        /// Signal only; the message has no fields.
        /// </summary>
        public ReloadTableStructMsg()
        {
        }
    }

    #endregion
    /// <summary>
    /// 根实体列表
    /// </summary>
    public class SynRootEntityListMsg
    {
        /// <summary>
        /// 环节id
        /// </summary>
        public int TaskId
        {
            get;
            set;
        }

        /// <summary>
        /// 时期id
        /// </summary>
        public string Period
        {
            get;
            set;
        }

        /// <summary>
        /// 数据区域
        /// </summary>
        public string DataArea
        {
            get;
            set;
        }

        /// <summary>
        /// 根实体Key类表
        /// </summary>
        public List<string> RootEntityKeys
        {
            get;
            set;
        }

        /// <summary>
        /// Stores the passed key list reference together with the task, period and data area
        /// strings.
        /// </summary>
        public SynRootEntityListMsg(int taskId, string period, string dataArea, List<string> rootEntityKeys)
        {
            this.TaskId = taskId;
            this.Period = period;
            this.DataArea = dataArea;
            this.RootEntityKeys = rootEntityKeys;
        }
    }
}
