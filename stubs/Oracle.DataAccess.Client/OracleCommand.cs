// Stands in for Oracle.DataAccess.Client.OracleCommand (the unmanaged Oracle data provider, not
// served for .NET Framework): a command whose every run builds the underlying provider's command
// on the connection's underlying connection, with this command's text, timeout and parameters.
using System;
using System.Data;
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleCommand : DbCommand
    {
        private readonly OracleParameterCollection parameters = new OracleParameterCollection();
        private OracleConnection connection;
        private DbTransaction transaction;
        /// <summary>
        /// A new command here waits up to 30 seconds, while the real OracleCommand defaults to 0,
        /// meaning no limit; ToProvider copies this value onto every underlying command.
        /// </summary>
        private int commandTimeout = 30;

        public OracleCommand()
        {
            CommandType = CommandType.Text;
            UpdatedRowSource = UpdateRowSource.Both;
            DesignTimeVisible = true;
        }

        public OracleCommand(string commandText, OracleConnection connection)
            : this()
        {
            CommandText = commandText;
            this.connection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return commandTimeout; }
            set { commandTimeout = value; }
        }

        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new OracleConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set { connection = (OracleConnection)value; }
        }

        public new OracleParameterCollection Parameters
        {
            get { return parameters; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set { transaction = value; }
        }

        /// <summary>
        /// Cancel does nothing in this stub, while the real class asks the server to stop the
        /// running command.
        /// </summary>
        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new OracleParameter();
        }

        public override int ExecuteNonQuery()
        {
            using (DbCommand command = ToProvider())
            {
                int result = command.ExecuteNonQuery();
                CopyOutputs(command);
                return result;
            }
        }

        /// <summary>
        /// This run copies no output parameter values back, unlike the real class; only
        /// ExecuteNonQuery calls CopyOutputs.
        /// </summary>
        public override object ExecuteScalar()
        {
            using (DbCommand command = ToProvider())
                return command.ExecuteScalar();
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ToProvider().ExecuteReader(behavior);
        }

        private DbCommand ToProvider()
        {
            if (connection == null)
                throw new InvalidOperationException("The command has no connection.");
            DbCommand command = connection.Inner.CreateCommand();
            command.CommandText = CommandText;
            command.CommandType = CommandType;
            command.CommandTimeout = commandTimeout;
            command.Transaction = transaction;
            foreach (OracleParameter p in parameters)
                command.Parameters.Add(p.ToProvider(connection.Factory));
            return command;
        }

        private void CopyOutputs(DbCommand command)
        {
            for (int i = 0; i < parameters.Count; i++)
            {
                DbParameter p = parameters[i];
                if (p.Direction != ParameterDirection.Input)
                    p.Value = command.Parameters[i].Value;
            }
        }
    }
}
