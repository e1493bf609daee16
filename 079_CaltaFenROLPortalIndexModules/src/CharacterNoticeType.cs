using System.ComponentModel;
namespace CaltaFen.ROL.PortalIndexModules
{
    /// <summary>
    /// 公告类型
    /// </summary>
    public enum CharacterNoticeType
    {
        /// <summary>
        /// 工作提示
        /// </summary>
        [Description("工作提示")]
        工作提示 = 1,
        /// <summary>
        /// 系统公告
        /// </summary>
        [Description("系统公告")]
        系统公告 = 2,
        /// <summary>
        /// 重要任务
        /// </summary>
        [Description("重要任务")]
        重要任务 = 3,
        /// <summary>
        /// 用户提示
        /// </summary>
        [Description("用户提示")]
        用户提示 = 4,
        /// <summary>
        /// Important notice: the value CSInfoControlModal.Action and CharacterListFormModelModel.Command use.
        /// </summary>
        ImportantNotice = 5,
        /// <summary>
        /// Information: the value CSInfoControlModal.Action uses.
        /// </summary>
        Information = 6,
        /// <summary>
        /// Rich text notice: the value CharacterListFormModelModel.Command uses.
        /// </summary>
        RichTextNotice = 7,
        /// <summary>
        /// Work notice: the value CSInfoControlModal.Action and CharacterListFormModelModel.Command use.
        /// </summary>
        WorkNotice = 8,
    }
}
