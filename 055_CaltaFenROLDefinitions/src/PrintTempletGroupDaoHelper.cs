/*
 * Builds the column and parameter fragments shared by the print template group DAO and maps reader
 * rows back into PrintTempletGroup objects. The column list from GetSqlStrOfInsert serves as the
 * insert column list, as the insert values list in parameter mode, and as the select list in every
 * query. DataReader2PrintTempletGroup therefore reads fields by the positions that list produces.
 * GetSqlStrOfUpdate and GetFieldParas take matching includeId and includeOrder flags. Each
 * placeholder is the parameter token followed by the column name, and GetFieldParas names each
 * parameter after its column, which is how placeholders and values meet.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.OleDb;
using com.miletra.nr.main.dao;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 打印模板组数据访问接口助手类。
    /// </summary>
    internal class PrintTempletGroupDaoHelper
    {
        /// <summary>
        /// 获取sql语句。
        /// update table set ... where ...
        /// </summary>
        /// <param name="includeId">是否包含主键</param>
        /// <param name="tableNamePre">表名</param>
        /// <param name="includeOrder">是否包含排序字段</param>
        /// <returns>sql语句</returns>
        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre, bool includeOrder)
        {
            var sqlStr = new StringBuilder();
            // The parameter token comes from the current context's database helper, so the
            // placeholder prefix follows whatever that context supplies.
            string paraPre = new DatabaseHelper(Nep.AppUtils.CurrentContext).ParameterToken;
            // A non-empty table name becomes a qualifier such as "T." before each column on the
            // left side; null or empty gives bare column names.
            var tablePre = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";

            if (includeId)
            {
                // Each pair has the form column = token + column; with no table name and a token
                // of "@" this appends " PG_ID=@PG_ID, ".
                sqlStr.AppendFormat(" {0}{2}={1}{2}, ", tablePre, paraPre, "PG_ID");
            }
            sqlStr.AppendFormat(" {0}{2}={1}{2}, ", tablePre, paraPre, "PG_TITLE");
            sqlStr.AppendFormat(" {0}{2}={1}{2}, ", tablePre, paraPre, "PG_PID");
            sqlStr.AppendFormat(" {0}{2}={1}{2}, ", tablePre, paraPre, "PG_CURGROUP");
            sqlStr.AppendFormat(" {0}{2}={1}{2}, ", tablePre, paraPre, "PT_DESCRIPTION");
            sqlStr.AppendFormat(" {0}{2}={1}{2}, ", tablePre, paraPre, "PT_VERSION");

            //同步打印模板及分组的属性 SERVERCODE、UPDATETIME、PG_PrintData
            sqlStr.AppendFormat(" {0}{2}={1}{2}, ", tablePre, paraPre, "SERVERCODE");
            sqlStr.AppendFormat(" {0}{2}={1}{2}, ", tablePre, paraPre, "UPDATETIME");
            sqlStr.AppendFormat(" {0}{2}={1}{2}, ", tablePre, paraPre, "PG_PrintData");
            sqlStr.AppendFormat(" {0}{2}={1}{2}, ", tablePre, paraPre, "PG_ActiveCondition");
            sqlStr.AppendFormat(" {0}{2}={1}{2}, ", tablePre, paraPre, "PG_BIG_DATA_CHANGED");
            sqlStr.AppendFormat(" {0}{2}={1}{2}, ", tablePre, paraPre, "PG_GATHERCOVER_DATA");
            // PG_TASKID is the last fixed pair and has no trailing comma, so the optional PG_ORDER
            // pair below supplies its own leading comma.
            sqlStr.AppendFormat(" {0}{2}={1}{2} ", tablePre, paraPre, "PG_TASKID");

            // With includeOrder the SET list ends ", PG_ORDER=tokenPG_ORDER"; without it,
            // PG_TASKID closes the list.
            if (includeOrder)
                sqlStr.Append(",").AppendFormat(" {0}{2}={1}{2} ", tablePre, paraPre, "PG_ORDER");

            return sqlStr.ToString();
        }

        /// <summary>
        /// 获取sql语句。
        /// insert into table (...) values (...)
        /// </summary>
        /// <param name="paraMode">是否是参数化模式（Parameter Mode or SQLString Mode）</param>
        /// <param name="includeId">是否包含主键</param>
        /// <param name="tableNamePre">表名</param>
        /// <returns>sql语句</returns>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre)
        {
            var sqlStr = new StringBuilder();
            // In parameter mode the prefix is the parameter token and tableNamePre is ignored;
            // otherwise it is the optional table qualifier. The same call sequence thus yields
            // "PG_TITLE,..." for columns and, with token "@", "@PG_TITLE,..." for values.
            string pre = paraMode ? new DatabaseHelper(Nep.AppUtils.CurrentContext).ParameterToken :
                string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";

            if (includeId)
            {
                sqlStr.Append(pre).Append("PG_ID").Append(",");
            }
            sqlStr.Append(pre).Append("PG_TITLE").Append(",");
            sqlStr.Append(pre).Append("PG_PID").Append(",");
            sqlStr.Append(pre).Append("PG_CURGROUP").Append(",");
            sqlStr.Append(pre).Append("PT_DESCRIPTION").Append(",");
            sqlStr.Append(pre).Append("PT_VERSION").Append(",");

            //同步打印模板及分组的属性 SERVERCODE、UPDATETIME、PG_PrintData
            sqlStr.Append(pre).Append("SERVERCODE").Append(",");
            sqlStr.Append(pre).Append("UPDATETIME").Append(",");
            sqlStr.Append(pre).Append("PG_PrintData").Append(",");
            // PG_ORDER is always part of this list, unlike the update fragment; with includeId it
            // sits at index 9, the position DataReader2PrintTempletGroup reads as Order.
            sqlStr.Append(pre).Append("PG_ORDER").Append(",");
            sqlStr.Append(pre).Append("PG_ActiveCondition").Append(",");
            sqlStr.Append(pre).Append("PG_BIG_DATA_CHANGED").Append(",");
            sqlStr.Append(pre).Append("PG_GATHERCOVER_DATA").Append(",");
            // No trailing comma after the last column, so callers can close the parentheses or
            // append " from " directly.
            sqlStr.Append(pre).Append("PG_TASKID");

            return sqlStr.ToString();
        }

        /// <summary>
        /// Creates one parameter per generated column, each named after its column, and returns one
        /// of four array shapes depending on includeId and includeOrder. The ID and Order
        /// parameters stay null and are left out of the array when their flag is false.
        /// </summary>
        public static IDaParameter[] GetFieldParas(IDao dao, PrintTempletGroup pg, bool includeId, bool includeOrder)
        {
            IDaParameter iDaParaId = null;
            if (includeId)
            {
                iDaParaId = dao.CreateParameter("PG_ID", DbType.Int32, pg.ID);
            }
            IDaParameter iDaParaTitle = dao.CreateParameter("PG_TITLE", DbType.String, pg.Title);
            IDaParameter iDaParaPid = dao.CreateParameter("PG_PID", DbType.Int32, pg.ParentID);
            IDaParameter iDaParaCurGroup = dao.CreateParameter("PG_CURGROUP", DbType.Int32, pg.CurGroup);
            IDaParameter iDaParaDescription = dao.CreateParameter("PT_DESCRIPTION", DbType.String, pg.Description);
            IDaParameter iDaParaVersion = dao.CreateParameter("PT_VERSION", DbType.String, pg.Version);

            //同步打印模板及分组的属性 SERVERCODE、UPDATETIME、PG_PrintData
            IDaParameter iDaParaServerCode = dao.CreateParameter("SERVERCODE", DbType.String, pg.ServerCode);
            IDaParameter iDaParaUpdateTime = dao.CreateParameter("UPDATETIME", DbType.DateTime, pg.UpdateTime);
            IDaParameter iDaParaPrintData = dao.CreateParameter("PG_PrintData", DbType.String, pg.PrintData);
            IDaParameter iDaParaActiveCondition = dao.CreateParameter("PG_ActiveCondition", DbType.String, pg.ActiveCondition);

            IDaParameter iDaParaBigDataChange = dao.CreateParameter("PG_BIG_DATA_CHANGED", DbType.Int32, pg.BigDataChanged);
            IDaParameter iDaParaGatherCoverData = dao.CreateParameter("PG_GATHERCOVER_DATA", DbType.String, pg.GatherCoverData);
            IDaParameter iDaParaBigTaskID = dao.CreateParameter("PG_TASKID", DbType.Int32, pg.TaskId);

            IDaParameter iDaParaOrder = null;
            if (includeOrder)
            {
                // An empty Order is filled on the caller's object before binding, so after an
                // insert or update with includeOrder the passed group keeps the generated order
                // string.
                if (string.IsNullOrEmpty(pg.Order)) pg.Order = com.miletra.util.OrderGenerator.NewStringOrder();
                iDaParaOrder = dao.CreateParameter("PG_ORDER", DbType.String, pg.Order);
            }
            // Both flags true gives 14 parameters, exactly one flag gives 13, and neither gives
            // 12.
            if (includeId && includeOrder)
            {
                return new IDaParameter[] { iDaParaId, iDaParaTitle, iDaParaPid, iDaParaCurGroup, iDaParaDescription, iDaParaVersion, iDaParaServerCode, iDaParaUpdateTime, iDaParaPrintData, iDaParaActiveCondition, iDaParaOrder, iDaParaBigDataChange, iDaParaGatherCoverData, iDaParaBigTaskID };
            }
            else if (includeId)
            {
                return new IDaParameter[] { iDaParaId, iDaParaTitle, iDaParaPid, iDaParaCurGroup, iDaParaDescription, iDaParaVersion, iDaParaServerCode, iDaParaUpdateTime, iDaParaPrintData, iDaParaActiveCondition, iDaParaBigDataChange, iDaParaGatherCoverData, iDaParaBigTaskID };
            }
            else if (includeOrder)
            {
                return new IDaParameter[] { iDaParaTitle, iDaParaPid, iDaParaCurGroup, iDaParaDescription, iDaParaVersion, iDaParaServerCode, iDaParaUpdateTime, iDaParaPrintData, iDaParaActiveCondition, iDaParaOrder, iDaParaBigDataChange, iDaParaGatherCoverData, iDaParaBigTaskID };
            }
            else
            {
                return new IDaParameter[] { iDaParaTitle, iDaParaPid, iDaParaCurGroup, iDaParaDescription, iDaParaVersion, iDaParaServerCode, iDaParaUpdateTime, iDaParaPrintData, iDaParaActiveCondition, iDaParaBigDataChange, iDaParaGatherCoverData, iDaParaBigTaskID };
            }
        }

        /// <summary>
        /// 从数据库读取的记录中初始化打印模板组
        /// </summary>
        /// <param name="dataReader">从数据库读取的记录</param>
        /// <param name="pg">打印模板组对象</param>
        public static void DataReader2PrintTempletGroup(System.Data.IDataReader dataReader, ref PrintTempletGroup pg)
        {
            // A null target is returned from unchanged rather than created, so callers must pass a
            // new object; the ref parameter is never reassigned.
            if (pg == null)
                return;
            // Positions 0 to 13 follow GetSqlStrOfInsert(false, true, ...), so a select built from
            // a different column list would assign fields to the wrong properties. A DBNull column
            // leaves the property at whatever value it already had.
            if (!dataReader.IsDBNull(0))
                pg.ID = System.Convert.ToInt32(dataReader.GetDecimal(0));
            if (!dataReader.IsDBNull(1))
                pg.Title = dataReader.GetString(1);
            if (!dataReader.IsDBNull(2))
                pg.ParentID = System.Convert.ToInt32(dataReader.GetDecimal(2));
            // CurGroup is read as a 16-bit number: 0 maps to false and any other value to true.
            if (!dataReader.IsDBNull(3))
                pg.CurGroup = dataReader.GetInt16(3) == 0 ? false : true;
            if (!dataReader.IsDBNull(4))
                pg.Description = dataReader.GetString(4);
            if (!dataReader.IsDBNull(5))
                pg.Version = dataReader.GetString(5);

            //同步打印模板及分组的属性 SERVERCODE UPDATETIME PG_PrintData
            if (!dataReader.IsDBNull(6))
                pg.ServerCode = dataReader.GetString(6);
            if (!dataReader.IsDBNull(7))
                pg.UpdateTime = dataReader.GetDateTime(7);
            if (!dataReader.IsDBNull(8))
                pg.PrintData = dataReader.GetString(8);
            if (!dataReader.IsDBNull(9))
                pg.Order = dataReader.GetString(9);
            if (!dataReader.IsDBNull(10))
                pg.ActiveCondition = string.IsNullOrEmpty(dataReader.GetString(10)) ? string.Empty : dataReader.GetString(10);
            // Reading through GetValue and Convert accepts any numeric column type; non-zero means
            // true, so 1 gives true and 0 gives false.
            if (!dataReader.IsDBNull(11))
                pg.BigDataChanged = System.Convert.ToInt32(dataReader.GetValue(11)) != 0;
            if (!dataReader.IsDBNull(12))
                pg.GatherCoverData = dataReader.GetString(12);
            if (!dataReader.IsDBNull(13))
                pg.TaskId = Convert.ToInt32(dataReader.GetDecimal(13));
        }
    }
}
