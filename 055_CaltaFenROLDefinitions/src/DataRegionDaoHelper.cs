/*
 * Builds the SQL fragments, parameter arrays and row mapping for storing and loading a data region
 * definition. The two SQL methods return text only: a SET list for an update, and either a column
 * list or a placeholder list for an insert. GetFieldParas fills the parameters from a
 * DataRegionDefine, and DataReader2Field copies a read row back into one. Callers must keep the
 * same column order across all three, because both the parameter arrays and the reader ordinals
 * follow it.
 */
using System;
using System.Data;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Stateless static helper; every method builds its output fresh, reading only the current
    /// application context for the parameter token.
    /// </summary>
    internal class DataRegionDaoHelper
    {
        /// <summary>
        /// Expose the region id and form id field names from ParamTableFieldConst as constants on
        /// this helper, so callers can name those columns without the literal strings used in the
        /// methods below.
        /// </summary>
        public const string dr_id = ParamTableFieldConst.DR_ID;
        public const string dr_formId = ParamTableFieldConst.DR_FORMID;
        /// <summary>
        /// Returns a comma-separated "column=placeholder" list for an UPDATE SET clause, in the
        /// same order GetFieldParas uses when includeOrder is false. There is no dr_order entry, so
        /// callers binding by position must pass includeOrder false.
        /// </summary>
        public static string GetSqlStrOfUpdate(bool includeId = true, string tableNamePre = null)
        {
            StringBuilder strSql = new StringBuilder();

            // The placeholder prefix comes from the database helper for the current context. Each
            // placeholder is that token followed by the column name, matching the parameter names
            // GetFieldParas creates.
            string parameterStr = new DatabaseHelper(AppUtils.CurrentContext).ParameterToken;
            // An empty or null prefix gives bare column names. For example, "t" turns an entry
            // into " t.dr_title=<token>dr_title, ".
            string field = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";

            // Leave includeId false when dr_id is the key in the WHERE clause and must not be
            // reassigned.
            if (includeId)
            {
                strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_id");
            }
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_title");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_formId");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_regionKind");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_singleTableID");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_fullDeleteByForm");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_formHasDataProof");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_listPageSize");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_regionLeft");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_regionTop");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_regionRight");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_regionBottom");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_bindingExpression");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_filterCondition");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_inputOrderFieldId");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_sortFieldsList");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_RowsInFloatRegion");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_GatherFields");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "dr_GetherSetting");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "SERVERCODE");
            strSql.AppendFormat(" {0}{2}={1}{2}, ", field, parameterStr, "UPDATETIME");
            // The last entry has no trailing comma, so the fragment can be followed directly by a
            // WHERE clause. Any column added after it needs a comma appended to this line first.
            strSql.AppendFormat(" {0}{2}={1}{2} ", field, parameterStr, "DR_CARDINPUTFORMID");


            return strSql.ToString();
        }

        /// <summary>
        /// Returns either the INSERT column list (paraMode false) or the matching VALUES
        /// placeholder list (paraMode true). Calling it once each way gives two lists with
        /// identical order. This order matches GetFieldParas with includeOrder true, and the
        /// ordinals DataReader2Field expects when includeId is true.
        /// </summary>
        public static string GetSqlStrOfInsert(bool paraMode = true, bool includeId = true, string tableNamePre = null)
        {
            StringBuilder strSql = new StringBuilder();

            // In parameter mode, tableNamePre is ignored and every name is prefixed with the
            // parameter token. Otherwise the optional table prefix plus a dot is used, or nothing
            // when the prefix is null or empty.
            string pre = paraMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken : (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");

            if (includeId)
            {
                // includeId false drops dr_id from both lists, so the caller should also pass
                // includeId false to GetFieldParas to keep the counts equal.
                strSql.Append(pre).Append("dr_id").Append(",");
            }
            strSql.Append(pre).Append("dr_title").Append(",");
            strSql.Append(pre).Append("dr_formId").Append(",");
            strSql.Append(pre).Append("dr_regionKind").Append(",");
            strSql.Append(pre).Append("dr_singleTableID").Append(",");
            strSql.Append(pre).Append("dr_fullDeleteByForm").Append(",");
            strSql.Append(pre).Append("dr_formHasDataProof").Append(",");
            strSql.Append(pre).Append("dr_listPageSize").Append(",");
            strSql.Append(pre).Append("dr_regionLeft").Append(",");
            strSql.Append(pre).Append("dr_regionTop").Append(",");
            strSql.Append(pre).Append("dr_regionRight").Append(",");
            strSql.Append(pre).Append("dr_regionBottom").Append(",");
            strSql.Append(pre).Append("dr_bindingExpression").Append(",");
            strSql.Append(pre).Append("dr_filterCondition").Append(",");
            strSql.Append(pre).Append("dr_inputOrderFieldId").Append(",");
            strSql.Append(pre).Append("dr_sortFieldsList").Append(",");
            strSql.Append(pre).Append("dr_RowsInFloatRegion").Append(",");
            strSql.Append(pre).Append("dr_GatherFields").Append(",");
            strSql.Append(pre).Append("dr_GetherSetting").Append(",");
            strSql.Append(pre).Append("SERVERCODE").Append(",");
            strSql.Append(pre).Append("UPDATETIME").Append(",");
            // dr_order appears in the insert list but not in the update list, and it sits just
            // before DR_CARDINPUTFORMID. GetFieldParas places paraOrder in the same slot.
            strSql.Append(pre).Append("dr_order").Append(",");
            // No trailing separator here, so the result can be wrapped directly in the surrounding
            // parentheses.
            strSql.Append(pre).Append("DR_CARDINPUTFORMID");


            return strSql.ToString();
        }

        /// <summary>
        /// Creates one parameter per column from the definition and returns them in the column
        /// order of the SQL methods above. With includeId and includeOrder both true there are 23
        /// entries. Each flag set to false removes one entry, giving 22 or 21.
        /// </summary>
        public static IDaParameter[] GetFieldParas(IDao dao, DataRegionDefine dataRegionDefine, bool includeId, bool includeOrder)
        {
            IDaParameter paraId = null;
            if (includeId)
            {
                // The id parameter is created only when requested. The array branches below
                // reference paraId only in the cases where it was set, so no null slot reaches the
                // result.
                paraId = dao.CreateParameter("dr_id", DbType.Int32, dataRegionDefine.ID);
            }
            IDaParameter paraTitle = dao.CreateParameter("dr_title", DbType.String, dataRegionDefine.Title);
            IDaParameter paraFormID = dao.CreateParameter("dr_formId", DbType.Int32, dataRegionDefine.FormID);
            // The enum is written as its integer value. DataReader2Field reverses this through a
            // byte cast, so stored values are expected to fit in a byte.
            IDaParameter paraRegionKind = dao.CreateParameter("dr_regionKind", DbType.Int32, (int)dataRegionDefine.RegionKind);
            IDaParameter paraSingleTableID = dao.CreateParameter("dr_singleTableID", DbType.Int32, dataRegionDefine.SingleTableID);
            // Booleans are stored as 1 or 0 in Int32 parameters; on read they are taken back with
            // GetBoolean.
            IDaParameter paraFullDeleteByForm = dao.CreateParameter("dr_fullDeleteByForm", DbType.Int32, (dataRegionDefine.FullDeleteByForm ? 1 : 0));
            IDaParameter paraFormHasDataProof = dao.CreateParameter("dr_formHasDataProof", DbType.Int32, (dataRegionDefine.FormHasDataProof ? 1 : 0));
            IDaParameter paraListPageSize = dao.CreateParameter("dr_listPageSize", DbType.Int32, dataRegionDefine.ListPageSize);
            IDaParameter paraRegionLeft = dao.CreateParameter("dr_regionLeft", DbType.Int32, dataRegionDefine.RegionLeft);
            IDaParameter paraRegionTop = dao.CreateParameter("dr_regionTop", DbType.Int32, dataRegionDefine.RegionTop);
            IDaParameter paraRegionRight = dao.CreateParameter("dr_regionRight", DbType.Int32, dataRegionDefine.RegionRight);
            IDaParameter paraRegionBottom = dao.CreateParameter("dr_regionBottom", DbType.Int32, dataRegionDefine.RegionBottom);
            IDaParameter paraBindingExpression = dao.CreateParameter("dr_bindingExpression", DbType.String, dataRegionDefine.BindingExpression);
            IDaParameter paraFilterCondition = dao.CreateParameter("dr_filterCondition", DbType.String, dataRegionDefine.FilterCondition);
            IDaParameter paraInputOrderFieldID = dao.CreateParameter("dr_inputOrderFieldId", DbType.Int32, dataRegionDefine.InputOrderFieldID);
            IDaParameter paraSortFieldsList = dao.CreateParameter("dr_sortFieldsList", DbType.String, dataRegionDefine.SortFieldsList);
            IDaParameter paraRowsInFloatRegion = dao.CreateParameter("dr_RowsInFloatRegion", DbType.Int32, dataRegionDefine.RowsInFloatRegion);
            IDaParameter paraGatherFields = dao.CreateParameter("dr_GatherFields", DbType.String, dataRegionDefine.GatherFields);
            IDaParameter paraGatherSetting = dao.CreateParameter("dr_GetherSetting", DbType.String, dataRegionDefine.GetherSetting);
            IDaParameter paraServerCode = dao.CreateParameter("SERVERCODE", DbType.String, dataRegionDefine.ServerCode);
            IDaParameter paraUpdateTime = dao.CreateParameter("UPDATETIME", DbType.DateTime, dataRegionDefine.UpdateTime);
            IDaParameter paraCardInputFormID = dao.CreateParameter("DR_CARDINPUTFORMID", DbType.Int32, dataRegionDefine.CardInputFormID);
            IDaParameter paraOrder = null;
            if (includeOrder)
            {
                // dr_order is bound as a string, and DataReader2Field reads it with GetString.
                paraOrder = dao.CreateParameter("dr_order", DbType.String, dataRegionDefine.Order);
            }
            IDaParameter[] paras;
            // The four branches differ only in whether paraId leads the array and whether
            // paraOrder sits before paraCardInputFormID. This keeps positional order aligned with
            // GetSqlStrOfInsert or GetSqlStrOfUpdate called with the same includeId.
            if (includeId && includeOrder)
            {
                paras = new[] { paraId, paraTitle, paraFormID, paraRegionKind, paraSingleTableID, paraFullDeleteByForm, paraFormHasDataProof, paraListPageSize,
                                paraRegionLeft, paraRegionTop, paraRegionRight, paraRegionBottom, paraBindingExpression, paraFilterCondition,
                                paraInputOrderFieldID, paraSortFieldsList, paraRowsInFloatRegion, paraGatherFields, paraGatherSetting, paraServerCode, paraUpdateTime, paraOrder, paraCardInputFormID};
            }
            else if (includeId)
            {
                paras = new[] { paraId, paraTitle, paraFormID, paraRegionKind, paraSingleTableID, paraFullDeleteByForm, paraFormHasDataProof, paraListPageSize,
                                paraRegionLeft, paraRegionTop, paraRegionRight, paraRegionBottom, paraBindingExpression, paraFilterCondition,
                                paraInputOrderFieldID, paraSortFieldsList, paraRowsInFloatRegion, paraGatherFields, paraGatherSetting, paraServerCode, paraUpdateTime, paraCardInputFormID};
            }
            else if (includeOrder)
            {
                paras = new[] { paraTitle, paraFormID, paraRegionKind, paraSingleTableID, paraFullDeleteByForm, paraFormHasDataProof, paraListPageSize,
                                paraRegionLeft, paraRegionTop, paraRegionRight, paraRegionBottom, paraBindingExpression, paraFilterCondition,
                                paraInputOrderFieldID, paraSortFieldsList, paraRowsInFloatRegion, paraGatherFields, paraGatherSetting, paraServerCode, paraUpdateTime, paraOrder, paraCardInputFormID};
            }
            else
            {
                // Neither id nor order is included. This is the 21-entry array matching
                // GetSqlStrOfUpdate(false).
                paras = new[] { paraTitle, paraFormID, paraRegionKind, paraSingleTableID, paraFullDeleteByForm, paraFormHasDataProof, paraListPageSize,
                                paraRegionLeft, paraRegionTop, paraRegionRight, paraRegionBottom, paraBindingExpression, paraFilterCondition,
                                paraInputOrderFieldID, paraSortFieldsList, paraRowsInFloatRegion, paraGatherFields, paraGatherSetting, paraServerCode, paraUpdateTime, paraCardInputFormID};
            }
            return paras;
        }

        /// <summary>
        /// Copies a row into the definition by fixed ordinals 0 to 22. The row must therefore be
        /// selected in the insert column order with dr_id first and dr_order included. Any column
        /// that is DBNull leaves the existing property value untouched, so the caller's defaults
        /// remain.
        /// </summary>
        public static void DataReader2Field(IDataReader dataReader, ref DataRegionDefine dataRegionDefine)
        {
            if (!dataReader.IsDBNull(0)) //dr_id
            {
                // Numeric columns are read as decimal and converted. Convert.ToInt32 rounds a
                // fractional value to the nearest integer, with ties going to even, and throws
                // OverflowException when the value falls outside the Int32 range.
                dataRegionDefine.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1))//dr_title
            {
                dataRegionDefine.Title = dataReader.GetString(1);
            }
            if (!dataReader.IsDBNull(2))//dr_formId
            {
                dataRegionDefine.FormID = Convert.ToInt32(dataReader.GetDecimal(2));
            }
            if (!dataReader.IsDBNull(3))//dr_regionKind
            {
                // The byte cast runs in the default unchecked context, so a stored 257 becomes 1
                // before the enum conversion.
                dataRegionDefine.RegionKind = (DataRegionKind)(byte)Convert.ToInt32(dataReader.GetDecimal(3));
            }
            if (!dataReader.IsDBNull(4))//dr_singleTableID
            {
                dataRegionDefine.SingleTableID = Convert.ToInt32(dataReader.GetDecimal(4));
            }
            if (!dataReader.IsDBNull(5))//dr_fullDeleteByForm
            {
                // GetBoolean requires the provider to expose this column as a boolean. The write
                // side supplies it as an Int32 1 or 0.
                dataRegionDefine.FullDeleteByForm = dataReader.GetBoolean(5);
            }
            if (!dataReader.IsDBNull(6))//dr_formHasDataProof
            {
                dataRegionDefine.FormHasDataProof = dataReader.GetBoolean(6);
            }
            if (!dataReader.IsDBNull(7))//dr_listPageSize
            {
                dataRegionDefine.ListPageSize = Convert.ToInt32(dataReader.GetDecimal(7));
            }
            if (!dataReader.IsDBNull(8))//dr_regionLeft
            {
                dataRegionDefine.RegionLeft = Convert.ToInt32(dataReader.GetDecimal(8));
            }
            if (!dataReader.IsDBNull(9))//dr_regionTop
            {
                dataRegionDefine.RegionTop = Convert.ToInt32(dataReader.GetDecimal(9));
            }
            if (!dataReader.IsDBNull(10))//dr_regionRight
            {
                dataRegionDefine.RegionRight = Convert.ToInt32(dataReader.GetDecimal(10));
            }
            if (!dataReader.IsDBNull(11))//dr_regionBottom
            {
                dataRegionDefine.RegionBottom = Convert.ToInt32(dataReader.GetDecimal(11));
            }
            if (!dataReader.IsDBNull(12))//dr_bindingExpression
            {
                dataRegionDefine.BindingExpression = dataReader.GetString(12);
            }
            if (!dataReader.IsDBNull(13))//dr_filterCondition
            {
                dataRegionDefine.FilterCondition = dataReader.GetString(13);
            }
            if (!dataReader.IsDBNull(14))//dr_inputOrderFieldId
            {
                dataRegionDefine.InputOrderFieldID = Convert.ToInt32(dataReader.GetDecimal(14));
            }
            if (!dataReader.IsDBNull(15))//dr_sortFieldsList
            {
                dataRegionDefine.SortFieldsList = dataReader.GetString(15);
            }
            if (!dataReader.IsDBNull(16))//dr_RowsInFloatRegion
            {
                dataRegionDefine.RowsInFloatRegion = Convert.ToInt32(dataReader.GetDecimal(16));
            }
            if (!dataReader.IsDBNull(17))//dr_GatherFields
            {
                dataRegionDefine.GatherFields = dataReader.GetString(17);
            }
            if (!dataReader.IsDBNull(18))//dr_GetherSetting
            {
                dataRegionDefine.GetherSetting = dataReader.GetString(18);
            }
            if (!dataReader.IsDBNull(19))//SERVERCODE
            {
                dataRegionDefine.ServerCode = dataReader.GetString(19);
            }
            if (!dataReader.IsDBNull(20))//UPDATETIME
            {
                dataRegionDefine.UpdateTime = dataReader.GetDateTime(20);
            }
            // Ordinal 21 holds dr_order only when the select list includes it. A list without it
            // shifts DR_CARDINPUTFORMID into this slot.
            if (!dataReader.IsDBNull(21))//dr_order
            {
                dataRegionDefine.Order = dataReader.GetString(21);
            }
            // The null test uses ordinal 22, but the value is read by column name. Both must refer
            // to DR_CARDINPUTFORMID, or the test and the read disagree.
            if (!dataReader.IsDBNull(22))
            {
                // Reading via the indexer returns an object, and Convert.ToInt32 handles whichever
                // numeric type the provider supplies for this column.
                dataRegionDefine.CardInputFormID = Convert.ToInt32(dataReader["DR_CARDINPUTFORMID"]);
            }

        }
    }
}
