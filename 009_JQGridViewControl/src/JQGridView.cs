namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of the grid control: it carries the IID of its default interface IJQGridView, and
    /// "new JQGridView()" creates a JQGridViewClass.
    /// </summary>
    [ComImport]
    [Guid("4ACE9BA8-6A6B-4B63-A6BA-0FA444DA103F")]
    [CoClass(typeof(JQGridViewClass))]
    public interface JQGridView : IJQGridView, IJQGridViewEvents_Event
    {
    }
}
