// Part of the stand-in for the grid's COM class (see JQGridViewStandIn.cs): the
// members of IJQGridCells that no caller uses, which throw NotSupportedException.
namespace JQGridViewControl
{
    public partial class JQGridCellsStandIn
    {
        void IJQGridCells.CancelUpdate()
        {
            throw Unsupported("CancelUpdate");
        }

        void IJQGridCells.GetFont(ref stdole.IFontDisp AFont)
        {
            throw Unsupported("GetFont");
        }

        void IJQGridCells.ApplyFont(stdole.IFontDisp AFont)
        {
            throw Unsupported("ApplyFont");
        }
    }
}
