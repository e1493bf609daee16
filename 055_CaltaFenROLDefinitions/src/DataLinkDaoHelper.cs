/*
 * Maps data-link definitions to and from SQL. It builds the SET clause of an update and the column
 * or placeholder list of an insert, creates the matching array of typed parameters, and copies
 * rows read back by position into a DataLinkDefine. The statement text names each parameter after
 * its column, so the builder strings pair with GetFieldParas only when both use the same choices
 * for the id and order columns. The update text has no dl_order, which matches includeOrder false,
 * while both insert lists include it. Reading relies on the SELECT listing columns in exactly the
 * order each DataReader2Field overload walks them.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.Common;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Holds only static helpers and constants, with no instance state; each call builds fresh
    /// strings or parameter objects.
    /// </summary>
    public class DataLinkDaoHelper
    {
        /// <summary>
        /// Re-exports the region-id column name kept in ParamTableFieldConst so callers can reach
        /// it through this helper; its value is not set here.
        /// </summary>
        public const string dl_dataRegionId = ParamTableFieldConst.DL_DATAREGIONID;
        /// <summary>
        /// Same for the link-expression column name.
        /// </summary>
        public const string dl_linkExpression = ParamTableFieldConst.DL_LINKEXPRESSION;
        /// <summary>
        /// Builds the body of an UPDATE SET clause in which each column is assigned a parameter of
        /// the same name. Because dl_order is absent, it is bound by GetFieldParas with
        /// includeOrder false. Every entry but the last ends with ", ", so the string can follow
        /// SET directly; anything appended after it needs its own separator.
        /// </summary>
        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre)
        {
            StringBuilder buf = new StringBuilder();
            // The parameter token depends on the database behind the current context, so the same
            // call can yield different text per provider; it is looked up on every call.
            DatabaseHelper dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
            string prefix = dbHelper.ParameterToken;
            // A null or empty prefix gives bare column names; otherwise the alias and a dot
            // precede only the column, never the parameter. Example: with "t" and a token of "@",
            // the title entry reads " t.dl_title=@dl_title, ".
            string tableName = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";

            // With includeId the dl_id column itself is also assigned, adding one more parameter
            // the caller must supply.
            if (includeId)
            {
                buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_id");
            }
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_title");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_dataRegionId");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_linkExpression");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_bindingExpression");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_posX");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_posY");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_colNum");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_rowNum");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_selectorViewId");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_editMode");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_enumStyle");
            // SERVERCODE and UPDATETIME are assigned unconditionally here; unlike the
            // four-argument insert builder, this method has no flag to leave them out.
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "SERVERCODE");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "UPDATETIME");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_formMaked");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_userowcond");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "dl_usecolcond");
            buf.AppendFormat(" {0}{2}={1}{2}, ", tableName, prefix, "DL_FILTERENUMBYAUTH");
            // The last entry has no trailing comma, so the clause is complete as returned.
            buf.AppendFormat(" {0}{2}={1}{2} ", tableName, prefix, "DL_EnumItemFilterSrcLink");

            return buf.ToString();
        }

        /// <summary>
        /// Returns either the comma-separated insert column list or the matching placeholder list,
        /// depending on paraMode, with 19 entries, or 20 with includeId. Because dl_order is
        /// present, the placeholders pair with GetFieldParas called with includeOrder true and the
        /// same includeId.
        /// </summary>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre)
        {
            StringBuilder buf = new StringBuilder();
            string prefix = "";
            // In parameter mode each name gets the provider token and tableNamePre is ignored;
            // otherwise names get the optional alias. Calling once in each mode yields the column
            // list and the values list of one INSERT.
            if(paraMode)
            {
                // A DatabaseHelper is created only in parameter mode, since column names need no
                // token.
                DatabaseHelper dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
                prefix = dbHelper.ParameterToken;
            }
            else
            {
                // Outside parameter mode the alias prefixes each name, giving t.dl_title for
                // tableNamePre "t", or plain dl_title when it is null or empty.
                prefix = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            }

            if (includeId)
            {
                // dl_id comes first so positions line up with the parameter array, where the id
                // parameter also leads.
                buf.Append(prefix).Append("dl_id").Append(",");
            }
            buf.Append(prefix).Append("dl_title").Append(",");
            buf.Append(prefix).Append("dl_dataRegionId").Append(",");
            buf.Append(prefix).Append("dl_linkExpression").Append(",");
            buf.Append(prefix).Append("dl_bindingExpression").Append(",");
            buf.Append(prefix).Append("dl_posX").Append(",");
            buf.Append(prefix).Append("dl_posY").Append(",");
            buf.Append(prefix).Append("dl_colNum").Append(",");
            buf.Append(prefix).Append("dl_rowNum").Append(",");
            buf.Append(prefix).Append("dl_selectorViewId").Append(",");
            buf.Append(prefix).Append("dl_editMode").Append(",");
            buf.Append(prefix).Append("dl_enumStyle").Append(",");
            buf.Append(prefix).Append("SERVERCODE").Append(",");
            buf.Append(prefix).Append("UPDATETIME").Append(",");
            buf.Append(prefix).Append("dl_formMaked").Append(",");
            // dl_order sits between dl_formMaked and dl_userowcond, the same slot it takes in
            // GetFieldParas and DataReader2Field; moving it here alone would break the pairing.
            buf.Append(prefix).Append("dl_order").Append(",");
            buf.Append(prefix).Append("dl_userowcond").Append(",");
            buf.Append(prefix).Append("dl_usecolcond").Append(",");
            buf.Append(prefix).Append("DL_FILTERENUMBYAUTH").Append(",");
            // The list ends without a separator.
            buf.Append(prefix).Append("DL_EnumItemFilterSrcLink");

            return buf.ToString();
        }

        /// <summary>
        /// paraMode: 参数模式
        /// includeSevCode2UpdateTime:是否包含ServerCode,UpdateTime
        /// </summary>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre, bool includeSevCode2UpdateTime)
        {
            // Gives the same output as the three-argument overload, except that
            // includeSevCode2UpdateTime false drops SERVERCODE and UPDATETIME, leaving 17 entries,
            // or 18 with includeId. GetFieldParas always creates those two parameters, so in that
            // case its array has two more entries than this list.
            StringBuilder buf = new StringBuilder();
            string prefix = "";
            if (paraMode)
            {
                DatabaseHelper dbHelper = new DatabaseHelper(AppUtils.CurrentContext);
                prefix = dbHelper.ParameterToken;
            }
            else
            {
                // The alias is applied only outside parameter mode, exactly as in the other insert
                // overload.
                prefix = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            }

            if (includeId)
            {
                buf.Append(prefix).Append("dl_id").Append(",");
            }
            buf.Append(prefix).Append("dl_title").Append(",");
            buf.Append(prefix).Append("dl_dataRegionId").Append(",");
            buf.Append(prefix).Append("dl_linkExpression").Append(",");
            buf.Append(prefix).Append("dl_bindingExpression").Append(",");
            buf.Append(prefix).Append("dl_posX").Append(",");
            buf.Append(prefix).Append("dl_posY").Append(",");
            buf.Append(prefix).Append("dl_colNum").Append(",");
            buf.Append(prefix).Append("dl_rowNum").Append(",");
            buf.Append(prefix).Append("dl_selectorViewId").Append(",");
            buf.Append(prefix).Append("dl_editMode").Append(",");
            buf.Append(prefix).Append("dl_enumStyle").Append(",");
            // The two columns are skipped together. Their slot between dl_enumStyle and
            // dl_formMaked matches the read order in the DataReader2Field overload that takes the
            // same flag.
            if (includeSevCode2UpdateTime)
            {
                buf.Append(prefix).Append("SERVERCODE").Append(",");
                buf.Append(prefix).Append("UPDATETIME").Append(",");
            }
            buf.Append(prefix).Append("dl_formMaked").Append(",");
            buf.Append(prefix).Append("dl_order").Append(",");
            buf.Append(prefix).Append("dl_userowcond").Append(",");
            buf.Append(prefix).Append("dl_usecolcond").Append(",");
            buf.Append(prefix).Append("DL_FILTERENUMBYAUTH").Append(",");
            buf.Append(prefix).Append("DL_EnumItemFilterSrcLink");

            return buf.ToString();
        }

        /// <summary>
        /// Creates one typed parameter per column, named exactly as in the SQL builders so binding
        /// by name works, and returns them in the order those builders list the columns. The array
        /// has 18 entries, plus one each for includeId and includeOrder, for at most 20.
        /// </summary>
        public static IDaParameter[] GetFieldParas(IDao dao, DataLinkDefine dataLink, bool includeId, bool includeOrder)
        {
            IDaParameter para_linkId = null;
            if (includeId)
            {
                // The id parameter is created only when requested; otherwise it stays null and is
                // left out of every array below.
                para_linkId = dao.CreateParameter("dl_id", DbType.Int32, dataLink.ID);
            }
            IDaParameter para_title = dao.CreateParameter("dl_title", DbType.String, dataLink.Title);
            IDaParameter para_dataRegionId = dao.CreateParameter("dl_dataRegionId", DbType.Int32, dataLink.DataRegionID);
            IDaParameter para_linkExpression = dao.CreateParameter("dl_linkExpression", DbType.String, dataLink.LinkExpression);
            IDaParameter para_bindingExpression = dao.CreateParameter("dl_bindingExpression", DbType.String, dataLink.BindingExpression);
            IDaParameter para_posX = dao.CreateParameter("dl_posX", DbType.Int32, dataLink.PosX);
            IDaParameter para_posY = dao.CreateParameter("dl_posY", DbType.Int32, dataLink.PosY);
            IDaParameter para_colNum = dao.CreateParameter("dl_colNum", DbType.Int32, dataLink.ColNum);
            IDaParameter para_rowNum = dao.CreateParameter("dl_rowNum", DbType.Int32, dataLink.RowNum);
            IDaParameter para_selectorViewId = dao.CreateParameter("dl_selectorViewId", DbType.Int32, dataLink.SelectorViewID);
            // Enum values are sent as their integer values; DataReader2Field converts them back
            // through UInt32.
            IDaParameter para_editMode = dao.CreateParameter("dl_editMode", DbType.Int32, (int)dataLink.EditMode);
            IDaParameter para_enumStyle = dao.CreateParameter("dl_enumStyle", DbType.Int32, (int)dataLink.EnumStyle);
            IDaParameter para_servercode = dao.CreateParameter("SERVERCODE", DbType.String, dataLink.ServerCode);
            IDaParameter para_updatetime = dao.CreateParameter("UPDATETIME", DbType.DateTime, dataLink.UpdateTime);
            IDaParameter para_formMaked = dao.CreateParameter("dl_formMaked", DbType.Int32, dataLink.FormMaked);

            IDaParameter para_order = null;
            if (includeOrder)
            {
                // dl_order is bound as a string, and DataReader2Field reads it back with
                // GetString.
                para_order = dao.CreateParameter("dl_order", DbType.String, dataLink.Order);
            }

            IDaParameter para_useRowCond = dao.CreateParameter("dl_userowcond", DbType.Int32, dataLink.UseRowCond);
            IDaParameter para_useColCond = dao.CreateParameter("dl_usecolcond", DbType.Int32, dataLink.UseColCond);

            // Flag properties such as this one are declared as Int32 parameters; how the value is
            // converted is left to the dao's parameter implementation.
            IDaParameter para_filterByAuth = dao.CreateParameter("DL_FILTERENUMBYAUTH", DbType.Int32, dataLink.FilterEnumItemByAuthority);
            IDaParameter para_srcLinkId = dao.CreateParameter("DL_EnumItemFilterSrcLink", DbType.Int32, dataLink.EnumItemFilterSrcLinkId);

            // Four fixed literals keep the shared column order. Each one differs only by leaving
            // out the id at the front, the order between formMaked and useRowCond, or both.
            IDaParameter[] signParas;
            if (includeId && includeOrder)
            {
                // Both included: 20 parameters, matching the 20-entry insert lists.
                signParas = new IDaParameter[] {para_linkId, para_title, para_dataRegionId, para_linkExpression, 
                    para_bindingExpression, para_posX, para_posY, para_colNum,   para_rowNum, para_selectorViewId, 
                    para_editMode, para_enumStyle, para_servercode, para_updatetime, para_formMaked, para_order, 
                    para_useRowCond, para_useColCond, para_filterByAuth, para_srcLinkId};
            }
            else if (includeId)
            {
                // Id without order: 19 parameters, in the same order as GetSqlStrOfUpdate with
                // includeId.
                signParas = new IDaParameter[] {para_linkId, para_title, para_dataRegionId, para_linkExpression, 
                                                para_bindingExpression, para_posX, para_posY, para_colNum, 
                                                para_rowNum, para_selectorViewId, para_editMode, para_enumStyle, 
                                                para_servercode, para_updatetime, para_formMaked, para_useRowCond, para_useColCond,
                                                para_filterByAuth, para_srcLinkId};
            }
            else if (includeOrder)
            {
                // Order without id: 19 parameters, matching the insert lists without dl_id.
                signParas = new IDaParameter[] {para_title, para_dataRegionId, para_linkExpression, para_bindingExpression, 
                                                para_posX, para_posY, para_colNum, para_rowNum, para_selectorViewId, para_editMode, 
                                                para_enumStyle, para_servercode, para_updatetime, para_formMaked, para_order, 
                                                para_useRowCond, para_useColCond, para_filterByAuth, para_srcLinkId};
            }
            else
            {
                // Neither included: 18 parameters, matching GetSqlStrOfUpdate without the id.
                signParas = new IDaParameter[] {para_title, para_dataRegionId, para_linkExpression, para_bindingExpression, 
                                                para_posX, para_posY, para_colNum, para_rowNum, para_selectorViewId, 
                                                para_editMode, para_enumStyle, para_servercode, para_updatetime, 
                                                para_formMaked, para_useRowCond, para_useColCond, para_filterByAuth, para_srcLinkId};
            }

            return signParas;
        }

        /// <summary>
        /// Copies the current row into dataLink by column position, not by name. The query must
        /// select 20 columns in this order: id, title, region, link expression, binding expression,
        /// posX, posY, colNum, rowNum, selector view, edit mode, enum style, server code, update
        /// time, formMaked, order, row-condition flag, column-condition flag, filter flag and
        /// source link id. A NULL column leaves the property unchanged, so values already on the
        /// object survive. The reader must already be positioned on a row.
        /// </summary>
        public static void DataReader2Field(IDataReader dataReader, ref DataLinkDefine dataLink)
        {
            int colIndex = 0;
            if (!dataReader.IsDBNull(colIndex))
            {
                // Numeric columns are read as decimal and then narrowed. Convert.ToInt32 rounds a
                // fractional value to the nearest even integer (2.5 becomes 2) and throws
                // OverflowException outside the Int32 range. GetDecimal also requires the provider
                // to return a decimal-compatible value.
                dataLink.ID = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.Title = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.DataRegionID = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.LinkExpression = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.BindingExpression = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.PosX = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.PosY = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.ColNum = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.RowNum = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.SelectorViewID = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                // Converting through UInt32 makes a negative stored value throw OverflowException;
                // any non-negative value is cast, even one that names no enum member.
                dataLink.EditMode = (DataLinkEditMode)Convert.ToUInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.EnumStyle = (DataLinkEnumStyle)Convert.ToUInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.ServerCode = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.UpdateTime = dataReader.GetDateTime(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                // Flag columns are read with GetBoolean, so the provider must be able to expose
                // them as booleans.
                dataLink.FormMaked = dataReader.GetBoolean(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.Order = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.UseRowCond = dataReader.GetBoolean(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.UseColCond = dataReader.GetBoolean(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.FilterEnumItemByAuthority = dataReader.GetBoolean(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                // Final column, index 19.
                dataLink.EnumItemFilterSrcLinkId = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }
        }

        /// <summary>
        /// Reads a joined row. Indexes 0 to 17 follow the single-object overload up to
        /// dl_usecolcond. Index 18 is the table title, 19 the field code, 20 the form code and 21
        /// the authority filter flag. EnumItemFilterSrcLinkId is not read, so it keeps whatever
        /// value dataLink already had, and each target is filled only where its column is non-NULL.
        /// </summary>
        public static void DataReader2Field(IDataReader dataReader, ref DataLinkDefine dataLink, ref TableDefine tableDefine, ref FieldDefine fieldDefine, ref FormDefine formDefine)
        {
            int colIndex = 0;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.ID = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.Title = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.DataRegionID = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.LinkExpression = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.BindingExpression = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.PosX = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.PosY = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.ColNum = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.RowNum = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.SelectorViewID = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.EditMode = (DataLinkEditMode)Convert.ToUInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.EnumStyle = (DataLinkEnumStyle)Convert.ToUInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.ServerCode = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.UpdateTime = dataReader.GetDateTime(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.FormMaked = dataReader.GetBoolean(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.Order = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.UseRowCond = dataReader.GetBoolean(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.UseColCond = dataReader.GetBoolean(colIndex);
            }


            // From here on, the columns belong to the related table, field and form definitions
            // and are written through their ref parameters.
            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                tableDefine.Title = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                fieldDefine.Code = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                formDefine.Code = dataReader.GetString(colIndex);
            }

            // The filter flag comes after the three joined columns, at index 21 instead of 18 as
            // in the other overloads.
            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.FilterEnumItemByAuthority = dataReader.GetBoolean(colIndex);
            }
        }

        /// <summary>
        /// Reads by position like the first overload, but when includeSevCode2UpdateTime is false
        /// the query must omit the server code and update time columns, so every column from
        /// dl_formMaked onward moves two places left. It reads 19 columns, or 17 without the pair,
        /// and never reads EnumItemFilterSrcLinkId.
        /// </summary>
        public static void DataReader2Field(IDataReader dataReader, ref DataLinkDefine dataLink, bool includeSevCode2UpdateTime)
        {
            int colIndex = 0;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.ID = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.Title = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.DataRegionID = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.LinkExpression = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.BindingExpression = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.PosX = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.PosY = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.ColNum = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.RowNum = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.SelectorViewID = Convert.ToInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.EditMode = (DataLinkEditMode)Convert.ToUInt32(dataReader.GetDecimal(colIndex));
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.EnumStyle = (DataLinkEnumStyle)Convert.ToUInt32(dataReader.GetDecimal(colIndex));
            }

            // This increment steps past the enum style whether or not the pair is read, so
            // colIndex then points to the server code, or straight to formMaked when the flag is
            // false.
            colIndex++;
            if (includeSevCode2UpdateTime)
            {
                if (!dataReader.IsDBNull(colIndex))
                {
                    dataLink.ServerCode = dataReader.GetString(colIndex);
                }

                colIndex++;
                if (!dataReader.IsDBNull(colIndex))
                {
                    dataLink.UpdateTime = dataReader.GetDateTime(colIndex);
                }

                // After the pair, colIndex is two places further on; for example, formMaked is
                // read at index 14 with the flag and at 12 without it.
                colIndex++;
            }

            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.FormMaked = dataReader.GetBoolean(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.Order = dataReader.GetString(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.UseRowCond = dataReader.GetBoolean(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                dataLink.UseColCond = dataReader.GetBoolean(colIndex);
            }

            colIndex++;
            if (!dataReader.IsDBNull(colIndex))
            {
                // Last column read: index 18 with the pair, 16 without it.
                dataLink.FilterEnumItemByAuthority = dataReader.GetBoolean(colIndex);
            }
        }
    }
}
