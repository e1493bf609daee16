using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.UI.PortalIndexModules.Module
{
    /// <summary>
    /// 导航模块配置页面数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(NavModuleConfigProvider))]
    public interface INavModuleConfigProvider : IWebFormProvider
    {
        /// <summary>
        /// 切换tab标签
        /// </summary>
        [ModelScriptSetter(@"this.onTabSelected(value);")]
        string[] TabChnaged { set; }
        /// <summary>
        /// 链接名称
        /// </summary>
        string NavModleName { get; set; }
        /// <summary>
        /// 链接说明
        /// </summary>
        string NavModleDesc { get; set; }
        /// <summary>
        /// 获取当前选择的tab标签
        /// </summary>
        [ModelScriptGetter(@"return $(""input[name='SelectedTab']"").attr('value');")]
        string GetSelectedTab { get; set; }
        /// <summary>
        /// Alert信息
        /// </summary>
        [ModelScriptSetter(@"if(value){jAlert(value,'提示',null);}")]
        string AlertMsg { set; }
        /// <summary>
        /// 设置图片是否使用系统默认上传
        /// </summary>
        [ModelScriptSetter(@"if(value){this.ConfirmUseDefault();}")]
        string ConfirmMsg { get; set; }
        /// <summary>
        /// 是否使用默认图片
        /// </summary>
        bool IsUseDefaultImg { get; }

        #region js未使用绑定
        /// <summary>
        /// 获取当前模块节点
        /// </summary>
        [ModelScriptGetter(@"return this.options['ModuleId'];")]
        string CurrentModule { get; }
        /// <summary>
        /// 传递配置信息
        /// </summary>
        [ModelScriptSetter(@"if(value){this.PageConfig(value);}")]
        string ConfigPage { set; }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        [ModelScriptSetter(@"if(value){$(""span[closewindow='closeWindow']"",this.entry).click();}")]
        string CloseWindow { set; }
        /// <summary>
        /// ModuleGuid
        /// </summary>
        [ModelScriptGetter(@"return this.options['ModelGuid'];")]
        string CurrentModuleGuid { get; set; }
        #endregion
    }
}
