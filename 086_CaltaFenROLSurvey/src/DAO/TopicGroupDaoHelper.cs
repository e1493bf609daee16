/*
 * Builds the column and parameter pieces of SQL statements for the TopicGroup table and maps query
 * rows back onto a TopicGroupDefine. Column names all come from TopicTableFieldConst, and the same
 * seven fields appear in the same order everywhere: id, title, parent id, description, order,
 * server code, update time. GetSqlStrOfInsert and GetFieldParas list those fields in one order, so
 * a column list and its parameter array line up only when both are called with the same includeId
 * and order choices. DataReader2Field reads by column position, so a query feeding it must select
 * the fields in that order.
 */
using System;
using System.Text;
using CaltaFen.ROL.Survey.DAO;
using CaltaFen.Nep.DA;
using System.Data;
using CaltaFen.ROL.Definitions;
using com.miletra.util;

namespace CaltaFen.ROL.Survey.DAO
{
    public class TopicGroupDaoHelper
    {
        #region GetSqlStrOfUpdate/GetSqlStrOfInsert
        /// <summary>
        /// 获取 Update 语句
        /// </summary>
        /// <param name="includeId"></param>
        /// <param name="tableNamePre"></param>
        /// <returns></returns>
        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre )
        {
            // Each assignment has the form " prefix.column=:column, ". With tableNamePre "t" the
            // title entry is " t.tpgp_title=:tpgp_title, ", and every entry, the last one
            // included, ends in ", ".
            StringBuilder strSql = new StringBuilder();
            // The parameter marker here is always ":". GetSqlStrOfInsert chooses its marker from
            // its paraMode flag instead.
            string paraFlag = ":" ;
            string tableName = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + "." ;

            if (includeId)
            {
                strSql.AppendFormat(" {0}{2}={1}{2}, ", tableName, paraFlag, TopicTableFieldConst.TPGP_ID);
            }
            // The order column is never part of this SET list, so its value is not changed through
            // this string.
            strSql.AppendFormat(" {0}{2}={1}{2}, ", tableName, paraFlag, TopicTableFieldConst.TPGP_TITLE);
            strSql.AppendFormat(" {0}{2}={1}{2}, ", tableName, paraFlag, TopicTableFieldConst.TPGP_PARENTID);
            strSql.AppendFormat(" {0}{2}={1}{2}, ", tableName, paraFlag, TopicTableFieldConst.TPGP_DESC);
            strSql.AppendFormat(" {0}{2}={1}{2}, ", tableName, paraFlag, TopicTableFieldConst.TPGP_SERVERCODE);
            strSql.AppendFormat(" {0}{2}={1}{2}, ", tableName, paraFlag, TopicTableFieldConst.TPGP_UpdateTime);
       
            return strSql.ToString();
        }
  
        /// <summary>
        /// 保持数据用。根据标志，返回Insert时的字段列表
        /// </summary>
        /// <param name="includeId">是否含有Id字段</param>
        /// <param name="paraMode">用参数的方式还是直接的方式</param>
        /// <param name="tableNamePre">表名，对模式通常来讲似乎也有用</param>
        /// <returns></returns>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre)
        {
            StringBuilder strSql = new StringBuilder();
            // With paraMode true every column gets a ":" prefix, giving a VALUES list of parameter
            // names. With paraMode false it gets "tableNamePre." or nothing, giving a column list.
            // For example, (false, false, null) yields
            // "tpgp_title,tpgp_parentid,tpgp_desc,tpgp_order,SERVERCODE,UPDATETIME".
            string paraFlag = paraMode ? ":" : (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".") ;
            if (includeId)
            {
                strSql.Append(paraFlag).Append(TopicTableFieldConst.TPGP_ID).Append(",");
            }
            strSql.Append(paraFlag).Append(TopicTableFieldConst.TPGP_TITLE).Append(",");
            strSql.Append(paraFlag).Append(TopicTableFieldConst.TPGP_PARENTID).Append(",");
            strSql.Append(paraFlag).Append(TopicTableFieldConst.TPGP_DESC).Append(",");
            strSql.Append(paraFlag).Append(TopicTableFieldConst.TPGP_ORDER).Append(",");
            strSql.Append(paraFlag).Append(TopicTableFieldConst.TPGP_SERVERCODE).Append(",");
            // The last field has no trailing comma, so the result can go straight inside
            // parentheses.
            strSql.Append(paraFlag).Append(TopicTableFieldConst.TPGP_UpdateTime);
            return strSql.ToString();
        }
        #endregion

