/*
 * Web-form provider contract tied to EntityGroupManagerProvider: five plain read-write strings
 * carry the group fields, while two read-only values come from script getters.
 */
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.EntityTree.EntityGroupManager
{
    [ModelProvider(typeof(EntityGroupManagerProvider))]
    public interface IEntityGroupManagerProvider : CaltaFen.ROL.UI.Controls.IWebFormProvider
    {
        string GroupName { get; set; }
        string Description { get; set; }
        string ParentGroup { get; set; }
        string MatchedFormula { get; set; }
        string SelectedEntity { get; set; }
        /// <summary>
        /// Read through the onGetParentGroup script, apart from the settable ParentGroup.
        /// </summary>
        [ModelScriptGetter("return this.onGetParentGroup();")]
        string SelectedParentGroup { get; }
        [ModelScriptGetter("return this.onGetAutoGroup();")]
        bool GetAutoGroup { get; }
    }
}
