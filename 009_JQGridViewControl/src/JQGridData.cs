namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of the grid's data: it carries the IID of its default interface IJQGridData, and
    /// "new JQGridData()" creates a JQGridDataClass.
    /// </summary>
    [ComImport]
    [Guid("674E3A3D-1A9B-4D31-B4A3-38D098C54E18")]
    [CoClass(typeof(JQGridDataClass))]
    public interface JQGridData : IJQGridData, IJQGridDataEvents_Event, IJQGridDataDispatch
    {
    }
}
