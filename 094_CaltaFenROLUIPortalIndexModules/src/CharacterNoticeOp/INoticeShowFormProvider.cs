using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    /// <summary>
    /// 公告显示窗体数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(NoticeShowFormProvider))]
    public interface INoticeShowFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 信息内容窗体Id
        /// </summary>
        int LayoutSchemeWindowId { get; set; }
    }
}
