/*
 * Runs SQL for one table, chosen by the constructor argument: either user-association rows or
 * token rows. The constructor fixes the table name and then pre-builds every SQL string once, both
 * user-association and token statements, against that one table name and the helper's parameter
 * prefix. Each public method binds named parameters through the context's IDao and runs one of the
 * stored statements. Most write and check methods catch exceptions and report false. The read and
 * check methods skip the database when the table name is empty.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Authority.SinlgPointLogin
{
    /// <summary>
    /// Authority DAO
    /// </summary>
    /// <remarks>
    /// 单点登录数据操作层，实现必要的操作
    /// </remarks>
    public class SinglePointLoginDao
    {
        /// <summary>
        /// 数据库名，单点登陆用户信息管理数据库
        /// </summary>
        private readonly string[] DbTableNames = new string[] { "SYS_SINGLEPOINTLOGIN" ,"SYS_SAVETOKEN" };

        /// <summary>
        /// ID字段
        /// </summary>
        private const string ID = "ID";
        /// <summary>
        /// 用户ID字段
        /// </summary>
        private const string YH_ID = "YH_ID";
        /// <summary>
        /// Token
        /// </summary>
        private const string TOKEN_VALUE = "TOKEN_VALUE";
        /// <summary>
        /// 用户名字段
        /// </summary>
        private const string YH_NAME = "YH_NAME";
        /// <summary>
        /// 关联ID字段
        /// </summary>
        private const string YHGL_ID = "YHGL_ID";

        /// <summary>
        /// 访问数据库
        /// </summary>
        private IDao dao = AppUtils.CurrentContext.Dao;
        /// <summary>
        /// 数据库名，单点登陆用户信息管理数据库
        /// </summary>
        private readonly string _dbTableName;
        /// <summary>
        /// Each read of this property builds a new DatabaseHelper from the current context, so the
        /// constructor creates one per SQL builder it calls.
        /// </summary>
        private static DatabaseHelper Helper { get { return new DatabaseHelper(AppUtils.CurrentContext); } }
        /// <summary>
        /// Static, so the cached prefix is shared by every instance once ParameterToken has been
        /// read.
        /// </summary>
        private static string _parameterToken;
        /// <summary>
        /// 参数前缀
        /// </summary>
        /// <remarks>
        /// sql语句中的对表的参数变量引用前缀，例如 @xxx
        /// </remarks>
        private string ParameterToken
        {
            // The getter fills the cache lazily; a null or empty cached value makes it ask the
            // helper again. The SQL builders below call Helper.ParameterToken directly instead of
            // this property.
            get
            {
                if (!string.IsNullOrEmpty(_parameterToken))
                    return _parameterToken;

                _parameterToken = Helper.ParameterToken;
                return _parameterToken;
            }
        }

        private readonly string _sqlDeleteUsersAssociationInfo;

        private string GenerateSqlDeleteUsersAssociationInfo()
        {
            // With table SYS_SINGLEPOINTLOGIN and prefix @, this yields "delete from
            // SYS_SINGLEPOINTLOGIN where ID = @ID".
            return string.Format("delete from {0} where ID = {1}ID", _dbTableName, Helper.ParameterToken);
        }

        private readonly string _sqlModifyUsersAssociationInfo;

        private string GenerateSqlModifyUsersAssociationInfo()
        {
            var s = new StringBuilder();

            s.AppendFormat("update {0} set ", _dbTableName);
            // Each placeholder is named after its column, so the result is "update T set YH_ID =
            // @YH_ID,YHGL_ID = @YHGL_ID,YH_NAME = @YH_NAME where ID = @ID".
            // ModifyUsersAssociationInfo must bind parameters with exactly these four names.
            s.AppendFormat("{1} = {0}{1},{2} = {0}{2},{3} = {0}{3} where {4} = {0}{4}", Helper.ParameterToken, YH_ID, YHGL_ID, YH_NAME, ID);

            return s.ToString();
        }

        private readonly string _sqlInsertUsersAssociationInfo;

        private string GenerateSqlInsertUsersAssociationInfo()
        {
            var s = new StringBuilder();

            // Argument {5} is the table and {0} the prefix, giving "insert into T
            // (ID,YH_ID,YH_NAME,YHGL_ID) values(@ID,@YH_ID,@YH_NAME,@YHGL_ID)".
            s.AppendFormat("insert into {5} ({1},{2},{3},{4}) values({0}{1},{0}{2},{0}{3},{0}{4})", Helper.ParameterToken, ID,
                YH_ID, YH_NAME, YHGL_ID, _dbTableName);

            return s.ToString();
        }

        private readonly string _sqlGetAid;

        private string GenerateSqlGetAid()
        {
            // The helper supplies the next-value expression for sequence emp_splsequence, and
            // selecting it from the one-row dual table returns a single new key.
            return string.Format("select {0} from {1}", Helper.GetNextSequenceValueSqlBySeqName("emp_splsequence"), "dual");
        }

        private readonly string _sqlGetUserAssociationInfo;

        private string GenerateSqlGetUserAssociationInfo()
        {
            // There is no where clause, so every row is returned. The column order ID, YH_ID,
            // YHGL_ID, YH_NAME is what GetUserAssociationInfo reads by index 0 to 3.
            return string.Format("select {0},{1},{2},{3} from {4}", ID, YH_ID, YHGL_ID, YH_NAME,
                _dbTableName);
        }

        private readonly string _sqlCheckUserInfo1;

        private string GenerateSqlCheckUserInfo1()
        {
            // Counts rows holding a given YH_ID. CheckUserInfo runs this first and then the ID
            // query below, binding the same YH_ID parameter to both.
            return string.Format("select count(*) from {2} where {1} = {0}{1}", Helper.ParameterToken, YH_ID,
                _dbTableName);
        }

        private readonly string _sqlCheckUserInfo2;

        private string GenerateSqlCheckUserInfo2()
        {
            return string.Format("select {3} from {2} where {1} = {0}{1}", Helper.ParameterToken, YH_ID, _dbTableName, ID);
        }

        private readonly string _sqlCheckGLYH_IDInfo1;

        private string GenerateSqlCheckGLYH_IDInfo1()
        {
            // This and the next statement mirror the YH_ID pair, but they match on YHGL_ID for
            // CheckGLYH_IDInfo.
            return string.Format("select count(*) from {2} where {1} = {0}{1}", Helper.ParameterToken, YHGL_ID, _dbTableName);
        }

        private readonly string _sqlCheckGLYH_IDInfo2;

        private string GenerateSqlCheckGLYH_IDInfo2()
        {
            return string.Format("select {3} from {2} where {1} = {0}{1}", Helper.ParameterToken, YHGL_ID, _dbTableName, ID);
        }

        private readonly string _sqlGetGLYH_ID;

        private string GenerateSqlGetGLYH_ID()
        {
            // This returns the YHGL_ID of every row with the given YH_ID, and GetGLYH_ID keeps the
            // value from the last row read.
            return string.Format("select {3} from {2} where {1} = {0}{1}", Helper.ParameterToken, YH_ID, _dbTableName,
                YHGL_ID);
        }

        private readonly string _sqlDeleteTokenInfo;

        private string GenerateSqlDeleteTokenInfo()
        {
            // Removes every row whose TOKEN_VALUE matches, so duplicate tokens are all deleted
            // together.
            return string.Format("delete from {2} where {1} = {0}{1}", Helper.ParameterToken, TOKEN_VALUE, _dbTableName);
        }

        private readonly string _sqlModifyTokenInfo;

        private string GenerateSqlModifyTokenInfo()
        {
            // The row is found by TOKEN_VALUE, its YH_ID is replaced, and DL_Time is restamped
            // with the database clock (sysdate) rather than the application's time.
            return string.Format("update {3} set {1} = {0}{1},DL_Time = sysdate where {2}={0}{2}", Helper.ParameterToken,
                YH_ID, TOKEN_VALUE, _dbTableName);
        }

        private readonly string _sqlInsertTokenInfo;

        private string GenerateSqlInsertTokenInfo()
        {
            // DL_Time is set by the database on insert, so TokenInfoServer.Date is never written
            // by this statement.
            return string.Format("insert into {3} ({1},{2},DL_Time) values({0}{1},{0}{2},sysdate)",
                Helper.ParameterToken, TOKEN_VALUE, YH_ID, _dbTableName);
        }

        private readonly string _sqlGetToken;

        private string GenerateSqlGetToken()
        {
            // The column order TOKEN_VALUE, YH_ID, DL_Time matches the indexes GetToken reads.
            return string.Format("select {0},{1},DL_Time from {2}", TOKEN_VALUE, YH_ID, _dbTableName);
        }

        private readonly string _sqlHaveToken;

        private string GenerateSqlHaveToken()
        {
            // HaveToken treats any count other than "0" as meaning the token is present.
            return string.Format("select count(*) from {2} where {1} = {0}{1}", Helper.ParameterToken, TOKEN_VALUE,
                _dbTableName);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <remarks>
        /// 根据用户传入的数据库名，生成各种对应的SQL语句
        /// </remarks>
        // ReSharper disable once TooManyDeclarations
        public SinglePointLoginDao(string DbName)
        {
            // Any other name leaves the table name empty. The SQL is still built with no table
            // name, the read and check methods then skip the database, and the write methods do
            // not check it.
            if (DbName == "SYS_SINGLEPOINTLOGIN")
                _dbTableName = DbTableNames[0];
            else if (DbName == "SYS_SAVETOKEN")
                _dbTableName = DbTableNames[1];
            else
                _dbTableName = "";

            // Every builder reads _dbTableName, so the table name must be set above before these
            // calls run.
            _sqlDeleteUsersAssociationInfo = GenerateSqlDeleteUsersAssociationInfo();
            _sqlModifyUsersAssociationInfo = GenerateSqlModifyUsersAssociationInfo();
            _sqlInsertUsersAssociationInfo = GenerateSqlInsertUsersAssociationInfo();
            _sqlGetAid = GenerateSqlGetAid();
            _sqlGetUserAssociationInfo = GenerateSqlGetUserAssociationInfo();
            _sqlCheckUserInfo1 = GenerateSqlCheckUserInfo1();
            _sqlCheckUserInfo2 = GenerateSqlCheckUserInfo2();
            _sqlCheckGLYH_IDInfo1 = GenerateSqlCheckGLYH_IDInfo1();
            _sqlCheckGLYH_IDInfo2 = GenerateSqlCheckGLYH_IDInfo2();
            _sqlGetGLYH_ID = GenerateSqlGetGLYH_ID();

            _sqlDeleteTokenInfo = GenerateSqlDeleteTokenInfo();
            _sqlModifyTokenInfo = GenerateSqlModifyTokenInfo();
            _sqlInsertTokenInfo = GenerateSqlInsertTokenInfo();
            _sqlGetToken = GenerateSqlGetToken();
            _sqlHaveToken = GenerateSqlHaveToken();
        }

        /// <summary>
        /// 删除用户管理表信息
        /// </summary>
        /// <param name="aId">序号</param>
        /// <returns>成功与否</returns>
        public bool DeleteUsersAssociationInfo(string aId)
        {
            // The parameter is created outside the try, so a failure here propagates instead of
            // returning false.
            var parameter = dao.CreateParameter(ID, DbType.String, aId);
            try
            {
                // The number of affected rows is not checked, so deleting an ID that does not
                // exist still returns true.
                dao.ExecuteNonQuery(_sqlDeleteUsersAssociationInfo, parameter);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 修改用户管理表信息
        /// </summary>
        /// <param name="aServer">用户管理表信息ser</param>
        /// <returns>成功与否</returns>
        public bool ModifyUsersAssociationInfo(SinglePointLoginServer aServer)
        {
            // The four parameter names match the placeholders in the update statement. ID selects
            // the row and the other three overwrite its columns.
            var parameter = new[]
			{
				dao.CreateParameter(YH_ID, DbType.String, aServer.YH_ID),
				dao.CreateParameter(YHGL_ID, DbType.String, aServer.YHGL_ID),
				dao.CreateParameter(YH_NAME, DbType.String, aServer.YH_NAME),
				dao.CreateParameter(ID, DbType.String, aServer.ID)
			};
            try
            {
                dao.ExecuteNonQuery(_sqlModifyUsersAssociationInfo, parameter);
                return true;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 录入用户管理表信息
        /// </summary>
        /// <param name="aServer">用户管理表信息ser</param>
        /// <returns>成功与否</returns>
        /// <remarks>
        /// 其实是先增加一个唯一ID的方式生成主键
        /// </remarks>
        public bool InsertUsersAssociationInfo(SinglePointLoginServer aServer)
        {
            // The key is fetched before the try, so a sequence failure throws to the caller.
            // aServer.ID is ignored, and the new row's key is this sequence value, bound as a
            // string.
            var gid = Convert.ToInt32(dao.ExecuteScalar(_sqlGetAid));
            var parameter = new[]
			{
				dao.CreateParameter(YH_ID, DbType.String, aServer.YH_ID),
				dao.CreateParameter(YHGL_ID, DbType.String, aServer.YHGL_ID),
				dao.CreateParameter(YH_NAME, DbType.String, aServer.YH_NAME),
				dao.CreateParameter(ID,DbType.String,gid)
			};
            try
            {
                dao.ExecuteNonQuery(_sqlInsertUsersAssociationInfo, parameter);
                return true;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取用户管理表信息
        /// </summary>
        /// <returns>用户管理表信息（List）</returns>
        public List<SinglePointLoginServer> GetUserAssociationInfo()
        {
            var serverLst = new List<SinglePointLoginServer>();
            // An empty table name returns an empty list without querying. Exceptions from the
            // reader are not caught here.
            if (_dbTableName != "")
            {
                using (var dataReader = dao.ExecuteReader(_sqlGetUserAssociationInfo))
                {
                    while (dataReader.Read())
                    {
                        // A DBNull column becomes an empty string through ToString.
                        var p = new SinglePointLoginServer
                        {
                            ID = dataReader[0].ToString(),
                            YH_ID = dataReader[1].ToString(),
                            YHGL_ID = dataReader[2].ToString(),
                            YH_NAME = dataReader[3].ToString()
                        };
                        serverLst.Add(p);
                    }
                }
            }
            return serverLst;
        }

        /// <summary>
        /// 检查录入或修改的用户名ID是否在数据库中已经存在
        /// </summary>
        /// <param name="aYH_ID">用户名ID</param>
        /// <param name="act">要录入或修改ID操作</param>
        /// <param name="id">原用户名ID</param>
        /// <returns>TRUE合法，FALSE不合法</returns>
        public bool CheckUserInfo(string aYH_ID, string act, string id)
        {
            // Example trace: with act "append", a count above 0 gives false and a count of 0 ends
            // the loop and gives true. With act "update", a count of 0 gives true. Otherwise the
            // first ID stored for that YH_ID is compared with id, so a stored "7" against id "7"
            // gives true and against "9" gives false. Any other act gives true, an exception gives
            // false and an empty table name gives true.
            if (_dbTableName != "")
            {
                try
                {
                    var parameter = dao.CreateParameter(YH_ID, DbType.String, aYH_ID);
                    using (var dataReader = dao.ExecuteReader(_sqlCheckUserInfo1, parameter))
                    {
                        while (dataReader.Read())
                        {
                            // For "append" the count is compared as the text "0", while the
                            // "update" branch converts it to an integer.
                            if ((act == "append") && (dataReader[0].ToString() != "0"))
                            {
                                return false;
                            }
                            // Acts other than "update" skip the rest of the loop body and fall
                            // through to the final return true.
                            if (act != "update") continue;
                            if (Convert.ToInt32(dataReader[0]) == 0)
                            {
                                return true;
                            }
                            using (var dataReaderId = dao.ExecuteReader(_sqlCheckUserInfo2, parameter))
                            {
                                // Only the first returned ID is compared, because both branches
                                // return on the first row.
                                while (dataReaderId.Read())
                                {
                                    if (dataReaderId[0].ToString() == id)
                                    {
                                        return true;
                                    }
                                    return false;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 检查录入或修改的用户关联ID是否在数据库中已经存在
        /// </summary>
        /// <param name="aYHGL_ID">用户关联ID</param>
        /// <param name="act">要录入或修改ID操作</param>
        /// <param name="id">原用户关联ID</param>
        /// <returns>TRUE合法，FALSE不合法</returns>
        public bool CheckGLYH_IDInfo(string aYHGL_ID, string act, string id)
        {
            // This follows the same act rules as CheckUserInfo, but it counts and compares rows by
            // YHGL_ID instead of YH_ID.
            if (_dbTableName != "")
            {
                try
                {
                    var parameter = dao.CreateParameter(YHGL_ID, DbType.String, aYHGL_ID);
                    using (var dataReader = dao.ExecuteReader(_sqlCheckGLYH_IDInfo1, parameter))
                    {
                        while (dataReader.Read())
                        {
                            if ((act == "append") && (dataReader[0].ToString() != "0"))
                            {
                                return false;
                            }
                            if (act != "update") continue;
                            if (Convert.ToInt32(dataReader[0]) == 0)
                            {
                                return true;
                            }
                            using (var dataReaderId = dao.ExecuteReader(_sqlCheckGLYH_IDInfo2, parameter))
                            {
                                while (dataReaderId.Read())
                                {
                                    if (dataReaderId[0].ToString() == id)
                                    {
                                        return true;
                                    }
                                    return false;
                                }
                            }
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// 根据用户姓名ID获取用户关联ID
        /// </summary>
        /// <param name="id">用户姓名ID</param>
        /// <returns>用户关联ID</returns>
        public string GetGLYH_ID(string id)
        {
            // The result stays null when the table name is empty or no row matches the given
            // YH_ID.
            string strID = null;
            if (_dbTableName != "")
            {
                try
                {
                    var dataBaseParameter = dao.CreateParameter(YH_ID, DbType.String, id);
                    using (var dataReader = dao.ExecuteReader(_sqlGetGLYH_ID, dataBaseParameter))
                    {
                        while (dataReader.Read())
                        {
                            // DBNull.Value is not null, so a NULL column passes this check and
                            // sets strID to an empty string.
                            if (dataReader[0] != null)
                            {
                                strID = dataReader[0].ToString();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Unlike the check methods, database errors are passed on to the caller here.
                    throw ex;
                }
            }
            return strID;
        }

        /// <summary>
        /// 根据Token删除Token信息
        /// </summary>
        /// <param name="value">token</param>
        /// <returns></returns>
        public bool DeleteTokenInfo(string value)
        {
            // Deleting a token that is not stored still returns true, because affected rows are
            // not counted.
            var parameter = dao.CreateParameter(TOKEN_VALUE, DbType.String, value);
            try
            {
                dao.ExecuteNonQuery(_sqlDeleteTokenInfo, parameter);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 修改Token信息
        /// </summary>
        /// <param name="aServer">Token信息Server</param>
        /// <returns></returns>
        public bool ModifyTokenInfo(TokenInfoServer aServer)
        {
            // TOKEN_VALUE locates the row and YH_ID is the new value. When no row holds the token,
            // nothing changes and the method still returns true.
            var parameter = new[]
			{
				dao.CreateParameter(YH_ID, DbType.String, aServer.YH_ID), // :YH_ID
				dao.CreateParameter(TOKEN_VALUE, DbType.String, aServer.Token)//:TOKEN_VALUE
			};
            try
            {
                dao.ExecuteNonQuery(_sqlModifyTokenInfo, parameter);
                return true;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 录入Token信息
        /// </summary>
        /// <param name="aServer">Token信息Server</param>
        /// <returns></returns>
        public bool InsertTokenInfo(TokenInfoServer aServer)
        {
            var parameter = new[]
			{
				dao.CreateParameter(TOKEN_VALUE, DbType.String, aServer.Token), 
				dao.CreateParameter(YH_ID, DbType.String, aServer.YH_ID), //:YH_ID
			};
            // Any exception from the insert is caught and reported as false.
            try
            {
                dao.ExecuteNonQuery(_sqlInsertTokenInfo, parameter);
                return true;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 获取Token信息
        /// </summary>
        /// <returns></returns>
        public List<TokenInfoServer> GetToken()
        {
            var serverLst = new List<TokenInfoServer>();
            // An empty table name yields an empty list. A failure while reading propagates,
            // because there is no catch here.
            if (_dbTableName != "")
            {
                using (var dataReader = dao.ExecuteReader(_sqlGetToken))
                {
                    while (dataReader.Read())
                    {
                        var p = new TokenInfoServer
                        {
                            Token = dataReader[0].ToString(),
                            YH_ID = dataReader[1].ToString(),
                            Date = Convert.ToDateTime(dataReader[2])
                        };
                        serverLst.Add(p);
                    }
                }
            }
            return serverLst;
        }

        /// <summary>
        /// 检查Token值是否存在
        /// </summary>
        /// <param name="token">Token值</param>
        /// <returns></returns>
        public bool HaveToken(string token)
        {
            // The result is true only when the count is non-zero. An empty table name, a zero
            // count or any exception gives false.
            if (_dbTableName != "")
            {
                try
                {
                    var parameter = dao.CreateParameter(TOKEN_VALUE, DbType.String, token);
                    // This uses AppUtils.CurrentContext.Dao at call time rather than the dao field
                    // captured when the instance was created.
                    using (var dataReader = AppUtils.CurrentContext.Dao.ExecuteReader(_sqlHaveToken, parameter))
                    {
                        while (dataReader.Read())
                        {
                            if (dataReader[0].ToString() != "0")
                            {
                                return true;
                            }
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }
            return false;
        }
    }
}
