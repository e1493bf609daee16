// Stands in for Oracle.DataAccess.Client.OracleConnection (the unmanaged Oracle data provider,
// which no package registry serves for .NET Framework): a connection that hands everything on to
// the ADO.NET provider registered under the invariant name that the appSettings key
// "Oracle.DataAccess.Client.Provider" gives (by default "Oracle.ManagedDataAccess.Client").
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace Oracle.DataAccess.Client
{
    public sealed class OracleConnection : DbConnection
    {
        public const string ProviderSetting = "Oracle.DataAccess.Client.Provider";
        public const string DefaultProvider = "Oracle.ManagedDataAccess.Client";

        private readonly DbProviderFactory factory;
        private readonly DbConnection inner;

        public OracleConnection()
            : this(null)
        {
        }

        public OracleConnection(string connectionString)
        {
            // The real constructor reads no configuration; this one picks a provider from
            // appSettings and throws InvalidOperationException when that provider is not
            // registered.
            string provider = ConfigurationManager.AppSettings[ProviderSetting];
            if (string.IsNullOrEmpty(provider))
                provider = DefaultProvider;
            try
            {
                factory = DbProviderFactories.GetFactory(provider);
            }
            catch (ArgumentException ex)
            {
                throw new InvalidOperationException("No ADO.NET provider \"" + provider + "\" is registered for Oracle connections; name one in the appSettings key " + ProviderSetting + ".", ex);
            }
            inner = factory.CreateConnection();
            if (connectionString != null)
                inner.ConnectionString = connectionString;
        }

        internal DbProviderFactory Factory
        {
            get { return factory; }
        }

        internal DbConnection Inner
        {
            get { return inner; }
        }

        public override string ConnectionString
        {
            get { return inner.ConnectionString; }
            set { inner.ConnectionString = value; }
        }

        public override string Database
        {
            get { return inner.Database; }
        }

        public override string DataSource
        {
            get { return inner.DataSource; }
        }

        public override string ServerVersion
        {
            get { return inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return inner.State; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            inner.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            inner.Open();
        }

        public override void Close()
        {
            inner.Close();
        }

        public new OracleCommand CreateCommand()
        {
            return new OracleCommand(null, this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        /// <summary>
        /// This hands back the underlying provider's own transaction rather than an
        /// OracleTransaction as the real class does, and OracleCommand passes it unchanged to its
        /// underlying commands.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return inner.BeginTransaction(isolationLevel);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }
    }
}
