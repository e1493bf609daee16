namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Column names of the field group link table, as ParamTableProvider.CreateTableFieldGroupLink
    /// creates it.
    /// </summary>
    public static class FieldGroupLinkDAOHelper
    {
        public const string FG_ID = ParamTableFieldConst.FG_ID;
        public const string FD_ID = "FD_ID";
    }
}
