using CaltaFen.ROL.UI.Common.Wizard;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    /// <summary>
    /// 导出弹出窗口的数据模型接口；模块参数（IModulePara）在打开导出向导前写入UserState
    /// </summary>
    [ModelProviderAttribute(typeof(ExportPopWindowProvider))]
    public interface IExportPopWindowProvider : IWebFormProvider, IModulePara
    {
    }
}
