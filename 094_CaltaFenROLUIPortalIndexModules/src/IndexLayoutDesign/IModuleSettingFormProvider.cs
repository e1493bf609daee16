using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.UI.PortalIndexModules.IndexLayoutDesign
{
    /// <summary>
    /// 模块设置窗体数据模型服务代理接口
    /// </summary>
    [ModelProvider(typeof(ModuleSettingFormProvider))]
    public interface IModuleSettingFormProvider : IWebFormProvider
    {
        /// <summary>
        /// 窗体标题
        /// </summary>
        string TxtWindowTitle { get; set; }
        /// <summary>
        /// 模版地址
        /// </summary>
        [ModelScriptSetter(@"this.LoadModuleSettingControl(value);")]
        string ModuleSettingUrl { get; set; }
        /// <summary>
        /// 窗体属性Id
        /// </summary>
        int LayoutSchemeWindowPropertyId { get; set; }
        /// <summary>
        /// 布局方案Id
        /// </summary>
        int LayoutSchemeId { get; set; }
        /// <summary>
        /// 窗体修改后返回窗体属性
        /// </summary>
        [ModelScriptSetter(@"this.SetPropertyToLayoutScheme(value);")]
        LayoutSchemeWindowProperty WindowProperty { get; set; }
        /// <summary>
        /// 删除临时表单
        /// </summary>
        [ModelScriptSetter(@"if(value){this.RemoveTempWin(value);}")]
        string RemoveTempWindow { set; }
        /// <summary>
        /// 设置配置控件的路径
        /// </summary>
        string SettingUrl { get; set; }
        /// <summary>
        /// 设置Usercontrol控件的路径
        /// </summary>
        string UserControlUrl { get; set; }
        /// <summary>
        /// 加载当前窗口属性
        /// </summary>
        LayoutSchemeWindowProperty CurrentWindowProperty { get; set; }
        /// <summary>
        /// 运营所在根域名
        /// </summary>
        string BasePath { get; set; }
        /// <summary>
        /// 是否显示窗体title
        /// </summary>
        bool ChkIsShowTitleBar { get; set; }
        /// <summary>
        /// 关闭窗体
        /// </summary>
        [ModelScriptSetter(@"if(value){this.closeWindow(value);}")]
        string CloseWindow { set; }
        /// <summary>
        /// 设置是否可选择控件
        /// </summary>
        [ModelScriptSetter(@"if(value)this.SetListSelected();")]
        bool SetSelect { get; set; }
        /// <summary>
        /// 保存结果
        /// </summary>
        [ModelScriptSetter(@"if(value) this.ReturnMsg(value);")]
        string ReturnMsg { get; set; }
        /// <summary>
        /// 缩略图生成不成功
        /// </summary>
        [ModelScriptSetter(@"if(value) this.AlertMsg(value);")]
        string AlertMsg { set; }
        /// <summary>
        /// 是否编辑
        /// </summary>
        bool IsEdit { get; set; }
    }
}
