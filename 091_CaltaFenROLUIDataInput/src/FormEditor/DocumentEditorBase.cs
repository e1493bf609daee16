/*
 * Document form editor that passes "document" to the base constructor. LoadForm only records the
 * form id and LoadData does nothing, so this class sets no FormData on its provider.
 */
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.DataInput.Plugin;

using CaltaFen.ROL.UI;
using CaltaFen.ROL.UI.DataInput;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.ResourceManager;
using CaltaFen.ROL.BLL.Intf;
using CaltaFen.ROL.Definitions.Intf;
using CaltaFen.ROL.Definitions.Services;

namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    public class DocumentEditorBase : FormEditorBase<IFormEditorProvider>, IDocumentFormEditor
    {
        public DocumentEditorBase() : base("document") { }

        public override void LoadForm(int formId)
        {
            _formId = formId;
        }

        public override void LoadData()
        {
        }


    }
}
