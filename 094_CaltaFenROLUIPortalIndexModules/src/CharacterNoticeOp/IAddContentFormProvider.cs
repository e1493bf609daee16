using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    /// <summary>
    /// 特色公告操作数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(AddContentFormProvider))]
    public interface IAddContentFormProvider : IWebFormProvider
    {

        /// <summary>
        /// 公告标题
        /// </summary>
        string txtTitle { get; set; }
        /// <summary>
        /// 作者
        /// </summary>
        string txtAuthor { get; set; }
        /// <summary>
        /// 是否启用编辑器
        /// </summary>
        bool chkIsImport { get; set; }
        /// <summary>
        /// 公告说明
        /// </summary>
        string Content { get; set; }
        /// <summary>
        /// 标题格式
        /// </summary>
        string TitleStyle { get; set; }
        /// <summary>
        /// 是否置新标识
        /// </summary>
        bool chkIsNew { get; set; }
        /// <summary>
        /// 显示数量
        /// </summary>
        string txtShowDataCount { get; set; }
        /// <summary>
        /// 是否显示作者
        /// </summary>
        bool chkIsShow { get; set; }
        /// <summary>
        /// 公告栏目类型
        /// </summary>
        int NoticeType { get; set; }
        /// <summary>
        /// 设置保存的结果
        /// </summary>
        [ModelScriptSetter(@"this.ReciveResult(value);")]
        bool Result { set; }
        /// <summary>
        /// 设置保存的数据
        /// </summary>
        [ModelScriptSetter(@"this.SetInfoToForm(value);")]
        string CharacterNoticeString { get; set; }
        /// <summary>
        /// 公告操作
        /// </summary>
        string Op { get; set; }
        /// <summary>
        /// 公告id
        /// </summary>
        int CharacterNoticeId { get; set; }
        #region 窗体
        /// <summary>
        /// 窗体Id
        /// </summary>
        [ModelScriptGetter(@"return $(""input[name='TxtWindowTitle']"",this.entry).attr('strWinId');")]
        [ModelScriptSetter(@"$(""input[name='TxtWindowTitle']"",this.entry).attr('strWinId',value);")]
        string StrWinId { get; set; }
        /// <summary>
        /// 窗体标题
        /// </summary>
        string TxtWindowTitle { get; set; }
        #endregion
    }
}
