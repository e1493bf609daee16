using System;

namespace CaltaFen.Nep.DA
{
	/// <summary>
	/// <see cref="IDao" /> 的扩展类。
	/// </summary>
	public static class Dao
	{
		// 判断记录一条记录的存在。
		[Obsolete("不推荐的做法。")]
		public static Boolean ExistsRecord(this IDao dao, String sql)
		{
			if(dao == null)
			{
				throw new ArgumentNullException("dao");
			}
			// Expects the query to return a count; null converts to 0 and so reads as not
			// existing.
			return Convert.ToInt32(dao.ExecuteScalar(sql)) > 0;
		}
		
		// 判断记录一条记录的存在。
		[Obsolete("不推荐的做法。")]
		public static Boolean ExistsRecord(this IDao dao, String sql, params IDaParameter[] daParameters)
		{
			if(dao == null)
			{
				throw new ArgumentNullException("dao");
			}
			return Convert.ToInt32(dao.ExecuteScalar(sql, daParameters)) > 0;
		}

	}
}
