using CaltaFen.ROL.UI.EntityTree;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery
{
    /// <summary>
    /// Provider of the target task selection (DesTaskSelectModel); bound to DesTaskSelectProvider.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProviderAttribute(typeof(DesTaskSelectProvider))]
    public interface IDesTaskSelectProvider : ITaskSelectProvider
    {
    }
}
