/*
 * Adds, removes and reads links between an integer group id and string entity keys in the
 * SYS_ENTITYGROUPLINK table. The constructor builds every SQL string once, using a parameter token
 * taken from a DatabaseHelper over AppUtils.CurrentContext, so that token is fixed for the
 * object's lifetime. Each write method takes the Dao from the current context on every call, runs
 * its statement, and then passes the group id as text to UpdateGroupEntityTagBySubKey on the
 * shared EntityGroupCache. The two query methods only read rows and leave the cache alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.Logging;
using System.Data.Common;
using CaltaFen.Library;
using CaltaFen.ROL.DataAccess.EntityGroup;

namespace CaltaFen.ROL.DataAccess.Impl.EntityGroup
{
    public class EntityGroupLinkDao
    {
        public const String TableName = "SYS_ENTITYGROUPLINK";
        public const String GROUPID = "GROUPID";
        public const String ENTITYKEY = "ENTITYKEY";
        public const String UPDATETIME = "UPDATETIME";

        /// <summary>
        /// Shared cache instance; every write method reports the affected group id to it after its
        /// statement has run.
        /// </summary>
        private EntityGroupCache _entitygroupCache;
        /// <summary>
        /// Builds a new DatabaseHelper on every access; here it is read only to obtain the
        /// parameter token.
        /// </summary>
        static DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(AppUtils.CurrentContext);
            }
        }

        private string _parameterToken = null;
        /// <summary>
        /// Fetches the token once and keeps it; an empty result counts as not yet fetched, so it
        /// would be asked for again on the next read.
        /// </summary>
        private string ParameterToken
        {
            get
            {
                if (!String.IsNullOrEmpty(_parameterToken))
                    return _parameterToken;
                _parameterToken = Helper.ParameterToken;
                return _parameterToken;
            }
        }

        private readonly string _sqlAdd;
        private readonly string _sqlInsertEntitysToGroup;
        private readonly string _sqlAddEntitysToGroup;
        private readonly string _sqlDelete;
        private readonly string _sqlRemoveEntitysFromGroup;
        private readonly string _sqlDeleteByGoupID;
        private readonly string _sqlQueryLink;
        private readonly string _sqlQueryEntitysByGroup;

        /// <summary>
        /// The generators read ParameterToken while they run, so the token is resolved during
        /// construction; the SQL fields are readonly and can only be set here.
        /// </summary>
        public EntityGroupLinkDao()
        {
            _entitygroupCache = EntityGroupCache.Instance();

            _sqlAdd = GenerateSqlAdd();
            _sqlInsertEntitysToGroup = GenerateSqlInsertEntitysToGroup();
            _sqlAddEntitysToGroup = GenerateSqlAddEntitysToGroup();
            _sqlDelete = GenerateSqlDelete();
            _sqlRemoveEntitysFromGroup = GenerateSqlRemoveEntitysFromGroup();
            _sqlDeleteByGoupID = GenerateSqlDeleteByGoupID();
            _sqlQueryLink = GenerateSqlQueryLink();
            _sqlQueryEntitysByGroup = GenerateSqlQueryEntitysByGroup();
        }

        String GenerateSqlAdd()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("INSERT INTO {0}(GROUPID,ENTITYKEY) ", TableName);
            builder.AppendFormat(" VALUES({0}GROUPID,{0}ENTITYKEY)", ParameterToken);

            return builder.ToString();
        }

        /// <summary>
        /// Produces the same text as GenerateSqlAdd; InsertEntitysToGroup runs it with bulk
        /// parameters instead of single values.
        /// </summary>
        String GenerateSqlInsertEntitysToGroup()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("INSERT INTO {0}(GROUPID,ENTITYKEY) ", TableName);
            builder.AppendFormat(" VALUES({0}GROUPID,{0}ENTITYKEY)", ParameterToken);

            return builder.ToString();
        }

        String GenerateSqlAddEntitysToGroup()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("INSERT INTO {0}(GROUPID,ENTITYKEY) ", TableName);
            builder.AppendFormat(" VALUES({0}GROUPID,{0}ENTITYKEY)", ParameterToken);

            return builder.ToString();
        }

        String GenerateSqlDelete()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(" DELETE FROM {1} WHERE {2}={0}{2} AND {3}={0}{3} ", ParameterToken,
              TableName, GROUPID, ENTITYKEY);

            return builder.ToString();
        }

        String GenerateSqlRemoveEntitysFromGroup() {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(" DELETE FROM {1} WHERE {2}={0}{2} AND {3} IN ({4}) ", ParameterToken,
              TableName, GROUPID, ENTITYKEY, "{0}");

            return builder.ToString();
        }

        String GenerateSqlDeleteByGoupID()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(" DELETE FROM {1} WHERE {2}={0}{2}", ParameterToken,
              TableName, GROUPID);

            return builder.ToString();
        }

        /// <summary>
        /// The selected columns are never read; QueryLink uses this query only to test whether a
        /// matching row exists.
        /// </summary>
        String GenerateSqlQueryLink()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(" SELECT * FROM {1} WHERE {2}={0}{2} AND {3}={0}{3}",
              ParameterToken, TableName, GROUPID, ENTITYKEY);

            return builder.ToString();
        }

        String GenerateSqlQueryEntitysByGroup()
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(String.Format(" SELECT * FROM {1} WHERE {2}={0}{2}", ParameterToken,
              TableName, GROUPID));

            return builder.ToString();
        }

        /// <summary>
        /// Returns false only for a null item. Any other outcome returns true, and database
        /// exceptions pass to the caller before the cache is touched.
        /// </summary>
        public bool Add(EntityGroupLink item)
        {
            if (item == null)
                return false;

            IDao db = AppUtils.CurrentContext.Dao;

            var groupid = db.CreateParameter(GROUPID, DbType.Int32, item.GroupID);
            var entitykey = db.CreateParameter(ENTITYKEY, DbType.String, item.EntityKey);

            db.ExecuteNonQuery(_sqlAdd, groupid, entitykey);
            _entitygroupCache.UpdateGroupEntityTagBySubKey(item.GroupID.ToString(), true);
            return true;
        }

        public void InsertEntitysToGroup(IList<String> entitys, int groupid)
        {
            if (entitys == null || entitys.Count < 1)
                return;

            IDao db = AppUtils.CurrentContext.Dao;

            // Repeats the group id once per entity so both bulk parameters have the same length
            // and each row index pairs one entity with the group.
            int[] groupids = new int[entitys.Count];
            for (int i = 0; i < groupids.Length; i++)
            {
                groupids[i] = groupid;
            }
            var pGroupid = new BulkValuesParameter(GROUPID, DbType.Int32, groupids);
            var pEntitys = new BulkValuesParameter(ENTITYKEY, DbType.String, entitys.ToArray());
            db.ForBulkOps().ExecuteNonQuery(_sqlInsertEntitysToGroup, pGroupid, pEntitys);
            _entitygroupCache.UpdateGroupEntityTagBySubKey(groupid.ToString(), true);

        }

        /// <summary>
        /// Returns null for null or empty input. Otherwise it returns a map from each entity key
        /// whose insert threw to that exception's message, so an empty map means every insert
        /// succeeded. One command object is reused, and only the ENTITYKEY value changes between
        /// rows.
        /// </summary>
        public Dictionary<String,String> AddEntitysToGroup(IList<String> entitys, int groupid)
        {
            if (entitys == null || entitys.Count < 1)
                return null;
            Dictionary<String, String> result = new Dictionary<String, String>();
            IDao db = AppUtils.CurrentContext.Dao;

            var dbCommand = db.CreateCommand(_sqlAddEntitysToGroup);
            var pGroupid = db.CreateParameter(GROUPID, DbType.Int32, groupid);
            var pEntitys = db.CreateParameter(ENTITYKEY, DbType.String, null);
            dbCommand.Parameters.Add(pGroupid);
            dbCommand.Parameters.Add(pEntitys);
            foreach (var entity in entitys)
            {
               
                pEntitys.Value = entity;
                // Each insert is caught separately, so one failing row does not stop the remaining
                // entities from being inserted.
                try
                {
                    db.ExecuteNonQuery(dbCommand);
                }
                catch (Exception e)
                {
                  
                    // If the input holds the same key twice and both inserts fail, the later
                    // message replaces the earlier one.
                    result[entity] = e.Message;
                }
 
            }

            // The cache is updated even when every insert failed.
            _entitygroupCache.UpdateGroupEntityTagBySubKey(groupid.ToString(), true);
            return result;
        }

        /// <summary>
        /// Returns false only for a null item. Otherwise it returns true whether or not a row
        /// matched.
        /// </summary>
        public bool Delete(EntityGroupLink item)
        {
            if (item == null)
                return false;

            IDao db = AppUtils.CurrentContext.Dao;

            var groupid = db.CreateParameter(GROUPID, DbType.Int32, item.GroupID);
            var entitykey = db.CreateParameter(ENTITYKEY, DbType.String, item.EntityKey);

            db.ExecuteNonQuery(_sqlDelete, groupid, entitykey);
            _entitygroupCache.UpdateGroupEntityTagBySubKey(item.GroupID.ToString(), true);
            return true;
        }

        public void RemoveEntitysFromGroup(IList<String> entitys, int groupid)
        {
            if (entitys == null || entitys.Count < 1)
                return;

            IDao db = AppUtils.CurrentContext.Dao;
            // The group parameter comes first, followed by one parameter per entity, named
            // ENTITY0, ENTITY1 and so on.
            List<IDaParameter> daParams = new List<IDaParameter>();
            daParams.Add(db.CreateParameter(GROUPID, DbType.Int32, groupid));
            List<string> paramlist = new List<string>();
            
            // For example, with entitys ["a","b"] and a token of @, this loop creates ENTITY0="a"
            // and ENTITY1="b", and ids becomes "@ENTITY0,@ENTITY1".
            for (int i = 0; i < entitys.Count; i++)
            {
                String entity = entitys[i];
                daParams.Add(db.CreateParameter("ENTITY" + i, DbType.String, entity));
                paramlist.Add(string.Format("{0}ENTITY" + i, ParameterToken));
            }
            string ids = String.Join(",", paramlist.ToArray());
            StringBuilder builder = new StringBuilder();
            // Substitutes the joined parameter names into the {0} placeholder left by
            // GenerateSqlRemoveEntitysFromGroup. This gives one IN list per call, sized to the
            // entity count.
            builder.AppendFormat(_sqlRemoveEntitysFromGroup, ids);
            db.ExecuteNonQuery(builder.ToString(), daParams.ToArray());
            _entitygroupCache.UpdateGroupEntityTagBySubKey(groupid.ToString(), true);
        }

        /// <summary>
        /// Removes every link of the group in a single statement without checking whether any rows
        /// existed, and then updates the cache.
        /// </summary>
        public void DeleteByGoupID(int groupid)
        {
            IDao db = AppUtils.CurrentContext.Dao;

            var Groupid = db.CreateParameter(GROUPID, DbType.Int32, groupid);

            db.ExecuteNonQuery(_sqlDeleteByGoupID, Groupid);
            _entitygroupCache.UpdateGroupEntityTagBySubKey(groupid.ToString(), true);
        }

        /// <summary>
        /// Returns null when no row matches.
        /// </summary>
        public EntityGroupLink QueryLink(int groupid, string entityKey)
        {
            IDao db = AppUtils.CurrentContext.Dao;

            var Groupid = db.CreateParameter(GROUPID, DbType.Int32, groupid);
            var entitykey = db.CreateParameter(ENTITYKEY, DbType.String, entityKey);

            EntityGroupLink item = null;

            using (var reader = db.ExecuteReader(_sqlQueryLink, Groupid, entitykey))
            {
                // Only the first row is examined. The returned link is built from the arguments,
                // not from the columns that were read.
                if (reader.Read())
                {
                    item = new EntityGroupLink();
                    item.GroupID = groupid;
                    item.EntityKey = entityKey;
                }
            }

            return item;
        }

        /// <summary>
        /// Returns an empty list, never null, when the group has no links.
        /// </summary>
        public IList<String> QueryEntitysByGroup(int groupid)
        {
            IDao db = AppUtils.CurrentContext.Dao;

            var Groupid = db.CreateParameter(GROUPID, DbType.Int32, groupid);

            IList<String> items = new List<String>();

            using (var reader = db.ExecuteReader(_sqlQueryEntitysByGroup, Groupid))
            {
                while (reader.Read())
                {
                    // Keys are appended in the order the reader returns rows, converted to text
                    // with ToString.
                    if (reader[ENTITYKEY] != null)
                        items.Add(reader[ENTITYKEY].ToString());
                }
            }

            return items;
        }
    }
}
