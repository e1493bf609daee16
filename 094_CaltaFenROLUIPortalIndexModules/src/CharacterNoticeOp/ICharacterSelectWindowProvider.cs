using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    /// <summary>
    /// 特色公告选择窗体数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(CharacterSelectWindowProvider))]
    public interface ICharacterSelectWindowProvider : IWebFormProvider
    {

        #region 公告类型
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
        /// 异步绑定列表
        /// </summary>
        [ModelScriptSetter(@"if(value) this.onBindRightList(value);")]
        string BindRightList { set; }
        /// <summary>
        /// 获取公告list
        /// </summary>
        [ModelScriptGetter(@"return this.onGetRightList('0');")]
        string GetRightList { get; }
        #endregion
    }
}
