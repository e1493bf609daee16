namespace CaltaFen.Nep.DA
{
    /// <summary>
    /// 数据库类型，以 Bit 掩码的形式表示。
    /// </summary>
    public enum DatabaseType
    {
        /// <summary>
        /// Each value is a distinct bit, so several database types can be combined in one mask.
        /// </summary>
        SqlServer = 0x00000001,
        Oracle = 0x00000002,
        MySql = 0x00000004,
        Sqlite = 0x00000008,
        Odbc = 0x00000010,
        Access = 0x00000020,
        Sybase = 0x00000040,
        DM = 0x00000080,
        /// <summary>
        /// Informix: the value GroupingQuerySqlBuilder.BuildOrderBy and GroupingQuerySqlBuilder.ConnectSqlParts use.
        /// </summary>
        Informix = 256,
        /// <summary>
        /// Ms sql: the value GatherAssistantTableGenerater.CreateTable uses.
        /// </summary>
        MsSQL = 512,
        /// <summary>
        /// Openway: the value SqlInfo.GetSqlFormOracleSql uses.
        /// </summary>
        OPENWAY = 1024,
        /// <summary>
        /// Sql: the value TransConfigDataAccessBase.DeleteSchemeConfig and TransConfigDataAccessBase.CommitChange use.
        /// </summary>
        Sql = 2048,
    }
}
