/*
 * Builds the SQL fragments and parameter arrays for reading and writing report definition rows,
 * and maps a data reader row back onto a FormDefine by column position. GetSqlStrOfUpdate emits a
 * "column=parameter" SET list, and GetSqlStrOfInsert emits either a column list or a parameter
 * list. GetFieldParas creates the parameters, named after the columns, to bind to those strings.
 * DataReader2Field reads values strictly by ordinal. It therefore relies on the query selecting
 * columns in the order GetSqlStrOfInsert emits them with includeId true and the same
 * filterBinaryData flag.
 */
using System;
using System.Text;
using System.Data;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>报表定义, 帮助类, 用于dao数据访问层</summary>
    public class FormDefineDaoHelper
    {
        /// <summary>获得update时的sql字符串</summary>
        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre)
        {
            // The SET list is built piece by piece, and only the last column goes without a
            // trailing comma, so the result can be dropped straight after SET.
            var sb = new StringBuilder();
            // The parameter token comes from a database helper built on the current application
            // context, so the marker in front of each parameter name follows that helper's setting
            // rather than a fixed character.
            var paramToken = new CaltaFen.Library.DAO.DatabaseHelper(AppUtils.CurrentContext).ParameterToken;
            // An empty or null tableNamePre gives bare column names; "t" gives "t." in front of
            // each column, e.g. " t.fm_title=" followed by the token and "fm_title, ".
            string prefix = string.IsNullOrEmpty(tableNamePre) ? "" : (tableNamePre + ".");

            // fm_id is optional so the same list serves updates that keep the key and ones that
            // also rewrite it.
            if (includeId)
                sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_id");

            // Each entry uses the column name as its own parameter name. Without fm_id these are
            // the same twenty names GetFieldParas creates when includeOrder is false, and
            // twenty-one with fm_id. fm_order is not in this list.
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "FM_TaskId");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_title");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_code");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_subtitle");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_desc");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_serialnumber");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_unit");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_condition");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_fillguid");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_textdata");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_binarydata");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_xlsdata");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_versionflag");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_formtype");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "SERVERCODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "UPDATETIME");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_fetchcondition");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_analdata");
            sb.AppendFormat(" {0}{2}={1}{2}, ", prefix, paramToken, "fm_formulashare");
            // This is the final column, so it has no comma. Any column added after it must also
            // move the comma.
            sb.AppendFormat(" {0}{2}={1}{2} ", prefix, paramToken, "FM_BIG_DATA_CHANGED");

            return sb.ToString();
        }

        /// <summary>获得insert时的sql字符串, 字符串格式与GetFieldParas产生的参数一致。</summary>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre, bool filterBinaryData)
        {
            // One routine serves both halves of an INSERT: the column list and the VALUES list.
            var sb = new StringBuilder();
            string prefix;
            // In parameter mode tableNamePre is ignored and every name gets the parameter token
            // instead. The result is a values list such as token+"fm_id," and so on, rather than
            // "t.fm_id,".
            if (paraMode)
                prefix = new CaltaFen.Library.DAO.DatabaseHelper(AppUtils.CurrentContext).ParameterToken;
            else
                prefix = string.IsNullOrEmpty(tableNamePre) ? "" : (tableNamePre + ".");

            // Each name is followed by a comma except FM_BIG_DATA_CHANGED, which always closes the
            // list. Because of that, the optional columns can be skipped without leaving a stray
            // separator.
            if (includeId)
                sb.Append(prefix).Append("fm_id").Append(",");

            sb.Append(prefix).Append("FM_TaskId").Append(",");
            sb.Append(prefix).Append("fm_title").Append(",");
            sb.Append(prefix).Append("fm_code").Append(",");
            sb.Append(prefix).Append("fm_subtitle").Append(",");
            sb.Append(prefix).Append("fm_desc").Append(",");
            sb.Append(prefix).Append("fm_serialnumber").Append(",");
            sb.Append(prefix).Append("fm_unit").Append(",");
            sb.Append(prefix).Append("fm_condition").Append(",");
            sb.Append(prefix).Append("fm_fillguid").Append(",");

            // filterBinaryData drops the large columns: fm_textdata, fm_binarydata, fm_xlsdata
            // here and fm_analdata further down. That leaves 18 names instead of 22 when fm_id is
            // included.
            if (!filterBinaryData)
                sb.Append(prefix).Append("fm_textdata").Append(",");
            if (!filterBinaryData)
                sb.Append(prefix).Append("fm_binarydata").Append(",");
            if (!filterBinaryData)
                sb.Append(prefix).Append("fm_xlsdata").Append(",");

            sb.Append(prefix).Append("fm_versionflag").Append(",");
            sb.Append(prefix).Append("fm_formtype").Append(",");
            sb.Append(prefix).Append("SERVERCODE").Append(",");
            sb.Append(prefix).Append("UPDATETIME").Append(",");
            // Unlike the update list, fm_order is always emitted here and sits between UPDATETIME
            // and fm_fetchcondition. That position matches the one DataReader2Field reads Order
            // from.
            sb.Append(prefix).Append("fm_order").Append(",");
            sb.Append(prefix).Append("fm_fetchcondition").Append(",");
            if (!filterBinaryData)
                sb.Append(prefix).Append("fm_analdata").Append(",");
            sb.Append(prefix).Append("fm_formulashare").Append(",");
            // With paraMode false and includeId true, this list gives the column order
            // DataReader2Field expects, ordinal by ordinal.
            sb.Append(prefix).Append("FM_BIG_DATA_CHANGED");

            return sb.ToString();
        }

        /// <summary>获得字段参数</summary>
        public static IDaParameter[] GetFieldParas(IDao dao, FormDefine formDefine, bool includeId, bool includeOrder)
        {
            // _id stays null unless includeId is set. It is only placed into the arrays that
            // include it, so a null never reaches the returned array.
            IDaParameter _id = null;
            if (includeId)
                _id = dao.CreateParameter("fm_id", DbType.Int32, formDefine.ID);

            IDaParameter _taskid = dao.CreateParameter("FM_TaskId", DbType.Int32, formDefine.TaskId);
            IDaParameter _title = dao.CreateParameter("fm_title", DbType.String, formDefine.Title);
            IDaParameter _code = dao.CreateParameter("fm_code", DbType.String, formDefine.Code);
            IDaParameter _subTitle = dao.CreateParameter("fm_subtitle", DbType.String, formDefine.SubTitle);
            IDaParameter _desc = dao.CreateParameter("fm_desc", DbType.String, formDefine.Description);
            IDaParameter _serialNumber = dao.CreateParameter("fm_serialnumber", DbType.String, formDefine.SerialNumber);
            IDaParameter _unit = dao.CreateParameter("fm_unit", DbType.String, formDefine.MeasureUnit);
            IDaParameter _activeCondition = dao.CreateParameter("fm_condition", DbType.String, formDefine.ActiveCondition);
            IDaParameter _fillingGuid = dao.CreateParameter("fm_fillguid", DbType.String, formDefine.FillingGuide);
            IDaParameter _textData = dao.CreateParameter("fm_textdata", DbType.String, formDefine.TextData);
            IDaParameter _binaryData = dao.CreateParameter("fm_binarydata", DbType.Binary, formDefine.BinaryData);
            IDaParameter _xlsData = dao.CreateParameter("fm_xlsdata", DbType.Binary, formDefine.XlsData);
            IDaParameter _versionFlag = dao.CreateParameter("fm_versionflag", DbType.String, formDefine.VersionFlag);
            // The enum is stored as its underlying integer, and DataReader2Field casts the number
            // back to FormType.
            IDaParameter _formType = dao.CreateParameter("fm_formtype", DbType.Int32, (int)formDefine.FormType);
            IDaParameter _serverCode = dao.CreateParameter("SERVERCODE", DbType.String, formDefine.ServerCode);
            IDaParameter _updateTime = dao.CreateParameter("UPDATETIME", DbType.DateTime, formDefine.UpdateTime);
            IDaParameter _fetchCondition = dao.CreateParameter("fm_fetchcondition", DbType.String, formDefine.FetchCondition);
            IDaParameter _analData = dao.CreateParameter("fm_analdata", DbType.Binary, formDefine.AnalData);
            // FormulaShare and BigDataChanged are bound as Int32 here, while DataReader2Field
            // reads them back with GetBoolean.
            IDaParameter _formulaShare = dao.CreateParameter("fm_formulashare", DbType.Int32, formDefine.FormulaShare);
            IDaParameter _bigDataChanged = dao.CreateParameter("FM_BIG_DATA_CHANGED", DbType.Int32, formDefine.BigDataChanged);

            // fm_order is created only on request, mirroring fm_id, so callers whose SQL has no
            // fm_order placeholder get no extra parameter.
            IDaParameter _order = null;
            if (includeOrder)
                _order = dao.CreateParameter("fm_order", DbType.String, formDefine.Order);

            IDaParameter[] ps;
            // Four fixed arrays cover the flag combinations: 20 parameters with neither flag, 21
            // with one, and 22 with both. In every variant _order, when present, comes just before
            // _bigDataChanged.
            if (includeId && includeOrder)
                ps = new IDaParameter[] { _id, _taskid, _title, _code, _subTitle, _desc, _serialNumber, _unit, _activeCondition, _fillingGuid, 
                    _textData, _binaryData, _xlsData, _versionFlag, _formType, _serverCode, _updateTime, _fetchCondition, _analData, _formulaShare, _order, _bigDataChanged };
            else if (includeId)
                ps = new IDaParameter[] { _id, _taskid, _title, _code, _subTitle, _desc, _serialNumber, _unit, _activeCondition, _fillingGuid, 
                    _textData, _binaryData, _xlsData, _versionFlag, _formType, _serverCode, _updateTime, _fetchCondition, _analData, _formulaShare, _bigDataChanged };
            else if (includeOrder)
                ps = new IDaParameter[] { _taskid, _title, _code, _subTitle, _desc, _serialNumber, _unit, _activeCondition, _fillingGuid, 
                    _textData, _binaryData, _xlsData, _versionFlag, _formType, _serverCode, _updateTime, _fetchCondition, _analData, _formulaShare, _order, _bigDataChanged };
            else
                ps = new IDaParameter[] { _taskid, _title, _code, _subTitle, _desc, _serialNumber, _unit, _activeCondition, _fillingGuid, 
                    _textData, _binaryData, _xlsData, _versionFlag, _formType, _serverCode, _updateTime, _fetchCondition, _analData, _formulaShare, _bigDataChanged };

            return ps;
        }

        /// <summary>从连接中解析出字段</summary>
        public static void DataReader2Field(IDataReader dataReader, ref FormDefine formDefine)
        {
            // Reads every column, including the large ones.
            DataReader2Field(dataReader, ref formDefine, false);
        }
        /// <summary>从连接中解析出字段</summary>
        /// <param name="filterBinaryData">过滤 大字段(TextData,BinaryData,XlsData,AnalData) </param>
        public static void DataReader2Field(IDataReader dataReader, ref FormDefine formDefine, bool filterBinaryData)
        {
            // idx is the reader ordinal. It moves forward one step per column whether or not the
            // value was null, so every later read stays aligned.
            int idx = 0;
            #region NoChange
            // A null column leaves the matching FormDefine property as it was, so any value
            // already on the object survives. Integer columns are read as decimal and then
            // converted to Int32.
            if (!dataReader.IsDBNull(idx))
                formDefine.ID = Convert.ToInt32(dataReader.GetDecimal(idx));
            idx++;
            if (!dataReader.IsDBNull(idx))
                formDefine.TaskId = Convert.ToInt32(dataReader.GetDecimal(idx));
            idx++;
            if (!dataReader.IsDBNull(idx))
                formDefine.Title = dataReader.GetString(idx);
            idx++;
            if (!dataReader.IsDBNull(idx))
                formDefine.Code = dataReader.GetString(idx);
            idx++;
            if (!dataReader.IsDBNull(idx))
                formDefine.SubTitle = dataReader.GetString(idx);
            idx++;
            if (!dataReader.IsDBNull(idx))
                formDefine.Description = dataReader.GetString(idx);
            idx++;
            if (!dataReader.IsDBNull(idx))
                formDefine.SerialNumber = dataReader.GetString(idx);
            idx++;
            if (!dataReader.IsDBNull(idx))
                formDefine.MeasureUnit = dataReader.GetString(idx);
            idx++;
            if (!dataReader.IsDBNull(idx))
                formDefine.ActiveCondition = dataReader.GetString(idx);
            idx++;
            if (!dataReader.IsDBNull(idx))
                formDefine.FillingGuide = dataReader.GetString(idx);
            idx++;

            // When filterBinaryData is true these three columns are assumed absent from the row.
            // That shifts later ordinals down by three, e.g. VersionFlag is read from index 10
            // instead of 13.
            if (!filterBinaryData)
            {
                if (!dataReader.IsDBNull(idx))
                    formDefine.TextData = dataReader.GetString(idx);
                idx++;
                if (!dataReader.IsDBNull(idx))
                {
                    // Calling GetBytes with a null buffer returns the field's length without
                    // copying anything. The length then sizes the array for the second call, which
                    // copies the whole value.
                    long length = dataReader.GetBytes(idx, 0, null, 0, 0);
                    // An empty value (length 0) leaves BinaryData untouched instead of assigning
                    // an empty array. The same rule applies to XlsData and AnalData below.
                    if (length > 0)
                    {
                        byte[] tmp = new byte[length];
                        dataReader.GetBytes(idx, 0, tmp, 0, (int)length);
                        formDefine.BinaryData = tmp;
                    }
                }
                idx++;
                if (!dataReader.IsDBNull(idx))
                {
                    long length = dataReader.GetBytes(idx, 0, null, 0, 0);
                    if (length > 0)
                    {
                        byte[] tmp = new byte[length];
                        dataReader.GetBytes(idx, 0, tmp, 0, (int)length);
                        formDefine.XlsData = tmp;
                    }
                }
                idx++;
            }
            #endregion NoChange

            // From here on the ordinal depends on filterBinaryData. The column order is
            // VersionFlag, FormType, ServerCode, UpdateTime, Order, FetchCondition.
            if (!dataReader.IsDBNull(idx))
                formDefine.VersionFlag = dataReader.GetString(idx);
            idx++;
            // The stored number is converted to Int32 and cast to FormType without a range check,
            // so an undefined number still becomes a FormType value.
            if (!dataReader.IsDBNull(idx))
                formDefine.FormType = (FormType)Convert.ToInt32(dataReader.GetDecimal(idx));
            idx++;
            if (!dataReader.IsDBNull(idx))
                formDefine.ServerCode = dataReader.GetString(idx);
            idx++;
            if (!dataReader.IsDBNull(idx))
                formDefine.UpdateTime = dataReader.GetDateTime(idx);
            idx++;
            // Order is read as a string, at the same position where GetSqlStrOfInsert places
            // fm_order.
            if (!dataReader.IsDBNull(idx))
                formDefine.Order = dataReader.GetString(idx);
            idx++;
            if (!dataReader.IsDBNull(idx))
                formDefine.FetchCondition = dataReader.GetString(idx);
            idx++;

            // AnalData is the fourth large column. Skipping it with the others puts FormulaShare
            // at index 16 instead of 20 when filtering.
            if (!filterBinaryData)
            {
                if (!dataReader.IsDBNull(idx))
                {
                    long length = dataReader.GetBytes(idx, 0, null, 0, 0);
                    if (length > 0)
                    {
                        byte[] tmp = new byte[length];
                        dataReader.GetBytes(idx, 0, tmp, 0, (int)length);
                        formDefine.AnalData = tmp;
                    }
                }
                idx++;
            }

            // FormulaShare and BigDataChanged are read as booleans, so the provider must be able
            // to return these columns through GetBoolean.
            if (!dataReader.IsDBNull(idx))
                formDefine.FormulaShare = dataReader.GetBoolean(idx);
            idx++;

            // This is the last column, so idx is not advanced afterwards. Any column added after
            // it must add that increment back.
            if (!dataReader.IsDBNull(idx))
                formDefine.BigDataChanged = dataReader.GetBoolean(idx);
        }
    }
}
