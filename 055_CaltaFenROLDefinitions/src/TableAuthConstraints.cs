namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Column names of the table authority table; the values are those of ParamTableFieldConst.
    /// </summary>
    public static class TableAuthConstraints
    {
        public const string TA_TABLEID = ParamTableFieldConst.TA_TableID;
        public const string TA_AUTH_MODE = ParamTableFieldConst.TA_AuthMode;
        public const string TA_DRIVE_FDS = ParamTableFieldConst.TA_AuthDriveFieldIDs;
        public const string SERVERCODE = ParamTableFieldConst.TA_SERVERCODE;
    }
}
