/*
 * Carries a window property id and setting bytes, which ViewCountSettingFormModel fills with JSON
 * text. The constructor leaves Guid unset.
 */
namespace CaltaFen.ROL.UI.PortalIndexModules.Msg
{
    public class ModuleSettingMsg
    {
        public byte[] ModuleSetting { get; set; }
        public int LayoutSchemeWindowId { get; set; }
        public string Guid { get; set; }
        public ModuleSettingMsg(int layoutSchemeWindowPropertyId, byte[] moduleSetting)
        {
            LayoutSchemeWindowId = layoutSchemeWindowPropertyId;
            ModuleSetting = moduleSetting;
        }
    }
}
