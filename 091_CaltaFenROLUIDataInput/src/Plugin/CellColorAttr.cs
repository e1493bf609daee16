/*
 * Plain record of a cell's font and background colours, keyed by data link and row key.
 */
namespace CaltaFen.ROL.UI.DataInput.Plugin
{
    public class CellColorAttr
    {
        public int DataLinkId { get; set; }

        public string FontColor { get; set; }

        public string BackColor { get; set; }

        public string RowKey { get; set; }

        public string DelAttrName { get; set; }
    }
}
