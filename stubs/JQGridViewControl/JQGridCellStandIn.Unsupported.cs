// Part of the stand-in for the grid's COM class (see JQGridViewStandIn.cs): the
// members of IJQGridCell that no caller uses, which throw NotSupportedException.
namespace JQGridViewControl
{
    public partial class JQGridCellStandIn
    {
        /// <summary>
        /// Each member in this file throws NotSupportedException in this stub, where the grid's own
        /// COM cell carries out the call.
        /// </summary>
        void IJQGridCell.CancelUpdate()
        {
            throw Unsupported("CancelUpdate");
        }

        void IJQGridCell.GetFont(ref stdole.IFontDisp AFont)
        {
            throw Unsupported("GetFont");
        }

        void IJQGridCell.ApplyFont(stdole.IFontDisp AFont)
        {
            throw Unsupported("ApplyFont");
        }

        void IJQGridCell.SetToCell(int ColNum, int RowNum)
        {
            throw Unsupported("SetToCell");
        }

        void IJQGridCell.OffsetCoordinate(int ColOffset, int RowOffset)
        {
            throw Unsupported("OffsetCoordinate");
        }

        JQGridTextCell IJQGridCell.ConvertToText()
        {
            throw Unsupported("ConvertToText");
        }

        JQGridGraphicCell IJQGridCell.ConvertToGraphic()
        {
            throw Unsupported("ConvertToGraphic");
        }

        JQGridHotLinkCell IJQGridCell.ConvertToHotLink()
        {
            throw Unsupported("ConvertToHotLink");
        }

        JQControlCell IJQGridCell.ConvertToControlCell()
        {
            throw Unsupported("ConvertToControlCell");
        }
    }
}
