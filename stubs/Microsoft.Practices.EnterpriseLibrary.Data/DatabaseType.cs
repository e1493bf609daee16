// Stands in for the database kinds of the Enterprise Library data extension (not served by any
// package registry): which database a Database's provider talks to.
namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public enum DatabaseType
    {
        SqlServer,
        Oracle,
        MySql,
        Sqlite,
        Other
    }
}
