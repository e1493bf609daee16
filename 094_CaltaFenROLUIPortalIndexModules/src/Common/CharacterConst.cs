/*
 * String constants shared by the portal modules: keys for the notice id, layout scheme and module
 * setting parameters, and a relative folder for uploaded logos.
 */
namespace CaltaFen.ROL.UI.PortalIndexModules.Common
{
    public class CharacterConst
    {
        public const string CharacterNoticeId = "CharacterNoticeId";
        
        //场景参数
        public const string LayoutschemeParam = "LayoutschemeParam";

        //模块设置参数
        public const string ModuleSettingParam = "modulesettingparam";

        //Logo上传路径
        public const string LogoImageSavePath = "App_themes\\LogoImage\\";
    }
}
