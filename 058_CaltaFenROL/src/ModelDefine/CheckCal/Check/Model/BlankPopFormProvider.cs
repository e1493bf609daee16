using System.Web;
using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.ModelDefine.CheckCal.Check.Model
{
    /// <summary>
    /// 空白弹出窗口 数据组件
    /// </summary>
    public class BlankPopFormProvider : WebFromProvider, IBlankPopFormProvider
    {
        /// <summary>
        /// 模块地址
        /// </summary>
        public string ModuleRef { get; set; }

        /// <summary>
        /// 选项集地址
        /// </summary>
        public string TabRef { get; set; }
    }

    /// <summary>
    /// 空白弹出窗口 数据模型接口；模块参数（IModulePara）在打开窗口前写入UserState
    /// </summary>
    [ModelProvider(typeof(BlankPopFormProvider))]
    public interface IBlankPopFormProvider : IWebFormProvider, IModulePara
    {
    }
}
