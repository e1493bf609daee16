/*
 * Holds one named SQL statement written with Oracle ':' parameter markers, together with its
 * owning Table and the number of parameters it expects, and runs it through an IDao. Each Excute
 * method rewrites the SQL for the DAO's database type, creates a command, validates and binds the
 * caller's Field-to-value map, and then either runs a non-query or passes the reader to an
 * ITableDataFactory that builds results for OwnerTable.
 */
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
using System.Collections.Generic;
namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess
{

	class SqlInfo
	{

		public string FunctionName { get; private set; }

		internal string Sql { get; private set; }

		private Table OwnerTable { get; set; }

		/// <summary>
		/// Exact number of entries the parameter map must hold; zero also lets callers pass null
		/// instead of a map.
		/// </summary>
		private int ParamCount { get; set; }

		internal SqlInfo(string functionName, string sql, Table table, int paramCount)
		{
			FunctionName = functionName;
			Sql = sql;
			OwnerTable = table;
			ParamCount = paramCount;
		}

		#region 低耦合的数据库支持
		/// <summary>
		/// 返回适合当前数据库sql语句(由Oracle的sql转化)
		/// Oracle 用":"作为参数的起始符，OleDb用"?"作为参数的起始符，SqlClient使用"@“作为参数的起始符
		/// </summary>
		/// <param name="dao"></param>
		/// <param name="sql"></param>
		/// <returns></returns>
		private string GetSqlFormOracleSql(IDao dao, string sql)
		{
			switch (dao.DatabaseType)
			{
				case DatabaseType.Oracle:
					return sql;
				case DatabaseType.OPENWAY:
					// Every ':' in the text becomes '?', so 'WHERE ID = :ID' turns into 'WHERE ID
					// = ?ID'; any database type other than these two throws DatabaseException.
					return sql.Replace(":", "?");
				default:
					throw new DatabaseException(string.Format("不支持的数据库类型{0}", dao.DatabaseType));
			}
		}

		internal IList<ITableData> ExcuteQuerySqlWithMultiResults(IDao dao, ITableDataFactory factory, Dictionary<Field, object> paramsKeyValues)
		{
			using (IDaCommand command = dao.CreateCommand(GetSqlFormOracleSql(dao, Sql)))
			{
				SetSqlParameter(dao, command, paramsKeyValues);
				using (IDaReader fieldReader = command.ExecuteReader())
				{
					// The factory has to consume the reader before it returns, because the using
					// blocks close the reader and then the command right afterwards.
					return factory.CreateTableDatas(fieldReader, OwnerTable);
				}
			}
		}

		internal ITableData ExcuteQuerySql(IDao dao, ITableDataFactory factory, Dictionary<Field, object> paramsKeyValues)
		{
			using (IDaCommand command = dao.CreateCommand(GetSqlFormOracleSql(dao, Sql)))
			{
				SetSqlParameter(dao, command, paramsKeyValues);
				using (IDaReader fieldReader = command.ExecuteReader())
				{
					return factory.CreateTableData(fieldReader, OwnerTable);
				}
			}
		}

		internal int ExcuteNoQuerySql(IDao dao, Dictionary<Field, object> paramsKeyValues)
		{
			using (IDaCommand command = dao.CreateCommand(GetSqlFormOracleSql(dao, Sql)))
			{
				SetSqlParameter(dao, command, paramsKeyValues);
				return command.ExecuteNonQuery();
			}
		}

		internal IDaReader ExcuteReader(IDao dao, Dictionary<Field, object> paramsKeyValues)
		{
			using(IDaCommand command = dao.CreateCommand(GetSqlFormOracleSql(dao,Sql)))
			{
				SetSqlParameter(dao, command, paramsKeyValues);
				return command.ExecuteReader();
			}
		}

		private void SetSqlParameter(IDao dao, IDaCommand command, Dictionary<Field, object> paramkeyValues)
		{
			if (paramkeyValues == null)
			{
				if (ParamCount == 0)
				{
					return;
				}
				throw new System.ArgumentNullException("paramkeyValues");
			}

			// Checks run in this order: null map, entry count, then value types, so nothing is
			// added to the command unless every entry passes.
			if (ParamCount != paramkeyValues.Count)
			{
				throw new System.ArgumentException(string.Format("参数个数不正确！"));
			}

			CheckParamsType(paramkeyValues);

			foreach (KeyValuePair<Field, object> item in paramkeyValues)
			{
				// Parameters are added in the dictionary's enumeration order, each named by its
				// Field's Name and typed by its Type.
				command.Parameters.Add(dao.CreateParameter(item.Key.Name, item.Key.Type, item.Value));
			}
		}

		private void CheckParamsType(Dictionary<Field, object> paramKeyValues)
		{
			foreach (KeyValuePair<Field, object> item in paramKeyValues)
			{
				if (item.Key.CheckParamType(item.Value) == false)
				{
					throw new System.ArgumentException("参数类型不正确！");
				}
			}
		}
		#endregion
	}
}
