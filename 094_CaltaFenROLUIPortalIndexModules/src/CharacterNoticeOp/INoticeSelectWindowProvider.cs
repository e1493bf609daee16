using System.Collections.Generic;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    /// <summary>
    /// 特色公告选择窗体数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(NoticeSelectWindowProvider))]
    public interface INoticeSelectWindowProvider : IWebFormProvider
    {

        /// <summary>
        /// 页面传递参数(公告类型)
        /// </summary>
        [ModelScriptGetter(@"return this.options['NoticeType'];")]
        string NoticeType { get; }
        /// <summary>
        /// 窗体Id
        /// </summary>
        [ModelScriptGetter(@"return this.options['StrWinId'];")]
        string StrWinId { get; }
        /// <summary>
        /// 已经勾选过的数据
        /// </summary>
        [ModelScriptGetter(@"return this.getSelectedItems();")]
        List<string> AlreadySelectedItems { get; }
        /// <summary>
        /// 保存成功设置按钮不可用
        /// </summary>
        [ModelScriptSetter(@"this.backChangeBtn(value);")]
        string IsChangeStatus { set; }
    }
}
