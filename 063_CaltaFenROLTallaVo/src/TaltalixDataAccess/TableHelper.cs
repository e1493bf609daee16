/*
 * Keeps a registry of SqlInfo entries for one table, keyed by function name. A subclass registers
 * them with AddSqlInfo, as the shown subclass does in its constructor, and callers later fetch one
 * by name with GetSqlInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess
{
    /// <summary>
    /// 数据库访问辅助
    /// </summary>
    internal abstract class TableHelper
    {

        private readonly Dictionary<string, SqlInfo> SqlInfos;

        internal abstract string TableName { get; }

        protected TableHelper()
        {
            SqlInfos = new Dictionary<string, SqlInfo>();
        }

        internal void AddSqlInfo(SqlInfo sqlInfo)
        {
            // Dictionary.Add throws ArgumentException on a duplicate function name, so each name
            // can be registered only once.
            SqlInfos.Add(sqlInfo.FunctionName, sqlInfo);
        }

        internal ICollection<string> GetFunctionName()
        {
            return (from info in SqlInfos select info.Key).ToList();
        }

        internal SqlInfo GetSqlInfo(string functionName)
        {
            SqlInfo sqlInfo;
            if (SqlInfos.TryGetValue(functionName, out sqlInfo))
            {
                return sqlInfo;
            }
            // An unknown function name raises an exception here instead of returning null.
            throw new ArgumentException(string.Format("没有查找到【{0}】对应的Sql信息", functionName));
        }
    }
}
