/*
 * Client-facing contract of the result container, tied to ResultContainerProvider.
 * ResultContainerModel assigns LogInfo and MainUrl on first load, which reach InsertLogInfo and
 * onSetMainUrl. It later reads ReturnLogInfo, taken from the client's GetLogInfo, to build the log
 * file offered for download.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.Wizard
{
    /// <summary>
    /// TaskId reads the container div's taskId attribute. CloseWindow and LoadForm only act as
    /// triggers and ignore the value itself.
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProviderAttribute(typeof(CaltaFen.ROL.Portal.Modules.Wizard.ResultContainerProvider))]
    public interface IResultContainerProvider : IWebFormProvider
    {
        /// <summary>
        /// 获取任务Id
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return $(\"div[name='container']\", this.entry).attr(\"taskId\");")]
        string TaskId { get; }

        /// <summary>
        /// 弹框传参
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.alertMsg(value);")]
        string AlertMsg { set; }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.closeWindow();")]
        string CloseWindow { set; }

        /// <summary>
        /// 加载表单
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.LoadForm();")]
        string LoadForm { set; }

        /// <summary>
        /// 日志信息
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.InsertLogInfo(value);")]
        string LogInfo { set; }

        /// <summary>
        /// 日志信息
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptGetterAttribute("return this.GetLogInfo();")]
        string ReturnLogInfo { get; }

        /// <summary>
        /// 主菜单地址
        /// </summary>
        [CaltaFen.ROL.UI.Model.Common.ModelScriptSetterAttribute("if(value) this.onSetMainUrl(value);")]
        string MainUrl { set; }     


    }
}
