/*
 * Reads and writes user accounts kept in two tables: a main user table, and a side table that
 * shares the user key and holds the leader mobile phone. The constructor builds every fixed SQL
 * statement once. It uses a named-parameter prefix cached for the whole process and a database
 * timestamp expression cached per instance. Public methods bind parameters whose names must match
 * the placeholders in those statements, then run them through the current context's data access
 * object. Writes touch the main table first and the side table second. Reads join the two tables
 * and turn each row into a RolUser through GenerateUser.
 */
using System;
using System.Text;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.MultiStageDeploy.DataDefine;

namespace CaltaFen.ROL.Authority.ActorDao
{
    /// <summary>
    /// Data access for users. Every method takes AppUtils.CurrentContext.Dao at call time and keeps
    /// no connection of its own, so one instance can serve any context that is current when a
    /// method runs.
    /// </summary>
    public class UserDao
    {
        #region constant

        /// <summary>
        /// Table and column names. Most statements below spell their column lists inline, so
        /// changing a constant here only affects the code that uses the constant, chiefly the
        /// column reads in GenerateUser.
        /// </summary>
        internal const string TableNameUsers = "SYS_USERS";
        internal const string TableNameUserInformation = "SYS_USERINFORMATION";
        internal const string Fn_U_Key = "UKEY";
        internal const string Fn_U_Code = "UCODE";
        internal const string Fn_U_Title = "UTITLE";
        internal const string Fn_U_PassWord = "UPASSWORD";
        internal const string Fn_U_Order = "UORDER";

        internal const string Fn_U_StartTime = "UACTIVESTARTTIME";
        internal const string Fn_U_StopTime = "UACTIVESTOPTIME";

        internal const string Fn_U_IsLock = "UISLOCKED";
        internal const string Fn_U_LoginLock = "ULOGINLOCKED";
        internal const string Fn_U_MemberLink = "UMEMBERLINK";
        internal const string Fn_U_BindClient = "UBINDCLIENT";
        internal const string Fn_U_LockTime = "ULOCKTIME";
        internal const string Fn_U_LoginErrorTimes = "ULOGINERRORTIMES";
        internal const string Fn_U_AllowChangePwd = "UALLOWCHANGEPWD";
        internal const string Fn_U_MobilePhone = "UMOBILPHONE";
        internal const string Fn_U_Email = "UEMAIL";
        internal const string Fn_U_Type = "UTYPE";
        internal const string Fn_U_ServerCode = "SERVERCODE";
        internal const string Fn_U_UpdateTime = "UPDATETIME";

        internal const string Fn_UI_Key = "UI_KEY";
        internal const string Fn_UI_LeaderMobilePhone = "UI_LeaderMobilePhone";
        internal const string Fn_UI_UpdateTime = "UPDATETIME";

        /// <summary>
        /// Shared by all instances once it is filled. An empty value is never cached, so it is
        /// asked for again on the next access.
        /// </summary>
        private static string _parameterToken = null;
        /// <summary>
        /// Cached per instance, unlike the parameter prefix, and pasted into SQL text as an
        /// expression rather than bound as a parameter.
        /// </summary>
        private string _dataBaseTimestamp = null;

        private readonly string _sqlInsert1;
        private readonly string _sqlInsert2;
        private readonly string _sqlUpdate1;
        private readonly string _sqlUpdate2;
        private readonly string _sqlDelete1;
        private readonly string _sqlDelete2;
        private readonly string _sqlIskey;
        private readonly string _sqlFindByKey;
        private readonly string _sqlFindByCode;
        private readonly string _sqlFindUsersByCode;
        private readonly string _sqlGetAllUser;
        private readonly string _sqlGetAllUserKeys;
        private readonly string _sqlGetFlitrateUserKeys;
        private readonly string _sqlGetAllUsersCount;
        private readonly string _sqlSearch;
        private readonly string _sqlUpdateOrder;
        /// <summary>
        /// Static, yet assigned by every constructor call, so the static GetNextKey can use it only
        /// after at least one UserDao has been created.
        /// </summary>
        private static string _sqlGetNextKey;
        private readonly string _sqlClearErrorTimes;

        private readonly string _sqlFindByRowNum;//根据序号查询
        private readonly string _sqlGetUserCount;//查询count数
        private readonly string _sqlGetUsersByKeys;//根据关键字查询
        #endregion

        /// <summary>
        /// Builds a new helper on every access. The two cached properties below exist so this
        /// construction is not repeated for each statement.
        /// </summary>
        static private CaltaFen.Library.DAO.DatabaseHelper Helper
        {
            get
            {
                return new CaltaFen.Library.DAO.DatabaseHelper(AppUtils.CurrentContext);
            }
        }

        /// <summary>
        /// Prefix put in front of every placeholder name, for example {prefix}KEY. The names passed
        /// to CreateParameter leave the prefix out, so they must equal the text that follows it.
        /// </summary>
        private static string ParameterToken
        {
            get
            {
                if (!string.IsNullOrEmpty(_parameterToken))
                    return _parameterToken;
                _parameterToken = Helper.ParameterToken;
                return _parameterToken;
            }
        }

        /// <summary>
        /// Database-side expression for "now". The insert and update statements embed it directly
        /// as the UPDATETIME value.
        /// </summary>
        private string DataBaseTimestamp
        {
            get
            {
                if (!string.IsNullOrEmpty(_dataBaseTimestamp))
                    return _dataBaseTimestamp;
                _dataBaseTimestamp = Helper.DataBaseTimestamp;
                return _dataBaseTimestamp;
            }
        }

