// Stands in for the Enterprise Library data extension (not served by any package registry): the
// operations a Database lacks, done over the plain ADO.NET provider of that Database.
using System;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public sealed class DbExtension
    {
        private readonly Database database;
        private DatabaseProfile profile;

        internal DbExtension(Database database)
        {
            this.database = database;
        }

        public DatabaseProfile DatabaseProfile
        {
            get
            {
                if (profile == null)
                    profile = DatabaseProfile.For(database);
                return profile;
            }
        }

        /// <summary>Whether a table of that name exists, in any schema; names compare without case.</summary>
        public bool ExistsTable(string tableName)
        {
            return ExistsTable(tableName, null);
        }

        /// <summary>
        /// Whether a table of that name exists in that schema (the owner, on Oracle); a null or
        /// empty schema matches any. Read from the provider's "Tables" schema collection.
        /// </summary>
        public bool ExistsTable(string tableName, string tableSchema)
        {
            if (string.IsNullOrEmpty(tableName))
                throw new ArgumentException("The table name is empty.", "tableName");
            using (DbConnection connection = database.CreateConnection())
            {
                connection.Open();
                DataTable tables = connection.GetSchema("Tables");
                DataColumn nameColumn = tables.Columns["TABLE_NAME"];
                DataColumn schemaColumn = tables.Columns["TABLE_SCHEMA"] ?? tables.Columns["OWNER"];
                if (nameColumn == null)
                    return false;
                foreach (DataRow row in tables.Rows)
                {
                    if (!string.Equals(Convert.ToString(row[nameColumn]), tableName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    if (string.IsNullOrEmpty(tableSchema) || schemaColumn == null
                        || string.Equals(Convert.ToString(row[schemaColumn]), tableSchema, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Runs the statement once for each of the valueCount rows of values: each parameter's
        /// Value is an array, whose i-th element is bound on the i-th run. Runs in the given
        /// transaction; returns the rows affected in all.
        /// </summary>
        public int ExecuteNonQuery(string sql, int timeout, int valueCount, DbTransaction transaction, params DbParameter[] parameters)
        {
            if (transaction == null)
                throw new ArgumentNullException("transaction");
            if (valueCount < 0)
                throw new ArgumentOutOfRangeException("valueCount");
            Array[] values = new Array[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                values[i] = parameters[i].Value as Array;
                if (values[i] == null || values[i].Length < valueCount)
                    throw new ArgumentException("The parameter " + parameters[i].ParameterName + " has fewer than " + valueCount + " values.", "parameters");
            }
            int affected = 0;
            using (DbCommand command = database.GetSqlStringCommand(sql))
            {
                command.CommandTimeout = timeout;
                command.Connection = transaction.Connection;
                command.Transaction = transaction;
                DbParameter[] bound = new DbParameter[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    DbParameter p = database.DbProviderFactory.CreateParameter();
                    p.ParameterName = parameters[i].ParameterName;
                    p.DbType = parameters[i].DbType;
                    p.Direction = parameters[i].Direction;
                    command.Parameters.Add(p);
                    bound[i] = p;
                }
                for (int row = 0; row < valueCount; row++)
                {
                    for (int i = 0; i < bound.Length; i++)
                        bound[i].Value = values[i].GetValue(row) ?? DBNull.Value;
                    int n = command.ExecuteNonQuery();
                    if (n > 0)
                        affected += n;
                }
            }
            return affected;
        }
    }
}
