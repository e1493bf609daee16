namespace JQGridViewControl
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The coclass interface of the grid's titles: it carries the IID of its default interface IGridTitles, and
    /// "new GridTitles()" creates a GridTitlesClass.
    /// </summary>
    [ComImport]
    [Guid("9C33AD9A-9A75-46B6-A7EC-84D7DC1928A4")]
    [CoClass(typeof(GridTitlesClass))]
    public interface GridTitles : IGridTitles
    {
    }
}
