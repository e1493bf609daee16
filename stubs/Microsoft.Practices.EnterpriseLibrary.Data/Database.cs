// Stands in for Microsoft.Practices.EnterpriseLibrary.Data.Database (Enterprise Library Data
// Access Application Block), which no package registry serves: a database named by a connection
// string and an ADO.NET provider factory, handing every call on to System.Data's providers.
using System;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public abstract class Database
    {
        private readonly string connectionString;
        private readonly DbProviderFactory dbProviderFactory;
        private DbExtension extension;

        protected Database(string connectionString, DbProviderFactory dbProviderFactory)
        {
            if (string.IsNullOrEmpty(connectionString))
                throw new ArgumentException("The connection string is empty.", "connectionString");
            if (dbProviderFactory == null)
                throw new ArgumentNullException("dbProviderFactory");
            this.connectionString = connectionString;
            this.dbProviderFactory = dbProviderFactory;
        }

        public string ConnectionString
        {
            get { return connectionString; }
        }

        public DbProviderFactory DbProviderFactory
        {
            get { return dbProviderFactory; }
        }

        /// <summary>A new, closed connection on this database's connection string.</summary>
        public virtual DbConnection CreateConnection()
        {
            DbConnection connection = dbProviderFactory.CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }

        /// <summary>A text command with no connection; the caller or an Execute method gives it one.</summary>
        public virtual DbCommand GetSqlStringCommand(string query)
        {
            if (string.IsNullOrEmpty(query))
                throw new ArgumentException("The query is empty.", "query");
            DbCommand command = dbProviderFactory.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = query;
            return command;
        }

        public virtual int ExecuteNonQuery(DbCommand command, DbTransaction transaction)
        {
            PrepareCommand(command, transaction);
            return command.ExecuteNonQuery();
        }

        public virtual object ExecuteScalar(DbCommand command, DbTransaction transaction)
        {
            PrepareCommand(command, transaction);
            return command.ExecuteScalar();
        }

        /// <summary>The reader stays open on the transaction's connection; closing it leaves the connection open.</summary>
        public virtual IDataReader ExecuteReader(DbCommand command, DbTransaction transaction)
        {
            PrepareCommand(command, transaction);
            return command.ExecuteReader();
        }

        public virtual DataSet ExecuteDataSet(DbCommand command, DbTransaction transaction)
        {
            PrepareCommand(command, transaction);
            DataSet dataSet = new DataSet();
            dataSet.Locale = System.Globalization.CultureInfo.InvariantCulture;
            using (DbDataAdapter adapter = dbProviderFactory.CreateDataAdapter())
            {
                adapter.SelectCommand = command;
                adapter.Fill(dataSet);
            }
            return dataSet;
        }

        /// <summary>The extended operations (profile, table lookup, array binding) on this database.</summary>
        public DbExtension GetDbExtensionInstance()
        {
            DbExtension extension = this.extension;
            if (extension == null)
            {
                extension = new DbExtension(this);
                this.extension = extension;
            }
            return extension;
        }

        /// <summary>Puts the command on the transaction and its connection.</summary>
        protected static void PrepareCommand(DbCommand command, DbTransaction transaction)
        {
            if (command == null)
                throw new ArgumentNullException("command");
            if (transaction == null)
                throw new ArgumentNullException("transaction");
            command.Connection = transaction.Connection;
            command.Transaction = transaction;
            MarkParameters(command);
        }

        /// <summary>
        /// Given SQL written for Oracle marks a bound parameter ":NAME"; the MySQL provider
        /// (MySqlConnector, for MariaDB in its Oracle mode) reads only "@NAME". For it a ":NAME"
        /// outside quotes whose NAME is one of the command's parameters is read as "@NAME".
        /// Oracle's SYSTIMESTAMP, which MariaDB lacks even in its Oracle mode (and a stored function
        /// is not called without parentheses), is read there as CURRENT_TIMESTAMP(6).
        /// </summary>
        private static void MarkParameters(DbCommand command)
        {
            if (command.GetType().FullName.IndexOf("MySql", StringComparison.OrdinalIgnoreCase) < 0)
                return;
            var names = new System.Collections.Generic.HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (DbParameter parameter in command.Parameters)
                names.Add(parameter.ParameterName.TrimStart('@', ':', '?'));
            string text = command.CommandText;
            var marked = new System.Text.StringBuilder(text.Length);
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '\'')
                    quoted = !quoted;
                if (!quoted && IsWordAt(text, i, SysTimestamp))
                {
                    marked.Append("CURRENT_TIMESTAMP(6)");
                    i += SysTimestamp.Length - 1;
                    continue;
                }
                if (c == ':' && !quoted)
                {
                    int end = i + 1;
                    while (end < text.Length && (char.IsLetterOrDigit(text[end]) || text[end] == '_'))
                        end++;
                    if (end > i + 1 && names.Contains(text.Substring(i + 1, end - i - 1)))
                        c = '@';
                }
                marked.Append(c);
            }
            command.CommandText = marked.ToString();
        }

        private const string SysTimestamp = "systimestamp";

        /// <summary>True when the word stands at index, not as a part of a longer name.</summary>
        private static bool IsWordAt(string text, int index, string word)
        {
            if (string.Compare(text, index, word, 0, word.Length, StringComparison.OrdinalIgnoreCase) != 0)
                return false;
            int end = index + word.Length;
            return (index == 0 || !IsNameChar(text[index - 1])) && (end == text.Length || !IsNameChar(text[end]));
        }

        private static bool IsNameChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '.' || c == '$';
        }
    }
}
