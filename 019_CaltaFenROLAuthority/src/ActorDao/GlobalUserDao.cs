/*
 * Reads and writes the global user table through the current context's Dao. The constructor builds
 * all six SQL statements once, taking column names from ParamTableFieldConst and markers from the
 * database's parameter token, and each public method only supplies parameter values. BatchInsert
 * combines QueryUser and InsertUser to skip codes that are already present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Authority.Actors;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Authority.ActorDao
{
    /// <summary>
    /// 全局用户表 SYS_GLOBALUSERS 的读写：U_ID 由序列 SEQ_SYS_GLOBALUSERS 给出，UCODE 用户编码（唯一），
    /// UKEY 用户在其服务器上的key，SERVERCODE 服务器编码
    /// </summary>
    public class GlobalUserDao
    {
        private const string TableName = ParamTableFieldConst.SYS_GLOBALUSERS;
        private const string FnId = ParamTableFieldConst.SYS_GLOBALUSERS_UID;
        private const string FnKey = ParamTableFieldConst.SYS_GLOBALUSERS_UKEY;
        private const string FnCode = ParamTableFieldConst.SYS_GLOBALUSERS_UCODE;
        private const string FnServerCode = ParamTableFieldConst.SYS_GLOBALUSERS_SERVERCODE;

        /// <summary>
        /// Static, so the token fetched by the first instance is reused by every later instance in
        /// the process.
        /// </summary>
        private static string _parameterToken;

        private static DatabaseHelper Helper
        {
            // A new DatabaseHelper is built on each access, around whatever context is current at
            // that moment.
            get { return new DatabaseHelper(AppUtils.CurrentContext); }
        }

        private string ParameterToken
        {
            get
            {
                // A null or empty token is not cached, so the helper is asked again the next time.
                if (!String.IsNullOrEmpty(_parameterToken))
                {
                    return _parameterToken;
                }
                _parameterToken = Helper.ParameterToken;
                return _parameterToken;
            }
        }

        private readonly string _sqlInsert;
        private readonly string _sqlUpdate;
        private readonly string _sqlQuery;
        private readonly string _sqlDelete;
        private readonly string _sqlDeleteAll;
        private readonly string _sqlDeleteByServerCode;

        public GlobalUserDao()
        {
            // The id column takes the helper's next-sequence-value SQL for SYS_SEQ_GUID instead of
            // a parameter. Each named parameter appears as the token followed by KEY, CODE or
            // SERVERCODE, matching the names given to CreateParameter.
            _sqlInsert = string.Format("insert into {0}({1},{2},{3},{4}) values({5}, {6}KEY, {6}CODE, {6}SERVERCODE)",
                TableName, FnId, FnKey, FnCode, FnServerCode,
                Helper.GetNextSequenceValueSqlBySeqName(ParamTableFieldConst.SYS_SEQ_GUID), ParameterToken);
            _sqlUpdate = string.Format("update {0} set {1}={4}KEY, {2}={4}SERVERCODE where {3}={4}CODE",
                TableName, FnKey, FnServerCode, FnCode, ParameterToken);
            _sqlQuery = string.Format("select {0},{1},{2},{3} from {4} where {2}={5}CODE",
                FnId, FnKey, FnCode, FnServerCode, TableName, ParameterToken);
            _sqlDelete = string.Format("delete from {0} where {1}={2}CODE", TableName, FnCode, ParameterToken);
            _sqlDeleteAll = string.Format("delete from {0}", TableName);
            _sqlDeleteByServerCode = string.Format("delete from {0} where {1}={2}SERVERCODE", TableName, FnServerCode, ParameterToken);
        }

        public bool InsertUser(GlobalUser user)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // Returns true whenever ExecuteNonQuery returns; the affected-row count is not
            // checked.
            dao.ExecuteNonQuery(_sqlInsert, new IDaParameter[] {
                dao.CreateParameter("KEY", DbType.Int32, user.Key),
                dao.CreateParameter("CODE", DbType.String, user.Code),
                dao.CreateParameter("SERVERCODE", DbType.String, ServerCodeText(user)) });
            return true;
        }

        public bool Update(GlobalUser user)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            // Matches on code, so updating a code that has no row changes nothing and still
            // returns true.
            dao.ExecuteNonQuery(_sqlUpdate, new IDaParameter[] {
                dao.CreateParameter("KEY", DbType.Int32, user.Key),
                dao.CreateParameter("SERVERCODE", DbType.String, ServerCodeText(user)),
                dao.CreateParameter("CODE", DbType.String, user.Code) });
            return true;
        }

        /// <summary>
        /// 按编码查用户，没有时为null
        /// </summary>
        public GlobalUser QueryUser(string code)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaReader reader = dao.ExecuteReader(_sqlQuery, new IDaParameter[] { dao.CreateParameter("CODE", DbType.String, code) }))
            {
                if (!reader.Read())
                {
                    return null;
                }
                GlobalUser user = new GlobalUser();
                // Columns are read by position in the select order: id, key, code, server code.
                // The id is converted without a DBNull check, while the other three fall back to 0
                // or null.
                user.ID = Convert.ToInt32(reader[0]);
                user.Key = reader[1] is DBNull ? 0 : Convert.ToInt32(reader[1]);
                // Code and server code are trimmed, so values stored with padding come back
                // without it.
                user.Code = reader[2] is DBNull ? null : reader[2].ToString().Trim();
                user.ServerCode = reader[3] is DBNull ? null : new ServerCode(reader[3].ToString().Trim());
                return user;
            }
        }

        public bool Delete(string code)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            dao.ExecuteNonQuery(_sqlDelete, new IDaParameter[] { dao.CreateParameter("CODE", DbType.String, code) });
            return true;
        }

        public bool DeleteAll()
        {
            // Runs without parameters and removes every row in the table.
            AppUtils.CurrentContext.Dao.ExecuteNonQuery(_sqlDeleteAll);
            return true;
        }

        public void DeleteByServerCode(string servercode)
        {
            IDao dao = AppUtils.CurrentContext.Dao;
            dao.ExecuteNonQuery(_sqlDeleteByServerCode, new IDaParameter[] { dao.CreateParameter("SERVERCODE", DbType.String, servercode) });
        }

        /// <summary>
        /// 逐个插入用户（GlobalUser），编码已存在的用户不再插入；插入成功的编码记入 sincluded（不为null时）。
        /// 全部插入成功时返回true
        /// </summary>
        public bool BatchInsert(IList users, IList<string> sincluded)
        {
            // Becomes false as soon as one code already exists, but later users are still
            // processed.
            bool all = true;
            foreach (GlobalUser user in users)
            {
                // Each user gets one lookup before its insert. For example, three users of which
                // one already exists cause three queries and two inserts; the method returns false
                // and adds two codes to sincluded.
                if (QueryUser(user.Code) != null)
                {
                    all = false;
                    continue;
                }
                InsertUser(user);
                if (sincluded != null)
                {
                    sincluded.Add(user.Code);
                }
            }
            return all;
        }

        private static string ServerCodeText(GlobalUser user)
        {
            // A user without a server code is stored with an empty string rather than null.
            return user.ServerCode == null ? string.Empty : user.ServerCode.ToString();
        }
    }
}
