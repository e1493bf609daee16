/*
 * Form provider holding two strings, LogoImageUrl and AlertMessage, as plain auto-properties.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.PortalSetting
{
    public class PortalSettingFormProvider : WebFromProvider, IPortalSettingFormProvider
    {
        public string LogoImageUrl { get; set; }

        public string AlertMessage { get; set; }
    }
}
