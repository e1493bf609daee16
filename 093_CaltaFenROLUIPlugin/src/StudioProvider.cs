/*
 * A plain holder for the plugin-initialized flag; IStudioProvider names it as its model provider.
 */
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Plugin
{
    public class StudioProvider : IStudioProvider
    {
        public bool PluginInited { get; set; }
    }
}
