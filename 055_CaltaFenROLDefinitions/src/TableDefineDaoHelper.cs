/*
 * Builds the SQL column lists, SET clauses and parameter arrays for table-definition rows, and
 * maps a result row back onto a TableDefine. The builders emit one fixed column order: an optional
 * TD_ID, then 22 descriptive columns, then TD_ORDER where it is included. GetParas creates its
 * parameters in that same order, so a statement lines up with GetParas when both are called with
 * matching id and order flags. DataReader2TableDefine reads indexes 0 to 23, which match the
 * insert list with TD_ID in plain-name mode. The class keeps no state; each builder that needs the
 * parameter token creates a DatabaseHelper from the current context.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    internal class TableDefineDaoHelper
    {
        /// <summary>
        /// Re-exposes the field-name constants from ParamTableFieldConst under this class.
        /// </summary>
        public const string TD_ID = ParamTableFieldConst.TD_ID;
        public const string TD_TaskId = ParamTableFieldConst.TD_TaskId;
        /// <summary>
        /// 获得更新语句
        /// </summary>
        /// <param name="includeId"></param>
        /// <param name="tableNamePre"></param>
        /// <returns></returns>
        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre)
        {
            // Produces a SET list without TD_ORDER. For example, alias t and token @ give "
            // t.TD_TaskId=@TD_TaskId, " and so on through TD_DIMENSION_LIST. The alias applies
            // only to the left side of each pair.
            StringBuilder sb = new StringBuilder();
            DatabaseHelper db = new DatabaseHelper(AppUtils.CurrentContext);
            string prmToken = db.ParameterToken;
            // A null or empty alias leaves the column names unqualified.
            string tableNamePreStr = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            if (includeId)
            {
                sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_ID");
            }
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_TaskId");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_TITLE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_Code");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_DESC");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_TABLE_NAME");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_TABLE_KIND");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_USE_DATAAREAS");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_Allow_Balance");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_HUGEREC");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_OWN_GRPID");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_GATHER_TYPE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_ROWID");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_PERIODID");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_BIZKEY_FDS");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_VERSION");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_NEED_SYNC");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_DictStruct");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_SupportDataVer");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "SERVERCODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "UPDATETIME");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_DIMENSION_NAME");
            // The final column has no trailing comma, so the result can be followed directly by
            // WHERE.
            sb.AppendFormat(" {0}{2}={1}{2} ", tableNamePreStr, prmToken, "TD_DIMENSION_LIST");
            return sb.ToString();
        }

        /// <summary>
        /// 获得更新语句
        /// </summary>
        /// <param name="includeId"></param>
        /// <returns></returns>
        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre, bool includeOrder)
        {
            // Builds the same SET list as the two-argument overload and can add TD_ORDER last.
            // With includeId and includeOrder both true it names 24 columns, the same set GetParas
            // fills when both of its flags are true.
            StringBuilder sb = new StringBuilder();
            DatabaseHelper db = new DatabaseHelper(AppUtils.CurrentContext);
            string prmToken = db.ParameterToken;
            string tableNamePreStr = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            if (includeId)
            {
                sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_ID");
            }
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_TaskId");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_TITLE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_Code");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_DESC");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_TABLE_NAME");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_TABLE_KIND");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_USE_DATAAREAS");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_Allow_Balance");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_HUGEREC");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_OWN_GRPID");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_GATHER_TYPE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_ROWID");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_PERIODID");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_BIZKEY_FDS");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_VERSION");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_NEED_SYNC");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_DictStruct");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_SupportDataVer");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "SERVERCODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "UPDATETIME");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePreStr, prmToken, "TD_DIMENSION_NAME");
            sb.AppendFormat(" {0}{2}={1}{2} ", tableNamePreStr, prmToken, "TD_DIMENSION_LIST");
            if (includeOrder)
            {
                // The comma is added here because the preceding entry ends without one.
                sb.Append(",");
                sb.AppendFormat(" {0}{2}={1}{2} ", tableNamePreStr, prmToken, "TD_ORDER");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds column=column pairs between two aliased tables. With source s and target d, each
        /// entry reads " s.TD_Code=d.TD_Code, ", with the source alias on the left. No parameter
        /// token is used and TD_ORDER is not included.
        /// </summary>
        public static string GetSqlStrOfCopy(bool includeId, string srcTableNamePre, string targetTableNamePre)
        {
            StringBuilder sb = new StringBuilder();
            // Either alias may be null or empty, which drops the qualifier on that side.
            string targetTableNamePreStr = string.IsNullOrEmpty(targetTableNamePre) ? "" : targetTableNamePre + ".";
            string srcTableNamePreStr = string.IsNullOrEmpty(srcTableNamePre) ? "" : srcTableNamePre + ".";
            if (includeId)
            {
                sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_ID");
            }
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_TaskId");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_TITLE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_Code");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_DESC");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_TABLE_NAME");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_TABLE_KIND");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_USE_DATAAREAS");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_Allow_Balance");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_HUGEREC");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_OWN_GRPID");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_GATHER_TYPE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_ROWID");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_PERIODID");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_BIZKEY_FDS");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_VERSION");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_NEED_SYNC");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_DictStruct");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_SupportDataVer");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "SERVERCODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "UPDATETIME");
            sb.AppendFormat(" {0}{2}={1}{2}, ", srcTableNamePreStr, targetTableNamePreStr, "TD_DIMENSION_NAME");
            sb.AppendFormat(" {0}{2}={1}{2} ", srcTableNamePreStr, targetTableNamePreStr, "TD_DIMENSION_LIST");
            return sb.ToString();
        }

        /// <summary>
        /// 获得插入语句
        /// </summary>
        /// <param name="includeId"></param>
        /// <returns></returns>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre = null)
        {
            // Returns a comma-separated list of the same columns with TD_ORDER always last. For
            // example, includeId false and no alias give
            // TD_TaskId,TD_TITLE,...,TD_DIMENSION_LIST,TD_ORDER, which is 23 names.
            StringBuilder sb = new StringBuilder();
            // In paraMode the alias argument is ignored and each name is prefixed with the
            // parameter token, for use in a VALUES clause.
            string tableNamePreStr = paraMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken : string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            if (includeId)
            {
                sb.Append(tableNamePreStr).Append("TD_ID").Append(",");
            }
            sb.Append(tableNamePreStr).Append("TD_TaskId").Append(",");
            sb.Append(tableNamePreStr).Append("TD_TITLE").Append(",");
            sb.Append(tableNamePreStr).Append("TD_Code").Append(",");
            sb.Append(tableNamePreStr).Append("TD_DESC").Append(",");
            sb.Append(tableNamePreStr).Append("TD_TABLE_NAME").Append(",");
            sb.Append(tableNamePreStr).Append("TD_TABLE_KIND").Append(",");
            sb.Append(tableNamePreStr).Append("TD_USE_DATAAREAS").Append(",");
            sb.Append(tableNamePreStr).Append("TD_Allow_Balance").Append(",");
            sb.Append(tableNamePreStr).Append("TD_HUGEREC").Append(",");
            sb.Append(tableNamePreStr).Append("TD_OWN_GRPID").Append(",");
            sb.Append(tableNamePreStr).Append("TD_GATHER_TYPE").Append(",");
            sb.Append(tableNamePreStr).Append("TD_ROWID").Append(",");
            sb.Append(tableNamePreStr).Append("TD_PERIODID").Append(",");
            sb.Append(tableNamePreStr).Append("TD_BIZKEY_FDS").Append(",");
            sb.Append(tableNamePreStr).Append("TD_VERSION").Append(",");
            sb.Append(tableNamePreStr).Append("TD_NEED_SYNC").Append(",");
            sb.Append(tableNamePreStr).Append("TD_DictStruct").Append(",");
            sb.Append(tableNamePreStr).Append("TD_SupportDataVer").Append(",");
            sb.Append(tableNamePreStr).Append("SERVERCODE").Append(",");
            sb.Append(tableNamePreStr).Append("UPDATETIME").Append(",");
            sb.Append(tableNamePreStr).Append("TD_DIMENSION_NAME").Append(",");
            sb.Append(tableNamePreStr).Append("TD_DIMENSION_LIST").Append(",");
            sb.Append(tableNamePreStr).Append("TD_ORDER");
            return sb.ToString();
        }

        /// <summary>
        /// Creates one named parameter per column in the builders' order. Each parameter name
        /// equals its column name, which is how the token-prefixed placeholders bind.
        /// </summary>
        public static IDaParameter[] GetParas(IDao dao, TableDefine tableDefine, bool includeId, bool withOrder)
        {
            IDaParameter idParam = null;
            if (includeId)
            {
                // When includeId is false, idParam stays null; it is placed only in the arrays
                // chosen when includeId is true.
                idParam = dao.CreateParameter("TD_ID", DbType.Int32, tableDefine.ID);
            }
            IDaParameter taskIdParam = dao.CreateParameter("TD_TaskId", DbType.Int32, tableDefine.TaskId);
            IDaParameter titleParam = dao.CreateParameter("TD_TITLE", DbType.String, tableDefine.Title);
            IDaParameter codeParam = dao.CreateParameter("TD_Code", DbType.String, tableDefine.Code);
            IDaParameter descParam = dao.CreateParameter("TD_DESC", DbType.String, tableDefine.Description);
            IDaParameter tableNameParam = dao.CreateParameter("TD_TABLE_NAME", DbType.String, tableDefine.TableName);
            // Kind and GatherType are passed as their int values; DataReader2TableDefine casts
            // them back through byte.
            IDaParameter kindParam = dao.CreateParameter("TD_TABLE_KIND", DbType.Int32, (int)tableDefine.Kind);
            // UseDataAreas and NeedSynchronize are turned into 1 or 0 explicitly.
            // AllowBalanceGather, HugeRecord and SupportDatedVersion are passed as their own
            // values, typed DbType.Int32.
            IDaParameter useDataAreasParam = dao.CreateParameter("TD_USE_DATAAREAS", DbType.Int32, tableDefine.UseDataAreas ? 1 : 0);
            IDaParameter allowBalanceGatherParam = dao.CreateParameter("TD_Allow_Balance", DbType.Int32, tableDefine.AllowBalanceGather);
            IDaParameter hugeRecordParam = dao.CreateParameter("TD_HUGEREC", DbType.Int32, tableDefine.HugeRecord);
            IDaParameter ownerGroupIDParam = dao.CreateParameter("TD_OWN_GRPID", DbType.Int32, tableDefine.OwnerGroupID);
            IDaParameter gatherTypeParam = dao.CreateParameter("TD_GATHER_TYPE", DbType.Int32, (int)tableDefine.GatherType);
            IDaParameter rowiIDFieldIDParam = dao.CreateParameter("TD_ROWID", DbType.Int32, tableDefine.RowIDFieldID);
            IDaParameter periodFieldFieldIDParam = dao.CreateParameter("TD_PERIODID", DbType.Int32, tableDefine.PeriodFieldID);
            IDaParameter bizKeyFieldsStrParam = dao.CreateParameter("TD_BIZKEY_FDS", DbType.String, tableDefine.BizKeyFieldsStr);
            IDaParameter versionFlagParam = dao.CreateParameter("TD_VERSION", DbType.String, tableDefine.VersionFlag);
            IDaParameter needSynchronizeParam = dao.CreateParameter("TD_NEED_SYNC", DbType.Int32, tableDefine.NeedSynchronize ? 1 : 0);
            IDaParameter dictTreeStructParam = dao.CreateParameter("TD_DictStruct", DbType.String, tableDefine.DictTreeStruct);
            IDaParameter supportDateVersionParam = dao.CreateParameter("TD_SupportDataVer", DbType.Int32, tableDefine.SupportDatedVersion);
            IDaParameter serverCodeParam = dao.CreateParameter("SERVERCODE", DbType.String, tableDefine.ServerCode);
            // UPDATETIME is sent as DbType.DateTime and read back with GetDateTime at index 20.
            IDaParameter updateTimeParam = dao.CreateParameter("UPDATETIME", DbType.DateTime, tableDefine.UpdateTime);
            IDaParameter dimensionNameStrParam = dao.CreateParameter("TD_DIMENSION_NAME", DbType.String, tableDefine.DimensionName);
            IDaParameter dimensionListStrParam = dao.CreateParameter("TD_DIMENSION_LIST", DbType.String, tableDefine.DimensionList);
            IDaParameter orderParam = null;
            if (withOrder)
            {
                // A null or empty Order is replaced by a newly generated one from OrderGenerator
                // and written back into tableDefine, so the caller's object changes as a side
                // effect. An existing order is kept.
                if(string.IsNullOrEmpty(tableDefine.Order)) {
                    tableDefine.Order = com.miletra.util.OrderGenerator.NewStringOrder();
                }
                // The order parameter is created only when withOrder is true; otherwise it stays
                // null and is left out of every array.
                orderParam = dao.CreateParameter("TD_ORDER", DbType.String, tableDefine.Order);
            }

            IDaParameter[] paras;
            // Four arrays cover the flag combinations. Both true gives 24 parameters, includeId
            // alone gives 23 without TD_ORDER, withOrder alone gives 23 without TD_ID, and neither
            // gives 22.
            if (includeId && withOrder != false)
            {
                // With both flags this array matches the insert list with TD_ID, or the
                // three-argument update with both flags true.
                paras = new IDaParameter[] { idParam, taskIdParam, titleParam, codeParam, descParam, tableNameParam, kindParam, useDataAreasParam, allowBalanceGatherParam, hugeRecordParam,
                ownerGroupIDParam, gatherTypeParam,rowiIDFieldIDParam,periodFieldFieldIDParam,bizKeyFieldsStrParam,versionFlagParam,needSynchronizeParam,dictTreeStructParam,
                supportDateVersionParam, serverCodeParam, updateTimeParam, dimensionNameStrParam, dimensionListStrParam, orderParam};
            }
            else if (includeId)
            {
                // With includeId only, this array matches the two-argument update SET list with
                // TD_ID.
                paras = new IDaParameter[] { idParam, taskIdParam, titleParam, codeParam, descParam, tableNameParam, kindParam, useDataAreasParam, allowBalanceGatherParam, hugeRecordParam,
                ownerGroupIDParam, gatherTypeParam,rowiIDFieldIDParam,periodFieldFieldIDParam,bizKeyFieldsStrParam,versionFlagParam,needSynchronizeParam,dictTreeStructParam,
                supportDateVersionParam, serverCodeParam, updateTimeParam, dimensionNameStrParam, dimensionListStrParam};
            }
            else if (withOrder)
            {
                // With withOrder only, this array matches the insert column list without TD_ID.
                paras = new IDaParameter[] { taskIdParam, titleParam, codeParam, descParam, tableNameParam, kindParam, useDataAreasParam, allowBalanceGatherParam, hugeRecordParam,
                ownerGroupIDParam, gatherTypeParam,rowiIDFieldIDParam,periodFieldFieldIDParam,bizKeyFieldsStrParam,versionFlagParam,needSynchronizeParam,dictTreeStructParam,
                supportDateVersionParam, serverCodeParam, updateTimeParam, dimensionNameStrParam, dimensionListStrParam, orderParam};
            }
            else
            {
                // With neither flag, this array matches the two-argument update SET list without
                // TD_ID.
                paras = new IDaParameter[] { taskIdParam, titleParam, codeParam, descParam, tableNameParam, kindParam, useDataAreasParam, allowBalanceGatherParam, hugeRecordParam,
                ownerGroupIDParam, gatherTypeParam,rowiIDFieldIDParam,periodFieldFieldIDParam,bizKeyFieldsStrParam,versionFlagParam,needSynchronizeParam,dictTreeStructParam,
                supportDateVersionParam, serverCodeParam, updateTimeParam, dimensionNameStrParam, dimensionListStrParam};
            }
            return paras;
        }

        /// <summary>
        /// Maps columns by position, 0 to 23, in the insert-list order with TD_ID. A NULL column
        /// leaves the property's existing value unchanged. Numeric columns are read with GetDecimal
        /// and then passed to Convert.ToInt32.
        /// </summary>
        public static void DataReader2TableDefine(IDataReader dataReader, ref TableDefine tableDefine)
        {
            if (!dataReader.IsDBNull(0))
            {
                // Convert.ToInt32 on a decimal rounds to the nearest integer and throws
                // OverflowException when the value is outside the int range.
                tableDefine.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1))
            {
                tableDefine.TaskId = Convert.ToInt32(dataReader.GetDecimal(1));
            }
            if (!dataReader.IsDBNull(2))
            {
                tableDefine.Title = dataReader.GetString(2);
            }
            if (!dataReader.IsDBNull(3))
            {
                tableDefine.Code = dataReader.GetString(3);
            }
            if (!dataReader.IsDBNull(4))
            {
                tableDefine.Description = dataReader.GetString(4);
            }
            if (!dataReader.IsDBNull(5))
            {
                tableDefine.TableName = dataReader.GetString(5);
            }
            if (!dataReader.IsDBNull(6))
            {
                // The value goes from int to byte to TableKind, so only values from 0 to 255 reach
                // the enum unchanged.
                tableDefine.Kind = (TableKind)(byte)Convert.ToInt32(dataReader.GetDecimal(6));
            }
            if (!dataReader.IsDBNull(7))
            {
                // Read with GetBoolean, pairing with the 1 or 0 that GetParas writes for
                // UseDataAreas.
                tableDefine.UseDataAreas = dataReader.GetBoolean(7);
            }
            if (!dataReader.IsDBNull(8))
            {
                // AllowBalanceGather and HugeRecord are read as bools at indexes 8 and 9, while
                // GetParas binds them with DbType.Int32.
                tableDefine.AllowBalanceGather = dataReader.GetBoolean(8);
            }
            if (!dataReader.IsDBNull(9))
            {
                tableDefine.HugeRecord = dataReader.GetBoolean(9);
            }
            if (!dataReader.IsDBNull(10))
            {
                tableDefine.OwnerGroupID = Convert.ToInt32(dataReader.GetDecimal(10));
            }
            if (!dataReader.IsDBNull(11))
            {
                // GatherType uses the same int-to-byte-to-enum cast as Kind.
                tableDefine.GatherType = (TableGatherType)(byte)Convert.ToInt32(dataReader.GetDecimal(11));
            }
            if (!dataReader.IsDBNull(12))
            {
                tableDefine.RowIDFieldID = Convert.ToInt32(dataReader.GetDecimal(12));
            }
            if (!dataReader.IsDBNull(13))
            {
                tableDefine.PeriodFieldID = Convert.ToInt32(dataReader.GetDecimal(13));
            }
            if (!dataReader.IsDBNull(14))
            {
                tableDefine.BizKeyFieldsStr = dataReader.GetString(14);
            }
            if (!dataReader.IsDBNull(15))
            {
                tableDefine.VersionFlag = dataReader.GetString(15);
            }
            if (!dataReader.IsDBNull(16))
            {
                // NeedSynchronize is read as a bool, pairing with the 1 or 0 that GetParas writes.
                tableDefine.NeedSynchronize = dataReader.GetBoolean(16);
            }
            if (!dataReader.IsDBNull(17))
            {
                tableDefine.DictTreeStruct = dataReader.GetString(17);
            }
            if (!dataReader.IsDBNull(18))
            {
                // SupportDatedVersion is read at index 18 with GetBoolean.
                tableDefine.SupportDatedVersion = dataReader.GetBoolean(18);
            }
            if (!dataReader.IsDBNull(19))
            {
                tableDefine.ServerCode = dataReader.GetString(19);
            }
            if (!dataReader.IsDBNull(20))
            {
                tableDefine.UpdateTime = dataReader.GetDateTime(20);
            }
            if (!dataReader.IsDBNull(21))
            {
                tableDefine.DimensionName = dataReader.GetString(21);
            }
            if (!dataReader.IsDBNull(22))
            {
                tableDefine.DimensionList = dataReader.GetString(22);
            }
            if (!dataReader.IsDBNull(23))
            {
                // Index 23 is TD_ORDER, so the query must return all 24 columns. IsDBNull on a
                // missing index throws rather than reporting NULL.
                tableDefine.Order = dataReader.GetString(23);
            }
        }
    }
}
