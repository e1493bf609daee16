/*
 * Provider contract bound to PlanTaskSettingProvider that pushes script and config rows to the
 * client and reads back the selected configs and plan task id.
 */
using JetBrains.Annotations;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Workflow.Report.StartWorkflow
{
    [ModelProvider(typeof(PlanTaskSettingProvider))]
    public interface IPlanTaskSettingProvider
    {
        /// <summary>
        /// The setter script calls eval only when the value is truthy, so null or empty strings run
        /// nothing.
        /// </summary>
        [UsedImplicitly, ModelScriptSetter("if(value){eval(value);}")]
        string EvalScript { set; }

        [UsedImplicitly, ModelScriptSetter("if(value){this.setConfigs(value);}")]
        string[][] Configs { set;}

        [UsedImplicitly]
        string[] SelectedConfigs { get; }

        /// <summary>
        /// 任务设置标识
        /// </summary>
        [UsedImplicitly]
        int PlanTaskId { get; }
    }
}
