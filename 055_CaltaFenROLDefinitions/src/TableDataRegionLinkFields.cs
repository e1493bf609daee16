namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Column names of the data region link table; the values are those of ParamTableFieldConst.
    /// </summary>
    public static class TableDataRegionLinkFields
    {
        public const string DataRegionId = ParamTableFieldConst.DL_DATAREGIONID;
        public const string LinkExpression = ParamTableFieldConst.DL_LINKEXPRESSION;
    }
}
