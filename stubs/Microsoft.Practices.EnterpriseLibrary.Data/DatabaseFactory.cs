// Stands in for Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory (Enterprise Library,
// not served by any package registry): builds a Database from a <connectionStrings> entry of the
// application's configuration, through the provider that the entry names.
using System;
using System.Configuration;
using System.Data.Common;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data.Sql;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        /// <summary>
        /// The entry's providerName picks the provider (System.Data.SqlClient when it is empty, as
        /// in the configuration system); SqlClient gives a SqlDatabase, any other a GenericDatabase.
        /// </summary>
        public static Database CreateDatabase(string name)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            if (settings == null)
                throw new ConfigurationErrorsException("The connection string \"" + name + "\" is not configured.");
            string provider = string.IsNullOrEmpty(settings.ProviderName) ? "System.Data.SqlClient" : settings.ProviderName;
            if (string.Equals(provider, "System.Data.SqlClient", StringComparison.OrdinalIgnoreCase))
                return new SqlDatabase(settings.ConnectionString);
            return new GenericDatabase(settings.ConnectionString, DbProviderFactories.GetFactory(provider));
        }
    }
}
