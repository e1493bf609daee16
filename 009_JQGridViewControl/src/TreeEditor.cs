namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of the drop-down tree editor of a cell: it carries the IID of its default interface ITreeEditor, and
    /// "new TreeEditor()" creates a TreeEditorClass.
    /// </summary>
    [ComImport]
    [Guid("51E2DB85-F296-405F-B50F-D8EC2DB698D7")]
    [CoClass(typeof(TreeEditorClass))]
    public interface TreeEditor : ITreeEditor, ITreeEditorEvents_Event, ITreeEditorDispatch
    {
    }
}
