namespace CaltaFen.Library.DAO
{
    /// <summary>
    /// A table of an Oracle database.
    /// </summary>
    public class OracleTableDescribe : TableDescribe
    {
    }
}
