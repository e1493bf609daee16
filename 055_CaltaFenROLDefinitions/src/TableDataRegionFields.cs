namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Column names of the data region table; the values are those of ParamTableFieldConst.
    /// </summary>
    public static class TableDataRegionFields
    {
        public const string Id = ParamTableFieldConst.DR_ID;
        public const string FormId = ParamTableFieldConst.DR_FORMID;
    }
}
