// Stands in for the database profile of the Enterprise Library data extension (not served by any
// package registry): the kind of database and the token that marks a parameter in its SQL.
using System;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public sealed class DatabaseProfile
    {
        private readonly DatabaseType databaseType;

        public DatabaseProfile(DatabaseType databaseType)
        {
            this.databaseType = databaseType;
        }

        public DatabaseType DatabaseType
        {
            get { return databaseType; }
        }

        /// <summary>Oracle marks parameters with ':', the others with '@'.</summary>
        public string ParameterToken
        {
            get { return databaseType == DatabaseType.Oracle ? ":" : "@"; }
        }

        /// <summary>The kind of database, read from the provider factory's type name.</summary>
        public static DatabaseProfile For(Database database)
        {
            string name = database.DbProviderFactory.GetType().FullName ?? string.Empty;
            DatabaseType type;
            if (name.IndexOf("Oracle", StringComparison.OrdinalIgnoreCase) >= 0)
                type = DatabaseType.Oracle;
            else if (name.IndexOf("MySql", StringComparison.OrdinalIgnoreCase) >= 0)
                type = DatabaseType.MySql;
            else if (name.IndexOf("Sqlite", StringComparison.OrdinalIgnoreCase) >= 0)
                type = DatabaseType.Sqlite;
            else if (name.StartsWith("System.Data.SqlClient", StringComparison.Ordinal)
                     || name.StartsWith("Microsoft.Data.SqlClient", StringComparison.Ordinal))
                type = DatabaseType.SqlServer;
            else
                type = DatabaseType.Other;
            return new DatabaseProfile(type);
        }
    }
}
