/*
 * Maps a data-area definition to and from database rows: it builds SQL fragments that name the
 * definition's columns, builds the matching parameter array, and copies a reader row back into a
 * DataAreaDefine. All four methods share one column order: ID, code, title, description, active,
 * temporary flag, area type, keep-sync flag, tablespace, server code, update time and, where
 * present, order. GetParas names each parameter exactly like the column in the fragments and emits
 * them in that order, with includeId and withOrder choosing the same optional columns.
 * DataReader2DataArea reads by position, so a SELECT feeding it has to list the columns in that
 * same order.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;

using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;

using com.miletra.util;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 数据域的数据库访问类
    /// </summary>
    class DataAreaDaoHelper
    {
        // Column names, as in ParamTableFieldConst.
        public const string DA_ID = ParamTableFieldConst.DA_ID;
        public const string DA_CODE = ParamTableFieldConst.DA_Code;
        public const string DA_TITLE = ParamTableFieldConst.DA_Title;
        public const string DA_ORDER = ParamTableFieldConst.DA_ORDER;
        public const string DA_ACTIVE = ParamTableFieldConst.DA_Active;
        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre)
        {
            // The token comes from a DatabaseHelper for the current context, so the placeholder
            // prefix follows whichever database that context uses.
            string token = new DatabaseHelper(AppUtils.CurrentContext).ParameterToken;

            // A null or empty tableNamePre gives unqualified column names; otherwise each column
            // is qualified, so tableNamePre "T" gives "T.DA_CODE".
            string prefix = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";

            StringBuilder strb = new StringBuilder();
            // Each entry has the form column=placeholder, with the placeholder named after the
            // column; with a hypothetical token "@" and prefix "T." the line below yields "
            // T.DA_ID=@DA_ID, ".
            if (includeId)
            {
                strb.AppendFormat(" {0}{2}={1}{2}, ", prefix, token, "DA_ID");
            }
            // DA_ORDER is not in this list, so an update built from this text leaves a row's order
            // unchanged, and its parameters come from GetParas with withOrder false.
            strb.AppendFormat(" {0}{2}={1}{2}, ", prefix, token, "DA_CODE");
            strb.AppendFormat(" {0}{2}={1}{2}, ", prefix, token, "DA_TITLE");
            strb.AppendFormat(" {0}{2}={1}{2}, ", prefix, token, "DA_DESC");
            strb.AppendFormat(" {0}{2}={1}{2}, ", prefix, token, "DA_ACTIVE");
            strb.AppendFormat(" {0}{2}={1}{2}, ", prefix, token, "DA_ISTEMP");
            strb.AppendFormat(" {0}{2}={1}{2}, ", prefix, token, "DA_AREATYPE");
            strb.AppendFormat(" {0}{2}={1}{2}, ", prefix, token, "DA_KEEP_SYNC");
            strb.AppendFormat(" {0}{2}={1}{2},", prefix, token, "DA_TABLESPACE");
            strb.AppendFormat(" {0}{2}={1}{2},", prefix, token, "SERVERCODE");
            // The last entry has no trailing comma, so the result ends cleanly and can be followed
            // directly by the rest of the statement.
            strb.AppendFormat(" {0}{2}={1}{2} ", prefix, token, "UPDATETIME");
            return strb.ToString();
        }

        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre = null)
        {
            StringBuilder strb = new StringBuilder();
            // paraMode picks what goes before each name: true gives the parameter token and so a
            // placeholder list for VALUES, with tableNamePre ignored; false gives the optional
            // table prefix and so a plain column list.
            string token = paraMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken : (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");
            if (includeId)
            {
                // Every name but the last is followed by a comma, so the result is a bare
                // comma-separated list with no surrounding parentheses.
                strb.Append(token).Append("DA_ID").Append(",");
            }
            strb.Append(token).Append("DA_CODE").Append(",");
            strb.Append(token).Append("DA_TITLE").Append(",");
            strb.Append(token).Append("DA_DESC").Append(",");
            strb.Append(token).Append("DA_ACTIVE").Append(",");
            strb.Append(token).Append("DA_ISTEMP").Append(",");
            strb.Append(token).Append("DA_AREATYPE").Append(",");
            strb.Append(token).Append("DA_KEEP_SYNC").Append(",");
            strb.Append(token).Append("DA_TABLESPACE").Append(",");
            strb.Append(token).Append("SERVERCODE").Append(",");
            strb.Append(token).Append("UPDATETIME").Append(",");
            // Unlike the update list, DA_ORDER is always present here with no flag to drop it, so
            // the matching parameters need withOrder true.
            strb.Append(token).Append("DA_ORDER");
            return strb.ToString();
        }

        /// <summary>
        /// Creates one named parameter per column, in the fragments' column order. Flags are stored
        /// as the integers 1 or 0, and AreaType as its integer value.
        /// </summary>
        public static IDaParameter[] GetParas(IDao dao, DataAreaDefine dataAreaDefine, bool includeId, bool withOrder)
        {
            IDaParameter paraOfId = null;
            if (includeId)
            {
                paraOfId = dao.CreateParameter("DA_ID", DbType.Int32, dataAreaDefine.ID);
            }
            IDaParameter paraOfCode = dao.CreateParameter("DA_CODE", DbType.String, dataAreaDefine.Code);

            IDaParameter paraOfTitle = dao.CreateParameter("DA_TITLE", DbType.String, dataAreaDefine.Title);
            IDaParameter paraOfDesc = dao.CreateParameter("DA_DESC", DbType.String, dataAreaDefine.Description);
            IDaParameter paraOfActive = dao.CreateParameter("DA_ACTIVE", DbType.Int32, dataAreaDefine.Active ? 1 : 0);
            IDaParameter paraOfIsTemp = dao.CreateParameter("DA_ISTEMP", DbType.Int32, dataAreaDefine.IsTemporary ? 1 : 0);
            IDaParameter paraOfAreaType = dao.CreateParameter("DA_AREATYPE", DbType.Int32, (int)dataAreaDefine.AreaType);
            IDaParameter paraOfKeepSync = dao.CreateParameter("DA_KEEP_SYNC", DbType.Int32, dataAreaDefine.KeepSynchronized ? 1 : 0);
            IDaParameter paraOfTableSpace = dao.CreateParameter("DA_TABLESPACE", DbType.String, dataAreaDefine.TableSpace);

            IDaParameter paraOfServerCode = dao.CreateParameter("SERVERCODE", DbType.String, dataAreaDefine.ServerCode);
            IDaParameter paraOfUpdateTime = dao.CreateParameter("UPDATETIME", DbType.DateTime, dataAreaDefine.UpdateTime);

            IDaParameter paraOfOrder = null; 
            if (withOrder)
            {
                // When an order is wanted but the definition has none, a new one is generated and
                // written back into dataAreaDefine, so the caller's object carries the order that
                // gets saved.
                if (string.IsNullOrEmpty(dataAreaDefine.Order))
                {
                    dataAreaDefine.Order = OrderGenerator.NewStringOrder();
                }
                paraOfOrder = dao.CreateParameter("DA_ORDER", DbType.String, dataAreaDefine.Order);
            }

            // The four branches differ only in whether the ID parameter leads and the order
            // parameter ends the array. Absent ones are left out rather than passed as null,
            // giving 10, 11, 11 or 12 entries.
            IDaParameter[] paras;
            if (includeId && withOrder)
            { 
                paras = new IDaParameter[] 
                { 
                    paraOfId, paraOfCode, paraOfTitle, paraOfDesc, paraOfActive, paraOfIsTemp, paraOfAreaType, 
                    paraOfKeepSync,  paraOfTableSpace, 
                    paraOfServerCode, paraOfUpdateTime, paraOfOrder 
                };
            }
            else if(includeId)
            {
                paras = new IDaParameter[] 
                { 
                    paraOfId,  paraOfCode, paraOfTitle, paraOfDesc, paraOfActive, paraOfIsTemp, paraOfAreaType, 
                    paraOfKeepSync, paraOfTableSpace, 
                    paraOfServerCode, paraOfUpdateTime, 
                 };

            }
            else if(withOrder)
            {
                paras = new IDaParameter[] 
                { 
                    paraOfCode, paraOfTitle, paraOfDesc, paraOfActive, paraOfIsTemp, paraOfAreaType, 
                    paraOfKeepSync, paraOfTableSpace, 
                    paraOfServerCode, paraOfUpdateTime, paraOfOrder 
                };
            }
            else
            {
                paras = new IDaParameter[] 
                { 
                    paraOfCode,  paraOfTitle, paraOfDesc, paraOfActive, paraOfIsTemp, paraOfAreaType, 
                    paraOfKeepSync, paraOfTableSpace, 
                    paraOfServerCode, paraOfUpdateTime
                 };
            }
            return paras;
        }

        /// <summary>
        /// Copies one reader row into an existing definition by column positions 0 to 11. A DB null
        /// leaves the current property value untouched, so the values the object already holds
        /// survive.
        /// </summary>
        public static void DataReader2DataArea(IDataReader dataReader, ref DataAreaDefine dataAreaDefine)
        {
            if (!dataReader.IsDBNull(0))
            {
                // ID and area type are read with GetDecimal and then converted, so the reader has
                // to supply those numeric columns as decimal values.
                dataAreaDefine.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1))
            {
                dataAreaDefine.Code = dataReader.GetString(1);
            }
            //如果ID等于-1，若Code为null，设置为""
            if (dataAreaDefine.ID == -1)
            {
                if (dataReader.IsDBNull(1))
                {
                    dataAreaDefine.Code = string.Empty;
                }
            }
            if (!dataReader.IsDBNull(2))
            {
                dataAreaDefine.Title = dataReader.GetString(2);
            }
            if (!dataReader.IsDBNull(3))
            {
                dataAreaDefine.Description = dataReader.GetString(3);
            }
            if (!dataReader.IsDBNull(4))
            {
                // Active is set through InteralSetActive, not through the Active property that
                // GetParas reads.
                dataAreaDefine.InteralSetActive(dataReader.GetBoolean(4));
            }
            if (!dataReader.IsDBNull(5))
            {
                dataAreaDefine.IsTemporary = dataReader.GetBoolean(5);
            }
            if (!dataReader.IsDBNull(6))
            {
                // The number is cast straight to DataAreaType: a stored 2 becomes (DataAreaType)2
                // whether or not that value is a named member.
                dataAreaDefine.AreaType = (DataAreaType)Convert.ToInt32(dataReader.GetDecimal(6));
            }
            if (!dataReader.IsDBNull(7))
            {
                dataAreaDefine.KeepSynchronized = dataReader.GetBoolean(7);
            }
            if (!dataReader.IsDBNull(8))
            {
                dataAreaDefine.TableSpace = dataReader.GetString(8);
            }
            if (!dataReader.IsDBNull(9))
            {
                dataAreaDefine.ServerCode = dataReader.GetString(9);
            }
            if (!dataReader.IsDBNull(10))
            {
                dataAreaDefine.UpdateTime = dataReader.GetDateTime(10);
            }
            if (!dataReader.IsDBNull(11))
            {
                dataAreaDefine.Order = dataReader.GetString(11);
            }
        }
    }
}
