/*
 * Plain holder of plan-task settings for `IPlanTaskSettingProvider`: script text, config rows,
 * selected config ids and plan task id, each a settable property with no logic.
 */
using CaltaFen.ROL.Workflow.Report.TaskConfig;

namespace CaltaFen.ROL.Workflow.Report.StartWorkflow
{
    public class PlanTaskSettingProvider :IPlanTaskSettingProvider
    {
        public string EvalScript
        {
            get;
            set;
        }

        public string[][] Configs
        {
            get;
            set;
        }

        public string[] SelectedConfigs
        {
            get;
            set;
        }

        public int PlanTaskId
        {
            get;
            set;
        }
    }
}
