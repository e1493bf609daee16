namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Column names of the field group table; the values are those of ParamTableFieldConst.
    /// </summary>
    public static class FieldGroupDefine
    {
        public const string _TaskId = ParamTableFieldConst.FG_TaskId;
        public const string _ID = ParamTableFieldConst.FG_ID;
        public const string _PID = ParamTableFieldConst.FG_ParentID;
        public const string _ORDER = ParamTableFieldConst.FG_ORDER;
        public const string _TITLE = ParamTableFieldConst.FG_TITLE;
        public const string _DESC = ParamTableFieldConst.FG_DESC;
        public const string _UPDATETIME = ParamTableFieldConst.FG_UpdateTime;
        public const string _SERVERCODE = ParamTableFieldConst.FG_SERVERCODE;
    }
}
