/*
 * Builds the SQL fragments and parameter sets that HistoryDWMappingDAO uses for
 * SYS_HistoryDWMapping, and fills a record from a data reader. The column order ID,
 * HDW_CURTASKCODE, HDW_CURDW, HDW_TARTASKCODE, HDW_TARDW is repeated in the column list, the
 * reader positions and the parameter arrays. Every parameter is named after its column, so it
 * binds to the token-prefixed placeholders these methods emit.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;
using System.Collections.Generic;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions.HistoryFieldLink
{
    public class HistoryDWMappingDAOHelper
    {

        /// <summary>
        /// 生成插入单位对应关系的SQL语句
        /// </summary>
        /// <param name="paramMode">true:SQL有参数格式,false:SQL拼接格式</param>
        /// <param name="tableNamePre">表名前缀</param>
        /// <returns>插入单位对应关系的SQL语句</returns>
        public static string GetSqlStrOfInsert(bool paramMode, string tableNamePre = null)
        {
            var sqlBuilder = new StringBuilder();
            // In parameter mode each column gets the database parameter token and tableNamePre is
            // ignored; otherwise it gets "tableNamePre." or nothing. With tableNamePre "t" the
            // result is "t.ID,t.HDW_CURTASKCODE,t.HDW_CURDW,t.HDW_TARTASKCODE,t.HDW_TARDW".
            var token = paramMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken : string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            //ID
            sqlBuilder.Append(token).Append("ID").Append(",");

            //当前任务CODE
            sqlBuilder.Append(token).Append("HDW_CURTASKCODE").Append(",");

            //当前任务下的务单位
            sqlBuilder.Append(token).Append("HDW_CURDW").Append(",");

            //目标任务CODE
            sqlBuilder.Append(token).Append("HDW_TARTASKCODE").Append(",");

            //目标任务下的单位
            sqlBuilder.Append(token).Append("HDW_TARDW");

            return sqlBuilder.ToString();
        }

        /// <summary>
        /// 生成更新单位对应关系的SQL语句
        /// </summary>
        /// <param name="tableNamePre">表名前缀</param>
        /// <returns>更新单位对应关系的SQL语句</returns>
        public static string GetSqlStrOfUpdate(string tableNamePre = null)
        {
            var sqlBuilder = new StringBuilder();
            var token = new DatabaseHelper(AppUtils.CurrentContext).ParameterToken;
            // The prefix applies only to the left side of each assignment, and ID is left out, so
            // it can appear only in the caller's WHERE clause. With prefix "t" the first pair
            // reads " t.HDW_CURTASKCODE=<token>HDW_CURTASKCODE, " and only the last pair has no
            // trailing comma.
            var tbl = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";

            //当前任务CODE
            sqlBuilder.AppendFormat(" {0}{2}={1}{2}, ", tbl, token, "HDW_CURTASKCODE");

            //当前任务下的务单位
            sqlBuilder.AppendFormat(" {0}{2}={1}{2}, ", tbl, token, "HDW_CURDW");

            //目标任务CODE
            sqlBuilder.AppendFormat(" {0}{2}={1}{2}, ", tbl, token, "HDW_TARTASKCODE");

            //目标任务下的单位
            sqlBuilder.AppendFormat(" {0}{2}={1}{2} ", tbl, token, "HDW_TARDW");

            return sqlBuilder.ToString();
        }
        /// <summary>
        /// 获取历史任务单位对应关系的参数值数据库实体
        /// </summary>
        /// <param name="dao">数据库实体</param>
        /// <param name="dwMappings">历史任务单位对应关系</param>
        /// <returns>历史任务单位对应关系的参数数组</returns>
        public static IDaParameter[] GetHistoryDWMappingParas(IDao dao, HistoryDWMappingDefine dwMappings)
        {
            // All five values are bound, ID included, so the same array serves both the insert and
            // the update by ID.
            var paras = new[]
            {
                dao.CreateParameter("ID", DbType.Int32, dwMappings.ID),
                dao.CreateParameter("HDW_CURTASKCODE", DbType.String, dwMappings.CurTaskCode),
                dao.CreateParameter("HDW_CURDW", DbType.String, dwMappings.CurDW),
                dao.CreateParameter("HDW_TARTASKCODE", DbType.String, dwMappings.TarTaskCode),
                dao.CreateParameter("HDW_TARDW", DbType.String, dwMappings.TarDW)
            };

            return paras.ToArray();
        }

        /// <summary>
        /// 获取历史任务单位对应关系的参数值数据库实体
        /// </summary>
        /// <param name="dao">数据库实体</param>
        /// <param name="dwMappings">历史任务单位对应关系集合</param>
        /// <returns>历史任务单位对应关系的参数数组</returns>
        public static BulkValuesParameter[] GetHistoryDWMappingParas(IDao dao, List<HistoryDWMappingDefine>dwMappings)
        {
            // One list per column; position i of every list comes from dwMappings[i], so the
            // resulting arrays have equal length and stay aligned row by row.
            var ids = new List<int>();
            var curTaskCodes = new List<string>();
            var dWs = new List<string>();
            var tarTaskCodes = new List<string>();
            var tarDws = new List<string>();
            foreach (var dw in dwMappings)
            {
                ids.Add(dw.ID);
                curTaskCodes.Add(dw.CurTaskCode);
                dWs.Add(dw.CurDW);
                tarTaskCodes.Add(dw.TarTaskCode);
                tarDws.Add(dw.TarDW);
            }
            var paras = new[]
            {
                new BulkValuesParameter("ID", DbType.Int32, ids.ToArray()),
                new BulkValuesParameter("HDW_CURTASKCODE", DbType.String, curTaskCodes.ToArray()),
                new BulkValuesParameter("HDW_CURDW", DbType.String, dWs.ToArray()),
                new BulkValuesParameter("HDW_TARTASKCODE", DbType.String, tarTaskCodes.ToArray()),
                new BulkValuesParameter("HDW_TARDW", DbType.String, tarDws.ToArray())
            };

            return paras;
        }

        /// <summary>
        /// 从历史单位对应关系的DataReader中读取数据,反填实体对象
        /// </summary>
        /// <param name="dataReader">读取历史单位对应关系的DataReader</param>
        /// <param name="dwMapping">单位对应关系</param>
        public static void DataReader2HistoryDWMapping(IDataReader dataReader, ref HistoryDWMappingDefine dwMapping)
        {
            // Positions 0 to 4 follow the select list built from GetSqlStrOfInsert(false). A null
            // column leaves the property unchanged, so it keeps whatever the object held before.
            if (!dataReader.IsDBNull(0))
            {
                // The ID is read with GetDecimal and then narrowed to int, so the provider must
                // deliver this column as a decimal value.
                dwMapping.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1))
            {
                dwMapping.CurTaskCode = dataReader.GetString(1);
            }
            if (!dataReader.IsDBNull(2))
            {
                dwMapping.CurDW = dataReader.GetString(2);
            }
            if (!dataReader.IsDBNull(3))
            {
                dwMapping.TarTaskCode = dataReader.GetString(3);
            }
            if (!dataReader.IsDBNull(4))
            {
                dwMapping.TarDW = dataReader.GetString(4);
            }
        }
    }
}
