namespace CaltaFen.ROL.UI.DataInput.FormEditor
{
    /// <summary>
    /// Provider of the attachment form editor: the form editor's values with the index of the
    /// attached file in focus.
    /// </summary>
    public class AttachmentsFormEditorProvider : FormEditorProvider, IAttachmentsFormEditorProvider
    {
        public int FileIndex { get; set; }
    }
}
