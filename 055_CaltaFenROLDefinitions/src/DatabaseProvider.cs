namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// The server code column that the definition tables share (ParamTableFieldConst.FD_SERVERCODE).
    /// </summary>
    public static class DatabaseProvider
    {
        public const string SERVERCODE = ParamTableFieldConst.FD_SERVERCODE;
    }
}
