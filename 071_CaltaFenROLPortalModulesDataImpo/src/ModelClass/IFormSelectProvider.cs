/*
 * Provider contract behind FormSelectModel, bound to FormSelectProvider, with one readable and
 * writable string, SelEntityResult.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    [ModelProviderAttribute(typeof(FormSelectProvider))]
    public interface IFormSelectProvider : IWebFormProvider
    {        
        string SelEntityResult 
        {
            get;
            set;
        }
    }
}
