using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    /// <summary>
    /// The provider of the task period selection page's form.
    /// </summary>
    [ModelProvider(typeof(TaskPeriodSelect.TaskPeriodSelectProvider))]
    public interface ITaskPeriodSelectProvider : IWebFormProvider
    {
    }
}
