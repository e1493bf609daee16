/*
 * Builds the SQL column fragments and parameter arrays that DataAreaGroupLocalDAO uses to insert,
 * update and read data-area-group rows, and maps a reader row back onto a DataAreaGroup. A single
 * column order is shared by the column/value fragment, the select lists that reuse it, GetParas
 * and the ordinal reads in DataReader2DataAreaGroup: ID, ParentID, Title, Description, ServerCode,
 * UpdateTime, Order. These pieces must therefore change together. Placeholders are the current
 * database's ParameterToken followed by the column name, and parameters are created under those
 * same names.
 */
using System;
using System.Linq;
using System.Text;
using CaltaFen.Library.Extensions;
using CaltaFen.Nep.DA;
using System.Data;
using CaltaFen.Library.Log;
using CaltaFen.Nep;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 数据域组dao的sql帮助类
    /// </summary>
    internal class DataAreaGroupDaoHelper {
        // Column names, as in ParamTableFieldConst.
        public const string DG_ID = ParamTableFieldConst.DG_ID;
        #region 数据区域组持久化sql
        /// <summary>
        /// 获取更新sql
        /// </summary>
        /// <param name="includeId">是否包括id作为条件</param>
        /// <param name="tableNamePre">表名前缀</param>
        /// <returns>更新sql</returns>
        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre) {
            // Produces a SET list of "col=tokencol" pairs. For example, with prefix "t" the
            // ParentID entry becomes "t.<ParentID>=<token><ParentID>". The prefix qualifies only
            // the left side.
            StringBuilder sbSql = new StringBuilder();
            string paraToken = new DatabaseHelper(AppUtils.CurrentContext).ParameterToken;
            string tableNm = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            // When includeId is true, ID is also assigned in the SET clause, so the matching
            // parameter array must start with the ID parameter.
            if (includeId) {
                sbSql.AppendFormat(" {0}{2}={1}{2}, ", tableNm, paraToken, DataAreaGroupDBField.ID);
            }
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tableNm, paraToken, DataAreaGroupDBField.ParentID);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tableNm, paraToken, DataAreaGroupDBField.Title);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tableNm, paraToken, DataAreaGroupDBField.Description);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tableNm, paraToken, DataAreaGroupDBField.ServerCode);
            // UpdateTime closes the list with no trailing comma. Order is never part of an update,
            // so callers pair this with GetParas(..., withOrder: false).
            sbSql.AppendFormat(" {0}{2}={1}{2} ", tableNm, paraToken, DataAreaGroupDBField.UpdateTime);
            return sbSql.ToString();
        }

        /// <summary>
        /// 获取插入sql
        /// </summary>
        /// <param name="paraMode">是否参数化</param>
        /// <param name="includeId">插入sql种是否包括ID</param>
        /// <param name="tableNamePre">表名称前缀</param>
        /// <returns>插入sql</returns>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre) {
            StringBuilder sbSql = new StringBuilder();
            // One method serves two roles. With paraMode true each column gets the parameter
            // token, giving the VALUES list. With paraMode false it gets the optional table prefix
            // and a dot, or nothing, giving the plain column list that both the INSERT and the
            // SELECT statements use.
            string paraToken = paraMode ?
                new DatabaseHelper(AppUtils.CurrentContext).ParameterToken : (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");
            if (includeId) {
                sbSql.Append(paraToken).Append(DataAreaGroupDBField.ID).Append(",");
            }
            sbSql.Append(paraToken).Append(DataAreaGroupDBField.ParentID).Append(",");
            sbSql.Append(paraToken).Append(DataAreaGroupDBField.Title).Append(",");
            sbSql.Append(paraToken).Append(DataAreaGroupDBField.Description).Append(",");
            sbSql.Append(paraToken).Append(DataAreaGroupDBField.ServerCode).Append(",");
            sbSql.Append(paraToken).Append(DataAreaGroupDBField.UpdateTime).Append(",");
            // Order is always last and always present here, unlike the update fragment.
            sbSql.Append(paraToken).Append(DataAreaGroupDBField.Order);
            return sbSql.ToString();
        }
        #endregion

        #region 封装参数
        /// <summary>
        /// 将实体对象包装成参数
        /// </summary>
        /// <param name="dao">数据访问操作对象</param>
        /// <param name="dataAreaGroup">数据区域组实体 </param>
        /// <param name="includeId">是否包括Id</param>
        /// <param name="withOrder">是否包括排序值</param>
        /// <returns>参数数组</returns>
        public static IDaParameter[] GetParas(IDao dao, DataAreaGroup dataAreaGroup, bool includeId, bool withOrder) {
            // Stays null when includeId is false; it is then left out of the returned array, not
            // sent as a null entry.
            IDaParameter paraId = null;
            if (includeId) {
                paraId = dao.CreateParameter(DataAreaGroupDBField.ID, DbType.Int32, dataAreaGroup.ID);
            }
            IDaParameter paraParentId = dao.CreateParameter(DataAreaGroupDBField.ParentID, DbType.Int32, dataAreaGroup.ParentID);
            IDaParameter paraTitle = dao.CreateParameter(DataAreaGroupDBField.Title, DbType.String, dataAreaGroup.Title);
            IDaParameter paraDesc = dao.CreateParameter(DataAreaGroupDBField.Description, DbType.String, dataAreaGroup.Description);
            IDaParameter paraServerCode = dao.CreateParameter(DataAreaGroupDBField.ServerCode, DbType.String, dataAreaGroup.ServerCode);
            IDaParameter paraUpdateTime = dao.CreateParameter(DataAreaGroupDBField.UpdateTime, DbType.DateTime, dataAreaGroup.UpdateTime);
            IDaParameter paraOrder = null;
            if (withOrder) {
                // A missing or empty Order is filled with a newly generated value and written back
                // onto the entity, so the caller's object holds the stored order after the insert.
                if (string.IsNullOrEmpty(dataAreaGroup.Order)) {
                    dataAreaGroup.Order = com.miletra.util.OrderGenerator.NewStringOrder();
                }
                paraOrder = dao.CreateParameter(DataAreaGroupDBField.Order, DbType.String, dataAreaGroup.Order);
            }

            // Each of the four arrays lists parameters in the same column order as the SQL
            // fragments, with ID first and Order last when present.
            if (includeId && withOrder) {
                return new IDaParameter[]{paraId , paraParentId, paraTitle ,paraDesc,paraServerCode,paraUpdateTime,paraOrder};
            } else if (includeId) {
                return new IDaParameter[]{paraId , paraParentId, paraTitle ,paraDesc,paraServerCode,paraUpdateTime};
            } else if (withOrder) {
                return new IDaParameter[]{paraParentId, paraTitle ,paraDesc,paraServerCode,paraUpdateTime, paraOrder};
            } else {
                return new IDaParameter[]{paraParentId, paraTitle ,paraDesc,paraServerCode,paraUpdateTime};
            }

        }

        /// <summary>
        /// 将数据读取器的当前行转换为数据区域组实体
        /// </summary>
        /// <param name="dataReader">数据读取器</param>
        /// <param name="dataAreaGroup">数据区域组实体,参数返回属性值</param>
        public static void DataReader2DataAreaGroup(IDataReader dataReader, ref DataAreaGroup dataAreaGroup) {
            // Reads by ordinal, so the select must list columns in GetSqlStrOfInsert(false, true,
            // ...) order. A DBNull column leaves the entity's existing property value unchanged.
            if (!dataReader.IsDBNull(0)) {
                // The key is read as a decimal and converted; fractional values are rounded, and a
                // value outside the int range makes Convert.ToInt32 throw.
                dataAreaGroup.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1)) {
                dataAreaGroup.ParentID = Convert.ToInt32(dataReader.GetDecimal(1));
            }
            if (!dataReader.IsDBNull(2)) {
                dataAreaGroup.Title = dataReader.GetString(2);
            }
            if (!dataReader.IsDBNull(3)) {
                dataAreaGroup.Description = dataReader.GetString(3);
            }
            if (!dataReader.IsDBNull(4)) {
                dataAreaGroup.ServerCode = dataReader.GetString(4);
            }
            if (!dataReader.IsDBNull(5)) {
                dataAreaGroup.UpdateTime = dataReader.GetDateTime(5);
            }
            if (!dataReader.IsDBNull(6)) {
                dataAreaGroup.Order = dataReader.GetString(6);
            }
        }
        #endregion
    }
}
