/*
 * Builds the SQL fragments and command parameters for reading and writing entity-view definition
 * rows, and copies a result row back into an EntityViewDefine. A DAO combines the pieces:
 * GetSqlStrOfInsert gives either a column list or a matching placeholder list, GetSqlStrOfUpdate
 * gives a SET clause, and GetParas gives the values bound to those placeholders. All four methods
 * walk the same fixed column sequence, from the view ID through the show-code flag.
 * DataReader2EntityView reads by position, so a column added, removed or moved in one method has
 * to be mirrored in the other three.
 */
using System;
using System.Data;
using System.Text;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Static-only helper; every method reads column names from SQLColNames, and the two SQL
    /// builders also get the parameter token from a fresh DatabaseHelper on the current application
    /// context.
    /// </summary>
    class EntityViewDaoHelper
    {
        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre)
        {
            StringBuilder sbSql = new StringBuilder();

            // The token comes from the current context's database helper, so the placeholder
            // prefix follows whichever provider that context uses.
            string paraToken = new CaltaFen.Library.DAO.DatabaseHelper(CaltaFen.Nep.AppUtils.CurrentContext).ParameterToken;
            // A null or empty prefix leaves column names unqualified, which is how the local DAO
            // calls it.
            string tbName = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";

            // Only with includeId does the SET list also assign the ID column; the local DAO's
            // update then binds the same ID parameter in both SET and WHERE.
            if (includeId)
            {
                sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.EVID);
            }
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.EVTitle);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.EVTabId);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.EVIsDef);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.EVIconId);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.EVCapFds);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.EVPPointer);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.EVPPreCode);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.EVSortfds);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.EVRowFilter);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.EVCacheMode);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.EVAllowSign);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.SERVERCODE);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.UPDATETIME);
            // EVOrder always appears here, so the parameter array bound to this SQL needs an order
            // parameter, which GetParas adds only when includeOrder is true.
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken,  CaltaFen.ROL.StaticNames.SQLColNames.EVOrder);

            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken, CaltaFen.ROL.StaticNames.SQLColNames.EVEnumItemMappingExp);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken, CaltaFen.ROL.StaticNames.SQLColNames.EVFilterRowByAuthority);
            sbSql.AppendFormat(" {0}{2}={1}{2}, ", tbName, paraToken, CaltaFen.ROL.StaticNames.SQLColNames.EVInheritAuthority);
            // The last pair has no trailing comma, so a caller can append " where ..." directly
            // after the returned text.
            sbSql.AppendFormat(" {0}{2}={1}{2} ", tbName, paraToken, CaltaFen.ROL.StaticNames.SQLColNames.EVShowCode);
            return sbSql.ToString();
        }

        /// <summary>
        /// Builds one column sequence in one of two forms. With paraMode false it is a plain column
        /// list, optionally table-qualified, used both for INSERT columns and as the SELECT list.
        /// With paraMode true it is the matching list of placeholders for VALUES. Calling it twice
        /// with the same includeId keeps the column and value lists the same length and order.
        /// </summary>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre)
        {
            StringBuilder sbSql = new StringBuilder();

            // In paraMode the prefix is the parameter token and tableNamePre is ignored. For
            // example, a token of "@" turns COL into "@COL", the same name GetParas gives that
            // column's parameter.
            string tbName=paraMode? new CaltaFen.Library.DAO.DatabaseHelper(CaltaFen.Nep.AppUtils.CurrentContext).ParameterToken:(string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");

            if (includeId)
            {
                // The ID column comes first; DataReader2EntityView expects it at ordinal 0, so
                // SELECTs built from this list must pass includeId true.
                sbSql.Append(tbName).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVID).Append(",");
            }
            sbSql.Append(tbName ).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVTitle).Append(",");
            sbSql.Append(tbName).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVTabId).Append(",");
            sbSql.Append(tbName).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVIsDef).Append(",");
            sbSql.Append(tbName ).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVIconId).Append(",");
            sbSql.Append(tbName ).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVCapFds).Append(",");
            sbSql.Append(tbName ).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVPPointer).Append(",");
            sbSql.Append(tbName ).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVPPreCode).Append(",");
            sbSql.Append(tbName ).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVSortfds).Append(",");
            sbSql.Append(tbName ).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVRowFilter).Append(",");
            sbSql.Append(tbName ).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVCacheMode).Append(",");
            sbSql.Append(tbName ).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVAllowSign).Append(",");
            sbSql.Append(tbName ).Append( CaltaFen.ROL.StaticNames.SQLColNames.SERVERCODE).Append(",");
            sbSql.Append(tbName).Append( CaltaFen.ROL.StaticNames.SQLColNames.UPDATETIME).Append(",");
            sbSql.Append(tbName).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVOrder).Append(",");
            sbSql.Append(tbName).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVEnumItemMappingExp).Append(",");
            sbSql.Append(tbName).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVFilterRowByAuthority).Append(",");
            sbSql.Append(tbName).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVInheritAuthority).Append(",");
            // No trailing comma after the last column, so callers can close the list with ")" or
            // continue with " from ".
            sbSql.Append(tbName).Append( CaltaFen.ROL.StaticNames.SQLColNames.EVShowCode);
            return sbSql.ToString();
        }

        /// <summary>
        /// Creates one typed parameter per column, each named after its column so it binds to
        /// placeholders from the two SQL builders. The includeId and includeOrder flags decide
        /// whether the ID and order parameters go into the array. This can change the input: when
        /// includeOrder is true and entityView.Order is null or empty, a new order string is
        /// generated and stored on the object before it is bound.
        /// </summary>
        public static CaltaFen.Nep.DA.IDaParameter[] GetParas(CaltaFen.Nep.DA.IDao dao, EntityViewDefine entityView, bool includeId, bool includeOrder)
        {
            CaltaFen.Nep.DA.IDaParameter paraEntityViewId = null;
            if (includeId)
            {
                // Stays null when includeId is false; the branches below leave it out of the array
                // in that case.
                paraEntityViewId = dao.CreateParameter( CaltaFen.ROL.StaticNames.SQLColNames.EVID, System.Data.DbType.Int32, entityView.ID);
            }
            CaltaFen.Nep.DA.IDaParameter paraTitle = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.EVTitle, System.Data.DbType.String, entityView.Title);
            CaltaFen.Nep.DA.IDaParameter paraTableId = dao.CreateParameter( CaltaFen.ROL.StaticNames.SQLColNames.EVTabId, System.Data.DbType.Int32, entityView.TableID);
            // Boolean properties are stored as Int32 1 or 0. The same conversion is used for
            // AllowUserSigns, FilterRowByAuthority, InheritAuthority and ShowCode.
            CaltaFen.Nep.DA.IDaParameter paraIsDefault = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.EVIsDef, System.Data.DbType.Int32, entityView.IsDefault ? 1 : 0);
            CaltaFen.Nep.DA.IDaParameter paraIconId = dao.CreateParameter( CaltaFen.ROL.StaticNames.SQLColNames.EVIconId, System.Data.DbType.Int32, entityView.IconId);
            CaltaFen.Nep.DA.IDaParameter paraCaptionFields = dao.CreateParameter( CaltaFen.ROL.StaticNames.SQLColNames.EVCapFds, System.Data.DbType.String, entityView.CaptionFieldsStr);
            CaltaFen.Nep.DA.IDaParameter paraParentPointerFieldID = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.EVPPointer, System.Data.DbType.Int32, entityView.ParentPointerFieldID);
            CaltaFen.Nep.DA.IDaParameter paraParentPrefixCodeFieldID = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.EVPPreCode, System.Data.DbType.Int32, entityView.ParentPrefixCodeFieldID);
            CaltaFen.Nep.DA.IDaParameter paraSortFields = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.EVSortfds, System.Data.DbType.String, entityView.SortFieldsList);
            CaltaFen.Nep.DA.IDaParameter paraRowFilter = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.EVRowFilter, System.Data.DbType.String, entityView.RowFilterExpr);
            // CacheMode is passed as the enum value with DbType.Int32; DataReader2EntityView
            // converts it back through byte.
            CaltaFen.Nep.DA.IDaParameter paraCacheMode = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.EVCacheMode, System.Data.DbType.Int32, entityView.CacheMode);
            CaltaFen.Nep.DA.IDaParameter paraAllowSigns = dao.CreateParameter( CaltaFen.ROL.StaticNames.SQLColNames.EVAllowSign, System.Data.DbType.Int32, entityView.AllowUserSigns ? 1 : 0);
            CaltaFen.Nep.DA.IDaParameter paraServerCode = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.SERVERCODE, System.Data.DbType.String, entityView.ServerCode);
            // UpdateTime is bound as given; nothing here stamps the current time, so the caller
            // must set it before writing.
            CaltaFen.Nep.DA.IDaParameter paraUpdateTime = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.UPDATETIME, System.Data.DbType.DateTime, entityView.UpdateTime);

            CaltaFen.Nep.DA.IDaParameter paraEnumItemMapStr = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.EVEnumItemMappingExp, System.Data.DbType.String, entityView.EnumItemMappingExp);
            CaltaFen.Nep.DA.IDaParameter paraFilterByAuth = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.EVFilterRowByAuthority, System.Data.DbType.Int32, entityView.FilterRowByAuthority ? 1 : 0);
            CaltaFen.Nep.DA.IDaParameter paraInheritAuth = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.EVInheritAuthority, System.Data.DbType.Int32, entityView.InheritAuthority ? 1 : 0);
            CaltaFen.Nep.DA.IDaParameter paraShowCode = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.EVShowCode, System.Data.DbType.Int32, entityView.ShowCode ? 1 : 0);

            CaltaFen.Nep.DA.IDaParameter paraOrder = null;
            if (includeOrder)
            {
                // The generated order is written back to entityView, so after an insert or update
                // the caller's object carries the same order value that went to the database.
                if (string.IsNullOrEmpty(entityView.Order))
                {
                    entityView.Order = com.miletra.util.OrderGenerator.NewStringOrder();
                }

                paraOrder = dao.CreateParameter(CaltaFen.ROL.StaticNames.SQLColNames.EVOrder, System.Data.DbType.String, entityView.Order);
            }

            // The four branches return 19, 18, 18 or 17 parameters. Each keeps the column order of
            // the SQL builders, with the order parameter placed between the update-time and
            // enum-mapping parameters.
            if (includeId && includeOrder)
            {
                return (new CaltaFen.Nep.DA.IDaParameter[] { paraEntityViewId, paraTitle, paraTableId, paraIsDefault,
                    paraIconId, paraCaptionFields, paraParentPointerFieldID, paraParentPrefixCodeFieldID, paraSortFields, paraRowFilter, 
                    paraCacheMode, paraAllowSigns, paraServerCode, paraUpdateTime, paraOrder,paraEnumItemMapStr,paraFilterByAuth,paraInheritAuth,paraShowCode});
            }
            else if (includeId)
            {
                return (new CaltaFen.Nep.DA.IDaParameter[] { paraEntityViewId, paraTitle, paraTableId, paraIsDefault,paraIconId, paraCaptionFields,
                    paraParentPointerFieldID, paraParentPrefixCodeFieldID, paraSortFields, paraRowFilter, paraCacheMode, paraAllowSigns, paraServerCode, paraUpdateTime,paraEnumItemMapStr,paraFilterByAuth,paraInheritAuth,paraShowCode});
            }
            else if (includeOrder)
            {
                return (new CaltaFen.Nep.DA.IDaParameter[] { paraTitle, paraTableId, paraIsDefault, paraIconId, paraCaptionFields, 
                paraParentPointerFieldID, paraParentPrefixCodeFieldID, paraSortFields, paraRowFilter, paraCacheMode, paraAllowSigns, paraServerCode, paraUpdateTime, paraOrder,paraEnumItemMapStr,paraFilterByAuth,paraInheritAuth,paraShowCode});
            }
            else
            {
                return (new CaltaFen.Nep.DA.IDaParameter[] { paraTitle, paraTableId, paraIsDefault, paraIconId, paraCaptionFields,
                paraParentPointerFieldID, paraParentPrefixCodeFieldID, paraSortFields, paraRowFilter, paraCacheMode, paraAllowSigns, paraServerCode, paraUpdateTime,paraEnumItemMapStr,paraFilterByAuth,paraInheritAuth,paraShowCode});
            }
        }

        /// <summary>
        /// Fills entityView from the reader's current row by ordinal, 0 through 18, in the column
        /// order of GetSqlStrOfInsert(false, true, ...). The reader must already be on a row. The
        /// object is changed in place; the ref is never reassigned here.
        /// </summary>
        public static void DataReader2EntityView(IDataReader dataReader, ref EntityViewDefine entityView)
        {
            // A DBNull column is skipped, so that property keeps whatever value the object already
            // had, usually its constructor default.
            if (!dataReader.IsDBNull(0))
            {
                // Numeric ID columns are read as decimal and then converted to int;
                // Convert.ToInt32 rounds fractional values and throws OverflowException outside
                // the Int32 range.
                entityView.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            }

            if (!dataReader.IsDBNull(1))
            {
                entityView.Title = dataReader.GetString(1);
            }

            if (!dataReader.IsDBNull(2))
            {
                entityView.TableID = Convert.ToInt32(dataReader.GetDecimal(2));
            }

            if (!dataReader.IsDBNull(3))
            {
                // Flag columns are read with GetBoolean, even though GetParas writes them as Int32
                // 1 or 0; turning the stored number into a bool is left to the data provider.
                entityView.IsDefault = dataReader.GetBoolean(3);
            }

            if (!dataReader.IsDBNull(4))
            {
                entityView.IconId = Convert.ToInt32(dataReader.GetDecimal(4));
            }

            if (!dataReader.IsDBNull(5))
            {
                entityView.CaptionFieldsStr = dataReader.GetString(5);
            }

            if (!dataReader.IsDBNull(6))
            {
                entityView.ParentPointerFieldID = Convert.ToInt32(dataReader.GetDecimal(6));
            }

            if (!dataReader.IsDBNull(7))
            {
                entityView.ParentPrefixCodeFieldID = Convert.ToInt32(dataReader.GetDecimal(7));
            }

            if (!dataReader.IsDBNull(8))
            {
                entityView.SortFieldsList = dataReader.GetString(8);
            }

            if (!dataReader.IsDBNull(9))
            {
                entityView.RowFilterExpr = dataReader.GetString(9);
            }

            if (!dataReader.IsDBNull(10))
            {
                // Cache mode goes decimal to int to byte to enum. Convert.ToByte throws
                // OverflowException for values outside 0 to 255; any value in that range is cast
                // to EntityCacheMode, even one with no named member.
                entityView.CacheMode = (EntityCacheMode)Convert.ToByte(Convert.ToInt32(dataReader.GetDecimal(10)));
            }

            if (!dataReader.IsDBNull(11))
            {
                entityView.AllowUserSigns = dataReader.GetBoolean(11);
            }

            if (!dataReader.IsDBNull(12))
            {
                entityView.ServerCode = dataReader.GetString(12);
            }

            if (!dataReader.IsDBNull(13))
            {
                // UpdateTime is replaced only when the column is non-null, so a null timestamp in
                // the row leaves the object's existing value.
                entityView.UpdateTime = dataReader.GetDateTime(13);
            }

            // Ordinal 14 is the order column, read as a string, the same type GetParas binds it
            // with.
            if (!dataReader.IsDBNull(14))
            {
                entityView.Order = dataReader.GetString(14);
            }

            if (!dataReader.IsDBNull(15))
            {
                entityView.EnumItemMappingExp = dataReader.GetString(15);
            }

            if (!dataReader.IsDBNull(16))
            {
                entityView.FilterRowByAuthority = dataReader.GetBoolean(16);
            }

            if (!dataReader.IsDBNull(17))
            {
                entityView.InheritAuthority = dataReader.GetBoolean(17);
            }

            if (!dataReader.IsDBNull(18))
            {
                // The last ordinal, 18, matches the last column the builders emit; adding a column
                // means adding a read here at the next ordinal.
                entityView.ShowCode = dataReader.GetBoolean(18);
            }
        }
    }
}
