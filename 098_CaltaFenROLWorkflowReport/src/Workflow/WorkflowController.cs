/*
 * Wraps the engine's workflow, process and work item services for the data-input engine. Each
 * query builds a string dictionary of taskId, period, dataAreaCode, unit and, for some queries,
 * formId, then filters by it. The process/parameter pairs returned through out arguments feed the
 * WorkItemDecoder constructor, and QueryWorkItem supplies WorkItemGroup.FormGroupId. Task
 * configurations come from TaskConfigController; one of them supplies the workflow GUID needed to
 * trace a unit's work items.
 */
using System;
using CaltaFen.ROL.Workflow.Facade;
using CaltaFen.ROL.Workflow.Report.Action;
using com.miletra.dna.workflow.engine;
using CaltaFen.Framework;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Workflow.Report.TaskConfig;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Workflow.Report.Common;
using com.miletra.dna.workflow.define;
using CaltaFen.Nep.MsgService;
using com.miletra.authority.actors;
using CaltaFen.Nep;


namespace CaltaFen.ROL.Workflow.Report.Workflow
{
    public class WorkflowController
    {
        private IWorkflowEngineService workflowengineService;
        private IProcessService processService;
        private IWorkItemService workitemService;

        /// <summary>
        /// The engine name comes from ServiceFactory; Consts.EngineName is not used here.
        /// </summary>
        public static string DataInputEngineName
        {
            get { return ServiceFactory.FormReportEngineName; }
        }

        /// <summary>
        /// Each instance fetches its three services once; WorkItemGroup.FormGroupId creates a new
        /// controller per call.
        /// </summary>
        public WorkflowController()
        {
            this.workflowengineService = ServiceFactory.WorkflowEngineService();
            this.workitemService = ServiceFactory.WorkItemService();
            this.processService = ServiceFactory.ProcessService();
        }
        public bool HasWfStarted(int taskId, string period, string dataAreaCode, string unit)
        {
            // Passing 0 means the filter still includes formId "0" rather than leaving the form
            // out.
            IProcessInfo processInfo = QueryLivingProcessInfo(taskId, period, dataAreaCode, unit, 0);
            return processInfo != null;
        }

        /// <summary>
        /// 存在流程
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="unit"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public bool HasWfStarted(int taskId, string period, string dataAreaCode, string unit, int formId)
        {
            IProcessInfo processInfo = QueryLivingProcessInfo(taskId, period, dataAreaCode, unit, formId);
            return processInfo != null;
        }

        /// <summary>
        /// 查询流程实例
        /// </summary>
        /// <param name="workflosGuid"></param>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="unit"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public ProcessInstance QueryProcessInfo(Guid workflosGuid, int taskId, string period, string dataAreaCode, string unit,int formId)
        {
            IDictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("taskId", taskId.ToString());
            parameters.Add("period", period);
            parameters.Add("dataAreaCode", dataAreaCode);
            parameters.Add("unit", unit);
            parameters.Add("formId", formId.ToString());
            IList<ProcessInstance> processes = this.processService.QueryWorkflowProcesses(DataInputEngineName, workflosGuid, parameters);
            // With three matches this returns index 2; which match is "last" depends on the order
            // the engine returns them in. A null or empty result gives null.
            if (processes != null && processes.Count > 0)
            {
                return processes[processes.Count - 1];
            }
            return null;
        }

        public IProcessInfo QueryLivingProcessInfo(int taskId, string period, string dataAreaCode, string unit, int formId)
        {
            IDictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("taskId", taskId.ToString());
            parameters.Add("period", period);
            parameters.Add("dataAreaCode", dataAreaCode);
            parameters.Add("unit", unit);
            parameters.Add("formId", formId.ToString());
            // The service must return a list, not null, because Count is read without a check; the
            // first living process is returned.
            IList<IProcessInfo> processes = this.processService.QueryLivingProcesses(parameters);
            if (processes.Count > 0)
            {
                return processes[0];
            }
            return null;
        }

