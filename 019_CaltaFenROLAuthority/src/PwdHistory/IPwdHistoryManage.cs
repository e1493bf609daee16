/*
 * Password history contract keyed by integer user key, where GetHistory returns an untyped
 * ArrayList whose element type callers must know.
 */
using System;
using CaltaFen.Framework.DataAccess;
using CaltaFen.JavaLib.IE;

namespace CaltaFen.ROL.Authority.PwdHistory
{
	public interface IPwdHistoryManage
	{
		void InsertPwd(int userKey, string pwd, DateTime createTime);
		System.Collections.ArrayList GetHistory(int userKey);
		DateTime GetLastPwdCreateTime(int userKey);
		bool DeletePwd(int userKey, int verson);
	}
}
