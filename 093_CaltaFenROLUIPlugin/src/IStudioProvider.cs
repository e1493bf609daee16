/*
 * Provider state for a studio: a flag that StudioBase sets once every plugin has plugged in and
 * initialized.
 */
using static CaltaFen.ROL.UI.Core.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Plugin
{
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(StudioProvider))]
    public interface IStudioProvider
    {
        bool PluginInited { get; set; }
    }
}
