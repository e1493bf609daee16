/*
 * Provider contract for an import log window, implemented by ImportLogProvider. It pushes log text
 * and a close-window request to the client and reads back a GUID string and a mapping type.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.Mapping.FieldMapping
{
    [ModelProvider(typeof(ImportLogProvider))]
    public interface IImportLogProvider : IWebFormProvider
    {
        string LogInfo
        {
            set;
        }

        string GuidInfo
        {
            get;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        string CloseWindow
        {
            set;
        }

        string MappingType { get; }
    }
}
