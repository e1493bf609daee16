/*
 * The provider class is the one named as the interface's implementation by the interface's
 * ModelProvider attribute; it holds the module and tab reference strings as plain settable
 * properties.
 */
namespace CaltaFen.ROL.ModelDefine.CheckCal.CalCulate.Model
{
    using CaltaFen.ROL.UI.Common.Wizard;
    using CaltaFen.ROL.UI.Controls;
    using System.Runtime.CompilerServices;

    public class BlankCalPopWindowProvider : WebFromProvider, IBlankCalPopWindowProvider, IWebFormProvider, IModulePara
    {
        /// <summary>
        /// Auto-properties with no checks; both stay null until assigned.
        /// </summary>
        public string ModuleRef { get; set; }

        public string TabRef { get; set; }
    }

    /// <summary>
    /// 计算弹出窗口的数据模型接口；模块参数（IModulePara）在打开窗口前写入UserState
    /// </summary>
    [CaltaFen.ROL.UI.Model.Common.ModelProvider(typeof(BlankCalPopWindowProvider))]
    public interface IBlankCalPopWindowProvider : IWebFormProvider, IModulePara
    {
    }
}
