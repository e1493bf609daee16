/*
 * On the first, non-postback load, this page model lists every task configuration for the provider
 * as TCID/title pairs. On submit it stores the chosen configuration IDs against the provider's
 * plan task. Configs is only filled in OnLoad, and OnSubmit reads PlanTaskId and SelectedConfigs
 * back from the provider.
 */
namespace CaltaFen.ROL.Workflow.Report.StartWorkflow
{
    using CaltaFen.ROL.BLL;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.DataState;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.TaskSetting;
    using CaltaFen.ROL.Workflow.Report;
    using CaltaFen.ROL.Workflow.Report.Workflow;
    using CaltaFen.ROL.Workflow;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Web;
    using CaltaFen.ROL.UI.Model.Common;
    using CaltaFen.ROL.UI.Model;
    using CaltaFen.Nep.Extensions;

    [Model]
    public class PlanTaskSettingModel : Model<IPlanTaskSettingProvider> ,IPlanTaskSettingModel
    {

        public override void OnLoad(HttpContext context)
        {
            base.OnLoad(context);

            // On postbacks the configuration list is not rebuilt, so no query is made.
            if (this.IsPostBack)
            {
                return;
            }

            List<TaskConfig.TaskConfig> Configs = this.GetAllTaskConfigs();

            //赋值configs
            string[][] newConfigs = new string[Configs.Count][];
            for (int i = 0; i < Configs.Count; i++)
            {
                TaskConfig.TaskConfig item = Configs[i];
                // Each row has two elements, index 0 the TCID and index 1 the title; a config with
                // TCID "5" and title "Monthly" becomes {"5", "Monthly"}.
                newConfigs[i] = new string[] { 
                                                item.TCID,
                                                item.ConfigTitle
                                           };
            }
            this.Provider.Configs = newConfigs;

        }

        public void OnSubmit()
        {
            CommonMethod taskMethod = new CommonMethod();
            taskMethod.SetTaskTypeSetInfo<string[]>(this.Provider.PlanTaskId, this.Provider.SelectedConfigs);
        }

        public void Alert(string msg)
        {
            // Sets a script for the page to evaluate that calls jAlert with msg as its text and a
            // fixed caption.
            Provider.EvalScript = "jAlert('" + msg + "','提示')";
        }

        /// <summary>
        /// 获取所有任务配置
        /// </summary>
        /// <returns></returns>
        private List<TaskConfig.TaskConfig> GetAllTaskConfigs()
        {
            WorkflowController workflow = new WorkflowController();
            return workflow.QueryAllConfigs();
        }
    }


}
