/*
 * Provider contract for an entity selection form, bound by ModelProviderAttribute to
 * EntitySelectFormProvider, exposing a readable and writable txtSearch string.
 */
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.DataImportExport.ModelClass
{
    [ModelProviderAttribute(typeof(EntitySelectFormProvider))]
    public interface IEntitySelectFormProvider : IWebFormProvider
    {
        string txtSearch
        {
            get;
            set;
        }
    }
}