        /// <summary>
        /// Builds all fixed statements in one pass. The first generator to run triggers the helper
        /// lookups for ParameterToken and DataBaseTimestamp, so constructing an instance needs a
        /// usable current context.
        /// </summary>
        public UserDao()
        {
            _sqlInsert1 = GenerateSqlInsert1();
            _sqlInsert2 = GenerateSqlInsert2();
            _sqlUpdate1 = GenerateSqlUpdate1();
            _sqlUpdate2 = GenerateSqlUpdate2();
            _sqlDelete1 = GenerateSqlDelete1();
            _sqlDelete2 = GenerateSqlDelete2();
            _sqlIskey = GenerateSqlIskey();
            _sqlFindByKey = GenerateSqlFindByKey();
            _sqlFindByCode = GenerateSqlFindByCode();
            _sqlFindUsersByCode = GenerateSqlFindUsersByCode();
            _sqlGetAllUser = GenerateSqlGetAllUser();
            _sqlGetAllUserKeys = GenerateSqlGetAllUserKeys();
            _sqlGetFlitrateUserKeys = GenerateSqlGetFlitrateUserKeys();
            _sqlGetAllUsersCount = GenerateSqlGetAllUsersCount();
            _sqlSearch = GenerateSqlSearch();
            _sqlUpdateOrder = GenerateSqlUpdateOrder();
            _sqlGetNextKey = GenerateSqlGetNextKey();
            _sqlClearErrorTimes = GenerateSqlClearErrorTimes();
            _sqlFindByRowNum = GenerateSqlFindByRowNum();
            _sqlGetUserCount = GenerateSqlGetUserCount();
            _sqlGetUsersByKeys = GenerateSqlGetUsersByKeys();
        }

        #region sql script

        /// <summary>
        /// Placeholder names here differ from the column names (TITLE, ORDER1, MENBERLINK,
        /// BINDCLINT, SMALLCODE and others). They must stay identical to the names Insert passes to
        /// CreateParameter, or binding fails. The three dates arrive as strings, and each one is
        /// wrapped by Helper.ToDateSql with the format that matches the string Insert produces.
        /// UPDATETIME takes the timestamp expression, not a parameter.
        /// </summary>
        private string GenerateSqlInsert1()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat(
                "insert into {0}(UKEY,UCODE,UTITLE,UPASSWORD,UORDER,UACTIVESTARTTIME,UACTIVESTOPTIME," +
                "UISLOCKED,ULOGINLOCKED,UMEMBERLINK,UBINDCLIENT,ULOCKTIME,ULOGINERRORTIMES,UALLOWCHANGEPWD," +
                "UCODE_SMALL,UMOBILPHONE,UEMAIL,UTYPE,SERVERCODE,UPDATETIME) ",
                TableNameUsers)
                .AppendFormat(
                " values({0}UKEY, {0}UCODE, {0}TITLE, {0}UPASSWORD, {0}ORDER1, ",
                ParameterToken)
                .Append(Helper.ToDateSql(ParameterToken + "STARTTIME", CaltaFen.Library.DAO.DateFormatString.YearToDay, true)).Append(", ")
                .Append(Helper.ToDateSql(ParameterToken + "STOPTIME", CaltaFen.Library.DAO.DateFormatString.YearToDay, true))
                .AppendFormat(
                ",  {0}ISLOCKED, {0}LOGINLOCKED, {0}MENBERLINK, {0}BINDCLINT, ",
                ParameterToken).Append(Helper.ToDateSql(ParameterToken + "LOCKEDTIME", CaltaFen.Library.DAO.DateFormatString.YearToSecond, true))
                .AppendFormat(", {0}ERRORLOGINTIMES, {0}ALLOWCHANGEPWD, {0}SMALLCODE, {0}MOBILEPHONE, {0}EMAIL, {0}UTYPE, {0}SERVERCODE, {1})",
                ParameterToken, DataBaseTimestamp);
            return sql.ToString();
        }