        /// <summary>
        /// 判断用户在用户组中
        /// </summary>
        /// <param name="userKey"></param>
        /// <param name="roleKey"></param>
        /// <returns></returns>
        public bool IsInRole(int userKey, int roleKey)
        {
            var roles = new List<Role>();
            // Fills roles with every role linked to the user; the first argument is passed
            // unchanged to the role manager.
            com.miletra.authority.Integration.Default.ActorManager.getUserLinkedRoles(1, userKey, roles);

            foreach (var role in roles)
            {
                if (role.Key == roleKey)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 指定任务ID为？且单位为？的配置
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public TaskConfig.TaskConfig QueryConfigByTaskIdAndUnit(int taskId, string unit, string period)
        {
            TaskConfigController taskConfigController = new TaskConfig.TaskConfigController(null);
            TaskConfig.TaskConfig config = taskConfigController.QueryConfigByTaskIdAndUnit(taskId, unit, period);
            // IsTaskConfigValid accepts every config, so this returns whatever the config
            // controller finds, or null.
            if (config != null && IsTaskConfigValid(config))
            {
                return config;
            }

            return null;
        }

        public TaskConfig.TaskConfig QueryConfigById(string id)
        {
            TaskConfigController taskConfigController = new TaskConfig.TaskConfigController(null);
            TaskConfig.TaskConfig config = taskConfigController.QueryById(id);
            if (config != null)
            {
                return config;
            }

            return null;
        }

        public List<TaskConfig.TaskConfig> QueryAllConfigs()
        {
            // Never returns null: if the controller returns null, the result is an empty list.
            List<TaskConfig.TaskConfig> result = new List<TaskConfig.TaskConfig>();
            TaskConfigController taskConfigController = new TaskConfig.TaskConfigController(null);
            List<TaskConfig.TaskConfig> configs = taskConfigController.QueryAll();

            if (configs != null)
            {
                foreach (TaskConfig.TaskConfig config in configs)
                {
                    if (IsTaskConfigValid(config))
                    {
                        result.Add(config);
                    }
                }
            }

            return result;
        }

        private bool IsTaskConfigValid(TaskConfig.TaskConfig config)
        {
            // Returns true for every config; both QueryConfigByTaskIdAndUnit and QueryAllConfigs
            // filter through it.
            return true;
        }

        public WorkflowEngine GetWorkflowEngineByName(string engineName)
        {
            WorkflowEngine retEngine = workflowengineService.GetWorkflowEngine(engineName);
            return retEngine;
        }

        public com.miletra.dna.workflow.define.Workflow GetWorkflow(string engineName, string workflowName)
        {
            com.miletra.dna.workflow.define.Workflow wf = workflowengineService.OpenWorkflow(engineName, new Guid(workflowName));

            return wf;
        }

        public Node QueryNode(string worflowName, long version, string nodeName)
        {
            // worflowName must be a workflow GUID string, as in WorkItemDecoder.WorkflowName, and
            // the version selects that exact definition.
            com.miletra.dna.workflow.define.Workflow wf = workflowengineService.OpenWorkflow(DataInputEngineName, new Guid(worflowName), version);
            return wf.Nodes.find(nodeName);
        }

        public string[] QueryAllUnits(com.miletra.dna.workflow.define.Workflow wf)
        {
            // The workflow's "unit" extended data lists entries separated by '|'. For each entry
            // only the part before '~' is kept, so "A~x|B~y" gives ["A","B"], and an entry without
            // '~' is kept whole.
            string units = wf.getExtendedData("unit");
            string[] arrUnits = units.Split(new char[] { '|' });
            string[] ret = new string[arrUnits.Length];
            for (int i = 0; i < arrUnits.Length; i++)
            {
                ret[i] = arrUnits[i].Split(new char[] { '~' })[0];
            }

            return ret;
        }

        public List<WorkItem> QueryAllActiveWorkItems(out IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> processesWithParameters)
        {
            // The cast requires the service to return a List<WorkItem> instance, or it throws
            // InvalidCastException. The same holds for the other List casts below.
            return (List<WorkItem>)workitemService.AllActiveWorkItems(DataInputEngineName, out processesWithParameters);
        }

        public List<WorkItem> QueryActiveWorkItemsByUserName(string userName, out IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> processesWithParameters)
        {
            // An empty argument dictionary filters only by user.
            IDictionary<string, string> arguments = new Dictionary<string, string>();
            return (List<WorkItem>)workitemService.QueryActiveWorkItemsBy(DataInputEngineName, userName, arguments, out processesWithParameters);
        }

        public List<WorkItem> QueryActiveWorkItems(int taskId, string period, string dataAreaCode, string userName, out IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> processesWithParameters)
        {
            IDictionary<string, string> arguments = new Dictionary<string, string>();
            // No unit is given, so active items for every unit of the task, period and data area
            // are returned.
            arguments.Add("taskId", taskId.ToString());
            arguments.Add("period", period);
            arguments.Add("dataAreaCode", dataAreaCode);

            return (List<WorkItem>)workitemService.QueryActiveWorkItemsBy(DataInputEngineName, userName, arguments, out processesWithParameters);
        }

        public List<WorkItem> QueryActiveWorkItems(int taskId, string period, string dataAreaCode, string unit, string userName, string workflowName, out IList<KeyValuePair<ProcessInstance, IDictionary<string, string>>> processesWithParameters)
        {
            IDictionary<string, string> arguments = new Dictionary<string, string>();
            arguments.Add("taskId", taskId.ToString());
            arguments.Add("period", period);
            arguments.Add("dataAreaCode", dataAreaCode);
            // Adds the unit to the same filter as the previous overload.
            arguments.Add("unit", unit);

            return (List<WorkItem>)workitemService.QueryActiveWorkItemsBy(DataInputEngineName, userName, arguments, out processesWithParameters);
        }

        public List<WorkItem> QueryCompletedWorkItems(int taskId, string period, string dataAreaCode, string unit, string userName, string workflowName)
        {
            IDictionary<string, string> arguments = new Dictionary<string, string>();
            arguments.Add("taskId", taskId.ToString());
            arguments.Add("period", period);
            arguments.Add("dataAreaCode", dataAreaCode);
            arguments.Add("unit", unit);

            // Completed items come back without process parameters, unlike the active queries.
            return (List<WorkItem>)workitemService.QueryCompletedWorkItemsBy(DataInputEngineName, userName, arguments);
        }

        public WorkItem QueryWorkItem(string id)
        {
            return workitemService.QueryWorkItem(DataInputEngineName, id);
        }


        /// <summary>
        /// 查询工作项
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataAreaCode"></param>
        /// <param name="unit"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        public List<WorkItem> QueryTraceWorkItems(int taskId, string period, string dataAreaCode, string unit, int formId)
        {
            // A config must exist for this task, unit and period, and its WORKFLOWID must be a
            // GUID string; otherwise the next line throws.
            TaskConfig.TaskConfig taskConfig = this.QueryConfigByTaskIdAndUnit(taskId, unit, period);
            Guid workflowGuid = new Guid(taskConfig.WORKFLOWID);
            IDictionary<string, string> arguments = new Dictionary<string, string>();
            arguments.Add("taskId", taskId.ToString());
            arguments.Add("period", period);
            arguments.Add("dataAreaCode", dataAreaCode);
            arguments.Add("unit", unit);
            arguments.Add("formId", formId.ToString());

            return (List<WorkItem>)workitemService.QueryWorkflowWorkItems(DataInputEngineName, workflowGuid, arguments);
        }

        public IList<WorkItem> QueryUnitProcessInfo(int taskId, string period, string workFlowId, string unit)
        {
            IDictionary<string, string> arguments = new Dictionary<string, string>();
            arguments.Add("taskId", taskId.ToString());
            arguments.Add("period", period);
            arguments.Add("unit", unit);
            // The filter has no dataAreaCode or formId, so items from every data area and form of
            // the unit are included.
            IList<WorkItem> workItems = workitemService.QueryWorkflowWorkItems(DataInputEngineName, new Guid(workFlowId), arguments);
            if (workItems.Count > 0)
            {
                return workItems;
            }
            // Returns null rather than an empty list when nothing matches.
            return null;
        }
    }
}
