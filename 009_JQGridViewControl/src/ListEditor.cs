namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of the drop-down list editor of a cell: it carries the IID of its default interface IListEditor, and
    /// "new ListEditor()" creates a ListEditorClass.
    /// </summary>
    [ComImport]
    [Guid("87A79082-3906-4941-A2E7-41A779822F5A")]
    [CoClass(typeof(ListEditorClass))]
    public interface ListEditor : IListEditor, IListEditorEvents_Event, IListEditorDispatch
    {
    }
}
