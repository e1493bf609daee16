/*
 * Form editor for kind "document": LoadForm stores the form id and LoadData performs no loading,
 * with or without a form definition.
 */
using CaltaFen.ROL.UI.DataInput.FormEditor;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.Core;

namespace CaltaFen.ROL.UI.DataInput.New.FormEditor
{
    public class DocumentEditorBase : FormEditorBase, IDocumentFormEditor
    {
        public DocumentEditorBase() : base("document") { }

        public override void LoadForm(int formId)
        {
            this._formId = formId;
        }

        public override void LoadData()
        {
            if (FormDefine != null)
            {
            }
        }

    }
}
