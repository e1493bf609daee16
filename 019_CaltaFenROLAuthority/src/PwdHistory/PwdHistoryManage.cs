/*
 * Records, reads and trims each user's password history in one table, one row per password, with a
 * version number kept per user. InsertPwd reads the user's highest version and writes the next
 * one. GetHistory and GetLastPwdCreateTime read the rows back, and DeletePwd removes versions up
 * to a bound. Every method takes the data access object and the parameter prefix from
 * AppUtils.CurrentContext at the time of the call. The shared Instance holds no state of its own.
 */
using System;
using System.Collections;
using System.Data;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Authority.PwdHistory
{
	/// <summary>
	/// 密码历史（表 SYS_PWDHISTORY）：每个用户的每次密码为一个版本（PW_VERSON，自1起递增），
	/// PW_DATA 为加密后的密码，PW_DATE 为设定时间
	/// </summary>
	public class PwdHistoryManage : IPwdHistoryManage
	{
		private const string TableName = ParamTableFieldConst.PWDHISTORY;
		private const string FnUserKey = ParamTableFieldConst.PWDHISTORY_USERkEY;
		private const string FnVerson = ParamTableFieldConst.PWDHISTORY_VERSON;
		private const string FnData = ParamTableFieldConst.PWDHISTORY_DATA;
		private const string FnDate = ParamTableFieldConst.PWDHISTORY_DATE;

		private static readonly PwdHistoryManage _instance = new PwdHistoryManage();

		public static PwdHistoryManage Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Read afresh on every use from a new DatabaseHelper over the current context. It is the
		/// prefix written before each named parameter (USERKEY, VERSON and so on) in the SQL text,
		/// so the statements fit the database behind that context.
		/// </summary>
		private static string ParameterToken
		{
			get { return new DatabaseHelper(AppUtils.CurrentContext).ParameterToken; }
		}

		/// <summary>
		/// 记下一次新密码，版本为该用户已有的最大版本加一
		/// </summary>
		public void InsertPwd(int userKey, string pwd, DateTime createTime)
		{
			IDao dao = AppUtils.CurrentContext.Dao;
			string token = ParameterToken;
			object max = dao.ExecuteScalar(string.Format("select max({0}) from {1} where {2}={3}USERKEY", FnVerson, TableName, FnUserKey, token),
				new IDaParameter[] { dao.CreateParameter("USERKEY", DbType.Int32, userKey) });
			// max returns null or DBNull when the user has no rows, so the first password becomes
			// version 1. With versions 1 to 3 stored, max is 3 and the new row gets 4.
			int verson = (max == null || max is DBNull) ? 1 : Convert.ToInt32(max) + 1;
			dao.ExecuteNonQuery(string.Format("insert into {0}({1},{2},{3},{4}) values({5}USERKEY,{5}VERSON,{5}DATA,{5}PWDATE)",
				TableName, FnUserKey, FnVerson, FnData, FnDate, token),
				new IDaParameter[] {
					dao.CreateParameter("USERKEY", DbType.Int32, userKey),
					dao.CreateParameter("VERSON", DbType.Int32, verson),
					dao.CreateParameter("DATA", DbType.String, pwd),
					dao.CreateParameter("PWDATE", DbType.DateTime, createTime) });
		}

		/// <summary>
		/// 用户用过的密码（加密后的），最近的在前
		/// </summary>
		public ArrayList GetHistory(int userKey)
		{
			IDao dao = AppUtils.CurrentContext.Dao;
			ArrayList result = new ArrayList();
			using (IDaReader reader = dao.ExecuteReader(string.Format("select {0} from {1} where {2}={3}USERKEY order by {4} desc",
				FnData, TableName, FnUserKey, ParameterToken, FnVerson),
				new IDaParameter[] { dao.CreateParameter("USERKEY", DbType.Int32, userKey) }))
			{
				while (reader.Read())
				{
					// A null column value is kept as a null entry rather than skipped, so the list
					// length always equals the number of stored rows for the user.
					result.Add(reader[0] is DBNull ? null : reader[0].ToString());
				}
			}
			return result;
		}

		/// <summary>
		/// 最近一次设定密码的时间；用户没有密码历史时为 DateTime.MaxValue
		/// </summary>
		public DateTime GetLastPwdCreateTime(int userKey)
		{
			IDao dao = AppUtils.CurrentContext.Dao;
			object last = dao.ExecuteScalar(string.Format("select max({0}) from {1} where {2}={3}USERKEY", FnDate, TableName, FnUserKey, ParameterToken),
				new IDaParameter[] { dao.CreateParameter("USERKEY", DbType.Int32, userKey) });
			if (last == null || last is DBNull)
			{
				return DateTime.MaxValue;
			}
			return Convert.ToDateTime(last);
		}

		/// <summary>
		/// 删除用户版本不大于 verson 的密码历史（Int32.MaxValue 删除全部）
		/// </summary>
		public bool DeletePwd(int userKey, int verson)
		{
			IDao dao = AppUtils.CurrentContext.Dao;
			dao.ExecuteNonQuery(string.Format("delete from {0} where {1}={3}USERKEY and {2}<={3}VERSON", TableName, FnUserKey, FnVerson, ParameterToken),
				new IDaParameter[] {
					dao.CreateParameter("USERKEY", DbType.Int32, userKey),
					dao.CreateParameter("VERSON", DbType.Int32, verson) });
			// Returns true once the statement has run, whether or not any row matched. For
			// example, verson 2 removes versions 1 and 2 and keeps 3 and above.
			return true;
		}
	}
}
