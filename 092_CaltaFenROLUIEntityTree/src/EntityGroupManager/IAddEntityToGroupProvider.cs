/*
 * Web-form provider contract tied to AddEntityToGroupProvider, exposing the selected entities
 * through a script getter.
 */
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.EntityTree.EntityGroupManager
{
    [ModelProvider(typeof(AddEntityToGroupProvider))]
    public interface IAddEntityToGroupProvider : CaltaFen.ROL.UI.Controls.IWebFormProvider
    {
        [ModelScriptGetter("return this.onGetSelectedEntities();")]
        string SelectedEntities { get; }
    }
}
