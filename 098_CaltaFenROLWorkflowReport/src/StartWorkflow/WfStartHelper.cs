/*
 * Starts one workflow process instance for a task, period, data area and unit, optionally per
 * form, after WorkflowController confirms it has not already started. The engine, workflow and
 * message processor are fixed at construction and reused for every start, so one helper serves
 * many units of the same workflow. Each start sets the process parameters first and then starts
 * the instance with the shared message processor.
 */
using com.miletra.dna.workflow.engine;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.Workflow.Report.Workflow;

namespace CaltaFen.ROL.Workflow.Report.StartWorkflow
{
    public class WfStartHelper
    {
        private WorkflowEngine _engine;
        private com.miletra.dna.workflow.define.Workflow _workflow;
        private IMessageProcessor _messageProcessor;
        private WorkflowController _wfController;

        public WfStartHelper(WorkflowEngine engine, com.miletra.dna.workflow.define.Workflow workflow, IMessageProcessor messageProcessor)
        {
            this._engine = engine;
            this._workflow = workflow;
            this._messageProcessor = messageProcessor;
            _wfController = new WorkflowController();
        }

        /// <summary>
        /// Unit-level start: the started check takes no form ID, and formId 0 is passed to the
        /// process. Returns true, converted to a BoolResult, when the instance is started.
        /// Otherwise it returns a false result whose message names the task, period, data area and
        /// unit title; a null workflow also takes this branch.
        /// </summary>
        public BoolResult StartWf(int taskId, string period, string dataAreaCode, string unit, string unitTitle)
        {
            if (!_wfController.HasWfStarted(taskId, period, dataAreaCode, unit) && _workflow != null)
            {
                var processInstance = _engine.createProcessInstance(_workflow, null);
                processInstance.setParam("formId", 0, true);
                processInstance.setParam("taskId", taskId, true);
                processInstance.setParam("period", period, true);
                processInstance.setParam("dataAreaCode", dataAreaCode, true);
                processInstance.setParam("unit", unit, true);
                processInstance.setParam("unitTitle", unitTitle, true);
                processInstance.setParam("forwardMarks", "", true);
                processInstance.start(this._messageProcessor);
                return true;
            }
            else
            {
                return new BoolResult(false, string.Format("该流程（任务：{0}时期：{1}分区：{2}单位：{3}）已经启动，不能重新启动。", taskId, period, dataAreaCode, unitTitle));
            }
        }

        /// <summary>
        /// Per-form variant used by TaskConfigExecutor. Because the started check includes formId,
        /// each form of the same unit gets its own instance, and formId is added to the failure
        /// message.
        /// </summary>
        public BoolResult StartWf(int taskId, string period, string dataAreaCode, string unit, string unitTitle, int formId)
        {
            if (!_wfController.HasWfStarted(taskId, period, dataAreaCode, unit, formId) && _workflow != null)
            {
                var processInstance = _engine.createProcessInstance(_workflow, null);
                processInstance.setParam("taskId", taskId, true);
                processInstance.setParam("period", period, true);
                processInstance.setParam("dataAreaCode", dataAreaCode, true);
                processInstance.setParam("formId", formId, true);
                processInstance.setParam("unit", unit, true);
                processInstance.setParam("unitTitle", unitTitle, true);
                processInstance.setParam("forwardMarks", "", true);
                processInstance.start(this._messageProcessor);
                return true;
            }
            else
            {
                return new BoolResult(false, string.Format("该流程（任务：{0}时期：{1}分区：{2}单位：{3}表单：{4}）已经启动，不能重新启动。", taskId, period, dataAreaCode, unitTitle,formId));
            }
        }

    }
}
