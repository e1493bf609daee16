using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy.PopUpWindow
{
    /// <summary>
    /// Provider of the server task configuration form: the command the page sends
    /// (TaskChanged, Cancle, Save) and its argument (the task id, or the chosen tabs).
    /// </summary>
    [ModelProvider(typeof(ServerTaskConfig.ServerTaskConfigFormProvider))]
    public interface IServerTaskConfigFormProvider : IWebFormProvider
    {
    }
}
