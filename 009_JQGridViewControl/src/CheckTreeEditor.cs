namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of the drop-down tree editor with check boxes: it carries the IID of its default interface ITreeEditor, and
    /// "new CheckTreeEditor()" creates a CheckTreeEditorClass.
    /// </summary>
    [ComImport]
    [Guid("51E2DB85-F296-405F-B50F-D8EC2DB698D7")]
    [CoClass(typeof(CheckTreeEditorClass))]
    public interface CheckTreeEditor : ITreeEditor, ITreeEditorDispatch
    {
    }
}
