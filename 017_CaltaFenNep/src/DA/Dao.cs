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

		// 按指定的命令类型执行，返回受影响的行数。
		public static int ExecuteNonQuery(this IDao dao, String sql, System.Data.CommandType commandType, params IDaParameter[] daParameters)
		{
			return dao.ExecuteNonQuery(CreateCommand(dao, sql, commandType, daParameters));
		}

		// 按指定的命令类型执行，返回第一行第一列。
		public static object ExecuteScalar(this IDao dao, String sql, System.Data.CommandType commandType, params IDaParameter[] daParameters)
		{
			return dao.ExecuteScalar(CreateCommand(dao, sql, commandType, daParameters));
		}

		// 按指定的命令类型执行，返回读取器。
		public static IDaReader ExecuteReader(this IDao dao, String sql, System.Data.CommandType commandType, params IDaParameter[] daParameters)
		{
			return dao.ExecuteReader(CreateCommand(dao, sql, commandType, daParameters));
		}

		private static IDaCommand CreateCommand(IDao dao, String sql, System.Data.CommandType commandType, IDaParameter[] daParameters)
		{
			if(dao == null)
			{
				throw new ArgumentNullException("dao");
			}
			IDaCommand command = dao.CreateCommand(sql, daParameters ?? new IDaParameter[0]);
			command.CommandType = DaCommandType.ValueOf(commandType);
			return command;
		}

	}
}
