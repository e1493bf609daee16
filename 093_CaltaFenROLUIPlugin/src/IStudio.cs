/*
 * The host passed to every plugin, which lets plugins find plugin models by their type.
 */
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Core.Utility;

namespace CaltaFen.ROL.UI.Plugin
{
    [CaltaFen.ROL.UI.Model.Common.Model]
    public interface IStudio
    {
        TPluginModel FindPluginModel<TPluginModel>() where TPluginModel : IPluginModel;
    }
}
