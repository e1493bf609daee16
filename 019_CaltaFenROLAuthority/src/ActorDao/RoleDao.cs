/*
 * Reads and writes role rows in SYS_ROLES through the current context's IDao. The constructor
 * builds parameterized SQL strings once per instance. Each public method binds parameters and runs
 * one of those statements. Row-returning lookups turn each row into a MyRole through GenerateRole,
 * which checks the required columns and fills defaults. The SQL text embeds a parameter prefix
 * from DatabaseHelper, while parameters are created under the bare names (KEY, CODE, ORDER1 and so
 * on), so placeholder names and parameter names must stay in step. The display order RORDER is
 * bound as a string and written only by Insert and UpdateOrder, and deletes are also logged to the
 * multi-stage deploy deletion history.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;

using com.miletra.authority.actors;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Framework.Configuration.Db;
using CaltaFen.Framework.Configuration;
using CaltaFen.Framework.InnerCommon;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.Authority.ActorDao
{
    /// <summary>
    /// Holds no connection of its own: every method fetches the Dao from AppUtils.CurrentContext at
    /// call time, so only the SQL cache and the parameter token live on the instance.
    /// </summary>
    public class RoleDao
    {
        #region 常量定义

        #region 表名

        /// <summary>
        /// Public, and also written into the deletion history entry in Delete, so that entry names
        /// this table.
        /// </summary>
        public const string TableName = "SYS_ROLES";

        #endregion

        #region 列名

        /** 职责键 */
        private const string FnKey = "RKEY";
        /** 职责编码 */
        private const string FnCode = "RCODE";
        /** 职责名称 */
        private const string FnTitle = "RTITLE";
        /** 职责描述 */
        private const string FnDescription = "RDESCRIPTION";
        /** 是否可以授权 */
        private const string FnIsResponsibility = "RISRESPONSIBILITY";
        /// <summary>
        /// Stored as 1 or 0 by Insert and Update; GenerateRole treats only 1 as true.
        /// </summary>
        private const string FnWorkFlow = "RUSERINWORKFLOW";
        /// <summary>
        /// Also used as the parameter name in Insert, where it matches the SERVERCODE placeholder
        /// in the insert SQL.
        /// </summary>
        private const string FnServerCode = "SERVERCODE";

        #endregion

        #endregion

        #region 变量定义

        /// <summary>
        /// Builds a new DatabaseHelper on every read; only ParameterToken reads it.
        /// </summary>
        private static DatabaseHelper Helper { get { return new DatabaseHelper(AppUtils.CurrentContext); } }

        private string _parameterToken;
        private string ParameterToken
        {
            get
            {
                // A null or empty token counts as not cached, so an empty token would be fetched
                // again on every access.
                if (!String.IsNullOrEmpty(_parameterToken))
                {
                    return _parameterToken;
                }
                _parameterToken = Helper.ParameterToken;

                return _parameterToken;
            }
        }

        #endregion

        #region Sql语句缓存

        /// <summary>
        /// Set only in the constructor. The ExistOrNew query is not cached here because its IN list
        /// grows with the number of roles passed in.
        /// </summary>
        private readonly string _sqlInsert = null;
        private readonly string _sqlUpdate = null;
        private readonly string _sqlDelete = null;
        private readonly string _sqlIsRoleKey = null;
        private readonly string _sqlFindByKey = null;
        private readonly string _sqlFindByCode = null;
        private readonly string _sqlGetAllRoles = null;
        private readonly string _sqlGetAllRoleKeys = null;
        private readonly string _sqlGetOrder = null;
        private readonly string _sqlUpdateOrder = null;

        #endregion

        #region 构造方法

        /// <summary>
        /// Each generator reads ParameterToken, so the first call fetches the token and the rest
        /// reuse it.
        /// </summary>
        public RoleDao()
        {
            _sqlInsert = GenerateSqlInsert();
            _sqlUpdate = GenerateSqlUpdate();
            _sqlDelete = GenerateSqlDelete();
            _sqlIsRoleKey = GenerateSqlIsRoleKey();
            _sqlFindByKey = GenerateSqlFindByKey();
            _sqlFindByCode = GenerateSqlFindByCode();
            _sqlGetAllRoles = GenerateSqlGetAllRoles();
            _sqlGetAllRoleKeys = GenerateSqlGetAllRoleKeys();
            _sqlGetOrder = GenerateSqlGetOrder();
            _sqlUpdateOrder = GenerateSqlUpdateOrder();
        }
        #endregion

        #region 创建Sql语句

        private string GenerateSqlInsert()
        {
            StringBuilder sbSql = new StringBuilder();
            // RORDER is written as a literal column name rather than a constant. With a token of
            // @, the values clause reads "values(@KEY, @CODE, @TITLE, @ORDER1, …)".
            sbSql.AppendFormat("insert into {0}({1},{2},{3},{4},{5},{6},{7},{8}) ", TableName, FnKey, FnCode, FnTitle, "RORDER", FnDescription, FnIsResponsibility, FnWorkFlow, FnServerCode);
            sbSql.AppendFormat(" values({0}KEY, {0}CODE, {0}TITLE, {0}ORDER1, {0}DESCRIPTION, {0}ISRESPOSIBILITY, {0}USERINWORKFLOW, {0}SERVERCODE)", ParameterToken);
            return sbSql.ToString();
        }
        private string GenerateSqlUpdate()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("update {0} ", TableName);
            // Sets code, title, description and the two flag columns. RORDER and SERVERCODE are
            // left as stored; the order changes only through UpdateOrder.
            sbSql.AppendFormat(" set {0}={1}CODE, {2}={1}TITLE, {3}={1}DESCRIPTION, {4}={1}ISRESPOSIBILITY, {5}={1}USERINWORKFLOW "
                , FnCode, ParameterToken, FnTitle, FnDescription, FnIsResponsibility, FnWorkFlow);
            sbSql.AppendFormat(" where {0}={1}KEY", FnKey, ParameterToken);
            return sbSql.ToString();
        }
        private string GenerateSqlDelete()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("delete from {0} ", TableName);
            sbSql.AppendFormat(" where {0}={1}KEY", FnKey, ParameterToken);
            return sbSql.ToString();
        }
        private string GenerateSqlIsRoleKey()
        {
            StringBuilder sbSql = new StringBuilder();
            // IsRoleKey reads this count as a scalar and treats any value above zero as "exists".
            sbSql.AppendFormat("select count(*) from {0} ", TableName);
            sbSql.AppendFormat(" where {0}={1}KEY", FnKey, ParameterToken);
            return sbSql.ToString();
        }
        private string GenerateSqlFindByKey()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select * from {0} ", TableName);
            sbSql.AppendFormat(" where {0}={1}KEY", FnKey, ParameterToken);
            return sbSql.ToString();
        }
        private string GenerateSqlFindByCode()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select * from {0} ", TableName);
            sbSql.AppendFormat(" where {0}={1}CODE", FnCode, ParameterToken);
            return sbSql.ToString();
        }
        private string GenerateSqlExistOrNew(int roleCount)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select * from {0} where {1} in (", TableName, FnCode);
            // Each role gets its own numbered placeholder. With roleCount 3 and token @, the loop
            // yields "in (@CODE0,@CODE1,@CODE2,", and the trailing comma is then dropped.
            for (int i = 0; i < roleCount; i++)
            {
                sbSql.AppendFormat("{0}CODE{1},", ParameterToken, i);
            }
            sbSql.Remove(sbSql.Length - 1, 1);
            sbSql.Append(")");

            return sbSql.ToString();
        }
        private string GenerateSqlGetAllRoles()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select * from {0} ", TableName);
            // GetAllRoleKeys uses the same ordering, so keys and full roles come back in the same
            // sequence.
            sbSql.AppendFormat(" order by RORDER ASC");
            return sbSql.ToString();
        }
        private string GenerateSqlGetAllRoleKeys()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("select {0} from {1} ", FnKey, TableName);
            sbSql.AppendFormat(" order by RORDER ASC");
            return sbSql.ToString();
        }
        private string GenerateSqlGetOrder()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(string.Format("select RORDER from {0} ", TableName));
            sbSql.AppendFormat(" where {0}={1}KEY", FnKey, ParameterToken);

            return sbSql.ToString();
        }
        private string GenerateSqlUpdateOrder()
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat("update {0} ", TableName);
            sbSql.AppendFormat(" set RORDER={0}ORDER1 ", ParameterToken);
            sbSql.AppendFormat(" where {0}={1}KEY", FnKey, ParameterToken);
            return sbSql.ToString();
        }
        #endregion

        #region 实现业务方法

        #region 修改数据

        public bool Insert(MyRole role, string order)
        {
            // A missing order rejects the insert before anything is written, and the role key is
            // left untouched.
            if (string.IsNullOrEmpty(order)) return false;
            if (role == null) return false;
            
            IDao dao = AppUtils.CurrentContext.Dao;

            // Key 0 means not yet assigned. A fresh key comes from UserDao.GetNextKey and is
            // written back onto the role, so the caller sees the stored key.
            if (role.Key == 0)
            {
                role.Key = UserDao.GetNextKey();
            }
            IDaParameter prmKey = dao.CreateParameter("KEY", DbType.Int32, role.Key);
            IDaParameter prmCode = dao.CreateParameter("CODE", DbType.String, role.Code);
            IDaParameter prmTitle = dao.CreateParameter("TITLE", DbType.String, role.Title);
            // The order value is bound as a string, matching how UpdateOrder binds it and how
            // GetOrder returns it.
            IDaParameter prmOrder = dao.CreateParameter("ORDER1", DbType.String, order);
            IDaParameter prmDescription = dao.CreateParameter("DESCRIPTION", DbType.String, role.Description);
            // Both flags are stored as 1 or 0.
            IDaParameter prmIsResposibility = dao.CreateParameter("ISRESPOSIBILITY", DbType.Int32, role.IsResponsibility ? 1 : 0);
            IDaParameter prmWorkFlow = dao.CreateParameter("USERINWORKFLOW", DbType.Int32, role.UseInWorkFlow ? 1 : 0);
            // Server code falls back in turn. It uses the role's own code if set. Otherwise it
            // uses the local server's code when multi-stage deploy is allowed. Failing both, it
            // uses an empty string.
            IDaParameter prmServerCode = dao.CreateParameter(FnServerCode, DbType.String, role.ServerCode == null ? (MSDManagerFactory.GetDataManageInstance()).AllowMultiStageDeploy ? MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString() : string.Empty : role.ServerCode.ToString());
            // Parameters are passed in the same order their placeholders appear in the SQL.
            dao.ExecuteNonQuery(_sqlInsert, prmKey, prmCode, prmTitle, prmOrder, prmDescription, prmIsResposibility, prmWorkFlow, prmServerCode);

            // Returns true whenever execution gets this far; the affected row count is not
            // checked.
            return true;
        }

        /// <summary>
        /// 修改职责信息。修改范围为除关键字、代码之外的信息。
        /// </summary>
        /// <param name="role">角色对象</param>
        /// <returns></returns>
        public bool Update(MyRole role)
        {
            if (role == null) return false;
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter prmKey = dao.CreateParameter("KEY", DbType.Int32, role.Key);
            IDaParameter prmCode = dao.CreateParameter("CODE", DbType.String, role.Code);
            IDaParameter prmTitle = dao.CreateParameter("TITLE", DbType.String, role.Title);
            IDaParameter prmDescription = dao.CreateParameter("DESCRIPTION", DbType.String, role.Description);
            IDaParameter prmIsResposibility = dao.CreateParameter("ISRESPOSIBILITY", DbType.Int32, role.IsResponsibility ? 1 : 0);
            IDaParameter prmWorkFlow = dao.CreateParameter("USERINWORKFLOW", DbType.Int32, role.UseInWorkFlow ? 1 : 0);

            // Key comes last because its placeholder sits in the where clause after the set list.
            dao.ExecuteNonQuery(_sqlUpdate, prmCode, prmTitle, prmDescription, prmIsResposibility, prmWorkFlow, prmKey);

            return true;
        }

        public bool Delete(int key)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter prmKey = dao.CreateParameter("KEY", DbType.Int32, key);
            // The row is deleted first, then a history entry naming the table and the RKEY value
            // is inserted for the deploy manager.
            dao.ExecuteNonQuery(_sqlDelete, prmKey);

            AuthorityDelHistory aduah = new AuthorityDelHistory();
            aduah.AD_TABLENAME = TableName;
            aduah.AddKeyValue(FnKey, key.ToString());
            MSDManagerFactory.GetDataManageInstance().AuthorityDelHistory.InsertHistory(aduah);

            return true;
        }

        #endregion

        #region 查询数据

        /// <summary>
        /// 判断键是否已存在。
        /// </summary>
        /// <returns>存在返回true，否则返回false。</returns>
        public bool IsRoleKey(int key)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter prmKey = dao.CreateParameter("KEY", DbType.Int32, key);
            object obj = dao.ExecuteScalar(_sqlIsRoleKey, prmKey);
            // A count of 0 gives false; any row with this key gives true.
            return Convert.ToInt32(obj) > 0;
        }
        public MyRole FindByKey(int key)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter prmKey = dao.CreateParameter("KEY", DbType.Int32, key);
            using (IDaReader reader = dao.ExecuteReader(_sqlFindByKey, prmKey))
            {
                // The reader is cast to IDataReader to call Read. Only the first row is used,
                // since RKEY selects at most the rows with that key.
                if (((System.Data.IDataReader)reader).Read())
                {
                    return GenerateRole(reader);
                }
                return null;
            }
        }
        public MyRole FindByCode(string code)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter prmCode = dao.CreateParameter("CODE", DbType.String, code);
            // Only the first matching row is returned; if several rows share a code, which one
            // comes first is up to the database.
            using (IDaReader reader = dao.ExecuteReader(_sqlFindByCode, prmCode))
            {
                if (((System.Data.IDataReader)reader).Read())
                {
                    return GenerateRole(reader);
                }
                return null;
            }
        }

        /// <summary>
        /// 判断roles是否已存在，输出存在的和不存在的角色
        /// </summary>
        /// <param name="roles"></param>
        /// <param name="existRoles"></param>
        /// <param name="newRoles"></param>
        internal void ExistOrNew(IList<Role> roles, out IList<Role> existRoles, out IList<Role> newRoles)
        {
            // Parameter names CODE0, CODE1, … match the placeholders produced by
            // GenerateSqlExistOrNew for the same count.
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter[] prms = new IDaParameter[roles.Count];
            for (int i = 0, l = roles.Count; i < l; i++)
            {
                prms[i] = dao.CreateParameter("CODE" + i, DbType.String, ((Actor)roles[i]).Code);
            }

            existRoles = new List<Role>();
            newRoles = new List<Role>();
            using (IDaReader reader = dao.ExecuteReader(GenerateSqlExistOrNew(roles.Count), prms))
            {
                while (((System.Data.IDataReader)reader).Read())
                {
                    // Existing roles are new objects built from the stored rows, not the caller's
                    // instances, so they carry the stored values.
                    existRoles.Add((Role)GenerateRole(reader));
                }
                // The loop variable is MyRole, so every element of roles must be a MyRole or the
                // cast throws.
                foreach (MyRole role in roles)
                {
                    // Membership is decided by Role's equality between a caller's object and a
                    // freshly loaded one.
                    if (!existRoles.Contains((Role)role))
                    {
                        newRoles.Add((Role)role);
                    }
                }
            }
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, in RORDER ascending order.
        /// </summary>
        public void GetAllRoles(IList roles)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            using (IDaReader reader = dao.ExecuteReader(_sqlGetAllRoles))
            {
                while (((System.Data.IDataReader)reader).Read())
                {
                    MyRole role = GenerateRole(reader);
                    if (role != null)
                    {
                        roles.Add(role);
                    }
                }
            }
        }
        public void GetAllRoleKeys(IList keys)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            using (IDaReader reader = dao.ExecuteReader(_sqlGetAllRoleKeys))
            {
                while (((System.Data.IDataReader)reader).Read())
                {
                    // Column 0 is RKEY, the only selected column.
                    keys.Add(Convert.ToInt32(((System.Data.IDataRecord)reader)[0]));
                }
            }
        }

        public string GetOrder(int key)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter prmKey = dao.CreateParameter("KEY", DbType.Int32, key);
            object obj = dao.ExecuteScalar(_sqlGetOrder, prmKey);
            // Null means no row with this key. A stored DBNull order is not null here and comes
            // back as an empty string through ToString.
            if (obj == null)
            {
                return null;
            }
            return obj.ToString();
        }

        #endregion

        #region 更新排序

        public bool UpdateOrder(int key, string order)
        {
            IDao dao = AppUtils.CurrentContext.Dao;

            IDaParameter prmOrder = dao.CreateParameter("ORDER1", DbType.String, order);
            IDaParameter prmKey = dao.CreateParameter("KEY", DbType.Int32, key);
            // Order is passed first and key second, following the set and where placeholders in
            // the SQL.
            dao.ExecuteNonQuery(_sqlUpdateOrder, prmOrder, prmKey);

            return true;
        }

        #endregion

        #endregion

        #region 内部方法

        /// <summary>
        /// 根据结果集产生职责对象。
        /// </summary>
        /// <param name="dr">数据库返回结果集</param>
        /// <returns>返回创建的职责对象</returns>
        internal static MyRole GenerateRole(IDataReader dr)
        {
            // Columns are read by name, so the reader must come from a select that includes every
            // column used below, including updatetime.
            if (dr == null) return null;

            //加载主键        
            object key = dr[FnKey];
            if (key is DBNull)
            {
                // A missing key or code stops loading with an exception, because the MyRole
                // constructor needs both.
                throw new NullReferenceException("职责数据错误：主键不能为空。");
            }

            //加载代码
            object code = dr[FnCode];
            if (code is DBNull)
            {
                throw new NullReferenceException("职责数据错误：代码不能为空。");
            }

            //加载名称
            object o = dr[FnTitle];
            // A null title becomes an empty name rather than null.
            string name = string.Empty;
            if (!(o is DBNull))
            {
                name = o.ToString();
            }

            //创建职责对象
            MyRole role = new MyRole(Convert.ToInt32(key), code.ToString(), name);

            if ((o = dr[FnDescription]) != DBNull.Value)
            {
                role.Description = o.ToString();
            }
            // IsResponsibility defaults to true on load when the stored column is empty.
            role.IsResponsibility = true;
            if ((o = dr[FnIsResponsibility]) != DBNull.Value)
            {
                // Any non-zero value counts as true here, unlike the workflow flag below, where
                // only 1 does.
                role.IsResponsibility = Convert.ToInt32(o) != 0;
            }
            if ((o = dr[FnWorkFlow]) != DBNull.Value)
            {
                // Left at the object's own default when the column is null.
                role.UseInWorkFlow = Convert.ToInt32(o) == 1;
            }
            // A null column still yields an empty ServerCode object, so roles loaded here never
            // have a null ServerCode; Insert's fallback applies only to roles built elsewhere.
            if ((o = dr[FnServerCode]) is DBNull)
            {
                role.ServerCode = new ServerCode(string.Empty);
            }
            else
            {
                role.ServerCode = new ServerCode(o.ToString());
            }

            // updatetime is not one of the column constants. A null value maps to
            // RolUser.ROLMinDateTime, and any other value is cast directly, so the column must
            // hold a DateTime.
            o = dr["updatetime"];
            if (o is DBNull) role.UpdateTime = RolUser.ROLMinDateTime;
            else role.UpdateTime = (DateTime)o;

            return role;
        }

        #endregion
    }
}
