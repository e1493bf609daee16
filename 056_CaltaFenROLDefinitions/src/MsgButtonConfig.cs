/*
 * MsgButtonConfig has no members; AuthorityButtonName holds the resource name "ButtonConfig" as a
 * constant.
 */
namespace CaltaFen.ROL.Definitions
{
    public class MsgButtonConfig
    {
    }

    /// <summary>
    /// 后台维护菜单中gap切换资源名称
    /// </summary>
    public class AuthorityButtonName
    {
        public const string Authority_Button_Config = "ButtonConfig";
    }
}
