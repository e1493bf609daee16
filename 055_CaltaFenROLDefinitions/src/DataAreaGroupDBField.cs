namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Column names of the data area group table; the values are those of ParamTableFieldConst.
    /// </summary>
    public static class DataAreaGroupDBField
    {
        public const string ID = ParamTableFieldConst.DG_ID;
        public const string ParentID = ParamTableFieldConst.DG_ParentID;
        public const string Order = ParamTableFieldConst.DG_ORDER;
        public const string Title = ParamTableFieldConst.DG_TITLE;
        public const string Description = ParamTableFieldConst.DG_DESC;
        public const string UpdateTime = ParamTableFieldConst.DG_UpdateTime;
        public const string ServerCode = ParamTableFieldConst.DG_SERVERCODE;
    }
}
