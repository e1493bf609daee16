/*
 * Factory that configures and starts the data access log when constructed and stops it on Destroy.
 * It gives each new Dao its id together with one Database, built lazily from the connection entry
 * named by ConnectionName and then shared by all Daos.
 */
namespace CaltaFen.Nep.DA.Impl
{
    using CaltaFen.Nep.DA.Impl.Log;
    using Microsoft.Practices.EnterpriseLibrary.Data;

    internal sealed class DaoFactoryImpl : DaoFactory
    {
        private const string ConnectionName = "ROL";
        private volatile Database _db;

        internal DaoFactoryImpl(IDaConfigInfo daConfigInfo)
        {
            // A null config passes null on to DaLog.Config.
            DaLog.Config((daConfigInfo == null) ? null : daConfigInfo.LogConfigInfo);
            DaLog.StartWriter();
        }

        protected override void Destroy()
        {
            DaLog.StopWriter();
        }

        protected internal override DaoBase NewDao(long xid)
        {
            return new DaoExtension(this.Db, xid);
        }

        private Database Db
        {
            get
            {
                Database database = this._db;
                if (database == null)
                {
                    database = DatabaseFactory.CreateDatabase(ConnectionName);
                    this._db = database;
                }
                return database;
            }
        }
    }
}
