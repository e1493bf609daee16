using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.UI.PortalIndexModules.CharacterNoticeOp
{
    /// <summary>
    /// 特色公告操作数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(CharacterListFormModelProvider))]
    public interface ICharacterListFormModelProvider : IWebFormProvider
    {
        /// <summary>
        /// 提示消息
        /// </summary>
        [ModelScriptSetter(@"if(value){jAlert(value,'提示',null);}")]
        string jAlertMessage { get; set; }

        /// <summary>
        /// 公告数组数对象
        /// </summary>
        CharacterNotice[] NoticeCache { get; set; }
        /// <summary>
        /// 图片路径
        /// </summary>
        [ModelScriptGetter(@"return this.options['ImgPath'];")]
        string ImgPath { get; }
        /// <summary>
        /// 模型域名
        /// </summary>
        [ModelScriptGetter(@"return this.options['ModelName'];")]
        string ModelName { get; }
    }
}
