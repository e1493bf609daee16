/*
 * Reads and maintains the user-to-entity link table SYS_USERENTITYLINK, where each row pairs a
 * user key (UELUKEY) with an entity key (UELEKEY) and a string sort value (UELORDER). The
 * constructor builds every fixed SQL statement once, splicing in the database's parameter prefix,
 * which is fetched lazily and cached in a static field shared by all instances. The public methods
 * bind their values by the names that follow that prefix in the SQL (USERKEY, ENTITYKEY, ORDER1
 * and others) and run them through the current context's IDao. Inserts also refresh the affected
 * users in the user manager's cache, and single-link deletes are recorded in the multi-stage
 * deploy deletion history.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;
using CaltaFen.Library.DAO;
using System.Text;
using com.miletra.authority.actors;
using com.miletra.authority;
using com.miletra.util;
using CaltaFen.JavaLib.src.authority.actors;
using CaltaFen.ROL.UserService;
using CaltaFen.ROL.UI.Model.Actor;
using System.Collections.Concurrent;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;
using CaltaFen.ROL.MultiStageDeploy;

namespace CaltaFen.ROL.Authority.ActorDao
{
    class UserEntityLinkDao
    {
        internal const string UserEntityLinkTableName = "SYS_USERENTITYLINK";
        internal const string UELUKey = "UELUKEY";
        internal const string UELEKey = "UELEKEY";
        internal const string UELOrder = "UELORDER";
        internal const string UserTableName = "SYS_USERS";
        internal const string UserKey = "UKEY";

        /// <summary>
        /// Parameter prefix shared by every instance; filled on the first ParameterToken read and
        /// reused from then on.
        /// </summary>
        private static string _parameterToken;

        /// <summary>
        /// Builds a new DatabaseHelper on every read, bound to whatever context is current at that
        /// moment.
        /// </summary>
        private static DatabaseHelper Helper
        {
            get { return new DatabaseHelper(AppUtils.CurrentContext); }
        }

        private string ParameterToken
        {
            // An empty or null cached value counts as not yet loaded, so the helper is asked again
            // in that case.
            get
            {
                if (!String.IsNullOrEmpty(_parameterToken))
                {
                    return _parameterToken;
                }
                _parameterToken = Helper.ParameterToken;
                return _parameterToken;
            }
        }

        /// <summary>
        /// Statements built once per instance in the constructor; their placeholders carry the
        /// prefix that ParameterToken held at construction time.
        /// </summary>
        private readonly string _sqlGetOrder;
        private readonly string _sqlUpdateOrder;
        private readonly string _sqlInsertUserLink;
        private readonly string _sqlInsertLinks;
        private readonly string _sqlDeleteUserLink;
        private readonly string _sqlgetUserLinkedEntitysKey;
        private readonly string _sqlgetEntityLinkedUsersKey;
        private readonly string _sqluserDeleted;
        private readonly string _sqlEntityDeleted;
        private readonly string _sqlExistLink;
        private readonly string _sqlCopyEntityLink;
        private readonly string _sqlFilterLinksNew;

        #region 构造方法
        /// <summary>
        /// Every generator reads ParameterToken, so the first construction triggers the prefix
        /// lookup through a DatabaseHelper.
        /// </summary>
        public UserEntityLinkDao()
        {
            _sqlGetOrder = GenerateSqlGetOrder();
            _sqlUpdateOrder = GenerateSqlUpdateOrder();
            _sqlInsertUserLink = GenerateSqlInsertUserLink();
            _sqlInsertLinks = GenerateSqlInsertLinks();
            _sqlDeleteUserLink = GenerateSqlDeleteUserLink();
            _sqlgetUserLinkedEntitysKey = GenerateSqlgetUserLinkedEntitysKey();
            _sqlgetEntityLinkedUsersKey = GenerateSqlgetEntityLinkedUsersKey();
            _sqluserDeleted = GenerateSqluserDeleted();
            _sqlEntityDeleted = GenerateSqlEntityDeleted();
            _sqlExistLink = GenerateSqlExistLink();
            _sqlCopyEntityLink = GenerateSqlCopyEntityLink();
            _sqlFilterLinksNew = GenerateSqlFilterLinksNew();
        }
        #endregion

        #region sql生成器
        private string GenerateSqlGetOrder()
        {
            StringBuilder builder = new StringBuilder();
            // The prefix is index 2 in the second format call, so it precedes both the USERKEY and
            // ENTITYKEY names.
            builder.AppendFormat("select {0} from {1} ", UELOrder, UserEntityLinkTableName)
                .AppendFormat(" where {0}={2}USERKEY and {1}={2}ENTITYKEY", UELUKey, UELEKey, ParameterToken);
            return builder.ToString();
        }

        private string GenerateSqlUpdateOrder()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("update {0} ", UserEntityLinkTableName)
                .AppendFormat(" set {0}={1}ORDER1 ", UELOrder, ParameterToken)
                .AppendFormat(" where {0}={2}USERKEY and {1}={2}ENTITYKEY", UELUKey, UELEKey, ParameterToken);
            return builder.ToString();
        }

        private string GenerateSqlInsertUserLink()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("insert into {0} ", UserEntityLinkTableName)
                .AppendFormat(" ({0} , {1} , {2}) ", UELUKey, UELEKey, UELOrder)
                .AppendFormat(" values({0}USERKEY,{0}ENTITYKEY,{0}ORDER1)", ParameterToken);
            return builder.ToString();
        }

        /// <summary>
        /// Same text as the single insert, but it is run through the bulk interface in InsertLinks
        /// with one array of values per parameter name.
        /// </summary>
        private string GenerateSqlInsertLinks()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("insert into {0} ", UserEntityLinkTableName)
                .AppendFormat(" ({0} , {1} , {2}) ", UELUKey, UELEKey, UELOrder)
                .AppendFormat(" values({0}USERKEY,{0}ENTITYKEY,{0}ORDER1)", ParameterToken);
            return builder.ToString();
        }

        private string GenerateSqlDeleteUserLink()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("delete from {0} ", UserEntityLinkTableName)
                .AppendFormat(" where {0}={2}USERKEY and {1}={2}ENTITYKEY", UELUKey, UELEKey, ParameterToken);
            return builder.ToString();
        }

        private string GenerateSqlgetUserLinkedEntitysKey()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("select {0} from {1} ", UELEKey, UserEntityLinkTableName)
                .AppendFormat(" where {0}={1}USERKEY ", UELUKey, ParameterToken)
                .AppendFormat(" order by UELORDER asc");
            return builder.ToString();
        }

        private string GenerateSqlgetEntityLinkedUsersKey()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("select {0} from {1} ", UELUKey, UserEntityLinkTableName)
                .AppendFormat(" where {0}={1}ENTITYKEY ", UELEKey, ParameterToken)
                .AppendFormat(" order by UELORDER asc");
            return builder.ToString();
        }

        private string GenerateSqluserDeleted()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("delete from {0} ", UserEntityLinkTableName)
                .AppendFormat(" where {0}={1}USERKEY", UELUKey, ParameterToken);
            return builder.ToString();
        }

        private string GenerateSqlEntityDeleted()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("delete from {0} ", UserEntityLinkTableName)
                .AppendFormat(" where {0}={1}ENTITYKEY", UELEKey, ParameterToken);
            return builder.ToString();
        }

        private string GenerateSqlExistLink()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("select count(*) from {0}", UserEntityLinkTableName)
                .AppendFormat(" where {0}={2}USERKEY and {1}={2}ENTITYKEY", UELUKey, UELEKey, ParameterToken);
            return builder.ToString();
        }

        /// <summary>
        /// 数据复制
        /// </summary>
        /// <returns></returns>
        private string GenerateSqlCopyEntityLink()
        {
            // For every user linked to the source entity (SENTITYKEY), adds a link from that user
            // to the target entity (OENTITYKEY), skipping users already linked to the target;
            // UELORDER is not supplied by this insert.
            return string.Format("insert into {1} (UELUKEY, UELEKEY) select UELUKEY, {0}OENTITYKEY from {1} where UELEKEY = {0}SENTITYKEY and UELUKEY not in (select UELUKEY from {1} where UELEKEY = {0}OENTITYKEY)"
                , ParameterToken, UserEntityLinkTableName);
        }

        private string GenerateSqlFilterLinksNew()
        {
            StringBuilder builder = new StringBuilder();
            // The literal "{0}" is passed as argument 4, so the finished statement still holds a
            // {0} placeholder inside the parentheses, which FilterLinksNew fills with its
            // generated conditions.
            builder.AppendFormat("select u.ucode,d.dwzdm from {0} u,dw d,{1} l where u.ukey = l.{2} and d.dwzdm = l.{3} and ({4})", UserTableName, UserEntityLinkTableName, UELUKey, UELEKey, "{0}");
            return builder.ToString();
        }
        #endregion

        #region UserLinkMethods
        /// <summary>
        /// Returns the link's UELORDER as a string, or null when ExecuteScalar finds no matching
        /// row.
        /// </summary>
        public string GetOrder(int userKey, string entityKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter userkeypara = dao.CreateParameter("USERKEY", System.Data.DbType.Int32, userKey);
            IDaParameter entitykeypara = dao.CreateParameter("ENTITYKEY", System.Data.DbType.String, entityKey);

            object result = dao.ExecuteScalar(_sqlGetOrder, new IDaParameter[] { userkeypara, entitykeypara });
            if (result != null)
                return result.ToString();
            return null;
        }

        public bool UpdateOrder(int userKey, string entityKey, string order)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter orderpara = dao.CreateParameter("ORDER1", System.Data.DbType.String, order);
            IDaParameter userkeypara = dao.CreateParameter("USERKEY", System.Data.DbType.Int32, userKey);
            IDaParameter entitykeypara = dao.CreateParameter("ENTITYKEY", System.Data.DbType.String, entityKey);
            dao.ExecuteNonQuery(_sqlUpdateOrder, new IDaParameter[] { orderpara, userkeypara, entitykeypara });

            return true;
        }

        /// <summary>
        /// Each new link gets a fresh order value from OrderGenerator; the insert runs before the
        /// cache refresh, so the refreshed user is read after the row exists.
        /// </summary>
        public bool InsertUserLink(int userKey, string entityKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter userkeypara = dao.CreateParameter("USERKEY", System.Data.DbType.Int32, userKey);
            IDaParameter entitykeypara = dao.CreateParameter("ENTITYKEY", System.Data.DbType.String, entityKey);
            IDaParameter orderpara = dao.CreateParameter("ORDER1", System.Data.DbType.String, OrderGenerator.NewStringOrder());

            dao.ExecuteNonQuery(_sqlInsertUserLink, new IDaParameter[] { userkeypara, entitykeypara, orderpara });

            //更新用户缓存
            IUserManager userManager = UserServerProxy.CreateRoUserManager();
            // The user is looked up through the user manager and, if found, passed back to
            // updateUser; the cast through object relies on the manager and user being the
            // concrete UserManager and User types, otherwise it throws InvalidCastException.
            IUser user = userManager.FindByKey(userKey);
            if (user != null)
            {
                ((com.miletra.authority.actors.UserManager)userManager).updateUser((com.miletra.authority.actors.User)(object)user);
            }

            return true;
        }

        /// <summary>
        /// Keyed by user, so one call links each user to at most one entity.
        /// </summary>
        public void InsertLinks(Dictionary<int, string> links)
        {
            // Three parallel arrays indexed by i; the same index across them forms one row of the
            // bulk insert.
            int[] userkeys = new int[links.Count];
            string[] entitykeys = new string[links.Count];
            string[] orders = new string[links.Count];

            Dictionary<int, string>.Enumerator linksenum = links.GetEnumerator();
            int i = 0;

            IUserManager userManager = UserServerProxy.CreateRoUserManager();

            while (linksenum.MoveNext())
            {
                userkeys[i] = linksenum.Current.Key;
                entitykeys[i] = linksenum.Current.Value;
                orders[i] = OrderGenerator.NewStringOrder();
                ++i;

                //更新用户缓存
                IUser user = userManager.FindByKey(userkeys[i - 1]);
                if (user != null)
                {
                    ((com.miletra.authority.actors.UserManager)userManager).updateUser((com.miletra.authority.actors.User)(object)user);
                }
            }

            IDao dao = AppUtils.CurrentContext.Dao;
            BulkValuesParameter[] parameters = new BulkValuesParameter[3]{
                new BulkValuesParameter("USERKEY", System.Data.DbType.Int32, userkeys),
                new BulkValuesParameter("ENTITYKEY", System.Data.DbType.String, entitykeys),
                new BulkValuesParameter("ORDER1", System.Data.DbType.String, orders) };
            // One bulk execution inserts all rows; with an empty dictionary the arrays have length
            // zero.
            dao.ForBulkOps().ExecuteNonQuery(_sqlInsertLinks, parameters);
        }

        public bool DeleteUserLink(int userKey, string entityKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter userkeypara = dao.CreateParameter("USERKEY", System.Data.DbType.Int32, userKey);
            IDaParameter entitykeypara = dao.CreateParameter("ENTITYKEY", System.Data.DbType.String, entityKey);
            dao.ExecuteNonQuery(_sqlDeleteUserLink, new IDaParameter[] { userkeypara, entitykeypara });

            // The deleted link's table and both key values are written to the deletion history so
            // the removal can be reproduced elsewhere; userDeleted and EntityDeleted below write
            // no such record.
            AuthorityDelHistory data = new AuthorityDelHistory();
            data.AD_TABLENAME = UserEntityLinkTableName;
            data.AddKeyValue(UELUKey, userKey.ToString());
            data.AddKeyValue(UELEKey, entityKey);
            MSDManagerFactory.GetDataManageInstance().AuthorityDelHistory.InsertHistory(data);

            return true;
        }

        /// <summary>
        /// Swaps the two users' order values under the same entity. If either user has no link to
        /// the entity, nothing is updated and false is returned.
        /// </summary>
        public bool exchangeUserLinkOrder(int user1Key, int user2Key, string entityKey)
        {
            string order1 = GetOrder(user1Key, entityKey);
            string order2 = GetOrder(user2Key, entityKey);
            if (order1 == null || order2 == null)
                return false;

            // UpdateOrder always returns true, so both updates run whenever the first one
            // completes without throwing.
            return UpdateOrder(user1Key, entityKey, order2) && UpdateOrder(user2Key, entityKey, order1);
        }

        public bool getUserLinkedEntitys(int userKey, IList entitys)
        {
            return false;
        }

        /// <summary>
        /// Collects the linked keys in UELORDER order, then loads the users in a single
        /// GetUsersByKeys call and appends them to the caller's list; always returns true.
        /// </summary>
        public bool getEntityLinkedUsers(string entityKey, IList users)
        {
            List<int> usersKey = new List<int>();
            getEntityLinkedUsersKey(entityKey, usersKey);

            IList<IUser> linkedUsers = UserServerProxy.CreateRoUserManager().GetUsersByKeys(usersKey);

            // The foreach casts each returned IUser to the concrete User type, throwing
            // InvalidCastException for any other implementation.
            foreach (com.miletra.authority.actors.User linkedUser in linkedUsers)
            {
                users.Add(linkedUser);
            }
            return true;
        }

        /// <summary>
        /// Appends, in ascending UELORDER order, the string form of each entity key linked to the
        /// user to the caller's list; existing list contents are kept.
        /// </summary>
        public void getUserLinkedEntitysKey(int userKey, IList entitysKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter userkeypara = dao.CreateParameter("USERKEY", System.Data.DbType.Int32, userKey);
            using (IDaReader reader = dao.ExecuteReader(_sqlgetUserLinkedEntitysKey, new IDaParameter[] { userkeypara }))
            {
                while (reader.Read())
                {
                    object entitykey = reader[0];
                    if (entitykey != null)
                        entitysKey.Add(entitykey.ToString());
                }
            }
        }

        /// <summary>
        /// Appends each linked user key, converted to int, in ascending UELORDER order; the
        /// caller's list is not cleared first.
        /// </summary>
        public void getEntityLinkedUsersKey(string entityKey, IList usersKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter entitykeypara = dao.CreateParameter("ENTITYKEY", System.Data.DbType.String, entityKey);
            using (IDaReader reader = dao.ExecuteReader(_sqlgetEntityLinkedUsersKey, new IDaParameter[] { entitykeypara }))
            {
                while (reader.Read())
                {
                    object userKey = reader[0];
                    if (userKey != null)
                        usersKey.Add(Convert.ToInt32(userKey));
                }
            }
        }

        /// <summary>
        /// Same lookup as above for several entities at once, using the chunked IN clause from
        /// GenerateAreaWhereSql; an empty or null key list makes that helper throw.
        /// </summary>
        public void getEntitiesLinkedUsersKey(IList entityKeys, IList usersKey)
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("select {0} from {1} ", UELUKey, UserEntityLinkTableName)
                .Append(" where " + GenerateAreaWhereSql(entityKeys, UserEntityLinkTableName, UELEKey))
                .Append(" order by UELORDER asc");
            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaReader reader = dao.ExecuteReader(builder.ToString()))
            {
                while (reader.Read())
                {
                    // A null user key in the table is treated as corrupt data and aborts the read
                    // with AuthorityException.
                    if (reader[0] is DBNull) throw new AuthorityException("数据库数据错误：用户主键不能为空！");
                    int userKey = Convert.ToInt32(reader[0]);
                    // A user linked to several of the entities is added once, at the position of
                    // its first row in UELORDER order; keys already in the caller's list are also
                    // skipped.
                    if (usersKey.Contains(userKey) == false)
                    {
                        usersKey.Add(userKey);
                    }
                }
            }
        }


        /// <summary>
        /// Removes every link of the user in one statement and always returns true.
        /// </summary>
        public bool userDeleted(int userKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter userkeypara = dao.CreateParameter("USERKEY", System.Data.DbType.Int32, userKey);
            dao.ExecuteNonQuery(_sqluserDeleted, new IDaParameter[] { userkeypara });

            return true;
        }

        /// <summary>
        /// Removes every link to the entity in one statement and always returns true.
        /// </summary>
        public bool EntityDeleted(string entityKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter entitykeypara = dao.CreateParameter("ENTITYKEY", System.Data.DbType.String, entityKey);
            dao.ExecuteNonQuery(_sqlEntityDeleted, new IDaParameter[] { entitykeypara });

            return true;
        }

        public bool ExistLink(int userKey, string entityKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter userkeypara = dao.CreateParameter("USERKEY", System.Data.DbType.Int32, userKey);
            IDaParameter entitykeypara = dao.CreateParameter("ENTITYKEY", System.Data.DbType.String, entityKey);
            // The count query returns one row even when nothing matches, so the result is true
            // only when at least one row pairs these keys.
            int numKey = Convert.ToInt32(dao.ExecuteScalar(_sqlExistLink, new IDaParameter[] { userkeypara, entitykeypara }));

            return numKey > 0;
        }

        /// <summary>
        /// Any exception while querying is swallowed and reported as a null result, so callers must
        /// check for null.
        /// </summary>
        public DataTable GetAll()
        {
            try
            {
                StringBuilder builder = new StringBuilder();

                builder.AppendFormat("select UELUKEY,UELEKEY from {0} ", UserEntityLinkTableName);

                 DataSet ds = AppUtils.CurrentContext.Dao.ExecuteDataSet(builder.ToString());
                 return ds.Tables[0];
            }
            catch (Exception ) { return null; }
        }

        public void CopyEntityLink(string objectEntityKey, string sourceEntityKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            dao.ExecuteNonQuery(_sqlCopyEntityLink, new IDaParameter[] { 
                dao.CreateParameter("SENTITYKEY", DbType.String, sourceEntityKey),
                dao.CreateParameter("OENTITYKEY", DbType.String, objectEntityKey) });
        }

        /// <summary>
        /// Builds a parenthesised condition testing filedName against valueList, splitting the
        /// values into IN lists of at most 1000 each joined by " or ", per the oracle note below.
        /// For example, 2500 values give "(T.F in (...1000...) or T.F in (...1000...) or T.F in
        /// (...500...))". A null or empty list throws.
        /// </summary>
        internal static string GenerateAreaWhereSql(IList valueList, string tableName, string filedName)
        {
            StringBuilder builder = new StringBuilder();
            if (valueList == null || valueList.Count <= 0) throw new Exception("sql语句中in范围不能为空。");
            int count = 0;
            builder.Append("(");
            while (count < valueList.Count)
            {
                //oracle
                if (count >= 1000) builder.Append(" or ");
                // When tableName is null or empty the column appears without a table prefix.
                builder.AppendFormat("{0}{1} in (", string.IsNullOrEmpty(tableName) ? "" : tableName + ".", filedName);
                for (int j = 0; count < valueList.Count && j < 1000; j++, count++)
                {
                    // Every value is written as a quoted string literal, with single quotes
                    // doubled so an apostrophe stays inside the literal; numeric keys are
                    // therefore compared as text.
                    builder.AppendFormat("'{0}',", Convert.ToString(valueList[count]).Replace("'", "''"));
                }
                // Drops the trailing comma left after the last value of the current chunk.
                builder.Remove(builder.Length - 1, 1);
                builder.Append(")");
            }
            builder.Append(")");

            return builder.ToString();
        }

        /// <summary>
        /// Loads every link as a pair of int user key and raw entity-key object; the table and
        /// column names here are literal rather than taken from the constants.
        /// </summary>
        internal IList<UserLink<object>> GetAllUserLink()
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaReader reader = dao.ExecuteReader("select UELUKEY,UELEKEY from SYS_USERENTITYLINK"))
            {
                IList<UserLink<object>> links = new List<UserLink<object>>();
                while (reader.Read())
                {
                    // Convert.ToInt32 on the user column throws if that column holds a database
                    // null.
                    links.Add(new UserLink<object>(Convert.ToInt32(reader[0]), reader[1]));
                }
                return links;
            }
        }

        /// <summary>
        /// 过滤未曾存在的UserEntity关联
        /// </summary>
        public void FilterLinksNew(Dictionary<string, List<string>> userEntityLink)
        {
            // Removes from the dictionary every pairing that already exists as a link, leaving
            // only new ones. Keys are matched against the users' ucode column and values against
            // dw.dwzdm, by joining the user table, dw and the link table.
            StringBuilder builder = new StringBuilder();

            IDao dao = AppUtils.CurrentContext.Dao;

            // The pair count sizes the parameter list exactly, since each pair adds two
            // parameters.
            int countLink = GetLinkCount(userEntityLink);
            List<IDaParameter> paraList = new List<IDaParameter>(countLink * 2);
            int i = 0;
            foreach (string ukey in userEntityLink.Keys)
            {
                foreach (string dwzdm in userEntityLink[ukey])
                {
                    // Each pair adds "u.ucode = <token>UCODEi and d.dwzdm = <token>DWZDMi or" with
                    // a numbered suffix so names stay distinct; AND binds tighter than OR, so each
                    // pair forms its own term, and the outer parentheses in the template keep the
                    // whole OR chain apart from the join conditions.
                    builder.AppendFormat(" u.ucode = {0}UCODE{1} and d.dwzdm = {0}DWZDM{1} or", ParameterToken, i);
                    paraList.Add(dao.CreateParameter("UCODE" + i, DbType.String, ukey));
                    paraList.Add(dao.CreateParameter("DWZDM" + i, DbType.String, dwzdm)); 
                    i++;
                }
            }
            // Cuts the last two characters, the "or" of the final term. With no pairs at all the
            // builder is empty and this Remove throws, so the dictionary must hold at least one
            // pair.
            builder.Remove(builder.Length - 2, 2);
            // Fills the {0} left in the stored template; with two pairs the condition reads "(
            // u.ucode = ...UCODE0 and d.dwzdm = ...DWZDM0 or u.ucode = ...UCODE1 and d.dwzdm =
            // ...DWZDM1 )".
            string sql = string.Format(_sqlFilterLinksNew, builder);

            //移除已存在的关联关系
            using (IDaReader reader = dao.ExecuteReader(sql, paraList.ToArray()))
            {
                while (reader.Read())
                {
                    string ucode = reader[0].ToString();
                    string dwzdm = reader[1].ToString();
                    if (userEntityLink.ContainsKey(ucode))
                    {
                        // List.Remove deletes only the first matching entry, so a code listed
                        // twice for the same user loses one copy per returned row.
                        userEntityLink[ucode].Remove(dwzdm);
                    }
                }
            }
        }
        /// <summary>
        /// Totals the entity codes across all users, counting duplicates within a list.
        /// </summary>
        private int GetLinkCount(Dictionary<string, List<string>> userEntityLink)
        {
            int count = 0;
            foreach (string key in userEntityLink.Keys)
            {
                count = count + userEntityLink[key].Count;
            }
            return count;
        }
        #endregion

    }
}
