/*
 * Declares the paging control's provider interface, which exposes only the page size, as a string.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [ModelProvider(typeof(DataInuptPagingProvider))]
    public interface IDataInuptPagingProvider : IWebFormProvider
    {
        string PageSize { get; set; }
    }
}
