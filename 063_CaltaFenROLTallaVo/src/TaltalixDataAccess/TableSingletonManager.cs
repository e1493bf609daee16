/*
 * Keeps a single process-wide registry of TableHelper objects keyed by table name and routes each
 * query or command to the SqlInfo that a helper returns for a function name. Every public call
 * resolves the helper, then the SqlInfo, then delegates execution, so an unknown table name
 * surfaces as an ArgumentException before any database work. The registry is filled once in the
 * static constructor and only read afterwards.
 */
using System.Collections.Generic;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixScheme;
using CaltaFen.ROL.TallaVo.TaltalixDataAccess.TaltalixTask;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess
{
	/// <summary>
	/// Jio数据表单例管理器
	/// </summary>
	public class TableSingletonManager
	{
		private static readonly TableSingletonManager _Instance;
		private readonly Dictionary<string, TableHelper> _tableHelpers;

		#region 静态构造函数

		static TableSingletonManager()
		{
			// The instance must be assigned before the helpers are registered, because
			// AddTableHelper is reached through _Instance; a duplicate TableName makes
			// Dictionary.Add throw, which surfaces as a TypeInitializationException on first use
			// of the class.
			_Instance = new TableSingletonManager();
			AddSchemeTableHelper();
			AddTaskTableHelper();
		}

		#endregion 静态构造函数

		internal static TableSingletonManager GetInstance()
		{
			return _Instance;
		}

		private static void AddSchemeTableHelper()
		{
			_Instance.AddTableHelper(TaltalixSchemeTableHelper.TaltalixSchemeTableHelperInstance());
		}

		private static void AddTaskTableHelper()
		{
			_Instance.AddTableHelper(TaltalixTaskTableHelper.TaltalixTaskTableHelperInstance());
		}

		private TableSingletonManager()
		{
			_tableHelpers = new Dictionary<string, TableHelper>();
		}

		private void AddTableHelper(TableHelper table)
		{
			_tableHelpers.Add(table.TableName, table);
		}

		public ITableData QueryTableData(IDao dao, Dictionary<Field, object> paramInfos,
			string tableName, string functionName, ITableDataFactory tableDataFactory)
		{
			TableHelper tableHelper = GetTableHelper(tableName);

			SqlInfo sqlInfo = tableHelper.GetSqlInfo(functionName);

			// Passing null for paramInfos is accepted only when the named statement declares zero
			// parameters; otherwise SqlInfo throws ArgumentNullException.
			return sqlInfo.ExcuteQuerySql(dao, tableDataFactory, paramInfos);
		}

		public IList<ITableData> QueryTableDatas(IDao dao, Dictionary<Field, object> paramInfos,
			string tableName, string functionName, ITableDataFactory tableDataFactory)
		{
			TableHelper tableHelper = GetTableHelper(tableName);

			SqlInfo sqlInfo = tableHelper.GetSqlInfo(functionName);

			return sqlInfo.ExcuteQuerySqlWithMultiResults(dao, tableDataFactory, paramInfos);
		}

		public IDaReader QueryReader(IDao dao, Dictionary<Field, object> paramInfos,
			string tableName, string functionName)
		{
			TableHelper tableHelper = GetTableHelper(tableName);

			SqlInfo sqlInfo = tableHelper.GetSqlInfo(functionName);

			return sqlInfo.ExcuteReader(dao, paramInfos);
		}

		public int ExcuteNoQuery(IDao dao, string tableName,
			Dictionary<Field, object> paramInfos, string functionName)
		{
			TableHelper tableHelper = GetTableHelper(tableName);

			SqlInfo sqlInfo = tableHelper.GetSqlInfo(functionName);

			return sqlInfo.ExcuteNoQuerySql(dao, paramInfos);
		}

		public ITableDataFactory GetTaltalixSchemeTableDefineFactory()
		{
			// Each call returns a new factory instance; nothing is cached.
			return new SchemeTableDefineFactory();
		}

		public ITableDataFactory GetTaltalixTaskDefineFactory()
		{
			return new TaltalixTaskBaseInfoFactory();
		}

		private TableHelper GetTableHelper(string tableName)
		{
			TableHelper tableHelper;
			if (_tableHelpers.TryGetValue(tableName, out tableHelper))
			{
				return tableHelper;
			}
			throw new System.ArgumentException(string.Format("表【{0}】的数据访问对象不存在。", tableName));
		}
	}
}
