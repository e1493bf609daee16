/*
 * Implements IEntityViewDAO by running parameterized SQL against the entity-view table in the
 * current context's database. The physical table depends on the ParamType chosen at construction.
 * Every statement is assembled from EntityViewDaoHelper pieces: the insert column list doubles as
 * the SELECT list, so each read can hand rows to DataReader2EntityView, which maps by ordinal.
 * Inserts and updates bind the full parameter set from GetParas, which can assign a missing ID or
 * order value on the passed-in object before writing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.StaticNames;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Instances hold no connection or data of their own; each call reads the current context, so
    /// one instance follows whatever context is active when a method runs.
    /// </summary>
    public class EntityViewDefineLocalDAO : IEntityViewDAO
    {
        /// <summary>
        /// Set once in the constructor; GetTableName passes it to ParamTableProvider to pick the
        /// physical table.
        /// </summary>
        private ParamType _ParamType;

        /// <summary>
        /// Read again on every access, so the Dao and the parameter token always come from the
        /// context that is current at the time of the call.
        /// </summary>
        private CaltaFen.Nep.IContext Context
        {
            get { return CaltaFen.Nep.AppUtils.CurrentContext; }
        }

        /// <summary>
        /// A new DatabaseHelper is built on each access; it is used here only to read the parameter
        /// token.
        /// </summary>
        private DatabaseHelper Helper
        {
            get { return new DatabaseHelper(Context); }
        }

        public EntityViewDefineLocalDAO(ParamType paramType)
        {
            this._ParamType = paramType;
        }

        /// <summary>
        /// Inserts one row and returns its ID. Any ID below 1 counts as unassigned and is replaced
        /// with the next sequence value; that value is written back to entityView, as is a
        /// generated order when Order is empty.
        /// </summary>
        public int InsertEntityView(EntityViewDefine entityView)
        {
            if (entityView.ID < 1)
            {
                entityView.ID =ParamTableProvider.GetSeqValueForNext( ParamTableType.EntityView);
            }

            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" insert into ");
            sbSql.Append(GetTableName());
            sbSql.Append("(");
            // The column list and the VALUES list come from the same builder with includeId true,
            // so both have 19 entries in the same order, matching the 19 parameters from
            // GetParas(dao, entityView, true, true).
            sbSql.Append(EntityViewDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(") values (");
            sbSql.Append(EntityViewDaoHelper.GetSqlStrOfInsert(true, true, null));
            sbSql.Append(")");

            IDao dao = this.Context.Dao;
            dao.ExecuteNonQuery(sbSql.ToString(), EntityViewDaoHelper.GetParas(dao, entityView, true, true));
            return entityView.ID;
        }

        /// <summary>
        /// Updates every column of the row whose ID equals entityView.ID. An empty Order is given a
        /// new generated value, which is then saved.
        /// </summary>
        public void UpdateEntityView(EntityViewDefine entityView)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" update ");
            sbSql.Append(GetTableName());
            sbSql.Append(" set ");
            // The SET list includes the ID column, and the WHERE clause below uses the same
            // placeholder name, so the one ID parameter serves both places and the ID is rewritten
            // with its own value.
            sbSql.Append(EntityViewDaoHelper.GetSqlStrOfUpdate(true, null));
            sbSql.Append(" where ");
            // Placeholder index 0 is the token and index 1 the column name, giving a condition of
            // the form "COL=@COL" when the token is "@".
            sbSql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, SQLColNames.EVID);

            IDao dao = this.Context.Dao;
            dao.ExecuteNonQuery(sbSql.ToString(), EntityViewDaoHelper.GetParas(dao, entityView, true, true));
        }

        /// <summary>
        /// Deletes at most the one row with the given ID; an ID with no row runs without error and
        /// changes nothing.
        /// </summary>
        public void DelEntityView(int entityViewId)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" delete from ");
            sbSql.Append(GetTableName());
            sbSql.Append(" where ");
            sbSql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, SQLColNames.EVID);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(SQLColNames.EVID, System.Data.DbType.Int32, entityViewId);
            dao.ExecuteNonQuery(sbSql.ToString(), new IDaParameter[] { para });
        }

        /// <summary>
        /// Deletes every view belonging to the given table with a single statement.
        /// </summary>
        public void DelEntityViewByTable(int tableId)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" delete from ");
            sbSql.Append(GetTableName());
            sbSql.Append(" where ");
            sbSql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, "EV_TABLEID");

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(SQLColNames.EVTabId, System.Data.DbType.Int32, tableId);
            dao.ExecuteNonQuery(sbSql.ToString(), new IDaParameter[] { para });
        }

        /// <summary>
        /// Returns the view with the given ID, or null when no row matches.
        /// </summary>
        public EntityViewDefine GetEntityView(int entityViewId)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            // The insert column list (includeId true) is reused as the SELECT list so the column
            // ordinals line up with DataReader2EntityView.
            sbSql.Append(EntityViewDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ");
            sbSql.Append(GetTableName());
            sbSql.Append(" where ");
            sbSql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, SQLColNames.EVID);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(SQLColNames.EVID, System.Data.DbType.Int32, entityViewId);

            using (IDataReader reader = dao.ExecuteReader(sbSql.ToString(), para))
            {
                // Only the first row is read; the reader is disposed by the using block on both
                // the return path and the null path.
                if (reader.Read())
                {
                    EntityViewDefine temp = new EntityViewDefine();
                    EntityViewDaoHelper.DataReader2EntityView(reader, ref temp);
                    return temp;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns all views of one table sorted by their order value, or an empty list when the
        /// table has none.
        /// </summary>
        public List<EntityViewDefine> GetEntityViewByTable(int tableId)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append(EntityViewDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ");
            sbSql.Append(GetTableName());
            sbSql.Append(" where ");
            sbSql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, SQLColNames.EVTabId);
            sbSql.Append(" order by ");
            sbSql.Append(SQLColNames.EVOrder);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(SQLColNames.EVTabId, System.Data.DbType.Int32, tableId);

            using (IDataReader reader = dao.ExecuteReader(sbSql.ToString(), para))
            {
                List<EntityViewDefine> result = new List<EntityViewDefine>();

                while (reader.Read())
                {
                    EntityViewDefine temp = new EntityViewDefine();
                    EntityViewDaoHelper.DataReader2EntityView(reader, ref temp);
                    result.Add(temp);
                }
                return result;
            }
        }

        /// <summary>
        /// Returns views for any of the given table IDs, sorted by order value.
        /// </summary>
        public List<EntityViewDefine> GetEntityViewByTables(int[] tableIds)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append(EntityViewDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ");
            sbSql.Append(GetTableName());
            sbSql.Append(" where ");

            string SqlPats = (SQLColNames.EVTabId + " in ({0})");
            // ParamTableProvider fills the "column in ({0})" pattern with the IDs; its text is
            // wrapped in parentheses and run without bound parameters.
            string SqlTempStr = ParamTableProvider.HandlerSQLINExpReachMaxSize(tableIds, SqlPats);
            sbSql.AppendFormat(" ( {0} ) ", SqlTempStr);
            sbSql.Append(" order by ");
            sbSql.Append(SQLColNames.EVOrder);

            IDao dao = this.Context.Dao;

            using (IDataReader reader = dao.ExecuteReader(sbSql.ToString()))
            {
                List<EntityViewDefine> result = new List<EntityViewDefine>();

                while (reader.Read())
                {
                    EntityViewDefine temp = new EntityViewDefine();
                    EntityViewDaoHelper.DataReader2EntityView(reader, ref temp);
                    result.Add(temp);
                }
                return result;
            }
        }

        /// <summary>
        /// Returns every view in the table, sorted by table ID and then by order value, so the
        /// views of each table come out next to each other.
        /// </summary>
        public List<EntityViewDefine> GetAllEntityView()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append(EntityViewDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ");
            sbSql.Append(GetTableName());
            sbSql.Append(" order by ");
            sbSql.Append(SQLColNames.EVTabId).Append(",");
            sbSql.Append(SQLColNames.EVOrder);

            IDao dao = this.Context.Dao;
            using (IDataReader reader = dao.ExecuteReader(sbSql.ToString()))
            {
                List<EntityViewDefine> result = new List<EntityViewDefine>();

                while (reader.Read())
                {
                    EntityViewDefine temp = new EntityViewDefine();
                    EntityViewDaoHelper.DataReader2EntityView(reader, ref temp);
                    result.Add(temp);
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the default view of a table, or null when no row has the default flag set.
        /// </summary>
        public EntityViewDefine GetDefaultEntityViewByTable(int tableId)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append(EntityViewDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ");
            sbSql.Append(GetTableName());
            sbSql.Append(" where ");
            sbSql.AppendFormat(" {1}={0}{1} and ", this.Helper.ParameterToken, SQLColNames.EVTabId);
            sbSql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, SQLColNames.EVIsDef);
            sbSql.Append(" order by ");
            sbSql.Append(SQLColNames.EVOrder);

            IDao dao = this.Context.Dao;
            IDaParameter paraTableId = dao.CreateParameter(SQLColNames.EVTabId, System.Data.DbType.Int32, tableId);
            // The flag is matched against 1, the value GetParas stores for IsDefault true.
            IDaParameter paraIsDef = dao.CreateParameter(SQLColNames.EVIsDef, System.Data.DbType.Int32, 1);

            using (IDaReader reader = dao.ExecuteReader(sbSql.ToString(), paraTableId, paraIsDef))
            {
                // The loop returns on its first pass, so when several views are marked default,
                // the one with the lowest order value wins.
                while (reader.Read())
                {
                    EntityViewDefine temp = new EntityViewDefine();
                    EntityViewDaoHelper.DataReader2EntityView(reader, ref temp);
                    return temp;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds views of the field's owner table that refer to the field in any of four ways: as
        /// the parent pointer, as the icon, by its ID inside the caption-fields text, or by its
        /// code inside the sort-fields text.
        /// </summary>
        public List<EntityViewDefine> GetRefrencedEntityViewByField(FieldDefine field)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("select ");
            sbSql.Append(EntityViewDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ");
            sbSql.Append(GetTableName());
            sbSql.Append(" where ");
            // The parentheses opened here and closed after the sort-fields test group the four OR
            // conditions, so the owner-table condition below applies to all of them.
            sbSql.AppendFormat(" ({1}={0}{1} ", this.Helper.ParameterToken, SQLColNames.EVPPointer);
            sbSql.AppendFormat(" or {1} like {0}{1} ", this.Helper.ParameterToken, SQLColNames.EVCapFds);
            sbSql.AppendFormat(" or {1} = {0}{1} ", this.Helper.ParameterToken, SQLColNames.EVIconId);
            sbSql.AppendFormat(" or {1} like {0}{1}) ", this.Helper.ParameterToken, SQLColNames.EVSortfds);
            sbSql.AppendFormat(" and {1} = {0}{1} ", this.Helper.ParameterToken, SQLColNames.EVTabId);

            IDao dao = this.Context.Dao;
            IDaParameter paraPpointer = dao.CreateParameter(SQLColNames.EVPPointer, DbType.Int32, field.ID);
            // The caption and sort matches use LIKE with "%...%" around the value, a plain
            // substring test against the stored text.
            IDaParameter paraCapFds = dao.CreateParameter(SQLColNames.EVCapFds, DbType.String, "%" + field.ID + "%");
            IDaParameter paraIconId = dao.CreateParameter(SQLColNames.EVIconId, System.Data.DbType.Int32, field.ID);
            IDaParameter paraSortFds = dao.CreateParameter(SQLColNames.EVSortfds, DbType.String, "%" + field.Code + "%");
            IDaParameter paraTableId = dao.CreateParameter(SQLColNames.EVTabId, DbType.Int32, field.OwnerTableID);
            using (IDataReader reader = dao.ExecuteReader(sbSql.ToString(), paraPpointer, paraCapFds, paraIconId, paraSortFds, paraTableId))
            {
                List<EntityViewDefine> result = new List<EntityViewDefine>();

                while (reader.Read())
                {
                    EntityViewDefine temp = new EntityViewDefine();
                    EntityViewDaoHelper.DataReader2EntityView(reader, ref temp);
                    result.Add(temp);
                }
                return result;
            }
        }

        /// <summary>
        /// Returns every view whose server code matches one of the given servers, with no
        /// particular row order. It throws when the list is null or empty.
        /// </summary>
        public List<EntityViewDefine> GetAllEntityByServer(List<Server> servers)
        {
            // The check guarantees at least one server, which the do-while below needs because it
            // reads servers[0] before testing the count.
            if (servers == null || servers.Count == 0)
            {
                throw new Exception("没有输入服务器信息！");
            }

            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("select ");
            sbSql.Append(EntityViewDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ");
            sbSql.Append(GetTableName());
            sbSql.Append(" where ");


            int i = 0;
            List<IDaParameter> list = new List<IDaParameter>();
            IDao dao = this.Context.Dao;
            // Each pass adds one condition with its own numbered parameter name, so the codes
            // never clash. For two servers the WHERE text becomes "COL=@COL0 or COL=@COL1" with a
            // token of "@".
            do
            {
                if (i != 0)
                {
                    sbSql.Append(" or ");
                }
                sbSql.AppendFormat(" {0}={1}{2} ", SQLColNames.SERVERCODE, this.Helper.ParameterToken, SQLColNames.SERVERCODE + i);
                list.Add(dao.CreateParameter(SQLColNames.SERVERCODE + i, System.Data.DbType.String, servers[i].Code));
            } while (servers.Count > ++i);

            List<EntityViewDefine> result = new List<EntityViewDefine>();
            // The parameters are passed in the same order their numbered placeholders appear in
            // the SQL.
            using (IDataReader reader = dao.ExecuteReader(sbSql.ToString(), list.ToArray()))
            {
                while (reader.Read())
                {
                    EntityViewDefine temp = new EntityViewDefine();
                    EntityViewDaoHelper.DataReader2EntityView(reader, ref temp);
                    result.Add(temp);
                }
            }
            return result;
        }

        /// <summary>
        /// Resolves the physical entity-view table for this instance's ParamType; every statement
        /// in the class gets its table name from here.
        /// </summary>
        private string GetTableName()
        {
            return ParamTableProvider.GetTableName(ParamTableType.EntityView, this._ParamType);
        }
    }
}