        /// <summary>
        /// The side-table row gets the same key as the main row, which is what the left joins in
        /// every read rely on.
        /// </summary>
        private string GenerateSqlInsert2()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("insert into ").Append(TableNameUserInformation)
                .Append(" (").Append(Fn_UI_Key).Append(",").Append(Fn_UI_LeaderMobilePhone).Append(",")
                .Append("UPDATETIME")
                .AppendFormat(") values ({0}UKEY, {0}LEADERMOBILEPHONE, {1})",
                    ParameterToken, DataBaseTimestamp);
            return sql.ToString();
        }

        /// <summary>
        /// The password, the order, the login-locked flag and the member link are not in the SET
        /// list, so Update leaves those columns as they are. The password changes only through
        /// ChangePassWord and the order only through UpdateOrder.
        /// </summary>
        private string GenerateSqlUpdate1()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(string.Format("update {0} ", TableNameUsers))
                .AppendFormat(" set uCode={0}UCODE, uTitle={0}TITLE, ",
                    ParameterToken)
                .AppendFormat(" uActiveStartTime={0}, ",
                    Helper.ToDateSql(ParameterToken + "STARTTIME", CaltaFen.Library.DAO.DateFormatString.YearToDay, true))
                .AppendFormat(" uActiveStopTime={0}, ",
                    Helper.ToDateSql(ParameterToken + "STOPTIME", CaltaFen.Library.DAO.DateFormatString.YearToDay, true))
                .AppendFormat(" uislocked={0}ISLOCKED, uBindClient={0}BINDCLINT, ",
                    ParameterToken)
                .AppendFormat(" uLocktime={0}, ",
                    Helper.ToDateSql(
                        ParameterToken + "LOCKEDTIME", CaltaFen.Library.DAO.DateFormatString.YearToSecond, true))
                .AppendFormat(" uLoginErrorTimes={0}ERRORLOGINTIMES, ",
                    ParameterToken)
                .AppendFormat(" uAllowChangePwd={0}ALLOWCHANGEPWD, ",
                    ParameterToken)
                .AppendFormat(" ucode_small={0}SMALLCODE, ",
                    ParameterToken)
                .AppendFormat(" UMOBILPHONE={0}MOBILEPHONE, ",
                    ParameterToken)
                .AppendFormat(" UEMAIL={0}EMAIL, ",
                    ParameterToken)
                .AppendFormat(" UTYPE={0}UTYPE, ",
                    ParameterToken)
                .AppendFormat(" SERVERCODE={0}SERVERCODE ",
                    ParameterToken)
                .AppendFormat(" where uKey={0}UKEY",
                    ParameterToken);

            return sql.ToString();
        }

        /// <summary>
        /// Refreshes UPDATETIME only on the side table. The main table's UPDATETIME is written at
        /// insert time and is not touched by this update.
        /// </summary>
        private string GenerateSqlUpdate2()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("update ").Append(TableNameUserInformation)
                .Append(" set ").Append(Fn_UI_LeaderMobilePhone)
                .AppendFormat(" = {0}LEADERMOBILEPHONE, ", ParameterToken)
                .Append("UPDATETIME")
                .AppendFormat(" = {0} where ", DataBaseTimestamp)
                .Append(Fn_UI_Key).AppendFormat(" = {0}UKEY", ParameterToken);
            return sql.ToString();
        }

        /// <summary>
        /// Builds an IN list with one placeholder per code, numbered from zero. For userCount 3 it
        /// yields {prefix}CODE0,{prefix}CODE1,{prefix}CODE2; the loop leaves a trailing comma,
        /// which Remove drops before the closing parenthesis. It compares against u.ucode exactly,
        /// not the lowercase column.
        /// </summary>
        private string GenerateSqlExistOrNew(int userCount)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select * from {0} u left join {1} ui on u.uKey = ui.UI_KEY where u.ucode in (",
                TableNameUsers, TableNameUserInformation);
            for (int i = 0; i < userCount; i++)
            {
                sql.AppendFormat("{0}CODE{1},", ParameterToken, i);
            }
            sql.Remove(sql.Length - 1, 1);
            sql.Append(")");
            return sql.ToString();
        }

        /// <summary>
        /// Both delete statements use the same KEY placeholder, so Delete binds a fresh parameter
        /// with that name for each.
        /// </summary>
        private string GenerateSqlDelete1()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("delete from ").Append(TableNameUsers)
                .Append(" where uKey")
                .AppendFormat(" = {0}KEY",
                    ParameterToken);
            return sql.ToString();
        }

        private string GenerateSqlDelete2()
        {
            StringBuilder sql = new StringBuilder();
            sql.Append("delete from ").Append(TableNameUserInformation)
                .Append(" where ").Append(Fn_UI_Key)
                .AppendFormat(" = {0}KEY",
                    ParameterToken);
            return sql.ToString();
        }

        /// <summary>
        /// Counts rows with the key; Iskey only checks whether that count is above zero.
        /// </summary>
        private string GenerateSqlIskey()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select count(*) from {0} ",
                    TableNameUsers)
                .AppendFormat(" where uKey={0}KEY",
                    ParameterToken);
            return sql.ToString();
        }

        /// <summary>
        /// Left join, so a user without a side-table row still comes back, with null side-table
        /// columns that GenerateUser turns into an empty leader phone.
        /// </summary>
        private string GenerateSqlFindByKey()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select * from {0} u left join {1} ui ",
                TableNameUsers, TableNameUserInformation)
                .AppendFormat(" on u.uKey = ui.UI_KEY where u.uKey={0}KEY",
                    ParameterToken);
            return sql.ToString();
        }

        /// <summary>
        /// Matches against the stored lowercase copy of the code, so callers must pass the code
        /// already lowercased. Both FindByCode overloads do this.
        /// </summary>
        private string GenerateSqlFindByCode()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select * from {0} u left join {1} ui ",
                    TableNameUsers, TableNameUserInformation)
                .AppendFormat(" on u.uKey = ui.UI_KEY where ucode_small={0}CODE",
                    ParameterToken);
            return sql.ToString();
        }
        /// <summary>
        /// Same statement text as the single-user lookup. FindUsersByCode reads every matching row
        /// instead of only the first.
        /// </summary>
        private string GenerateSqlFindUsersByCode()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select * from {0} u left join {1} ui ",
                    TableNameUsers, TableNameUserInformation)
                .AppendFormat(" on u.uKey = ui.UI_KEY where ucode_small={0}CODE",
                    ParameterToken);
            return sql.ToString();
        }

        /// <summary>
        /// Rows come back ordered by uOrder, and every list-building method here keeps that order
        /// when appending.
        /// </summary>
        private string GenerateSqlGetAllUser()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select * from {0} u left join {1} ui on u.uKey = ui.UI_KEY",
                    TableNameUsers, TableNameUserInformation)
                .AppendFormat(" order by uOrder ASC");
            return sql.ToString();
        }

        private string GenerateSqlGetAllUserKeys()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select uKey from {0} ",
                    TableNameUsers)
                .AppendFormat(" order by uOrder ASC");
            return sql.ToString();
        }

        /// <summary>
        /// One named parameter is used against three columns. The caller supplies the % wildcards,
        /// so any substring of the code, title or lowercase code matches.
        /// </summary>
        private string GenerateSqlGetFlitrateUserKeys()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select uKey from {0} ",
                    TableNameUsers)
                .AppendFormat(" where (uCode like {0}{1} or uTitle like {0}{1} or ucode_small like {0}{1})",
                    ParameterToken, "FILTERSTRING")
                .AppendFormat(" order by uOrder ASC");
            return sql.ToString();
        }

        private string GenerateSqlGetAllUsersCount()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select count(*) from {0} ",
                    TableNameUsers);
            return sql.ToString();
        }

        /// <summary>
        /// Same filter as the key search, but it returns full joined rows and uses the STR
        /// placeholder name.
        /// </summary>
        private string GenerateSqlSearch()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select * from {0} u left join {1} ui ",
                    TableNameUsers, TableNameUserInformation)
                .AppendFormat(" on u.uKey = ui.UI_KEY where (uCode like {0}{1} or uTitle like {0}{1} or ucode_small like {0}{1}) ",
                    ParameterToken, "STR")
                .AppendFormat(" order by uOrder ASC");
            return sql.ToString();
        }

        /// <summary>
        /// Order values are bound as strings, so uOrder sorting follows the column's type in the
        /// database, not numeric order of the input.
        /// </summary>
        private string GenerateSqlUpdateOrder()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("update {0} ",
                    TableNameUsers)
                .AppendFormat(" set uOrder={0}ORDER1 ",
                    ParameterToken)
                .AppendFormat(" where uKey={0}KEY", ParameterToken);
            return sql.ToString();
        }

        /// <summary>
        /// Selects the next value of the ACTORKEY sequence through a one-row select from dual. The
        /// helper supplies the sequence expression syntax.
        /// </summary>
        private static string GenerateSqlGetNextKey()
        {
            return "select " + Helper.GetNextSequenceValueSql("ACTORKEY") + " from dual";
        }

        /// <summary>
        /// Resets the failed-login counter to zero and leaves the lock flags and lock time
        /// untouched.
        /// </summary>
        private static string GenerateSqlClearErrorTimes()
        {
            return string.Format("update {0} set uLoginErrorTimes = 0 where ukey = {1}USERKEY"
                , TableNameUsers, ParameterToken);
        }

        /// <summary>
        /// Returns the user at a 1-based position in uOrder order. The innermost query sorts all
        /// users, ROWNUM &lt;= NUM keeps the first NUM of them, those are re-sorted descending, and
        /// the outer ROWNUM &lt;= 1 takes the last of the kept rows. For NUM 3 with users A, B, C,
        /// D in order, rows A, B, C are kept, the reversed list starts with C, and C is returned.
        /// </summary>
        private static string GenerateSqlFindByRowNum()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select * from ( SELECT * FROM (select * from {0} u left join {1} ui on u.uKey = ui.UI_KEY order by uOrder asc) WHERE ROWNUM <= {2}NUM order by rownum desc) where rownum <=1",
                    TableNameUsers, TableNameUserInformation, ParameterToken);
            return sql.ToString();
        }

        private static string GenerateSqlGetUserCount()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select count(*) from {0} ",
                    TableNameUsers);
            return sql.ToString();
        }

        /// <summary>
        /// Leaves a literal {0} in the text. GetUsersByKeys fills it later through string.Format
        /// with each batch's placeholder list, which works because the template has no other
        /// braces.
        /// </summary>
        private static string GenerateSqlGetUsersByKeys()
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("select * from {0} u left join {1} ui on u.uKey = ui.UI_KEY where u.ukey in ({2}) order by uOrder asc",
                    TableNameUsers, TableNameUserInformation, "{0}");
            return sql.ToString();
        }

        #endregion

        #region method

        /// <summary>
        /// Adds a user to both tables and always returns true. A failure comes back as an exception
        /// from the data access call. CheckUserTime runs first and may change the caller's dates,
        /// and a zero key is replaced with a new sequence value that is written back into user.Key.
        /// </summary>
        public bool Insert(RolUser user, string order)
        {
            CheckUserTime(user);

            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = new IDaParameter[19];
            if (user.Key == 0)
                user.Key = GetNextKey();
            parameters[0] = dao.CreateParameter(Fn_U_Key, DbType.Int32, user.Key);
            parameters[1] = dao.CreateParameter(Fn_U_Code, DbType.String, user.Code);
            parameters[2] = dao.CreateParameter("TITLE", DbType.String, user.Title);
            // The stored value is the encrypted password; GenerateUser decrypts it on read.
            parameters[3] = dao.CreateParameter(Fn_U_PassWord, DbType.String, PassWordEncrypt.DesEncryptMethod(user.Password));
            parameters[4] = dao.CreateParameter("ORDER1", DbType.String, order);
            // Dates are sent as text in the same format that the statement's ToDateSql wrapping
            // expects: day precision for the active range, second precision for the lock time.
            parameters[5] = dao.CreateParameter("STARTTIME", DbType.String, user.ActiveStartTime.ToString("yyyy-MM-dd"));
            parameters[6] = dao.CreateParameter("STOPTIME", DbType.String, user.ActiveStopTime.ToString("yyyy-MM-dd"));
            parameters[7] = dao.CreateParameter("ISLOCKED", DbType.Int32, user.IsLocked ? 1 : 0);
            parameters[8] = dao.CreateParameter("LOGINLOCKED", DbType.Int32, user.LoginLocked ? 1 : 0);
            parameters[9] = dao.CreateParameter("MENBERLINK", DbType.String, user.MemberLink);
            parameters[10] = dao.CreateParameter("BINDCLINT", DbType.String, user.BindClients);
            parameters[11] = dao.CreateParameter("LOCKEDTIME", DbType.String, user.LockTime.ToString("yyyy-MM-dd HH:mm:ss"));
            parameters[12] = dao.CreateParameter("ERRORLOGINTIMES", DbType.Int32, user.LoginErrorTimes);
            parameters[13] = dao.CreateParameter("ALLOWCHANGEPWD", DbType.Int32, user.AllowChangePwd ? 1 : 0);
            // The lowercase copy of the code is what FindByCode and the searches compare against,
            // so it must be written on every insert and update.
            parameters[14] = dao.CreateParameter("SMALLCODE", DbType.String, user.Code.ToLower());
            parameters[15] = dao.CreateParameter("MOBILEPHONE", DbType.String, user.MobilePhone);
            parameters[16] = dao.CreateParameter("EMAIL", DbType.String, user.EmailAddress);
            parameters[17] = dao.CreateParameter(Fn_U_Type, DbType.Int32, Convert.ToInt32(user.Type));
            // When multi-stage deploy is on, the row is tagged with the local server's code;
            // otherwise with an empty string.
            parameters[18] = dao.CreateParameter(Fn_U_ServerCode, DbType.String,
                CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy
                ? CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString() : string.Empty);
            // Main row first, then the side row with the same key. The side row needs the key that
            // may only have just been assigned above.
            dao.ExecuteNonQuery(_sqlInsert1, parameters);

            parameters = new IDaParameter[2];
            parameters[0] = dao.CreateParameter(Fn_U_Key, DbType.Int32, user.Key);
            parameters[1] = dao.CreateParameter("LEADERMOBILEPHONE", DbType.String, user.LeaderMobilePhone);

            dao.ExecuteNonQuery(_sqlInsert2, parameters);

            return true;
        }

        /// <summary>
        /// Overwrites the editable user columns and the leader phone for user.Key, and always
        /// returns true. Like Insert, it clamps the dates through CheckUserTime first.
        /// </summary>
        public bool Update(RolUser user)
        {
            CheckUserTime(user);

            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter[] parameters = new IDaParameter[15];
            parameters[0] = dao.CreateParameter(Fn_U_Key, DbType.Int32, user.Key);
            parameters[1] = dao.CreateParameter(Fn_U_Code, DbType.String, user.Code);
            parameters[2] = dao.CreateParameter("TITLE", DbType.String, user.Title);
            parameters[3] = dao.CreateParameter("STARTTIME", DbType.String, user.ActiveStartTime.ToString("yyyy-MM-dd"));
            parameters[4] = dao.CreateParameter("STOPTIME", DbType.String, user.ActiveStopTime.ToString("yyyy-MM-dd"));
            parameters[5] = dao.CreateParameter("ISLOCKED", DbType.Int32, user.IsLocked ? 1 : 0);
            parameters[6] = dao.CreateParameter("BINDCLINT", DbType.String, user.BindClients);
            parameters[7] = dao.CreateParameter("LOCKEDTIME", DbType.String, user.LockTime.ToString("yyyy-MM-dd HH:mm:ss"));
            parameters[8] = dao.CreateParameter("ERRORLOGINTIMES", DbType.Int32, user.LoginErrorTimes);
            parameters[9] = dao.CreateParameter("ALLOWCHANGEPWD", DbType.Int32, user.AllowChangePwd ? 1 : 0);
            parameters[10] = dao.CreateParameter("SMALLCODE", DbType.String, user.Code.ToLower());
            parameters[11] = dao.CreateParameter("MOBILEPHONE", DbType.String, user.MobilePhone);
            parameters[12] = dao.CreateParameter("EMAIL", DbType.String, user.EmailAddress);
            parameters[13] = dao.CreateParameter(Fn_U_Type, DbType.Int32, Convert.ToInt32(user.Type));
            // A server code already on the user wins. Only when it is null does the rule from
            // Insert apply: the local server code under multi-stage deploy, otherwise an empty
            // string.
            parameters[14] = dao.CreateParameter(Fn_U_ServerCode, DbType.String, user.ServerCode == null ?
                CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().AllowMultiStageDeploy
                ? CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString() : string.Empty
                : user.ServerCode.ToString());
            dao.ExecuteNonQuery(_sqlUpdate1, parameters);

            parameters = new IDaParameter[2];
            parameters[0] = dao.CreateParameter(Fn_U_Key, DbType.Int32, user.Key);
            parameters[1] = dao.CreateParameter("LEADERMOBILEPHONE", DbType.String, user.LeaderMobilePhone);
            dao.ExecuteNonQuery(_sqlUpdate2, parameters);
            return true;
        }

        /// <summary>
        /// Splits users into those whose code already exists and those that do not. Both output
        /// lists are new on every call; an empty input runs no query and returns two empty lists.
        /// </summary>
        public void ExistOrNew(IList<com.miletra.authority.actors.User> users,
            out IList<com.miletra.authority.actors.User> existUsers, out IList<com.miletra.authority.actors.User> newUsers)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            existUsers = new List<com.miletra.authority.actors.User>();
            newUsers = new List<com.miletra.authority.actors.User>();
            // Binds at most 1000 codes per query. For 2500 users the batches hold 1000, 1000 and
            // 500 codes, starting at m = 0, 1000 and 2000.
            for (int m = 0; m < users.Count; m += 1000)
            {
                int n = Math.Min(1000, users.Count - m);
                IDaParameter[] parameters = new IDaParameter[n];
                for (int i = 0; i < n; i++)
                {
                    // Placeholder names restart at CODE0 in every batch, matching the SQL that
                    // GenerateSqlExistOrNew(n) builds for that batch.
                    parameters[i] = dao.CreateParameter("CODE" + i, DbType.String, users[m + i].Code);
                }

                using (IDaReader dr = dao.ExecuteReader(GenerateSqlExistOrNew(n), parameters))
                {
                    while (dr.Read())
                    {
                        // GenerateUser returns a RolUser. The explicit cast throws
                        // InvalidCastException unless the object is of the target user type.
                        existUsers.Add((com.miletra.authority.actors.User)GenerateUser(dr));
                    }
                }
            }

            // An input user counts as existing only if Contains finds it among the loaded users,
            // which depends on that type's Equals. The rows read back are new objects, not the
            // input instances.
            foreach (com.miletra.authority.actors.User user in users)
            {
                if (!existUsers.Contains(user))
                {
                    newUsers.Add(user);
                }
            }
        }

        /// <summary>
        /// Removes both rows for the key, then records one deletion history entry per table so
        /// other deploy stages can replay the deletes. It always returns true.
        /// </summary>
        public bool Delete(int key)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parameter = dao.CreateParameter("KEY", DbType.Int32, key);
            dao.ExecuteNonQuery(_sqlDelete1, parameter);

            parameter = dao.CreateParameter("KEY", DbType.Int32, key);
            dao.ExecuteNonQuery(_sqlDelete2, parameter);

            //多级部署
            AuthorityDelHistory history = new AuthorityDelHistory();
            // Each history entry names the table and the key column with its value, matching the
            // statement that removed the row.
            history.AD_TABLENAME = TableNameUsers;
            history.AddKeyValue(Fn_U_Key, key.ToString());

            CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().AuthorityDelHistory.InsertHistory(history);

            history = new AuthorityDelHistory();
            history.AD_TABLENAME = TableNameUserInformation;
            history.AddKeyValue(Fn_UI_Key, key.ToString());

            CaltaFen.ROL.MultiStageDeploy.MSDManagerFactory.GetDataManageInstance().AuthorityDelHistory.InsertHistory(history);

            return true;
        }

        /// <summary>
        /// True when at least one user row has the key. The side table is not checked.
        /// </summary>
        public bool Iskey(int key)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parameter = dao.CreateParameter("KEY", DbType.Int32, key);
            int i = Convert.ToInt32(dao.ExecuteScalar(_sqlIskey, parameter));
            return i > 0;
        }

        /// <summary>
        /// Key 200 never reaches the database. It always yields a freshly built built-in account
        /// with only key, code and title set. An unknown key returns null.
        /// </summary>
        public RolUser FindByKey(int key)
        {
            if (key == 200)
                return new RolUser(200, "adminoperation", "内置超级管理员");
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parameter = dao.CreateParameter("KEY", DbType.Int32, key);
            using (IDaReader dr = dao.ExecuteReader(_sqlFindByKey, parameter))
            {
                if (dr.Read())
                {
                    return GenerateUser(dr);
                }
            }

            return null;
        }

        /// <summary>
        /// The built-in code is matched case-sensitively before lookup, while the database lookup
        /// lowercases the input. Only the first matching row is returned; null if none.
        /// </summary>
        public RolUser FindByCode(string code)
        {
            if (code == "adminoperation")
                return new RolUser(200, code, "内置超级管理员");
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parameter = dao.CreateParameter("CODE", DbType.String, code.ToLower());
            using (IDaReader dr = dao.ExecuteReader(_sqlFindByCode, parameter))
            {
                if (dr.Read())
                {
                    return GenerateUser(dr);
                }
            }

            return null;
        }

        /// <summary>
        /// Like FindByCode, but the statement is built per call because its WHERE clause depends on
        /// servercode.
        /// </summary>
        public RolUser FindByCode(string code, string servercode)
        {
            if (code == "adminoperation")
                return new RolUser(200, code, "内置超级管理员");

            StringBuilder sb = new StringBuilder();
            // Three cases: a null servercode adds no server filter, an empty one requires
            // SERVERCODE IS NULL, and any other value requires equality with the bound SERVERCODE
            // parameter.
            sb.AppendFormat("select * from {0} u left join {1} ui ",
                    TableNameUsers, TableNameUserInformation)
                .AppendFormat(" on u.uKey = ui.UI_KEY where ucode_small={0}CODE",
                    ParameterToken).Append(string.IsNullOrEmpty(servercode) ? servercode == null ? string.Empty : " and SERVERCODE IS NULL " : string.Format(" AND SERVERCODE={0}SERVERCODE", ParameterToken));

            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parameter = dao.CreateParameter("CODE", DbType.String, code.ToLower());
            // The SERVERCODE parameter is bound only in the third case, where the SQL actually
            // contains its placeholder.
            IDaParameter[] parameters = string.IsNullOrEmpty(servercode)
                ? new[] { parameter }
                : new[] { parameter, dao.CreateParameter("SERVERCODE", DbType.String, servercode) };
            using (IDaReader dr = dao.ExecuteReader(sb.ToString(), parameters))
            {
                if (dr.Read())
                {
                    return GenerateUser(dr);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns every user whose lowercase code matches. For the built-in code it returns a
        /// one-element list holding the built-in account, without querying.
        /// </summary>
        public IList FindUsersByCode(string code)
        {
           if (code == "adminoperation")
           {
               List<RolUser> adminUser = new List<RolUser>();
               adminUser.Add(new RolUser(200, code, "内置超级管理员"));
               return adminUser;
           }
               
            IList result = new ArrayList();
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parameter = dao.CreateParameter("CODE", DbType.String, code.ToLower());
            using (IDaReader dr = dao.ExecuteReader(_sqlFindUsersByCode, parameter))
            {
                while (dr.Read())
                {
                    RolUser user=GenerateUser(dr);
                    if (user != null)
                        result.Add(user);
                }
            }
            return result;
        }

        /// <summary>
        /// Appends to the caller's list without clearing it, in uOrder order; the same holds for
        /// the other list-filling methods below.
        /// </summary>
        public void GetAllUser(IList users)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaReader dr = dao.ExecuteReader(_sqlGetAllUser))
            {
                while (dr.Read())
                {
                    RolUser user = GenerateUser(dr);
                    if (user != null)
                        users.Add(user);
                }
            }
        }

        /// <summary>
        /// Adds keys as boxed ints, in uOrder order.
        /// </summary>
        public void GetAllUserKeys(IList userKeys)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaReader dr = dao.ExecuteReader(_sqlGetAllUserKeys))
            {
                while (dr.Read())
                {
                    userKeys.Add(Convert.ToInt32(dr[0]));
                }
            }
        }

        /// <summary>
        /// Wraps the filter in % so it matches anywhere in the text. % and _ inside FlitrateString
        /// keep their LIKE wildcard meaning. Matching keys are appended as ints.
        /// </summary>
        public void GetFlitrateUserKeys(string FlitrateString, IList users)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parameter = dao.CreateParameter("FILTERSTRING", DbType.String, string.Format("%{0}%", FlitrateString));
            using (IDaReader dr = dao.ExecuteReader(_sqlGetFlitrateUserKeys, parameter))
            {
                while (dr.Read())
                {
                    users.Add(Convert.ToInt32(dr[0]));
                }
            }
        }

        /// <summary>
        /// Returns the count from the first row, or 0 if the reader yields no row.
        /// </summary>
        public int GetAllUsersCount()
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaReader dr = dao.ExecuteReader(_sqlGetAllUsersCount))
            {
                while (dr.Read())
                {
                    return Convert.ToInt32(dr[0]);
                }
            }
            return 0;
        }

        /// <summary>
        /// A null or empty str returns at once and leaves users unchanged, instead of matching
        /// everyone through %%.
        /// </summary>
        public void Search(string str, IList users)
        {
            if (string.IsNullOrEmpty(str))
                return;
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parameter = dao.CreateParameter("STR", DbType.String, string.Format("%{0}%", str));
            using (IDaReader dr = dao.ExecuteReader(_sqlSearch, parameter))
            {
                while (dr.Read())
                {
                    RolUser user = GenerateUser(dr);
                    if (user != null)
                        users.Add(user);
                }
            }
        }

        /// <summary>
        /// Sets one user's order string. It always returns true, even when no row has the key.
        /// </summary>
        public bool UpdateOrder(int key, string order)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parameterOrder = dao.CreateParameter("ORDER1", DbType.String, order);
            IDaParameter parameter = dao.CreateParameter("KEY", DbType.Int32, key);
            dao.ExecuteNonQuery(_sqlUpdateOrder,
                new[] { parameterOrder, parameter });
            return true;
        }

        /// <summary>
        /// Returns true only when exactly one row was updated. An unknown userKey therefore yields
        /// false.
        /// </summary>
        public bool ChangePassWord(int operatorKey, int userKey, string oldPwd, string pwd)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("update {0} ", TableNameUsers);
            sql.AppendFormat(" set uPassword={0}PWD ", ParameterToken);
            sql.AppendFormat(" where uKey={0}USERKEY", ParameterToken);

            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parameter = dao.CreateParameter("PWD", DbType.String, PassWordEncrypt.DesEncryptMethod(pwd));
            IDaParameter parameterKey = dao.CreateParameter("USERKEY", DbType.Int32, userKey);

            // Users changing their own password must supply the old one. It is encrypted the same
            // way and compared in the WHERE clause, so a wrong old password updates no row and
            // returns false. Another operator skips that check, and oldPwd is ignored.
            if (operatorKey == userKey)
            {
                sql.AppendFormat(" and uPassword={0}OLDPWD", ParameterToken);
                IDaParameter parameterOldPwd = dao.CreateParameter("OLDPWD", DbType.String,
                    PassWordEncrypt.DesEncryptMethod(oldPwd));
                return dao.ExecuteNonQuery(sql.ToString(), new[] { parameter, parameterKey, parameterOldPwd }) == 1;
            }

            return dao.ExecuteNonQuery(sql.ToString(), new[] { parameter, parameterKey }) == 1;

        }

        /// <summary>
        /// Returns the next ACTORKEY sequence value. Insert calls it for users whose key is still
        /// zero.
        /// </summary>
        public static int GetNextKey()
        {
            return Convert.ToInt32(AppUtils.CurrentContext.Dao.ExecuteScalar(_sqlGetNextKey));
        }

        /// <summary>
        /// Only the counter is reset; unlocking the user goes through Update.
        /// </summary>
        public void ClearErrorTimes(int userKey)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parameter = dao.CreateParameter("USERKEY", DbType.Int32, userKey);
            dao.ExecuteNonQuery(_sqlClearErrorTimes, parameter);
        }

        /// <summary>
        /// Raises any active start, active stop or lock time earlier than RolUser.ROLMinDateTime to
        /// that minimum, changing the caller's object. This keeps the formatted date strings within
        /// the lowest value the stored dates are allowed to hold.
        /// </summary>
        private void CheckUserTime(RolUser user)
        {
            DateTime minDate = RolUser.ROLMinDateTime;
            if (user.ActiveStartTime < minDate)
                user.ActiveStartTime = minDate;
            if (user.ActiveStopTime < minDate)
                user.ActiveStopTime = minDate;
            if (user.LockTime < minDate)
                user.LockTime = minDate;
        }

        /// <summary>
        /// Returns the user at a 1-based position in uOrder order, or null when the position is
        /// past the end. It costs two queries, the count and the positional select.
        /// </summary>
        public RolUser FindByRowNum(int rownum)
        {
            // A position of zero or below passes this check, but the positional query then keeps
            // no rows and the method returns null.
            if (rownum > GetUserCount())
            {
                return null;
            }
            IDao dao = AppUtils.CurrentContext.Dao;
            IDaParameter parameter = dao.CreateParameter("NUM", DbType.Int32, rownum);
            using (IDaReader dr = dao.ExecuteReader(_sqlFindByRowNum, parameter))
            {
                if (dr.Read())
                {
                    return GenerateUser(dr);
                }
            }
            return null;
        }

        /// <summary>
        /// Same count as GetAllUsersCount, read through ExecuteScalar instead of a reader.
        /// </summary>
        public int GetUserCount()
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            object obj = dao.ExecuteScalar(_sqlGetUserCount);
            return Convert.ToInt32(obj);
        }

        /// <summary>
        /// Loads full users for a list of keys, 1000 keys per query, appending matches in uOrder
        /// order within each batch. A null or empty key list returns without touching users. Keys
        /// with no row are skipped silently.
        /// </summary>
        public void GetUsersByKeys(IList keys, IList users)
        {
            if (keys == null || keys.Count == 0)
                return;
            IDao dao = AppUtils.CurrentContext.Dao;
            // The batch count rounds up: for 2500 keys, (2499 / 1000) + 1 = 3 batches, covering
            // indexes 0-999, 1000-1999 and 2000-2499.
            for (int m = 0, count = (keys.Count - 1) / 1000 + 1; m < count; m++)
            {
                //准备变量
                List<IDaParameter> parameters = new List<IDaParameter>();
                StringBuilder sbCondition = new StringBuilder();
                for (int n = 0; n < 1000 && (n + m * 1000) < keys.Count; n++)
                {
                    int num = n + m * 1000;
                    // Names use the global index, so the second batch binds USERKEY1000 onward,
                    // and each placeholder in the condition matches its parameter.
                    parameters.Add(dao.CreateParameter("USERKEY" + num, DbType.Int32, keys[num]));
                    sbCondition.AppendFormat("{0}USERKEY{1},", ParameterToken, num);
                }

                // Drops the trailing comma the loop left and puts the placeholder list into the
                // literal {0} kept in the template.
                string sql = string.Format(_sqlGetUsersByKeys, sbCondition.ToString(0, sbCondition.Length - 1));

                using (IDaReader dr = dao.ExecuteReader(sql, parameters.ToArray()))
                {
                    while (dr.Read())
                    {
                        RolUser user = GenerateUser(dr);
                        if (user != null)
                            users.Add(user);
                    }
                }
            }
        }

        /// <summary>
        /// Maps one joined row to a RolUser. The key, code and title must be non-null or a
        /// NullReferenceException with a data-error message is thrown. Every other column falls
        /// back to a default when null. A null reader returns null, which is why callers check the
        /// result before adding it.
        /// </summary>
        internal static RolUser GenerateUser(IDataReader dr)
        {
            if (dr == null) return null;

            object obj = dr[Fn_U_Key];
            if (obj is DBNull)
                throw new NullReferenceException("用户数据错误：主键不能为空。");
            object objCode = dr[Fn_U_Code];
            if (objCode is DBNull)
                throw new NullReferenceException("用户数据错误：代码不能为空。");
            object objTitle = dr[Fn_U_Title];
            if (objTitle is DBNull)
                throw new NullReferenceException("用户数据错误：名称不能为空。");

            RolUser user = new RolUser(Convert.ToInt32(obj), objCode.ToString(), objTitle.ToString());

            // obj is reused for each column. The assign-then-test form reads every column only
            // once.
            obj = DBNull.Value;
            if (!((obj = dr[Fn_U_PassWord]) is DBNull)) user.Password = PassWordEncrypt.DesDecryptMethod(obj.ToString());
            if (!((obj = dr[Fn_U_Order]) is DBNull)) user.Order = obj.ToString();
            // A missing active start falls back to the minimum date, while a missing stop time
            // becomes DateTime.MaxValue, so the user has no expiry.
            if ((obj = dr[Fn_U_StartTime]) is DBNull) user.ActiveStartTime = RolUser.ROLMinDateTime;
            else user.ActiveStartTime = (DateTime)obj;
            if ((obj = dr[Fn_U_StopTime]) is DBNull) user.ActiveStopTime = DateTime.MaxValue;
            else user.ActiveStopTime = (DateTime)obj;
            // Null lock flags read as locked, and only a stored 1 means true. A missing
            // allow-change-password flag reads as allowed.
            if ((obj = dr[Fn_U_IsLock]) is DBNull) user.IsLocked = true;
            else user.IsLocked = Convert.ToInt32(obj) == 1;
            if ((obj = dr[Fn_U_LoginLock]) is DBNull) user.LoginLocked = true;
            else user.LoginLocked = Convert.ToInt32(obj) == 1;
            if ((obj = dr[Fn_U_MemberLink]) is DBNull) user.MemberLink = string.Empty;
            else user.MemberLink = obj.ToString();
            if ((obj = dr[Fn_U_BindClient]) is DBNull) user.BindClients = string.Empty;
            else user.BindClients = obj.ToString();
            if ((obj = dr[Fn_U_LockTime]) is DBNull) user.LockTime = RolUser.ROLMinDateTime;
            else user.LockTime = (DateTime)obj;
            if ((obj = dr[Fn_U_LoginErrorTimes]) is DBNull) user.LoginErrorTimes = 0;
            else user.LoginErrorTimes = Convert.ToInt32(obj);
            if ((obj = dr[Fn_U_AllowChangePwd]) is DBNull) user.AllowChangePwd = true;
            else user.AllowChangePwd = Convert.ToInt32(obj) == 1;
            if ((obj = dr[Fn_U_MobilePhone]) is DBNull) user.MobilePhone = string.Empty;
            else user.MobilePhone = obj.ToString();
            if ((obj = dr[Fn_U_Email]) is DBNull) user.EmailAddress = string.Empty;
            else user.EmailAddress = obj.ToString();
            // Stored integers are cast straight to UserType without checking that the value is a
            // defined member; a null type means an inner user.
            if ((obj = dr[Fn_U_Type]) is DBNull) user.Type = UserType.InnerUser;
            else user.Type = (UserType)Convert.ToInt32(obj);
            // A null server code becomes a ServerCode built from an empty string, never null.
            // Update therefore writes that value back instead of using the local-server fallback.
            if ((obj = dr[Fn_U_ServerCode]) is DBNull) user.ServerCode = new CaltaFen.ROL.Definitions.ServerCode(string.Empty);
            else user.ServerCode = new CaltaFen.ROL.Definitions.ServerCode(obj.ToString());
            if ((obj = dr[Fn_UI_LeaderMobilePhone]) is DBNull) user.LeaderMobilePhone = string.Empty;
            else user.LeaderMobilePhone = obj.ToString();
            // Read with a lowercase name, unlike the other columns, and falls back to the minimum
            // date when null.
            if ((obj = dr["updatetime"]) is DBNull) user.UpdateTime = RolUser.ROLMinDateTime;
            else user.UpdateTime = (DateTime)obj;
            return user;
        }

        #endregion
    }
}
