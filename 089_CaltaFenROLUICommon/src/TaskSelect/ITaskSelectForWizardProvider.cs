/*
 * Task-selection provider for wizard use, tied by attribute to TaskSelectForWizardProvider. It
 * adds read-only StepNum and TaskSelectType, whose getter scripts return the results of
 * OnGetStepNum and OnGetTaskSelectType.
 */
using CaltaFen.ROL.UI.Controls;
using System.Web.UI;
using CaltaFen.Csweb.Base;
using CaltaFen.ROL.UI.EntityTree;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.TaskSelect
{
    [ModelProvider(typeof(TaskSelectForWizardProvider))]
    public interface ITaskSelectForWizardProvider : ITaskSelectProvider, IWebFormProvider
    {
    #region 属性
        [ModelScriptGetter("return this.OnGetStepNum();")]
        int StepNum { get; }

        [ModelScriptGetter("return this.OnGetTaskSelectType();")]
        string TaskSelectType { get; }
    #endregion 属性
    }
}
