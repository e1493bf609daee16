/*
 * Builds the SQL fragments, parameter arrays and row mapping shared by the print template data
 * access code. GetSqlStrOfInsert yields either a column list or the matching placeholder list, and
 * the column list also serves as a SELECT list. DataReader2PrintTemplet reads that result by
 * ordinal, so the column order in GetSqlStrOfInsert and the ordinals read there must stay in step.
 * GetSqlStrOfUpdate emits SET assignments whose placeholders are named after the columns, and
 * GetFieldParas creates parameters with those same names for either statement. The fragment
 * builders take their parameter token from a DatabaseHelper built on the current application
 * context.
 */
using System;
using System.Text;

using System.Data;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    public class PrintTempletDaoHelper
    {
        #region sql帮助

        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre,bool includeOrder)
        {
            StringBuilder sb = new StringBuilder();
            string parameterToken = new DatabaseHelper(AppUtils.CurrentContext).ParameterToken;
            string pre = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            if (includeId)
            {
                sb.AppendFormat(" {0}{2}={1}{2}, ", pre, parameterToken, "PT_ID");
            }

            sb.AppendFormat(" {0}{2}={1}{2}, ", pre, parameterToken, "PT_TITLE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", pre, parameterToken, "PT_GROUP_ID");

            sb.AppendFormat(" {0}{2}={1}{2}, ", pre, parameterToken, "PT_FORM_ID");

            sb.AppendFormat(" {0}{2}={1}{2}, ", pre, parameterToken, "PT_PRINT_DATA");
            sb.AppendFormat(" {0}{2}={1}{2}, ", pre, parameterToken, "PT_PPRINT_LABELS");
            sb.AppendFormat(" {0}{2}={1}{2}, ", pre, parameterToken, "SERVERCODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", pre, parameterToken, "UPDATETIME");
            // This last fixed assignment has no trailing comma, so the optional PT_ORDER below
            // supplies its own leading comma; otherwise the fragment would end in a dangling comma
            // when includeOrder is false.
            sb.AppendFormat(" {0}{2}={1}{2} ", pre, parameterToken, "PT_BIG_DATA_CHANGED");

            if (includeOrder)
            {
               
                sb.Append(",").AppendFormat(" {0}{2}={1}{2} ", pre, parameterToken, "PT_ORDER");
            }
            return sb.ToString();
           
        }

        /// <summary>
        /// Returns the ten template columns, or nine without PT_ID, in one fixed order. With
        /// paraMode true, every name gets the parameter token as prefix, giving the VALUES
        /// placeholders, and tableNamePre is ignored. With paraMode false, the names get the
        /// optional table prefix, giving a column or SELECT list.
        /// </summary>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre)
        {
            StringBuilder sb = new StringBuilder();
            string pre = paraMode
                ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken
                : (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");
            if (includeId)
            {
                sb.Append(pre).Append("PT_ID").Append(",");
            }
            
            sb.Append(pre).Append("PT_GROUP_ID").Append(",");
            sb.Append(pre).Append("PT_TITLE").Append(",");
            
            sb.Append(pre).Append("PT_FORM_ID").Append(",");
            sb.Append(pre).Append("PT_PRINT_DATA").Append(",");
            // With includeId true, PT_ORDER sits at index 5, the ordinal DataReader2PrintTemplet
            // reads Order from; moving any of these lines shifts the ordinals of every column
            // after it.
            sb.Append(pre).Append("PT_ORDER").Append(",");

            sb.Append(pre).Append("PT_PPRINT_LABELS").Append(",");
            sb.Append(pre).Append("SERVERCODE").Append(",");

            sb.Append(pre).Append("UPDATETIME").Append(",");
            sb.Append(pre).Append("PT_BIG_DATA_CHANGED");

            return sb.ToString();
        }

        /// <summary>
        /// Creates one parameter per column, named exactly like the placeholders the two fragment
        /// builders emit. When includeOrder is true and pt.Order is null or empty, a new order
        /// string is generated and written back into pt before it is bound, so the caller's object
        /// carries the stored order afterwards.
        /// </summary>
        public static IDaParameter[] GetFieldParas(IDao dao, 
            PrintTemplet pt, bool includeId, bool includeOrder)
        {
            IDaParameter pId = null;
            if (includeId)
            {
                pId = dao.CreateParameter("PT_ID", DbType.Int32, pt.ID);
            }
            
            IDaParameter pGroupId = dao.CreateParameter("PT_GROUP_ID", DbType.Int32, pt.TempletGroupId);
            
            IDaParameter pTitle = dao.CreateParameter("PT_TITLE", DbType.String, pt.Title);
            IDaParameter pFormId = dao.CreateParameter("PT_FORM_ID", DbType.Int32, pt.FormId);
            IDaParameter pPData = dao.CreateParameter("PT_PRINT_DATA",
                DbType.String, pt.PrintData);

            IDaParameter pPLabels = dao.CreateParameter("PT_PPRINT_LABELS",
                DbType.String, pt.PrintLabels);

            IDaParameter pChanged = dao.CreateParameter("PT_BIG_DATA_CHANGED",
                DbType.Int32, (pt.BigDataChanged));

            IDaParameter pOrder = null;
            if (includeOrder)
            {
                if (string.IsNullOrEmpty(pt.Order))
                {
                    pt.Order = com.miletra.util.OrderGenerator.NewStringOrder();
                }
                pOrder = dao.CreateParameter("PT_ORDER", DbType.String, pt.Order);
            }

            IDaParameter pSCode = dao.CreateParameter("SERVERCODE", DbType.String, pt.ServerCode);

            IDaParameter pUpTime = dao.CreateParameter("UPDATETIME", DbType.DateTime, pt.UpdateTime);
            
            // Only the parameters in use are returned: 10 with both flags, 9 with either one, and
            // 8 with neither. The null pId or pOrder never appears in an array.
            if (includeId && includeOrder)
            {
                return new IDaParameter[]{
                    pId, pGroupId,pTitle, pFormId, pPData, 
                    pPLabels, pOrder, pSCode,pUpTime, pChanged
                };
            }
            else if (includeId)
            {
                return new IDaParameter[]{
                    pId, pGroupId,pTitle, pFormId, pPData, 
                    pPLabels, pSCode,pUpTime, pChanged
                };

            }
            else if (includeOrder)
            {
                return new IDaParameter[]{
                    pGroupId,pTitle, pFormId, pPData, 
                    pPLabels,pOrder, pSCode, pUpTime, pChanged
                };
                
            }
            else
            {
                return new IDaParameter[]{
                    pGroupId,pTitle, pFormId, pPData, 
                    pPLabels, pSCode,pUpTime, pChanged
                };
            }
        }

        #endregion

        #region DataReader

        /// <summary>
        /// Maps the current row with the print data included.
        /// </summary>
        public static void DataReader2PrintTemplet(IDataReader dataReader, ref PrintTemplet pt)
        {
            DataReader2PrintTemplet(dataReader, false, ref pt);
        }

        /// <summary>
        /// Copies the current reader row into pt by ordinal, expecting the column order that
        /// GetSqlStrOfInsert produces with includeId true. A null pt returns without reading, and a
        /// DB null column leaves the matching property as it was. Integer columns are read with
        /// GetDecimal, so the provider must return them as decimals; Convert.ToInt32 then rounds
        /// the value and throws OverflowException outside the Int32 range.
        /// </summary>
        public static void DataReader2PrintTemplet(IDataReader dataReader, bool excludingPrintData, ref PrintTemplet pt)
        {
            if (pt == null)
            {
                return;
            }
            if (!dataReader.IsDBNull(0))
            {
                pt.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            }

            if (!dataReader.IsDBNull(1))
            {
                pt.TempletGroupId = Convert.ToInt32(dataReader.GetDecimal(1));
            }

            if (!dataReader.IsDBNull(2))
            {
                pt.Title = dataReader.GetString(2);
            }

            if (!dataReader.IsDBNull(3))
            {
                pt.FormId = Convert.ToInt32(dataReader.GetDecimal(3));
            }

            // When excludingPrintData is set, PrintData is set to null whatever the selected
            // column holds.
            if (excludingPrintData)
            {
                pt.PrintData = null;
            }
            else if (!dataReader.IsDBNull(4))
            {
                pt.PrintData = dataReader.GetString(4);
            }

            if (!dataReader.IsDBNull(5))
            {
                pt.Order = dataReader.GetString(5);
            }
            
            if (!dataReader.IsDBNull(6))
            {
                pt.PrintLabels = dataReader.GetString(6);
            }

            if (!dataReader.IsDBNull(7))
            {
                pt.ServerCode = dataReader.GetString(7);
            }
            if (!dataReader.IsDBNull(8))
            {
                pt.UpdateTime = dataReader.GetDateTime(8);
            }
            if (!dataReader.IsDBNull(9))
            {
                // Read through GetValue so any numeric column type converts; any non-zero value,
                // such as 1 or 2, becomes true and 0 becomes false.
                pt.BigDataChanged = System.Convert.ToInt32(dataReader.GetValue(9)) != 0;
            }

        }
        #endregion

    }
}
