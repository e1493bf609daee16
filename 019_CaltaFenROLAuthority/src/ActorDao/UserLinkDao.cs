/*
 * Reads and writes the user link table, where each row joins one user to a linked key (a role or
 * an organization) plus a string order value. Every SQL text is built once in the constructor with
 * the database parameter token embedded, and each method then runs one of them through the current
 * context's DAO. The role, organization and user lookups first collect keys with the key queries
 * in ULORDER order, then resolve each key through RoleDao, OrganizationDao or UserDao. Single
 * deletes also write an AuthorityDelHistory entry for multi-stage deploy, and FilterLinksNew
 * builds its WHERE clause at call time from the pairs it is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.JavaLib.src.authority.actors;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.Authority.ActorDao
{
    /// <summary>
    /// 用户与角色（及组织）的关联表 SYS_USERSLINK 的读写：ULUKEY 用户，ULRKEY 被关联的角色或组织，ULORDER 排序号
    /// </summary>
    class UserLinkDao
    {
        /// <summary>
        /// Table and column names used both in the SQL texts below and as the key names in the
        /// deletion history record.
        /// </summary>
        internal const string UserLinkTableName = "SYS_USERSLINK";
        internal const string ULUKey = "ULUKEY";
        internal const string ULRKey = "ULRKEY";
        internal const string ULOrder = "ULORDER";
        internal const string UserTableName = "SYS_USERS";
        internal const string UserKey = "UKEY";
        internal const string UserCode = "UCODE";
        internal const string RoleTableName = "SYS_ROLES";
        internal const string RoleKey = "RKEY";
        internal const string RoleCode = "RCODE";

        /// <summary>
        /// Static, so the token is shared by every instance once the first instance has looked it
        /// up.
        /// </summary>
        private static string _parameterToken;

        private static DatabaseHelper Helper
        {
            // A new DatabaseHelper is built on each access; the ParameterToken getter below uses
            // it only until the token is cached.
            get { return new DatabaseHelper(AppUtils.CurrentContext); }
        }

        private string ParameterToken
        {
            get
            {
                // An empty token counts as not cached, so it is looked up again on every access.
                if (!String.IsNullOrEmpty(_parameterToken))
                {
                    return _parameterToken;
                }
                _parameterToken = Helper.ParameterToken;
                return _parameterToken;
            }
        }

        /// <summary>
        /// Prebuilt statements; their placeholder names (USERKEY, ROLEKEY, ORDER1) must match the
        /// names passed to CreateParameter, or the values will not bind.
        /// </summary>
        private readonly string _sqlGetOrder;
        private readonly string _sqlUpdateOrder;
        private readonly string _sqlInsert;
        private readonly string _sqlDelete;
        private readonly string _sqlGetUserLinkedKeys;
        private readonly string _sqlGetRoleLinkedUserKeys;
        private readonly string _sqlDeleteUser;
        private readonly string _sqlDeleteRole;
        private readonly string _sqlExistLink;
        private readonly string _sqlUserKeysWithoutLink;
        private readonly string _sqlFilterLinksNew;

        #region 构造方法
        public UserLinkDao()
        {
            // Reading ParameterToken here makes the first constructed instance trigger the token
            // lookup.
            _sqlGetOrder = string.Format("select {0} from {1} where {2}={4}USERKEY and {3}={4}ROLEKEY", ULOrder, UserLinkTableName, ULUKey, ULRKey, ParameterToken);
            _sqlUpdateOrder = string.Format("update {0} set {1}={4}ORDER1 where {2}={4}USERKEY and {3}={4}ROLEKEY", UserLinkTableName, ULOrder, ULUKey, ULRKey, ParameterToken);
            _sqlInsert = string.Format("insert into {0} ({1}, {2}, {3}) values({4}USERKEY, {4}ROLEKEY, {4}ORDER1)", UserLinkTableName, ULUKey, ULRKey, ULOrder, ParameterToken);
            _sqlDelete = string.Format("delete from {0} where {1}={3}USERKEY and {2}={3}ROLEKEY", UserLinkTableName, ULUKey, ULRKey, ParameterToken);
            _sqlGetUserLinkedKeys = string.Format("select {0} from {1} where {2}={4}USERKEY order by {3} asc", ULRKey, UserLinkTableName, ULUKey, ULOrder, ParameterToken);
            _sqlGetRoleLinkedUserKeys = string.Format("select {0} from {1} where {2}={4}ROLEKEY order by {3} asc", ULUKey, UserLinkTableName, ULRKey, ULOrder, ParameterToken);
            _sqlDeleteUser = string.Format("delete from {0} where {1}={2}USERKEY", UserLinkTableName, ULUKey, ParameterToken);
            _sqlDeleteRole = string.Format("delete from {0} where {1}={2}ROLEKEY", UserLinkTableName, ULRKey, ParameterToken);
            _sqlExistLink = string.Format("select count(*) from {0} where {1}={3}USERKEY and {2}={3}ROLEKEY", UserLinkTableName, ULUKey, ULRKey, ParameterToken);
            // This one takes no parameters: users whose key never appears in the link table's user
            // column.
            _sqlUserKeysWithoutLink = string.Format("select {0} from {1} where {0} not in (select {2} from {3})", UserKey, UserTableName, ULUKey, UserLinkTableName);
            // The pair conditions take the place of {0} when a filter runs.
            _sqlFilterLinksNew = string.Format("select u.{0}, r.{1} from {2} u, {3} r, {4} l where u.{5} = l.{6} and r.{7} = l.{8} and ({{0}})",
                UserCode, RoleCode, UserTableName, RoleTableName, UserLinkTableName, UserKey, ULUKey, RoleKey, ULRKey);
        }
        #endregion

        #region 关联的增删改
        /// <summary>
        /// Always returns true; a failing insert shows up only as an exception from the DAO, and
        /// the order string is stored exactly as given.
        /// </summary>
        public bool Insert(int userKey, int roleKey, string order)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            dao.ExecuteNonQuery(_sqlInsert, new IDaParameter[] {
                dao.CreateParameter("USERKEY", DbType.Int32, userKey),
                dao.CreateParameter("ROLEKEY", DbType.Int32, roleKey),
                dao.CreateParameter("ORDER1", DbType.String, order) });
            return true;
        }

        /// <summary>
        /// 批量插入关联：键为用户，值为角色，每条关联取一个新的排序号
        /// </summary>
        public void InsertLinks(Dictionary<int, int> links)
        {
            // A null or empty dictionary is a no-op, so no bulk call is made with empty arrays.
            if (links == null || links.Count == 0)
            {
                return;
            }
            // Three parallel arrays, where index i holds one row; for example {5:2, 7:3} gives
            // userkeys [5,7], rolekeys [2,3] and two new orders. Because the keys are users, one
            // call can link each user to only one role.
            int[] userkeys = new int[links.Count];
            int[] rolekeys = new int[links.Count];
            string[] orders = new string[links.Count];
            int i = 0;
            foreach (KeyValuePair<int, int> link in links)
            {
                userkeys[i] = link.Key;
                rolekeys[i] = link.Value;
                // Each row gets its own generated order value, not a shared one.
                orders[i] = com.miletra.util.OrderGenerator.NewStringOrder();
                i++;
            }
            IDao dao = AppUtils.CurrentContext.Dao;
            BulkValuesParameter[] parameters = new BulkValuesParameter[3]{
                new BulkValuesParameter("USERKEY", DbType.Int32, userkeys),
                new BulkValuesParameter("ROLEKEY", DbType.Int32, rolekeys),
                new BulkValuesParameter("ORDER1", DbType.String, orders) };
            // The bulk DAO runs the single-row insert text once per array index.
            dao.ForBulkOps().ExecuteNonQuery(_sqlInsert, parameters);
        }

        /// <summary>
        /// 删除一条关联，并记入删除历史供多级部署同步
        /// </summary>
        public bool Delete(int userKey, int roleKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            dao.ExecuteNonQuery(_sqlDelete, new IDaParameter[] {
                dao.CreateParameter("USERKEY", DbType.Int32, userKey),
                dao.CreateParameter("ROLEKEY", DbType.Int32, roleKey) });

            // The history entry is written after the delete, even if no row matched, with both
            // keys stored as strings under the column names.
            AuthorityDelHistory data = new AuthorityDelHistory();
            data.AD_TABLENAME = UserLinkTableName;
            data.AddKeyValue(ULUKey, userKey.ToString());
            data.AddKeyValue(ULRKey, roleKey.ToString());
            MSDManagerFactory.GetDataManageInstance().AuthorityDelHistory.InsertHistory(data);
            return true;
        }

        /// <summary>
        /// 删除用户的全部关联
        /// </summary>
        public bool DeleteUser(int userKey)
        {
            // Removes every link of the user in one statement; unlike Delete, no deletion history
            // is written.
            IDao dao = AppUtils.CurrentContext.Dao;
            dao.ExecuteNonQuery(_sqlDeleteUser, new IDaParameter[] { dao.CreateParameter("USERKEY", DbType.Int32, userKey) });
            return true;
        }

        /// <summary>
        /// 删除角色的全部关联
        /// </summary>
        public bool DeleteRole(int roleKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // Removes every link that points at this role or organization key; no deletion history
            // is written.
            dao.ExecuteNonQuery(_sqlDeleteRole, new IDaParameter[] { dao.CreateParameter("ROLEKEY", DbType.Int32, roleKey) });
            return true;
        }

        /// <summary>
        /// 关联的排序号，关联不存在时为null
        /// </summary>
        public string GetOrder(int userKey, int roleKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            object result = dao.ExecuteScalar(_sqlGetOrder, new IDaParameter[] {
                dao.CreateParameter("USERKEY", DbType.Int32, userKey),
                dao.CreateParameter("ROLEKEY", DbType.Int32, roleKey) });
            // null covers both a missing row and a NULL order column, so callers cannot tell these
            // two apart.
            if (result == null || result is DBNull)
            {
                return null;
            }
            return result.ToString();
        }

        public bool UpdateOrder(int userKey, int roleKey, string order)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // Parameters bind by name, so ORDER1 coming first does not matter.
            dao.ExecuteNonQuery(_sqlUpdateOrder, new IDaParameter[] {
                dao.CreateParameter("ORDER1", DbType.String, order),
                dao.CreateParameter("USERKEY", DbType.Int32, userKey),
                dao.CreateParameter("ROLEKEY", DbType.Int32, roleKey) });
            return true;
        }
        #endregion

        #region 查询
        public bool ExistLink(int userKey, int roleKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // count(*) over the pair; a value above 1 would mean duplicate rows, and it still
            // gives true.
            int count = Convert.ToInt32(dao.ExecuteScalar(_sqlExistLink, new IDaParameter[] {
                dao.CreateParameter("USERKEY", DbType.Int32, userKey),
                dao.CreateParameter("ROLEKEY", DbType.Int32, roleKey) }));
            return count > 0;
        }

        /// <summary>
        /// 用户关联的全部键（角色与组织），按排序号
        /// </summary>
        public void GetUserLinkedRoleKeys(int userKey, IList roleKeys)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // Keys come back in ascending ULORDER; NULL keys are skipped, and results are appended
            // to the caller's list without clearing it.
            using (IDaReader reader = dao.ExecuteReader(_sqlGetUserLinkedKeys, new IDaParameter[] { dao.CreateParameter("USERKEY", DbType.Int32, userKey) }))
            {
                while (reader.Read())
                {
                    if (!(reader[0] is DBNull))
                    {
                        roleKeys.Add(Convert.ToInt32(reader[0]));
                    }
                }
            }
        }

        /// <summary>
        /// 用户关联的角色
        /// </summary>
        public void GetUserLinkedRoles(int userKey, IList roles)
        {
            List<int> keys = new List<int>();
            // The key list mixes roles and organizations; only keys for which RoleDao.FindByKey
            // returns an object are added, in link order.
            GetUserLinkedRoleKeys(userKey, keys);
            RoleDao roleDao = new RoleDao();
            foreach (int key in keys)
            {
                MyRole role = roleDao.FindByKey(key);
                if (role != null)
                {
                    roles.Add(role);
                }
            }
        }

        /// <summary>
        /// 用户关联的组织
        /// </summary>
        public void GetUserLinkedOrgs(int userKey, IList orgs)
        {
            List<int> keys = new List<int>();
            // Same key list as for roles; only keys that OrganizationDao.FindByKey resolves are
            // added.
            GetUserLinkedRoleKeys(userKey, keys);
            OrganizationDao orgDao = new OrganizationDao();
            foreach (int key in keys)
            {
                MyOrganization org = orgDao.FindByKey(key);
                if (org != null)
                {
                    orgs.Add(org);
                }
            }
        }

        /// <summary>
        /// 与角色关联的用户键，按排序号
        /// </summary>
        public void GetRoleLinkedUserKeys(int roleKey, IList userKeys)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // Mirror of the user query: user keys for one linked key, in ascending ULORDER, with
            // NULLs skipped.
            using (IDaReader reader = dao.ExecuteReader(_sqlGetRoleLinkedUserKeys, new IDaParameter[] { dao.CreateParameter("ROLEKEY", DbType.Int32, roleKey) }))
            {
                while (reader.Read())
                {
                    if (!(reader[0] is DBNull))
                    {
                        userKeys.Add(Convert.ToInt32(reader[0]));
                    }
                }
            }
        }

        public void GetRoleLinkedUsers(int roleKey, IList users)
        {
            List<int> keys = new List<int>();
            GetRoleLinkedUserKeys(roleKey, keys);
            // The user objects are resolved from the collected keys in a single GetUsersByKeys
            // call.
            new UserDao().GetUsersByKeys(keys, users);
        }

        /// <summary>
        /// 没有任何关联的用户键
        /// </summary>
        public void FindUserKeyWithoutRoleLink(IList userKeys)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // The result depends only on the link table, so a user linked only to organizations
            // also counts as linked.
            using (IDaReader reader = dao.ExecuteReader(_sqlUserKeysWithoutLink))
            {
                while (reader.Read())
                {
                    if (!(reader[0] is DBNull))
                    {
                        userKeys.Add(Convert.ToInt32(reader[0]));
                    }
                }
            }
        }

        /// <summary>
        /// 没有任何关联的用户
        /// </summary>
        public void FindUserWithoutLink(IList users)
        {
            List<int> keys = new List<int>();
            FindUserKeyWithoutRoleLink(keys);
            new UserDao().GetUsersByKeys(keys, users);
        }

        /// <summary>
        /// 两个用户关联的键集合是否相同
        /// </summary>
        public bool HasSameRoleLink(int user1Key, int user2Key)
        {
            List<int> keys1 = new List<int>();
            List<int> keys2 = new List<int>();
            GetUserLinkedRoleKeys(user1Key, keys1);
            GetUserLinkedRoleKeys(user2Key, keys2);
            // A set comparison ignores order and duplicates: [2,3,3] and [3,2] are equal, but [2]
            // and [2,4] are not.
            return new HashSet<int>(keys1).SetEquals(keys2);
        }

        internal IList<UserLink<int>> GetAllUserLink()
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // Every link pair in the table, with no ORDER BY, so the order of the rows is whatever
            // the database returns.
            using (IDaReader reader = dao.ExecuteReader(string.Format("select {0},{1} from {2}", ULUKey, ULRKey, UserLinkTableName)))
            {
                IList<UserLink<int>> links = new List<UserLink<int>>();
                while (reader.Read())
                {
                    links.Add(new UserLink<int>(Convert.ToInt32(reader[0]), Convert.ToInt32(reader[1])));
                }
                return links;
            }
        }

        /// <summary>
        /// 过滤已存在的用户角色关联：键为用户编码，值为角色编码；已存在的对从列表中移除
        /// </summary>
        public void FilterLinksNew(Dictionary<string, List<string>> userRoleLinks)
        {
            // The pairs to check come from the dictionary, and pairs that already exist as links
            // are removed from it in place.
            IDao dao = AppUtils.CurrentContext.Dao;
            StringBuilder builder = new StringBuilder();
            List<IDaParameter> paraList = new List<IDaParameter>();
            int i = 0;
            foreach (string ucode in userRoleLinks.Keys)
            {
                foreach (string rcode in userRoleLinks[ucode])
                {
                    // " or" joins the pair conditions, so any matching pair selects a row.
                    if (i > 0)
                    {
                        builder.Append(" or");
                    }
                    // Each pair gets its own numbered placeholders; {"a":["r1","r2"]} gives
                    // conditions on UCODE0/RCODE0 or UCODE1/RCODE1, with the values bound below
                    // under the same names.
                    builder.AppendFormat(" (u.{2} = {0}UCODE{1} and r.{3} = {0}RCODE{1})", ParameterToken, i, UserCode, RoleCode);
                    paraList.Add(dao.CreateParameter("UCODE" + i, DbType.String, ucode));
                    paraList.Add(dao.CreateParameter("RCODE" + i, DbType.String, rcode));
                    i++;
                }
            }
            // With no pairs there is nothing to check, and returning here also keeps an empty "()"
            // out of the SQL.
            if (i == 0)
            {
                return;
            }
            // The template's escaped braces became a literal {0}, which this Format call replaces
            // with the joined conditions.
            string sql = string.Format(_sqlFilterLinksNew, builder);
            using (IDaReader reader = dao.ExecuteReader(sql, paraList.ToArray()))
            {
                while (reader.Read())
                {
                    string ucode = reader[0].ToString();
                    string rcode = reader[1].ToString();
                    // List.Remove drops only the first matching code, and users whose lists become
                    // empty stay in the dictionary as keys.
                    if (userRoleLinks.ContainsKey(ucode))
                    {
                        userRoleLinks[ucode].Remove(rcode);
                    }
                }
            }
        }
        #endregion
    }
}
