/*
 * Plain auto-properties implementing IResultContainerProvider on WebFromProvider. Client behaviour
 * comes from the interface's script attributes.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    public class ResultContainerProvider : WebFromProvider, IResultContainerProvider
    {
        public string TaskId { get; set; }

        public string AlertMsg { get; set; }

        public string CloseWindow { get; set; }

        public string LoadForm { get; set; }

        public string LogInfo { get; set; }

        public string ReturnLogInfo { get; set; }

        public string MainUrl { get; set; }
    }
}
