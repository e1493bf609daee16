// Stands in for Oracle.DataAccess.Client.OracleDataAdapter (the unmanaged Oracle data provider,
// not served for .NET Framework): fills DataSets and DataTables through an OracleCommand.
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter()
        {
        }

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }
    }
}
