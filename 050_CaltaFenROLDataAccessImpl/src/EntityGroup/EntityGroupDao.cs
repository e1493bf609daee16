/*
 * Stores entity-group definitions in SYS_ENTITYGROUP and keeps the shared EntityGroupCache
 * singleton in step with every insert, update and delete. SQL text is built once in the
 * constructor, with the database parameter prefix spliced into the statements that take
 * parameters. Reads come in two kinds: cached methods scan the in-memory group list, and the
 * NoCache methods query the table and map each row by hand. Deleting a group, or turning a fixed
 * group into an automatic one, also clears its rows through EntityGroupLinkDao and drops the
 * related cache entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using System.Data;
using System.Collections;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.DataAccess.EntityGroup;
using CaltaFen.ROL.Definitions;
using com.miletra.util;

namespace CaltaFen.ROL.DataAccess.Impl.EntityGroup
{
    /// <summary>
    /// Data access object for entity groups; each instance shares the singleton cache but holds its
    /// own prebuilt SQL strings.
    /// </summary>
    public class EntityGroupDao
    {
        /// <summary>
        /// Table and column names, used both to build SQL and as parameter names, so a parameter
        /// named GID binds to the placeholder built from GID.
        /// </summary>
        public const string TableName = "SYS_ENTITYGROUP";
        public const string GID = "GID";
        public const string GNAME = "GNAME";
        public const string GDESCRIPTION = "GDESCRIPTION";
        public const string PARENTID = "PARENTID";
        public const string ISAUTO = "ISAUTO";
        public const string FILTEREXP = "FILTEREXP";
        public const string ENTITYTABLE = "ENTITYTABLE";
        public const string ENTITYVIEW = "ENTITYVIEW";
        public const string SERVERCODE = "SERVERCODE";
        public const string UPDATETIME = "UPDATETIME";
        public const string GORDER = "GORDER";

        /// <summary>
        /// Process-wide cache of group definitions that every write method here updates after
        /// touching the table.
        /// </summary>
        EntityGroupCache _entitygroupCache;//缓存

        /// <summary>
        /// The cache is fetched first, then each SQL string is generated once; those Generate
        /// methods read ParameterToken, so the first one triggers the single database-helper lookup
        /// of the prefix.
        /// </summary>
        public EntityGroupDao()
        {
            _entitygroupCache = EntityGroupCache.Instance();
            _sqlAdd = GenerateSqlAdd();
            _sqlUpdate = GenerateSqlUpdate();
            _sqlUpdataOrder = GenerateSqlUpdataOrder();
            _sqlDeleteGourpByID = GenerateSqlDeleteGourpByID();
            _sqlQueryGroupByNameNoCache = GenerateSqlQueryGroupByNameNoCache();
            _sqlGetChildGroupsByIDNoCache = GenerateSqlGetChildGroupsByIDNoCache();
            _sqlQueryGroupIsEnd = GenerateSqlQueryGroupIsEnd();
            _sqlGetRootGroupsNoCache = GenerateSqlGetRootGroupsNoCache();
            _sqlGetRootGroupsNoCacheWithTable = GenerateSqlGetRootGroupsNoCacheWithTable();
            _sqlGetAllAutoGroup = GenerateSqlGetAllAutoGroup();
        }

        /// <summary>
        /// Builds a new DatabaseHelper for the current context on every access; it is used only for
        /// the parameter prefix and sequence SQL.
        /// </summary>
        private static DatabaseHelper Helper
        {
            get
            {
                return new DatabaseHelper(AppUtils.CurrentContext);
            }
        }

        //DB参数前缀
        private string _parameterToken;
        /// <summary>
        /// 数据库 参数占位符
        /// </summary>
        private string ParameterToken
        {
            get
            {
                // Lazily caches the prefix; an empty result is not cached, so it would be looked
                // up again on the next access.
                if (!string.IsNullOrEmpty(_parameterToken))
                {
                    return _parameterToken;
                }
                _parameterToken = Helper.ParameterToken;
                return _parameterToken;
            }
        }
        //插入分组语句
        private readonly string _sqlAdd;

        /// <summary>
        /// Insert statement with ten named placeholders; the GID value is supplied by Add from
        /// GetNext, not generated by the statement.
        /// </summary>
        private string GenerateSqlAdd()
        {
            StringBuilder sb = new StringBuilder();
            // The table name and the prefix are formatted separately; with a prefix of "@" the
            // values part reads "VALUES(@GID,@GNAME,...)".
            sb.AppendFormat("INSERT INTO {0}(GID,GNAME,GDESCRIPTION,PARENTID,ISAUTO,FILTEREXP,GORDER,ENTITYTABLE,ENTITYVIEW,SERVERCODE) "
            ,TableName)
              .AppendFormat(" VALUES({0}GID,{0}GNAME,{0}GDESCRIPTION,{0}PARENTID,{0}ISAUTO,{0}FILTEREXP,{0}GORDER,{0}ENTITYTABLE,{0}ENTITYVIEW,{0}SERVERCODE)",
            ParameterToken);
            return sb.ToString();
        }

        //更新分组信息语句
        private readonly string _sqlUpdate;
        /// <summary>
        /// Overwrites every editable column of the row whose GID matches; GID itself is only used
        /// in the WHERE clause.
        /// </summary>
        private string GenerateSqlUpdate()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("UPDATE {0} SET GNAME={1}GNAME,GDESCRIPTION={1}GDESCRIPTION,PARENTID={1}PARENTID," +
                            "ISAUTO={1}ISAUTO,FILTEREXP={1}FILTEREXP,ENTITYTABLE={1}ENTITYTABLE,ENTITYVIEW={1}ENTITYVIEW," +
                            "GORDER={1}GORDER,SERVERCODE={1}SERVERCODE WHERE GID={1}GID"
            , TableName, ParameterToken);
            return sb.ToString();
        }

        //更新分组排序
        private readonly string _sqlUpdataOrder;
        /// <summary>
        /// Changes only GORDER, leaving the other columns untouched.
        /// </summary>
        private string GenerateSqlUpdataOrder()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("UPDATE {0} SET GORDER={1}GORDER WHERE GID={1}GID", TableName, ParameterToken);
            return sb.ToString();
        }

        private readonly string _sqlDeleteGourpByID;
        private string GenerateSqlDeleteGourpByID()
        {
            StringBuilder sb = new StringBuilder();
            // {1} appears twice, giving "WHERE GID=" followed by the prefix and "GID".
            sb.AppendFormat("DELETE FROM {0} WHERE {1}={2}{1}", TableName, GID, ParameterToken);
            return sb.ToString();
        }

        private readonly string _sqlQueryGroupByNameNoCache;
        /// <summary>
        /// Filters on both name and entity table; shared by QueryGroupByNameNoCache and
        /// ExistsGroupByNameNoCache.
        /// </summary>
        private string GenerateSqlQueryGroupByNameNoCache()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT * FROM SYS_ENTITYGROUP WHERE {1}={0}{1} AND {2}={0}{2}", ParameterToken, GNAME, ENTITYTABLE);
            return sb.ToString();
        }

        private readonly string _sqlGetChildGroupsByIDNoCache;
        /// <summary>
        /// Selects all rows whose PARENTID equals the parameter, i.e. the direct children of one
        /// group.
        /// </summary>
        private string GenerateSqlGetChildGroupsByIDNoCache()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT * FROM SYS_ENTITYGROUP WHERE {1}={0}{1}", ParameterToken, PARENTID);
            return sb.ToString();
        }

        private readonly string _sqlQueryGroupIsEnd;
        /// <summary>
        /// Counts direct children; QueryGroupIsEnd treats a count of zero as a leaf.
        /// </summary>
        private string GenerateSqlQueryGroupIsEnd()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT COUNT(*) FROM SYS_ENTITYGROUP WHERE {1}={0}{1}", ParameterToken, PARENTID);
            return sb.ToString();
        }

        private readonly string _sqlGetRootGroupsNoCache;
        /// <summary>
        /// Root groups are those with PARENTID 0, written as a literal, so this statement takes no
        /// parameters.
        /// </summary>
        private string GenerateSqlGetRootGroupsNoCache()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("SELECT * FROM SYS_ENTITYGROUP WHERE {0}={1}", PARENTID, "0");
            return sb.ToString();
        }

        private readonly string _sqlGetRootGroupsNoCacheWithTable;
        private string GenerateSqlGetRootGroupsNoCacheWithTable()
        {
            StringBuilder sb = new StringBuilder();
            // Arguments are passed as an object array; the literal 0 fills {2} and only
            // ENTITYTABLE becomes a parameter.
            sb.AppendFormat("SELECT * FROM SYS_ENTITYGROUP WHERE {1}={2} AND {3}={0}{3}", new object[] { ParameterToken, PARENTID, "0", ENTITYTABLE });
            return sb.ToString();
        }

        private readonly string _sqlGetAllAutoGroup;

        private string GenerateSqlGetAllAutoGroup()
        {
            StringBuilder sb = new StringBuilder();
            // Returns only GIDs of rows with ISAUTO=1 for one entity table.
            sb.AppendFormat("SELECT {0} FROM {1} WHERE {2}=1 AND {3}={4}{3}", new object[] { GID, TableName, ISAUTO, ENTITYTABLE, ParameterToken });
            return sb.ToString();
        }

        /// <summary>
        /// 增加
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int Add(EntityGroupDefine item)
        {
            // A null item inserts nothing and returns 0.
            if (item == null)
            {
                return 0;
            }
            // Any ID already on the item is replaced by the next sequence value, and the item is
            // modified in place so the caller sees the new ID.
            item.ID = GetNext();
            // An empty or null order gets a freshly generated order string so the row always has a
            // sort key.
            item.Order = string.IsNullOrEmpty(item.Order) ? OrderGenerator.NewStringOrder() : item.Order;

            // IsAuto is stored as 1 or 0 in an Int32 column.
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter paraID = dao.CreateParameter(GID, DbType.Int32, item.ID);
            IDaParameter paraName = dao.CreateParameter(GNAME, DbType.String, item.Name);
            IDaParameter paraDescription = dao.CreateParameter(GDESCRIPTION, DbType.String, item.Description);
            IDaParameter paraParentID = dao.CreateParameter(PARENTID, DbType.Int32, item.ParentID);
            IDaParameter paraIsAuto = dao.CreateParameter(ISAUTO, DbType.Int32, item.IsAuto ? 1 : 0);
            IDaParameter paraOrder = dao.CreateParameter(GORDER, DbType.String, item.Order);
            IDaParameter paraFilterExp = dao.CreateParameter(FILTEREXP, DbType.String, item.FilterExp);
            IDaParameter paraEntityTable = dao.CreateParameter(ENTITYTABLE, DbType.Int32, item.EntityTableID);
            IDaParameter paraEntityView = dao.CreateParameter(ENTITYVIEW, DbType.Int32, item.EntityViewID);
            // A null ServerCode is stored as an empty string; otherwise its ToString() text is
            // written.
            IDaParameter paraServerCode = dao.CreateParameter(SERVERCODE, DbType.String, item.ServerCode == null ? string.Empty : item.ServerCode.ToString());
            try
            {
                dao.ExecuteNonQuery(_sqlAdd, paraID, paraName, paraDescription, paraParentID, paraIsAuto, paraOrder, paraFilterExp, paraEntityTable, paraEntityView, paraServerCode);
                // A clone is cached so later changes to the caller's item do not alter the cached
                // copy.
                _entitygroupCache.UpdateGroup(item.ID, _entitygroupCache.Clone(item) as EntityGroupDefine);
                return item.ID;
            }
            catch (Exception ex)
            {
                // On any failure the cache entry for the new ID is removed and the exception is
                // rethrown, so a failed insert leaves no cached group.
                _entitygroupCache.RemoveGroup(item.ID);
                throw ex;
            }
        }

        /// <summary>
        /// Returns false for a null item, otherwise true after the row and the cache are rewritten;
        /// exceptions from the database propagate.
        /// </summary>
        public bool Update(EntityGroupDefine item)
        {
            if (item == null)
            {
                return false;
            }

            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter paraName = dao.CreateParameter(GNAME, DbType.String, item.Name);
            IDaParameter paraDescription = dao.CreateParameter(GDESCRIPTION, DbType.String, item.Description);
            IDaParameter paraParentID = dao.CreateParameter(PARENTID, DbType.Int32, item.ParentID);
            IDaParameter paraIsAuto = dao.CreateParameter(ISAUTO, DbType.Int32, item.IsAuto ? 1 : 0);
            IDaParameter paraFilterExp = dao.CreateParameter(FILTEREXP, DbType.String, item.FilterExp);
            IDaParameter paraEntityTable = dao.CreateParameter(ENTITYTABLE, DbType.Int32, item.EntityTableID);
            IDaParameter paraEntityView = dao.CreateParameter(ENTITYVIEW, DbType.Int32, item.EntityViewID);
            IDaParameter paraOrder = dao.CreateParameter(GORDER, DbType.String, item.Order);
            IDaParameter paraServerCode = dao.CreateParameter(SERVERCODE, DbType.String, item.ServerCode == null ? string.Empty : item.ServerCode.ToString());
            IDaParameter paraIDParameter = dao.CreateParameter(GID, DbType.Int32, item.ID);
            // The previous definition is read before the cache is overwritten, and only when the
            // new state is automatic, because only that case needs the old state.
            EntityGroupDefine key = item.IsAuto ? QueryGroupByID(item.ID) : null;
            dao.ExecuteNonQuery(_sqlUpdate, paraName, paraDescription, paraParentID, paraIsAuto, paraFilterExp, paraEntityTable, paraEntityView, paraOrder, paraServerCode, paraIDParameter);
            // Replaces the cached definition with a clone of the updated item.
            _entitygroupCache.UpdateGroup(item.ID, _entitygroupCache.Clone(item) as EntityGroupDefine);
            if (item.IsAuto)//如果修改之后是自动分组
            {
                // Fixed to automatic: explicit group links no longer apply, so they are deleted
                // from the link table.
                if (key != null && !key.IsAuto)//并且之前是固定分组,则去掉原有关联
                {
                    EntityGroupLinkDao groupLinkDao = new EntityGroupLinkDao();
                    groupLinkDao.DeleteByGoupID(item.ID);
                }
                // Automatic before and after with a changed filter expression: the cached entity
                // tags keyed by this group are refreshed. An unchanged filter skips this step.
                if (key != null && key.IsAuto && key.FilterExp != item.FilterExp)//之前和现在都是自动分组,则更新分组缓存项
                {
                    _entitygroupCache.UpdateGroupEntityTagBySubKey(item.ID.ToString(), true);
                }
            }
            return true;
        }

        /// <summary>
        /// Persists only the order of a group, then patches the cached object directly rather than
        /// replacing it.
        /// </summary>
        public void UpdataOrder(EntityGroupDefine item)
        {
            if (item == null)
            {
                return;
            }
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter paraOrder = dao.CreateParameter(GORDER, DbType.String, item.Order);
            IDaParameter paraID = dao.CreateParameter(GID, DbType.Int32, item.ID);
            dao.ExecuteNonQuery(_sqlUpdataOrder, paraOrder, paraID);
            // GetGroupNoClone returns the cached instance itself, so setting Order here changes
            // what every later cache read sees.
            EntityGroupDefine groupDefine = _entitygroupCache.GetGroupNoClone(item.ID) as EntityGroupDefine;
            groupDefine.Order = item.Order;
        }

        /// <summary>
        /// Delegates to DeleteGourpByID using the item's ID.
        /// </summary>
        public bool Delete(EntityGroupDefine item)
        {
            return DeleteGourpByID(item.ID);
        }

        /// <summary>
        /// Deletes the row, then its links, then three kinds of cache entry; it returns true
        /// whenever no exception is thrown, including when no row matched.
        /// </summary>
        public bool DeleteGourpByID(int groupid)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter para = dao.CreateParameter(GID, DbType.Int32, groupid);
            dao.ExecuteNonQuery(_sqlDeleteGourpByID, para);
            EntityGroupLinkDao groupLinkDao = new EntityGroupLinkDao();
            groupLinkDao.DeleteByGoupID(groupid);
            _entitygroupCache.RemoveGroup(groupid);//分组本身
            // The group ID is passed as a string sub-key to clear the cached entity membership of
            // this group.
            _entitygroupCache.RemoveFromGroupBySubKey(groupid.ToString());//在该分组的实体缓存
            _entitygroupCache.RemoveGroupEntityTagBySubKey(groupid.ToString());//实体所属自动分组缓存(只移除自动分组)
            return true;
        }

        /// <summary>
        /// Scans the cached list and returns clones of the groups bound to one entity table; no
        /// ordering is applied.
        /// </summary>
        public IList<EntityGroupDefine> GetAllGroups(int entityTableID)
        {
            IList<EntityGroupDefine> resultArray = new List<EntityGroupDefine>();
            var all = this._entitygroupCache.GetAllEntityGroupNoClone();
            foreach (var item in all)
            {
                EntityGroupDefine g = item as EntityGroupDefine;
                if (g == null || g.EntityTableID != entityTableID)
                {
                    continue;
                }
                // Only matching items are cloned, so skipped entries cost no copy.
                g = _entitygroupCache.Clone(item) as EntityGroupDefine;
                resultArray.Add(g);
            }

            return resultArray;
        }
        /// <summary>
        /// Same filter as GetAllGroups(int) but returns IDs only, so no clone is needed.
        /// </summary>
        public IList<int> GetAllGroupIDs(int entityTableID)
        {
            IList<int> resultArray = new List<int>();
            var all = this._entitygroupCache.GetAllEntityGroupNoClone();
            foreach (var item in all)
            {
                EntityGroupDefine g = item as EntityGroupDefine;
                if (g == null || g.EntityTableID != entityTableID)
                {
                    continue;
                }
                resultArray.Add(g.ID);
            }

            return resultArray;
        }

        /// <summary>
        /// Uses GetAllEntityGroup rather than the NoClone variant and adds items without calling
        /// Clone itself; non-group entries are skipped.
        /// </summary>
        public IList<EntityGroupDefine> GetAllGroups()
        {
            IList<EntityGroupDefine> resultArray = new List<EntityGroupDefine>();
            var all = _entitygroupCache.GetAllEntityGroup();
            foreach (var item in all)
            {
                EntityGroupDefine g = item as EntityGroupDefine;
                if (g == null)
                {
                    continue;
                }
                resultArray.Add(g);
            }

            return resultArray;
        }

        /// <summary>
        /// Reads every row straight from the table, bypassing the cache.
        /// </summary>
        public IList<EntityGroupDefine> GetAllGroupsNoCache()
        {
            StringBuilder strABC = new StringBuilder();
            strABC.Append(" SELECT * FROM SYS_ENTITYGROUP");
            IDao dao = AppUtils.CurrentContext.Dao;
            IList<EntityGroupDefine> resultArray = new List<EntityGroupDefine>();
            using (IDaReader reader = dao.ExecuteReader(strABC.ToString()))
            {
                while (reader.Read())
                {
                    EntityGroupDefine entityGroupDefine = new EntityGroupDefine();
                    // ID, entity table, view and parent are converted without a DBNull check, so
                    // those columns must be non-null; text columns fall back to an empty string.
                    entityGroupDefine.ID = Convert.ToInt32(reader[GID]);
                    entityGroupDefine.Name = reader[GNAME] is DBNull ? string.Empty : reader[GNAME].ToString();
                    entityGroupDefine.Description = reader[GDESCRIPTION] is DBNull ? string.Empty : reader[GDESCRIPTION].ToString();
                    entityGroupDefine.EntityTableID = Convert.ToInt32(reader[ENTITYTABLE]);
                    entityGroupDefine.EntityViewID = Convert.ToInt32(reader[ENTITYVIEW]);
                    entityGroupDefine.ParentID = Convert.ToInt32(reader[PARENTID]);
                    // ISAUTO maps to a boolean: DBNull gives false, the text "0" gives false, and
                    // any other value such as "1" or "2" gives true.
                    entityGroupDefine.IsAuto = (reader[ISAUTO] is DBNull ? 0 : reader[ISAUTO].ToString() == "0" ? 0 : 1) == 0 ? false : true;
                    entityGroupDefine.FilterExp = reader[FILTEREXP] is DBNull ? string.Empty : reader[FILTEREXP].ToString();
                    entityGroupDefine.Order = reader[GORDER] is DBNull ? string.Empty : reader[GORDER].ToString();
                    entityGroupDefine.ServerCode = reader[SERVERCODE] is DBNull ? string.Empty : reader[SERVERCODE].ToString();
                    resultArray.Add(entityGroupDefine);
                }
            }
            return resultArray;
        }

        /// <summary>
        /// Returns every cached group ID, skipping entries that are not EntityGroupDefine.
        /// </summary>
        public IList<int> GetAllGroupIDs()
        {
            IList<int> resultArray = new List<int>();
            var all = this._entitygroupCache.GetAllEntityGroupNoClone();
            foreach (var item in all)
            {
                EntityGroupDefine g = item as EntityGroupDefine;
                if (g == null)
                {
                    continue;
                }

                resultArray.Add(g.ID);
            }
            return resultArray;
        }

        /// <summary>
        /// Single-group lookup served by the cache only; no database query is made here.
        /// </summary>
        public EntityGroupDefine QueryGroupByID(int groupid)
        {
            return _entitygroupCache.GetGroup(groupid) as EntityGroupDefine;
        }

        /// <summary>
        /// 通过分组名称获得分组定义列表
        /// </summary>
        /// <param name="groupName">分组名称</param>
        /// <returns>分组定义列表</returns>
        public IList<EntityGroupDefine> QueryGroupByName(string groupName)
        {
            // Matches the exact group name across all entity tables and returns clones of the
            // matches.
            IList<EntityGroupDefine> entityList = new List<EntityGroupDefine>();
            var all = _entitygroupCache.GetAllEntityGroupNoClone();
            foreach (var item in all)
            {
                var key = item as EntityGroupDefine;
                if (key.Name == groupName)
                {
                    key = _entitygroupCache.Clone(item) as EntityGroupDefine;
                    entityList.Add(key);
                }
            }
            return entityList;
        }


        /// <summary>
        /// Like the single-argument overload but also requires the entity table to match.
        /// </summary>
        public IList<EntityGroupDefine> QueryGroupByName(string groupName, int entityTable)
        {
            IList<EntityGroupDefine> entityList = new List<EntityGroupDefine>();
            var all = _entitygroupCache.GetAllEntityGroupNoClone();
            foreach (var item in all)
            {
                EntityGroupDefine key = item as EntityGroupDefine;
                if (key.Name == groupName && key.EntityTableID == entityTable)
                {
                    key = _entitygroupCache.Clone(item) as EntityGroupDefine;
                    entityList.Add(key);
                }
            }
            return entityList;
        }


        /// <summary>
        /// Same filter as the cached overload, answered from the database.
        /// </summary>
        public IList<EntityGroupDefine> QueryGroupByNameNoCache(string groupName, int entityTable)
        {
            IList<EntityGroupDefine> entityList = new List<EntityGroupDefine>();

            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter paraGroupName = dao.CreateParameter(GNAME, DbType.String, groupName);
            // The table ID is bound as a string parameter.
            IDaParameter paraEntityTable = dao.CreateParameter(ENTITYTABLE, DbType.String, entityTable.ToString());
            List<EntityGroupDefine> resultArray = new List<EntityGroupDefine>();
            using (IDaReader reader = dao.ExecuteReader(this._sqlQueryGroupByNameNoCache, paraGroupName, paraEntityTable))
            {
                while (reader.Read())
                {
                    EntityGroupDefine entityGroupDefine = new EntityGroupDefine();
                    entityGroupDefine.ID = Convert.ToInt32(reader[GID]);
                    entityGroupDefine.Name = reader[GNAME] is DBNull ? string.Empty : reader[GNAME].ToString();
                    entityGroupDefine.Description = reader[GDESCRIPTION] is DBNull ? string.Empty : reader[GDESCRIPTION].ToString();
                    // EntityTableID is taken from the argument rather than the row, since the
                    // WHERE clause already requires them to be equal.
                    entityGroupDefine.EntityTableID = entityTable;
                    entityGroupDefine.EntityViewID = Convert.ToInt32(reader[ENTITYVIEW]);
                    entityGroupDefine.ParentID = Convert.ToInt32(reader[PARENTID]);
                    entityGroupDefine.IsAuto = (reader[ISAUTO] is DBNull ? 0 : reader[ISAUTO].ToString() == "0" ? 0 : 1) == 0 ? false : true;
                    entityGroupDefine.FilterExp = reader[FILTEREXP] is DBNull ? string.Empty : reader[FILTEREXP].ToString();
                    entityGroupDefine.Order = reader[GORDER] is DBNull ? string.Empty : reader[GORDER].ToString();
                    entityGroupDefine.ServerCode = reader[SERVERCODE] is DBNull ? string.Empty : reader[SERVERCODE].ToString();
                    entityList.Add(entityGroupDefine);
                }
            }
            return entityList;
        }

        /// <summary>
        /// Returns at the first cached group with the same name and entity table; an empty cache
        /// gives false.
        /// </summary>
        public bool ExistsGroupByName(string groupName, int entityTable)
        {
            var all = this._entitygroupCache.GetAllEntityGroupNoClone();
            foreach (var item in all)
            {
                EntityGroupDefine g = item as EntityGroupDefine;
                if (g.Name == groupName && g.EntityTableID == entityTable)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the name-and-table SELECT through ExecuteScalar, which yields the first column of
        /// the first returned row.
        /// </summary>
        public bool ExistsGroupByNameNoCache(string groupName, int entityTable)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter paraGroupName = dao.CreateParameter(GNAME, DbType.String, groupName);
            IDaParameter paraEntityTable = dao.CreateParameter(ENTITYTABLE, DbType.String, entityTable.ToString());
            List<EntityGroupDefine> resultArray = new List<EntityGroupDefine>();

            // The scalar is converted to an int and any value above zero is reported as a match.
            int count = Convert.ToInt32(dao.ExecuteScalar(this._sqlQueryGroupByNameNoCache, paraGroupName, paraEntityTable));
            return count > 0 ? true : false;
        }

        /// <summary>
        /// Direct children of a group taken from the cache, sorted by their Order string.
        /// </summary>
        public IList<EntityGroupDefine> GetChildGroupsByID(int groupid)
        {
            IList<EntityGroupDefine> entityList = new List<EntityGroupDefine>();
            var all = _entitygroupCache.GetAllEntityGroup();
            foreach (var item in all)
            {
                var key = item as EntityGroupDefine;
                if (key != null && key.ParentID == groupid)
                {
                    entityList.Add(key);
                }
            }

            // Sorting runs only for two or more children; the comparison is on strings, so an
            // order of "10" sorts before "9".
            if (entityList != null && entityList.Count > 1)
            {
                var query = from item in entityList orderby item.Order select item;
                entityList = query.ToList();
            }
            return entityList;
        }

        /// <summary>
        /// Direct children read from the table, in the order the database returns them.
        /// </summary>
        public IList<EntityGroupDefine> GetChildGroupsByIDNoCache(int groupid)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // The parent ID is bound as a string.
            IDaParameter paraParentID = dao.CreateParameter(PARENTID, DbType.String, groupid.ToString());
            IList<EntityGroupDefine> entityList = new List<EntityGroupDefine>();

            using (IDaReader reader = dao.ExecuteReader(_sqlGetChildGroupsByIDNoCache, paraParentID))
            {
                while (reader.Read())
                {
                    EntityGroupDefine entityGroupDefine = new EntityGroupDefine();
                    entityGroupDefine.ID = Convert.ToInt32(reader[GID]);
                    entityGroupDefine.Name = reader[GNAME] is DBNull ? string.Empty : reader[GNAME].ToString();
                    entityGroupDefine.Description = reader[GDESCRIPTION] is DBNull ? string.Empty : reader[GDESCRIPTION].ToString();
                    entityGroupDefine.EntityTableID = Convert.ToInt32(reader[ENTITYTABLE]);
                    entityGroupDefine.EntityViewID = Convert.ToInt32(reader[ENTITYVIEW]);
                    entityGroupDefine.ParentID = Convert.ToInt32(reader[PARENTID]);
                    entityGroupDefine.IsAuto = (reader[ISAUTO] is DBNull ? 0 : reader[ISAUTO].ToString() == "0" ? 0 : 1) == 0 ? false : true;
                    entityGroupDefine.FilterExp = reader[FILTEREXP] is DBNull ? string.Empty : reader[FILTEREXP].ToString();
                    entityGroupDefine.Order = reader[GORDER] is DBNull ? string.Empty : reader[GORDER].ToString();
                    entityGroupDefine.ServerCode = reader[SERVERCODE] is DBNull ? string.Empty : reader[SERVERCODE].ToString();
                    entityList.Add(entityGroupDefine);
                }
            }
            return entityList;
        }

        /// <summary>
        /// Reports whether a group has no children, using a COUNT over PARENTID.
        /// </summary>
        public bool QueryGroupIsEnd(int groupid)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter para = dao.CreateParameter(PARENTID, DbType.String, groupid.ToString());
            int count = Convert.ToInt32(dao.ExecuteScalar(_sqlQueryGroupIsEnd, para));

            // A count of 0 gives true (leaf); 3 children give false.
            return count < 1;
        }

        /// <summary>
        /// All root groups from every entity table, read from the table without sorting.
        /// </summary>
        public IList<EntityGroupDefine> GetRootGroupsNoCache()
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IList<EntityGroupDefine> entityArray = new List<EntityGroupDefine>();
            using (IDaReader reader = dao.ExecuteReader(this._sqlGetRootGroupsNoCache))
            {
                while (reader.Read())
                {
                    EntityGroupDefine entityGroupDefine = new EntityGroupDefine();
                    entityGroupDefine.ID = Convert.ToInt32(reader[GID]);
                    entityGroupDefine.Name = reader[GNAME] is DBNull ? string.Empty : reader[GNAME].ToString();
                    entityGroupDefine.Description = reader[GDESCRIPTION] is DBNull ? string.Empty : reader[GDESCRIPTION].ToString();
                    entityGroupDefine.EntityTableID = Convert.ToInt32(reader[ENTITYTABLE]);
                    entityGroupDefine.EntityViewID = Convert.ToInt32(reader[ENTITYVIEW]);
                    entityGroupDefine.ParentID = Convert.ToInt32(reader[PARENTID]);
                    entityGroupDefine.IsAuto = (reader[ISAUTO] is DBNull ? 0 : reader[ISAUTO].ToString() == "0" ? 0 : 1) == 0 ? false : true;
                    entityGroupDefine.FilterExp = reader[FILTEREXP] is DBNull ? string.Empty : reader[FILTEREXP].ToString();
                    entityGroupDefine.Order = reader[GORDER] is DBNull ? string.Empty : reader[GORDER].ToString();
                    entityGroupDefine.ServerCode = reader[SERVERCODE] is DBNull ? string.Empty : reader[SERVERCODE].ToString();

                    entityArray.Add(entityGroupDefine);
                }
            }
            return entityArray;
        }

        /// <summary>
        /// Cached root groups across all entity tables; unlike GetRootGroups(int), this list is not
        /// sorted.
        /// </summary>
        public IList<EntityGroupDefine> GetRootGroups()
        {
            IList<EntityGroupDefine> entityList = new List<EntityGroupDefine>();
            var all = _entitygroupCache.GetAllEntityGroup();
            foreach (var item in all)
            {
                var key = item as EntityGroupDefine;
                if (key != null && key.ParentID == 0)
                {
                    entityList.Add(key);
                }
            }

            return entityList;
        }

        /// <summary>
        /// Cached root groups of one entity table, sorted by Order when there are two or more.
        /// </summary>
        public IList<EntityGroupDefine> GetRootGroups(int entityTableID)
        {
            IList<EntityGroupDefine> entityList = new List<EntityGroupDefine>();
            var all = _entitygroupCache.GetAllEntityGroup();
            foreach (var item in all)
            {
                var key = item as EntityGroupDefine;
                if (key != null && key.EntityTableID == entityTableID && key.ParentID == 0)
                {
                    entityList.Add(key);
                }
            }

            if (entityList != null && entityList.Count > 1)
            {
                var query = from item in entityList orderby item.Order select item;
                entityList = query.ToList();
            }

            return entityList;
        }

        /// <summary>
        /// Root groups of one entity table read from the table; the table ID is bound as a string.
        /// </summary>
        public IList<EntityGroupDefine> GetRootGroupsNoCache(int entityTableID)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter para = dao.CreateParameter(ENTITYTABLE, DbType.String, entityTableID.ToString());
            IList<EntityGroupDefine> entityArray = new List<EntityGroupDefine>();
            using (IDaReader reader = dao.ExecuteReader(this._sqlGetRootGroupsNoCacheWithTable, para))
            {
                while (reader.Read())
                {
                    EntityGroupDefine entityGroupDefine = new EntityGroupDefine();
                    entityGroupDefine.ID = Convert.ToInt32(reader[GID]);
                    entityGroupDefine.Name = reader[GNAME] is DBNull ? string.Empty : reader[GNAME].ToString();
                    entityGroupDefine.Description = reader[GDESCRIPTION] is DBNull ? string.Empty : reader[GDESCRIPTION].ToString();
                    // EntityTableID comes from the argument, which the WHERE clause already
                    // matched.
                    entityGroupDefine.EntityTableID = entityTableID;
                    entityGroupDefine.EntityViewID = Convert.ToInt32(reader[ENTITYVIEW]);
                    entityGroupDefine.ParentID = Convert.ToInt32(reader[PARENTID]);
                    entityGroupDefine.IsAuto = (reader[ISAUTO] is DBNull ? 0 : reader[ISAUTO].ToString() == "0" ? 0 : 1) == 0 ? false : true;
                    entityGroupDefine.FilterExp = reader[FILTEREXP] is DBNull ? string.Empty : reader[FILTEREXP].ToString();
                    entityGroupDefine.Order = reader[GORDER] is DBNull ? string.Empty : reader[GORDER].ToString();
                    entityGroupDefine.ServerCode = reader[SERVERCODE] is DBNull ? string.Empty : reader[SERVERCODE].ToString();
                    entityArray.Add(entityGroupDefine);
                }
            }
            return entityArray;
        }


        /// <summary>
        /// IDs of all automatic groups in every entity table; the SQL is built on each call without
        /// parameters.
        /// </summary>
        public IList<int> GetAllAutoGroup()
        {
            StringBuilder strSQL = new StringBuilder();
            // This statement omits the ENTITYTABLE filter that _sqlGetAllAutoGroup carries.
            strSQL.Append(string.Format("SELECT {0} FROM {1} WHERE {2}=1", GID, TableName, ISAUTO));
            IDao dao = AppUtils.CurrentContext.Dao;
            IList<int> resultArray = new List<int>();
            using (IDaReader reader = dao.ExecuteReader(strSQL.ToString()))
            {
                while (reader.Read())
                {
                    resultArray.Add(Convert.ToInt32(reader[0]));
                }
            }
            return resultArray;
        }

        /// <summary>
        /// IDs of automatic groups for one entity table, using the prebuilt statement.
        /// </summary>
        public IList<int> GetAllAutoGroup(int entitableid)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter para = dao.CreateParameter(ENTITYTABLE, DbType.String, entitableid.ToString());
            IList<int> resultArray = new List<int>();
            using (IDaReader reader = dao.ExecuteReader(this._sqlGetAllAutoGroup, para))
            {
                while (reader.Read())
                {
                    resultArray.Add(Convert.ToInt32(reader[0]));
                }
            }
            return resultArray;
        }

        /// <summary>
        /// Asks the helper for the sequence name of SYS_ENTITYGROUP and the expression that
        /// advances it, then selects that expression from dual.
        /// </summary>
        public int GetNext()
        {
            // The whole query is assembled by the helper and run as plain text with no parameters.
            string strSql = string.Format("select {0} from dual", Helper.GetNextSequenceValueSqlBySeqName(Helper.GetSequenceName(TableName)));
            using (IDaReader reader = AppUtils.CurrentContext.Dao.ExecuteReader(strSql))
            {
                if (reader.Read())
                {
                    return Convert.ToInt32(reader[0]);
                }
            }
            // Reached only when the query returns no row; Add would then assign 0 as the group ID.
            return 0;
        }


    }
}
