/*
 * Carries a window property id; ViewCountSettingFormModel answers it with a ModuleSettingMsg for
 * that id.
 */
namespace CaltaFen.ROL.UI.PortalIndexModules.Msg
{
    public class InitModuleSettingMsg
    {
        public int LayoutSchemeWindowPropertyId { get; set; }
        public InitModuleSettingMsg(int layoutSchemeWindowPropertyId)
        {
            LayoutSchemeWindowPropertyId = layoutSchemeWindowPropertyId;
        }
    }
}
