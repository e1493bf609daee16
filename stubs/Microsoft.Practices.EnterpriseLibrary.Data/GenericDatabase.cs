// Stands in for Microsoft.Practices.EnterpriseLibrary.Data.GenericDatabase (Enterprise Library,
// not served by any package registry): a Database over any registered ADO.NET provider.
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public class GenericDatabase : Database
    {
        public GenericDatabase(string connectionString, DbProviderFactory dbProviderFactory)
            : base(connectionString, dbProviderFactory)
        {
        }
    }
}
