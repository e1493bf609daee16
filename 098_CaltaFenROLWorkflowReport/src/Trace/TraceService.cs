/*
 * Answers trace queries for reporting workflows through WorkflowController. QueryWorkFlows
 * collects the workflow configs of a task and period across a list of units. QueryUnitTraceInfo
 * returns a unit's raw work items. QueryTableTraceInfo finds a unit's config and picks either the
 * process for the whole unit or the one for a single form. GetFlowTraceData then turns that
 * process's work items into table rows with their comments attached.
 */
using System.Collections.Generic;
using System.Text;
using com.miletra.dna.workflow.engine;
using CaltaFen.ROL.Workflow.Report.Comment;
using CaltaFen.ROL.Workflow.Report.Workflow;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.ROL.UserService;
using CaltaFen.ROL.Authority.ActorManage;


namespace CaltaFen.ROL.Workflow.Report.Trace
{
    public class TraceService : ITraceService
    {
        
        #region ITraceService 成员


        /// <summary>
        /// 获取流程
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="units"></param>
        /// <returns></returns>
        public  IList<CaltaFen.ROL.Workflow.Report.TaskConfig.TaskConfig> QueryWorkFlows(int taskId, string period, List<string> units)
        {
            IList<CaltaFen.ROL.Workflow.Report.TaskConfig.TaskConfig> workFlows = new List<CaltaFen.ROL.Workflow.Report.TaskConfig.TaskConfig>();

            // A null units list throws. Units without a config are skipped. Contains uses
            // TaskConfig's Equals, so whether units sharing a workflow yield one entry depends on
            // that. The list keeps first-seen order.
            foreach (string unit in units)
            {
                WorkflowController workFlowObj = new WorkflowController();
                var item = workFlowObj.QueryConfigByTaskIdAndUnit(taskId, unit,period);
                if (item != null)
                {
                    if (!workFlows.Contains(item))
                    {
                        workFlows.Add(item);
                    }
                }
            }
            return workFlows;
        }



        /// <summary>
        /// 获取集团汇总任务跟踪信息
        /// </summary>
        /// <param name="units"></param>
        /// <param name="task"></param>
        /// <param name="period"></param>
        /// <param name="workFlowId"></param>
        /// <returns></returns>
        public IList<GroupTraceInfo> QueryGroupTraceInfo(List<string> units, int task, string period, string workFlowId)
        {
            IList<GroupTraceInfo> list = new List<GroupTraceInfo>();
            return list;
        }

        /// <summary>
        /// 获取上报任务跟踪信息
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="task"></param>
        /// <param name="period"></param>
        /// <param name="workFlowId"></param>
        /// <returns></returns>
        public IList<WorkItem> QueryUnitTraceInfo(string unit, int task, string period, string workFlowId)
        {
            WorkflowController obj = new WorkflowController();
            // QueryUnitProcessInfo takes task, period, workflow id and unit, in an order different
            // from this method's parameters.
            var list = obj.QueryUnitProcessInfo(task, period, workFlowId, unit);
            return list;
        }

        /// <summary>
        /// 获取报表记录
        /// </summary>
        /// <param name="unit"></param>
        /// <param name="formId"></param>
        /// <param name="period"></param>
        /// <param name="task"></param>
        /// <param name="workFlowId"></param>
        /// <returns></returns>
        public IList<FormTraceItem> QueryTableTraceInfo(string unit, int formId, string period, int task, string workFlowId)
        {            
            IList<FormTraceItem> traces = new List<FormTraceItem>();
            WorkflowController obj = new WorkflowController();
            // The config supplies both the workflow guid and the whole-unit flag. No config
            // returns the empty list.
            CaltaFen.ROL.Workflow.Report.TaskConfig.TaskConfig config = obj.QueryConfigByTaskIdAndUnit(task, unit, period);
            if (config != null)
            {
                ProcessInstance process;
                // UintAsWhole 0 always asks for form id 0. Any other value passes the caller's
                // formId, so formId 7 finds the process for form 7. A malformed WORKFLOWID makes
                // new Guid throw.
                if (config.UintAsWhole == 0)
                { 
                    //单位作为整体，只需要查找一个流程,FormId为0；
                    process = obj.QueryProcessInfo(new System.Guid(config.WORKFLOWID), task, period, "", unit, 0);
                }
                else
                {
                    //单位不作为整体，需要根据FormId查找对应的流程
                    process = obj.QueryProcessInfo(new System.Guid(config.WORKFLOWID), task, period, "", unit, formId);
                }
                // If no process matches, the empty list is returned.
                if (process != null)
                {
                    traces = GetFlowTraceData(process.Guid);
                }  
            }

            return traces;
        }

        /// <summary>
        /// Builds one row per work item of the process, numbered from 1. Rows are hidden unless the
        /// node is manual, and finish time and action are filled only for completed items.
        /// </summary>
        private static List<FormTraceItem> GetFlowTraceData(string guid)
        {
            IList<WorkItem> list = (IList<WorkItem>)ServiceFactory.WorkItemService().QueryProcessWorkItems(ServiceFactory.FormReportEngineName, new System.Guid(guid));

            List<FormTraceItem> items = new List<FormTraceItem>();

            WorkItem item;
            for (int i = 0; i < list.Count; i++)
            {
                item = list[i];
                WorkItemDecoder decoder = new WorkItemDecoder(item);
                FormTraceItem traceItem = new FormTraceItem();
                if (decoder.Node.NodeType == com.miletra.dna.workflow.define.NodeType.MANUAL)
                {
                    traceItem.Display = "block";
                }
                else
                {
                    traceItem.Display = "none";
                }
                traceItem.No = (i + 1).ToString();
                traceItem.Gid = item.getGuid();
                traceItem.Node = decoder.Node.Title;
                string[] users = decoder.Users;
                StringBuilder sb = new StringBuilder();
                // A new MyUserManager is made for every work item.
                var um = new MyUserManager();
                if (decoder.Users != null)
                {
                    for (int j = 0; j < users.Length; j++)
                    {
                        var findeUser = um.findUser(users[j]);
                        if (findeUser == null)
                        {
                            sb.Append("未知");
                        }
                        else
                        {
                            sb.Append(findeUser.Title);
                        }
                        // Participants here are separated by an ASCII comma, so users A and B give
                        // "A,B". Unknown ids show "未知".
                        if (j < users.Length - 1)
                        {
                            sb.Append(",");
                        }
                    }
                }
                traceItem.Participants = sb.ToString();
                traceItem.State = item.getState().ToString();

                // Each comment is appended followed by "\r\n", so comments "a" and "b" give
                // "a\r\nb\r\n". Comment starts as null, which concatenation treats as empty, so a
                // work item with no comments keeps a null Comment.
                CommentController cm = new CommentController(null);
                var comment = cm.QueryListByWorkItemId(traceItem.Gid);
                foreach (var comm in comment)
                {
                    traceItem.Comment += comm.Comment_Content+"\r\n";
                }
                if (decoder.WorkItem.getState().Value == EnumWorkItemState.COMPLETE.Value)
                {
                    // Set only for completed items, in a format that puts hyphens inside the time
                    // too.
                    traceItem.DateTime = decoder.WorkItem.getFinishTime().ToString("yyyy-MM-dd HH-mm-ss");
                    traceItem.Action = (decoder.Action == null) ? string.Empty : decoder.Action.Title;
                }
                items.Add(traceItem);
            }
            return items;
        }
        #endregion
    }
}
