/*
 * Keeps password-retrieval records that link a random code to a user key and a post time, and
 * resets the user's password through the system actor manager. The table name, DAO and parameter
 * token are resolved from the current context on each access. GetRetrievepws creates the code,
 * InsertRetrievepws stores it, GetRetrievepwsByCodeName looks it up and DeleteRetrievepws removes
 * it; ChangePassWord performs the reset.
 */
using System;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;
using com.miletra.authority;

namespace CaltaFen.ROL.Authority.PwRetrieve
{
    /// <summary>
    /// 找回密码管理：找回密码记录存于 SYS_RETRIEVEPWS（055 ParamTableProvider 建表），按随机码存取；
    /// 取回时以记录的用户重设密码。
    /// </summary>
    public class PwRetrieveManage : IPwRetrieveManage
    {
        private static string TableName
        {
            // Resolved on every access rather than stored, so it follows the current runtime
            // parameter table.
            get { return ParamTableProvider.GetTableName(ParamTableType.Retrievepws, ParamType.RunTime); }
        }

        private static IDao Dao
        {
            get { return AppUtils.CurrentContext.Dao; }
        }

        private static string Token
        {
            get { return Dao.DatabaseParameterToken; }
        }

        /// <summary>
        /// 写入一条找回记录，其主键取自序列 SEQ_SYS_RETRIEVEPWS
        /// </summary>
        public bool InsertRetrievepws(RetrievePassWord retrievePassWord)
        {
            // The new ID is assigned to the caller's object before the insert runs, so the object
            // keeps the ID even when the insert fails.
            retrievePassWord.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.SYS_RETRIEVEPWS);
            string sql = string.Format("insert into {0} ({1}, {2}, {3}, {4}) values ({5}ID, {5}CODE, {5}USERKEY, {5}POSTTIME)",
                TableName, ParamTableFieldConst.RPW_ID, ParamTableFieldConst.RPW_CODE, ParamTableFieldConst.RPW_NAME, ParamTableFieldConst.RPW_TIME, Token);
            IDao dao = Dao;
            // Success means exactly one row was written.
            return dao.ExecuteNonQuery(sql,
                dao.CreateParameter("ID", DbType.Int32, retrievePassWord.ID),
                dao.CreateParameter("CODE", DbType.String, retrievePassWord.Code),
                dao.CreateParameter("USERKEY", DbType.Int32, retrievePassWord.UserKey),
                dao.CreateParameter("POSTTIME", DbType.DateTime, retrievePassWord.PostTime)) == 1;
        }

        /// <summary>
        /// 按随机码与用户（用户的标识）取找回记录；没有时为 null
        /// </summary>
        public RetrievePassWord GetRetrievepwsByCodeName(string code, string userName)
        {
            int userKey;
            // The user name must be the numeric user key; any other text gives null without
            // querying.
            if (!int.TryParse(userName, out userKey))
            {
                return null;
            }
            string sql = string.Format("select {0}, {1}, {2}, {3} from {4} where {1} = {5}CODE and {2} = {5}USERKEY",
                ParamTableFieldConst.RPW_ID, ParamTableFieldConst.RPW_CODE, ParamTableFieldConst.RPW_NAME, ParamTableFieldConst.RPW_TIME, TableName, Token);
            IDao dao = Dao;
            DataTable table = dao.ExecuteDataSet(sql,
                dao.CreateParameter("CODE", DbType.String, code),
                dao.CreateParameter("USERKEY", DbType.Int32, userKey)).Tables[0];
            if (table.Rows.Count == 0)
            {
                return null;
            }
            // If several rows match, only the first one returned is used.
            DataRow row = table.Rows[0];
            return new RetrievePassWord
            {
                ID = Convert.ToInt32(row[0]),
                Code = Convert.ToString(row[1]),
                UserKey = Convert.ToInt32(row[2]),
                PostTime = Convert.ToDateTime(row[3])
            };
        }

        public bool DeleteRetrievepws(string code)
        {
            string sql = string.Format("delete from {0} where {1} = {2}CODE", TableName, ParamTableFieldConst.RPW_CODE, Token);
            IDao dao = Dao;
            // Every record with this code is removed; the result is true when at least one row was
            // deleted.
            return dao.ExecuteNonQuery(sql, dao.CreateParameter("CODE", DbType.String, code)) > 0;
        }

        /// <summary>
        /// 以找回的用户重设其密码（不需旧密码，由找回本身而非某个用户操作）
        /// </summary>
        public bool ChangePassWord(int userKey, string pwd)
        {
            // Passes 0 as the operator key and null as the old password, so the reset does not
            // depend on the old password.
            return Integration.Default.ActorManager.changeUserPassword(0, userKey, null, pwd);
        }

        /// <summary>
        /// 一个新的随机码（32 位，与表中随机码的长度相同）
        /// </summary>
        public string GetRetrievepws()
        {
            // The "N" format gives 32 hexadecimal digits without hyphens.
            return Guid.NewGuid().ToString("N");
        }
    }
}
