/*
 * Reads and writes identity rows in SYS_IDENTITY, and the rows in SYS_IDENTITYTASKLINK that tie a
 * user and an entity table id to one identity key. Each operation runs one or two parameterized
 * statements through the current context's Dao. All SQL text is built once in the constructor from
 * the column-name constants and the helper's parameter token, so each method only creates
 * parameters and executes a ready string. Identity rows are turned into objects by one shared
 * reader routine that rejects rows with a null key, code or title. Deleting a user removes that
 * user's link rows before the identity rows, because the link delete finds them through
 * SYS_IDENTITY.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using com.miletra.authority;
using com.miletra.authority.actors;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Authority.Actors;

namespace CaltaFen.ROL.Authority.ActorDao
{
    /// <summary>
    /// 身份接口
    /// </summary>
    class IdentityDao
    {
        #region 常量、变量

        /// <summary>
        /// Identity table: each row holds a key drawn from the SEQ_ACTORKEY sequence, the owning
        /// user key, a code and a title.
        /// </summary>
        private const string TN_IDENTITY = "SYS_IDENTITY";
        private const string FN_ID_KEY = "IDKEY";
        private const string FN_ID_USERKEY = "IDUSERKEY";
        private const string FN_ID_CODE = "IDCODE";
        private const string FN_ID_TITLE = "IDTITLE";

        /// <summary>
        /// Link table: each row pairs an entity table id and a user key with an identity key.
        /// FN_IDTL_IDKEY and FN_ID_KEY both name the same IDKEY column.
        /// </summary>
        private const string TN_IDENTITYTASKLINK = "SYS_IDENTITYTASKLINK";
        private const string FN_IDTL_IDKEY = "IDKEY";
        private const string FN_IDTL_ENTITYTABLEID = "entitytableid";//大写导至Oralce出错
        /// <summary>
        /// Serves both as the link table's user column and as the USERKEY parameter name in every
        /// statement that binds a user key, including the ones against SYS_IDENTITY.
        /// </summary>
        private const string FN_IDTL_USERKEY = "USERKEY";

        /// <summary>
        /// Backing field for ParameterToken, filled on the first read that yields a non-empty
        /// token.
        /// </summary>
        private string _parameterToken;

        /// <summary>
        /// Statement texts fixed at construction. Each is produced by one Generate method below and
        /// executed by one or two internal methods.
        /// </summary>
        private readonly string _sqlInsert;
        private readonly string _sqlUpdateIdentity;
        private readonly string _sqlDeleteIdentity;
        private readonly string _sqlIdentityDeleted;
        private readonly string _sqlUserDeleted1;
        private readonly string _sqlUserDeleted2;
        private readonly string _sqlIsIdentityKey;
        private readonly string _sqlQueryIdentityByKey;
        private readonly string _sqlQueryIdentityByCode;
        private readonly string _sqlGetIdentityByUser;

        private readonly string _sqlInsertEntityTableLink;
        /// <summary>
        /// Counts links for a table and a user. The table-only count is kept in
        /// _sqlExistsEntityTableIdentityLink.
        /// </summary>
        private readonly string _sqlExistsEntityTableIdentityLinkWithUserKey;
        private readonly string _sqlUpdateEntityTableLink;
        private readonly string _sqlDeleteEntityTableLink;
        private readonly string _sqlGetEntityTableLinkedIdentityKey;
        private readonly string _sqlGetIdentityLinkedEntityTableIds;
        private readonly string _sqlGetUserLinkedRoleKeysInEntityTable;
        private readonly string _sqlGetUserLinkedUnitKeysInEntityTable;
        private readonly string _sqlExsitsUserUnitLink;
        private readonly string _sqlExistsEntityTableIdentityLink;

        //重构用，取消多版本支持
        private static DatabaseHelper Helper
        {
            get
            {
                // A new helper bound to the current context is created on every access, so each
                // Generate method that reads Helper or ParameterToken works with its own instance.
                return new DatabaseHelper(AppUtils.CurrentContext);
            }
        }

        private string ParameterToken
        {
            get
            {
                // The token is cached only once it is non-empty. A null or empty token makes the
                // next read ask a new helper again.
                if (!string.IsNullOrEmpty(_parameterToken)) return _parameterToken;
                _parameterToken = Helper.ParameterToken;
                return _parameterToken;
            }
        }

        #endregion

        #region 构造函数

        public IdentityDao()
        {
            // Every Generate call reads ParameterToken, so the token is fetched while the
            // constructor runs and is baked into all statement strings. A later change of context
            // does not alter statements already built.
            _sqlInsert = GenerateSqlInsert();
            _sqlUpdateIdentity = GenerateSqlUpdateIdentity();
            _sqlDeleteIdentity = GenerateSqlDeleteIdentity();
            _sqlIdentityDeleted = GenerateSqlIdentityDeleted();
            _sqlUserDeleted1 = GenerateSqlUserDeleted1();
            _sqlUserDeleted2 = GenerateSqlUserDeleted2();
            _sqlIsIdentityKey = GenerateSqlIsIdentityKey();
            _sqlQueryIdentityByKey = GenerateSqlQueryIdentityByKey();
            _sqlQueryIdentityByCode = GenerateSqlQueryIdentityByCode();
            _sqlGetIdentityByUser = GenerateSqlGetIdentityByUser();
            _sqlInsertEntityTableLink = GenerateSqlInsertEntityTableLink();
            // This field gets the variant that filters by both table id and user key.
            _sqlExistsEntityTableIdentityLinkWithUserKey = GenerateSqlExistsEntityTableIdentityLink();
            _sqlUpdateEntityTableLink = GenerateSqlUpdateEntityTableLink();
            _sqlDeleteEntityTableLink = GenerateSqlDeleteEntityTableLink();
            _sqlGetEntityTableLinkedIdentityKey = GenerateSqlGetEntityTableLinkedIdentityKey();
            _sqlGetIdentityLinkedEntityTableIds = GenerateSqlGetIdentityLinkedEntityTableIds();
            _sqlGetUserLinkedRoleKeysInEntityTable = GenerateSqlGetUserLinkedRoleKeysInEntityTable();
            _sqlGetUserLinkedUnitKeysInEntityTable = GenerateSqlGetUserLinkedUnitKeysInEntityTable();
            _sqlExsitsUserUnitLink = GenerateSqlExsitsUserUnitLink();
            // The NoUserKey variant filters by table id alone and backs the one-argument
            // ExistsEntityTableIdentityLink overload.
            _sqlExistsEntityTableIdentityLink = GenerateSqlExistsEntityTableIdentityLinkNoUserKey();

        }

        #endregion

        #region 配置SQL语句

        private string GenerateSqlInsert()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("insert into {0}({1},{2},{3},{4}) ", TN_IDENTITY, FN_ID_KEY, 
                FN_ID_USERKEY, FN_ID_CODE, FN_ID_TITLE);
            // Placeholder {1} is reused for all three parameters, so each one gets the same token
            // prefix.
            sbSql.AppendFormat(" values({0}, {1}USERKEY, {1}CODE, {1}TITLE)", 
                Helper.GetNextSequenceValueSqlBySeqName("SEQ_ACTORKEY"), ParameterToken);
            return sbSql.ToString();
        }

        /// <summary>
        /// Changes code and title of one row found by IDKEY. The owning user key is not touched.
        /// </summary>
        private string GenerateSqlUpdateIdentity()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("update {0} set {1} = {4}CODE, {2} = {4}TITLE where {3} = {4}IDKEY ",
                TN_IDENTITY, FN_ID_CODE, FN_ID_TITLE, FN_ID_KEY, ParameterToken);
            return sbSql.ToString();
        }

        private string GenerateSqlDeleteIdentity()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("delete from {0} where {1} = {2}IDKEY ", TN_IDENTITY, FN_ID_KEY, ParameterToken);
            return sbSql.ToString();
        }

        private string GenerateSqlIdentityDeleted()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("delete from ").Append(TN_IDENTITYTASKLINK).Append(" where ")
                .Append(FN_ID_KEY).Append("=").Append(ParameterToken).Append(FN_ID_KEY);
            return sbSql.ToString();
        }

        /// <summary>
        /// Removes link rows whose identity belongs to the user, found through a subquery on
        /// SYS_IDENTITY.IDUSERKEY. It must run before the user's identity rows are deleted, or the
        /// subquery matches nothing and the link rows remain.
        /// </summary>
        private string GenerateSqlUserDeleted1()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("delete from ").Append(TN_IDENTITYTASKLINK).Append(" where ").Append(FN_ID_KEY)
                .Append(" in (select ").Append(FN_ID_KEY).Append(" from ").Append(TN_IDENTITY)
                .Append(" where ").Append(FN_ID_USERKEY).Append("=").Append(ParameterToken).Append(FN_IDTL_USERKEY).Append(")");
            return sbSql.ToString();
        }

        /// <summary>
        /// Removes all identity rows owned by the user, bound by the same USERKEY parameter name as
        /// the link delete.
        /// </summary>
        private string GenerateSqlUserDeleted2()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append("delete from ").Append(TN_IDENTITY).Append(" where ")
                .Append(FN_ID_USERKEY).Append(" = ").Append(ParameterToken).Append(FN_IDTL_USERKEY);
            return sbSql.ToString();
        }

        /// <summary>
        /// Counts the rows with the given key. IsIdentityKey turns this count into a yes or no.
        /// </summary>
        private string GenerateSqlIsIdentityKey()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select count(*) from {0} where {1} = {2}IDKEY ", TN_IDENTITY, FN_ID_KEY, ParameterToken);
            return sbSql.ToString();
        }

        private string GenerateSqlQueryIdentityByKey()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select * from {0} where {1} = {2}IDKEY ", TN_IDENTITY, FN_ID_KEY, ParameterToken);
            return sbSql.ToString();
        }

        /// <summary>
        /// The placeholder is IDCODE, so QueryIdentityByCode must name its parameter FN_ID_CODE.
        /// </summary>
        private string GenerateSqlQueryIdentityByCode()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select * from {0} where {1} = {2}IDCODE ", TN_IDENTITY, FN_ID_CODE, ParameterToken);
            return sbSql.ToString();
        }

        private string GenerateSqlGetIdentityByUser()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select * from {0} where {1} = {2}USERKEY ", TN_IDENTITY, FN_ID_USERKEY, ParameterToken);
            return sbSql.ToString();
        }


        //--身份和表的关系

        private string GenerateSqlInsertEntityTableLink()
        {
            // Inserts one link row from three bound values: table id, user key and identity key.
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("insert into {0}({1},{2},{3}) ", TN_IDENTITYTASKLINK, 
                FN_IDTL_ENTITYTABLEID, FN_IDTL_USERKEY, FN_ID_KEY);
            sbSql.AppendFormat(" values({0}ENTITYTABLEID, {0}USERKEY, {0}IDKEY)", ParameterToken);
            return sbSql.ToString();
        }

        private string GenerateSqlExistsEntityTableIdentityLink()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select count(*) from {0} where {1} = {3}ENTITYTABLEID and {2} = {3}USERKEY",
                TN_IDENTITYTASKLINK, FN_IDTL_ENTITYTABLEID, FN_IDTL_USERKEY, ParameterToken);
            return sbSql.ToString();
        }

        private string GenerateSqlUpdateEntityTableLink()
        {
            StringBuilder sbSql = new StringBuilder();
            // Points an existing table-and-user link at another identity. Links of other users for
            // the same table stay as they are.
            sbSql.AppendFormat("update {0} set {1}={4}IDKEY where {2}={4}ENTITYTABLEID and {3}={4}USERKEY ", 
                TN_IDENTITYTASKLINK, FN_ID_KEY, FN_IDTL_ENTITYTABLEID, FN_IDTL_USERKEY, ParameterToken);
            return sbSql.ToString();
        }

        private string GenerateSqlDeleteEntityTableLink()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("delete from {0} where {1}={3}ENTITYTABLEID and {2}={3}USERKEY ", 
                TN_IDENTITYTASKLINK, FN_IDTL_ENTITYTABLEID, FN_IDTL_USERKEY, ParameterToken);
            return sbSql.ToString();
        }

        private string GenerateSqlGetEntityTableLinkedIdentityKey()
        {
            StringBuilder sbSql = new StringBuilder();
            // Selects the identity key linked for one table and user. The reader in
            // GetEntityTableLinkedIdentityKey uses only the first row.
            sbSql.AppendFormat("select {3} from {0} where {1}={4}ENTITYTABLEID and {2}={4}USERKEY ", 
                TN_IDENTITYTASKLINK, FN_IDTL_ENTITYTABLEID, FN_IDTL_USERKEY, FN_ID_KEY, ParameterToken);
            return sbSql.ToString();
        }

        private string GenerateSqlGetIdentityLinkedEntityTableIds()
        {
            StringBuilder sbSql = new StringBuilder();
            // Reverse lookup: selects every table id that one user has linked to one identity.
            sbSql.AppendFormat("select {3} from {0} where {2}={4}IDKEY and {1}={4}USERKEY ", 
                TN_IDENTITYTASKLINK, FN_IDTL_USERKEY, FN_ID_KEY, FN_IDTL_ENTITYTABLEID, ParameterToken);
            return sbSql.ToString();
        }

        /// <summary>
        /// Joins matching link rows to SYS_USERSLINK where the link's IDKEY equals ULUKEY, and
        /// selects ULRKEY. Example: a link (table 7, user 3, identity 12) plus SYS_USERSLINK rows
        /// (12, role 4) and (12, role 9) yields 4 and 9.
        /// </summary>
        private string GenerateSqlGetUserLinkedRoleKeysInEntityTable()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(@"select {0} from {1} idtl, {2} ul where idtl.{3} = {7}ENTITYTABLEID " +
                "and idtl.{4} = {7}USERKEY and idtl.{5} = ul.{6}", 
                "ULRKEY", TN_IDENTITYTASKLINK, "SYS_USERSLINK", FN_IDTL_ENTITYTABLEID, FN_IDTL_USERKEY, 
                FN_IDTL_IDKEY, "ULUKEY", ParameterToken);
            return sbSql.ToString();
        }
        /// <summary>
        /// Same join shape as the role query, against SYS_USERENTITYLINK matched on UELUKEY,
        /// selecting UELEKEY.
        /// </summary>
        private string GenerateSqlGetUserLinkedUnitKeysInEntityTable()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(@"select {0} from {1} idtl, {2} ul where idtl.{3} = {7}ENTITYTABLEID " +
                "and idtl.{4} = {7}USERKEY and idtl.{5} = ul.{6}",
                "UELEKEY", TN_IDENTITYTASKLINK, "SYS_USERENTITYLINK", FN_IDTL_ENTITYTABLEID, FN_IDTL_USERKEY,
                FN_IDTL_IDKEY, "UELUKEY", ParameterToken);
            return sbSql.ToString();
        }

        /// <summary>
        /// Extends the unit join with a filter UELEKEY = ENTITYKEY and counts. A count above zero
        /// means the identity linked for that table and user carries the given entity key.
        /// </summary>
        private string GenerateSqlExsitsUserUnitLink()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select count(*) from {0} idtl, {1} uel where idtl.{2} = {7}ENTITYTABLEID " +
                "and idtl.{3} = {7}USERKEY and idtl.{4} = uel.{5} and uel.{6} = {7}ENTITYKEY",
                TN_IDENTITYTASKLINK, "SYS_USERENTITYLINK", FN_IDTL_ENTITYTABLEID, FN_IDTL_USERKEY,
                FN_IDTL_IDKEY, "UELUKEY", "UELEKEY", ParameterToken);
            return sbSql.ToString();
        }

        /// <summary>
        /// Counts links for a table regardless of user, through the alias idtl.
        /// </summary>
        private string GenerateSqlExistsEntityTableIdentityLinkNoUserKey()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select count(*) from {0} idtl where idtl.{1} = {2}ENTITYTABLEID", 
                TN_IDENTITYTASKLINK, FN_IDTL_ENTITYTABLEID, ParameterToken);
            return sbSql.ToString();
        }

        #endregion

        #region 身份Sql语句

        /// <summary>
        /// 插入身份
        /// </summary>
        /// <param name="identity">身份</param>
        internal int InsertIdentity(int userKey, Identity identity)
        {
           // Runs two statements: the insert, whose key comes from the sequence inside the SQL,
           // then a max-key lookup by user and code. The key of the passed identity object is
           // neither read nor set here.
           IDao dao = AppUtils.CurrentContext.Dao;
           IDaParameter[] parametersInsert = 
           {
               dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey),
               dao.CreateParameter("CODE", DbType.String, identity.Code),
               dao.CreateParameter("TITLE", DbType.String, identity.Title)
           };
           dao.ExecuteNonQuery(_sqlInsert, parametersInsert);
            // The value returned is the newest key stored for this user and code, which is the
            // row just inserted with the sequence value.
            IDaParameter[] parametersKey = 
            {
                dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey),
                dao.CreateParameter("CODE", DbType.String, identity.Code)
            };
            string sqlKey = string.Format("select max({0}) from {1} where {2} = {3}USERKEY and {4} = {3}CODE",
                FN_ID_KEY, TN_IDENTITY, FN_ID_USERKEY, ParameterToken, FN_ID_CODE);
            return Convert.ToInt32(dao.ExecuteScalar(sqlKey, parametersKey));
        }

        /// <summary>
        /// 更新身份
        /// </summary>
        /// <param name="identity">更新的身份</param>
        internal bool UpdateIdentity(Identity identity)
        {
            // The key is read through the Actor cast, and code and title overwrite the stored
            // values. True is returned whatever the affected row count is.
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parametersUpdate = 
            {
                dao.CreateParameter("IDKEY", DbType.Int32, ((Actor)identity).Key),
                dao.CreateParameter("CODE", DbType.String, identity.Code),
                dao.CreateParameter("TITLE", DbType.String, identity.Title)
            };
            dao.ExecuteNonQuery(_sqlUpdateIdentity, parametersUpdate);
            return true;
        }

        /// <summary>
        /// 删除身份
        /// </summary>
        /// <param name="identityKey">删除身份的主键</param>
        internal bool DeleteIdentity(int identityKey)
        {
            // Deletes only the SYS_IDENTITY row. Link rows that point at this key are removed
            // separately by IdentityDeleted.
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parametersDelete = { dao.CreateParameter("IDKEY", DbType.Int32, identityKey) };
            dao.ExecuteNonQuery(_sqlDeleteIdentity, parametersDelete);
            return true;
        }

        /// <summary>
        /// 删除身份与表的关系
        /// </summary>
        /// <param name="identityKey">将被删除身份的主键</param>
        internal bool IdentityDeleted(int identityKey)
        {
            // Clears every table link that uses this identity, across all users and tables.
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = { dao.CreateParameter("IDKEY", DbType.Int32, identityKey) };
            dao.ExecuteNonQuery(_sqlIdentityDeleted, parameters);
            return true;
        }

        internal bool UserDeleted(int userKey)
        {
            // Runs two statements in a fixed order: link rows first, then identity rows. The first
            // statement reaches the link rows through the identity rows that the second one
            // removes. A new parameter object is built for the second statement.
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parameters = dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey);
            AppUtils.CurrentContext.Dao.ExecuteNonQuery(_sqlUserDeleted1, new IDaParameter[] { parameters });
            parameters = dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey);
            AppUtils.CurrentContext.Dao.ExecuteNonQuery(_sqlUserDeleted2, new IDaParameter[] { parameters });
            return true;
        }

        /// <summary>
        /// 判断主键是否在数据库中存在
        /// </summary>
        /// <param name="identityKey">主键</param>
        internal bool IsIdentityKey(int identityKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = { dao.CreateParameter("IDKEY", DbType.Int32, identityKey) };
            // The count is converted to int. Any value above zero, including duplicates, means the
            // key exists.
            return Convert.ToInt32(dao.ExecuteScalar(_sqlIsIdentityKey, parameters)) > 0;
        }

        /// <summary>
        /// 根据主键查询身份
        /// </summary>
        /// <param name="identityKey">身份主键</param>
        /// <returns>身份信息</returns>
        internal Identity QueryIdentityByKey(int identityKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = { dao.CreateParameter("IDKEY", DbType.Int32, identityKey) };
            // The reader is disposed by the using block on both paths. A key with no row gives
            // null.
            using (IDataReader dr = dao.ExecuteReader(_sqlQueryIdentityByKey, parameters))
            {
                if (dr.Read())
                {
                    return GenerateIdentityByDataReader(dr);
                }
                return null;
            }
        }

        /// <summary>
        /// 根据代码查询身份
        /// </summary>
        /// <param name="identityCode">身份代码</param>
        /// <returns>身份信息</returns>
        internal Identity QueryIdentityByCode(string identityCode)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            // Only the first matching row is turned into an Identity. Any further rows with the
            // same code are not read.
            IDaParameter[] parameters = { dao.CreateParameter(FN_ID_CODE, DbType.String, identityCode) };
            using (IDataReader dr = dao.ExecuteReader(_sqlQueryIdentityByCode, parameters))
            {
                if (dr.Read())
                {
                    return GenerateIdentityByDataReader(dr);
                }

            }
            return null;
        }

        /// <summary>
        /// 获取用户的身份集合
        /// </summary>
        internal List<Identity> GetIdentityByUser(int userKey)
        {
            // Starts empty, so a user with no identities gets an empty list rather than null.
            List<Identity> listIdentity = new List<Identity>(0);

            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = { dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey) };
            using (IDataReader dr = dao.ExecuteReader(_sqlGetIdentityByUser, parameters))
            {
                while (dr.Read())
                {
                    listIdentity.Add(GenerateIdentityByDataReader(dr));
                }
            }

            return listIdentity;
        }

        /// <summary>
        /// Turns the current reader row into an Identity, checking key, code and title in that
        /// order. The first DBNull among them throws an AuthorityException. A null reader gives
        /// null.
        /// </summary>
        private static Identity GenerateIdentityByDataReader(IDataReader dr)
        {
            if (dr == null) return null;
            if (dr[FN_ID_KEY] is DBNull)
            {
                throw new AuthorityException("身份数据损坏，主键不能为空");
            }
            if (dr[FN_ID_CODE] is DBNull)
            {
                throw new AuthorityException("身份数据损坏，代码不能为空");
            }
            if (dr[FN_ID_TITLE] is DBNull)
            {
                throw new AuthorityException("身份数据损坏，名称不能为空");
            }

            // The key is converted to int and code and title to their string forms. The result is
            // a MyIdentity.
            return new MyIdentity(Convert.ToInt32(dr[FN_ID_KEY]), dr[FN_ID_CODE].ToString(), dr[FN_ID_TITLE].ToString());
        }
        #endregion

        #region 身份和表的关系

        /// <summary>
        /// 插入身份和表的关系
        /// </summary>
        /// <param name="entityTableId">表Id</param>
        /// <param name="userKey">用户主键</param>
        /// <param name="identityKey">身份主键</param>
        internal bool InsertEntityTableLink(int entityTableId, int userKey, int identityKey)
        {
            // Adds one link row without checking for an existing one.
            // ExistsEntityTableIdentityLink(table, user) answers that question separately.
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = 
            {
                dao.CreateParameter(FN_ID_KEY, DbType.Int32, identityKey),
                dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey),
                dao.CreateParameter("ENTITYTABLEID", DbType.Int32, entityTableId),

            };
            dao.ExecuteNonQuery(_sqlInsertEntityTableLink, parameters);
            return true;
        }

        /// <summary>
        /// 身份与表是否存在关系
        /// </summary>
        /// <param name="entityTableId">表Id</param>
        /// <param name="userKey">用户主键</param>
        internal bool ExistsEntityTableIdentityLink(int entityTableId, int userKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = 
            {
                dao.CreateParameter("ENTITYTABLEID", DbType.Int32, entityTableId),
                dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey)
            };
            // True when at least one link exists for the table and user.
            return Convert.ToInt32(dao.ExecuteScalar(_sqlExistsEntityTableIdentityLinkWithUserKey, parameters)) > 0;
        }

        /// <summary>
        /// 更新身份与表的关系
        /// </summary>
        /// <param name="entityTableId">表Id</param>
        /// <param name="userKey">用户主键</param>
        /// <param name="identityKey">身份主键</param>
        internal bool UpdateEntityTableLink(int entityTableId, int userKey, int identityKey)
        {
            // Changes the identity key of the link rows matching this table id and user key.
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = 
            {
                dao.CreateParameter(FN_ID_KEY, DbType.Int32, identityKey),
                dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey),
                dao.CreateParameter("ENTITYTABLEID", DbType.Int32, entityTableId)
            };
            dao.ExecuteNonQuery(_sqlUpdateEntityTableLink, parameters);
            return true;
        }

        /// <summary>
        /// 删除身份与表的关系
        /// </summary>
        /// <param name="entityTableId">表Id</param>
        /// <param name="userKey">用户主键</param>
        internal bool DeleteEntityTableLink(int entityTableId, int userKey)
        {
            // Removes the link rows for one table and user. Other users' links to the same table
            // are kept.
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = 
            {
                dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey),
                dao.CreateParameter("ENTITYTABLEID", DbType.Int32, entityTableId)
            };
            dao.ExecuteNonQuery(_sqlDeleteEntityTableLink, parameters);
            return true;
        }

        /// <summary>
        /// 获取表关联的身份主键
        /// </summary>
        /// <param name="entityTableId">表Id</param>
        /// <param name="userKey">用户主键</param>
        internal int GetEntityTableLinkedIdentityKey(int entityTableId, int userKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = 
            {
                dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey),
                dao.CreateParameter("ENTITYTABLEID", DbType.Int32, entityTableId)
            };
            using (IDataReader dr = dao.ExecuteReader(_sqlGetEntityTableLinkedIdentityKey, parameters))
            {
                // Only the first row is read. A found row with a null key throws.
                if (dr.Read())
                {
                    if (dr[0] is DBNull)
                    {
                        throw new AuthorityException("身份数据损坏，主键不能为空");
                    }
                    return Convert.ToInt32(dr[0]);
                }
            }
            // When no link exists for the table and user, the default identity key from Identity
            // is returned instead of throwing.
            return Identity.DefaultIdentityKey;
        }

        /// <summary>
        /// 获取身份关联的表Id集合
        /// </summary>
        /// <param name="identityKey">身份主键</param>
        /// <param name="userKey">用户主键</param>
        internal List<int> GetIdentityLinkedEntityTableIds(int identityKey, int userKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = 
            {
                dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey),
                dao.CreateParameter(FN_ID_KEY, DbType.Int32, identityKey)
            };
            // Collects every linked table id. A null id in any row throws, and no links gives an
            // empty list.
            using (IDataReader dr = dao.ExecuteReader(_sqlGetIdentityLinkedEntityTableIds, parameters))
            {
                List<int> listEntityTableId = new List<int>(1);
                while (dr.Read())
                {
                    if (dr[0] is DBNull)
                    {
                        throw new AuthorityException("身份数据损坏，主键不能为空");
                    }
                    listEntityTableId.Add(Convert.ToInt32(dr[0]));
                }

                return listEntityTableId;
            }
        }

        /// <summary>
        /// 实例化角色主键集合
        /// </summary>
        /// <param name="userKey">用户主键</param>
        /// <param name="entityTableId">表ID</param>
        internal IList<int> GetUserLinkedRoleKeysInEntityTable(int userKey, int entityTableId)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = 
            {
                dao.CreateParameter("ENTITYTABLEID", DbType.Int32, entityTableId),
                dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey)
            };
            List<int> listRoleKey = new List<int>(1);
            // Each role key is converted to int in row order. No rows gives an empty list.
            using (IDataReader dr = dao.ExecuteReader(_sqlGetUserLinkedRoleKeysInEntityTable, parameters))
            {
                while (dr.Read())
                {
                    listRoleKey.Add(Convert.ToInt32(dr[0]));
                }
            }
            return listRoleKey;
        }

        /// <summary>
        /// 实例化单位代码集合
        /// </summary>
        /// <param name="userKey">用户主键</param>
        /// <param name="entityTableId">表Id</param>
        internal IList<string> GetUserLinkedUnitKeysInEntityTable(int userKey, int entityTableId)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = 
            {
                dao.CreateParameter("ENTITYTABLEID", DbType.Int32, entityTableId),
                dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey)

            };
            List<string> listUnitKey = new List<string>(1);
            // The using covers the while loop, so the reader is disposed after all rows are read.
            // Each unit key is kept in its string form.
            using (IDataReader dr = dao.ExecuteReader(_sqlGetUserLinkedUnitKeysInEntityTable, parameters))
            while (dr.Read())
            {
                listUnitKey.Add(dr[0].ToString());
            }
            return listUnitKey;
        }

        /// <summary>
        /// 用户单位关系是否有效
        /// </summary>
        /// <param name="userKey">用户主键</param>
        /// <param name="entityKey">单位代码-单位主键</param>
        /// <param name="entityTableId">表Id</param>
        internal bool ExsitsUserUnitLink(int userKey, string entityKey, int entityTableId)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = 
            {
                dao.CreateParameter("ENTITYTABLEID", DbType.Int32, entityTableId),
                dao.CreateParameter(FN_IDTL_USERKEY, DbType.Int32, userKey),
                dao.CreateParameter("ENTITYKEY", DbType.String, entityKey)
            };
            // The entity key is bound as a string, matching UELEKEY's use as text in
            // GetUserLinkedUnitKeysInEntityTable.
            return Convert.ToInt32(dao.ExecuteScalar(_sqlExsitsUserUnitLink, parameters)) > 0;
        }

        /// <summary>
        /// 是否存在表和身份的关系
        /// </summary>
        /// <param name="entityTableId">表Id</param>
        internal bool ExistsEntityTableIdentityLink(int entityTableId)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = { dao.CreateParameter("ENTITYTABLEID", DbType.Int32, entityTableId) };
            // True when any user has a link for this table id.
            return Convert.ToInt32(dao.ExecuteScalar(_sqlExistsEntityTableIdentityLink, parameters)) > 0;
        }
        #endregion

    }
}
