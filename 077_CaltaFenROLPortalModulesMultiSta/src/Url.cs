/*
 * Application-relative paths, starting with ~, for this module's folders and for pop-up windows of
 * other modules. The base paths nest, each repeating the module directory, so changing BaseUrl
 * does not update the others. As const strings they are compiled into calling assemblies, which
 * must be rebuilt after a change.
 */
namespace CaltaFen.ROL.Portal.Modules.MultiStageDeploy
{
    /// <summary>
    /// 组件相关的Url地址
    /// </summary>
    public class Url
    {
        #region 基础目录

        /// <summary>
        /// 多级部署模块 - 目录
        /// </summary>
        public const string BaseUrl = "~/Modules/MultiStageDeploy/";

        /// <summary>
        /// js文件夹地址
        /// </summary>
        public const string BaseJsUrl = "~/Modules/MultiStageDeploy/Script/";

        /// <summary>
        /// 弹出窗口 - 目录
        /// </summary>
        public const string BasePopWindowUrl = "~/Modules/MultiStageDeploy/PopUpWindow/";

        /// <summary>
        /// 弹出窗口中任务相关的地址
        /// </summary>
        public const string BasePlanTaskUrl = "~/Modules/MultiStageDeploy/PopUpWindow/PlanTask/";

        #endregion

        #region 窗口地址
        /// <summary>
        /// 实体选择窗口地址（多选）
        /// </summary>
        public const string EntitySelectWindowAddress = "~/Modules/Entity/EntityTree/SelectEntitys.ascx";

        public const string AuthorityWindowAddress = "~/Modules/Authority/RoleManage/UserControl/PopUpWindow/SetAuthorityByResource.ascx";

        #endregion
    }
}
