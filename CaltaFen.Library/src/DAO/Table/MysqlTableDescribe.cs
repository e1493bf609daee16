namespace CaltaFen.Library.DAO.Table
{
    /// <summary>
    /// A table of a MySQL database.
    /// </summary>
    public class MysqlTableDescribe : TableDescribe
    {
    }
}
