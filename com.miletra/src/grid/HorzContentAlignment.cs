namespace com.miletra.grid
{
    /// <summary>
    /// Values of GridCell.HorzAlign under their names, as the export reads them
    /// (HSSFHelper.JQHalign2HssfHalign: 1 left, 3 centre).
    /// </summary>
    public static class HorzContentAlignment
    {
        public const int left = 1;

        public const int center = 3;
    }
}