        #region 获取参数列表
        /// <summary>
        /// Returns the parameters in the same field order as GetSqlStrOfInsert: 7 entries when both
        /// flags are set, 6 when only one is set, and 5 when neither is.
        /// </summary>
        public static IDaParameter[] GetFieldParas(IDao dao, TopicGroupDefine topicGroup, bool includeId, bool includeOrder )
        {
            IDaParameter parId = null;
            if (includeId)
            {
                parId = dao.CreateParameter(TopicTableFieldConst.TPGP_ID, DbType.Int32, topicGroup.ID);
            }
            IDaParameter parTitle = dao.CreateParameter(TopicTableFieldConst.TPGP_TITLE, DbType.String, topicGroup.Title);
            IDaParameter parParentid = dao.CreateParameter(TopicTableFieldConst.TPGP_PARENTID, DbType.Int32, topicGroup.ParentID);
            IDaParameter parDesc = dao.CreateParameter(TopicTableFieldConst.TPGP_DESC, DbType.String, topicGroup.Description);

            IDaParameter parOrder = null;
            if (includeOrder)
            {
                // This writes back to the caller's object. A group saved with an empty Order
                // leaves with a newly generated order string.
                if (string.IsNullOrEmpty(topicGroup.Order))
                {
                    topicGroup.Order = OrderGenerator.NewStringOrder();
                }
                parOrder = dao.CreateParameter(TopicTableFieldConst.TPGP_ORDER, DbType.String, topicGroup.Order);
            }
            IDaParameter parServercode = dao.CreateParameter(TopicTableFieldConst.TPGP_SERVERCODE, DbType.String, topicGroup.ServerCode);
            IDaParameter parUpdatetime = dao.CreateParameter(TopicTableFieldConst.TPGP_UpdateTime, DbType.DateTime, topicGroup.UpdateTime);

            IDaParameter[] param ;

            // Picks one fixed array for each flag combination so that no null parameter is placed
            // in the result.
            if (includeId && includeOrder == true)
            {
                param = new IDaParameter[] { parId, parTitle, parParentid, parDesc, parOrder, parServercode, parUpdatetime };
            }
            else if (includeId)
            {
                param = new IDaParameter[] { parId, parTitle, parParentid, parDesc, parServercode, parUpdatetime };
            }
            else if (includeOrder)
            {
                param = new IDaParameter[] { parTitle, parParentid, parDesc, parOrder, parServercode, parUpdatetime };
            }
            else
            {
                param = new IDaParameter[] { parTitle, parParentid, parDesc, parServercode, parUpdatetime };
            }

            return param;
        }
        #endregion

        #region 从 DataReader 中取得值
        /// <summary>
        /// 从 DataReader 中取得值
        /// </summary>
        /// <param name="dataReader"></param>
        /// <param name="topicGroup"></param>
        public static void DataReader2Field(IDataReader dataReader, ref TopicGroupDefine topicGroup)
        {
            // Numeric columns are read as decimal and then converted. Convert.ToInt32 rounds
            // fractions and throws OverflowException for values outside the Int32 range. A NULL
            // column leaves the object's current value in place.
            if (!dataReader.IsDBNull(0)) topicGroup.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            if (!dataReader.IsDBNull(1)) topicGroup.Title = dataReader.GetString(1);
            if (!dataReader.IsDBNull(2)) topicGroup.ParentID = Convert.ToInt32(dataReader.GetDecimal(2));
            if (!dataReader.IsDBNull(3)) topicGroup.Description= dataReader.GetString(3);
            if (!dataReader.IsDBNull(4)) topicGroup.Order= dataReader.GetString(4);
            if (!dataReader.IsDBNull(5)) topicGroup.ServerCode= dataReader.GetString(5);
            if (!dataReader.IsDBNull(6)) topicGroup.UpdateTime= dataReader.GetDateTime(6);

        }
        #endregion

    }
  
}
