/*
 * Builds the SQL fragments and parameter arrays used to write FieldDefine records, and maps a read
 * row back onto a FieldDefine. The update and insert builders emit columns in one fixed sequence:
 * FD_ID first when asked, then FD_TITLE through UPDATETIME, then FD_ORDER last when present.
 * GetFieldParas creates its parameters in that same sequence, each named after its column. A
 * caller therefore picks matching flags on both sides: GetSqlStrOfInsert always ends with
 * FD_ORDER, so it pairs with includeOrder true, while the two-argument update builder never has
 * FD_ORDER, so it pairs with includeOrder false. DataReader2Field reads by ordinal, so the SELECT
 * feeding it must list the same columns in the same sequence, FD_ID at 0 and FD_ORDER at 28.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// FieldDefine对象dao辅助类
    /// </summary>
    public class FieldDefineDaoHelper
    {
        // Column names, as in ParamTableFieldConst.
        public const string FD_ID = ParamTableFieldConst.FD_ID;
        /// <summary>
        /// These constants only alias ParamTableFieldConst; the SQL builders and parameter names
        /// below spell their column names as their own string literals, so changing a constant here
        /// does not change the generated SQL or parameter names.
        /// </summary>
        public const string FD_CODE = ParamTableFieldConst.FD_Code;
        public const string FD_TITLE = ParamTableFieldConst.FD_Title;
        public const string FD_ORDER = ParamTableFieldConst.FD_ORDER;
        public const string FD_OWN_TABLEID = ParamTableFieldConst.FD_OwnerTableID;
        public const string FD_REF_Field = ParamTableFieldConst.FD_ReferField;
        public const string FD_VALUETYPE = ParamTableFieldConst.FD_ValueType;
        /// <summary>
        /// 获取Update语句的字段设置部分
        /// </summary>
        /// <param name="includeId">是否包含“FD_ID”字段</param>
        /// <param name="tableNamePre">sql语句中的表名前缀</param>
        /// <returns>sql语句”= ?”的形式(参数化)</returns>
        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre = null)
        {
            // Produces one "prefix.COLUMN=tokenCOLUMN" pair per column, each followed by a comma
            // except the UPDATETIME pair, ready to follow SET; FD_ORDER is never included by this
            // overload, and any call with one or two arguments binds here.
            StringBuilder sqlSb = new StringBuilder();
            // The placeholder token comes from the DatabaseHelper of AppUtils.CurrentContext, so
            // placeholder syntax follows the current context, while the parameter name after the
            // token is the column name.
            String parameter = new DatabaseHelper(AppUtils.CurrentContext).ParameterToken;
            // A null or empty prefix gives bare column names, otherwise a dot is appended; e.g.
            // prefix "t" with a token of "@" yields " t.FD_TITLE=@FD_TITLE, ". The prefix is
            // applied only to the column side, never to the parameter name.
            string tableNamePre2 = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            if (includeId)
            {
                // Format slots: {0} is the prefix, {1} the token, and {2} the column name, used
                // twice, once as the column and once as the parameter name.
                sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_ID");
            }
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_TITLE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_CODE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_DESC");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_TYPE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_SIZE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_NULLABLE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_FIXEDSIZE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_GLBUNIQUE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_TEMP");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_ISMONEY");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_NEEDSYNC");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_DIGITS");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_VALUETYPE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_GATHERTYPE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_ALLOWTMPCODE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_ALLOWMULTSEL");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_LEAFONLY");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_SHOWFORMAT");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_DEF_VALUE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_VERTITY");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_CALC");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_OWN_TABLEID");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_REF_Field");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_TABLE_NAME");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_FIELD_NAME");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "SERVERCODE");
            // The last pair has no trailing comma, so a WHERE clause or other text can follow the
            // fragment directly.
            sqlSb.AppendFormat(" {0}{2}={1}{2} ", tableNamePre2, parameter, "UPDATETIME");

            return sqlSb.ToString();
        }

        /// <summary>
        /// 获取Update语句的字段设置部分
        /// </summary>
        /// <param name="includeId">是否包含“FD_ID”字段</param>
        /// <param name="tableNamePre">sql语句中的表名前缀</param>
        /// <param name="includeOrder">是否包含“FD_ORDER”字段</param>
        /// <returns>sql语句”= ?”的形式(参数化)</returns>
        public static string GetSqlStrOfUpdate(bool includeId, string tableNamePre, bool includeOrder)
        {
            // Emits the same pairs in the same sequence as the two-argument overload; this
            // overload is reached only when includeOrder is passed explicitly.
            StringBuilder sqlSb = new StringBuilder();
            String parameter = new DatabaseHelper(AppUtils.CurrentContext).ParameterToken;
            string tableNamePre2 = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            if (includeId) {                
                sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_ID");
            }
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_TITLE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_CODE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_DESC");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_TYPE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_SIZE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_NULLABLE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_FIXEDSIZE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_GLBUNIQUE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_TEMP");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_ISMONEY");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_NEEDSYNC");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_DIGITS");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_VALUETYPE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_GATHERTYPE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_ALLOWTMPCODE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_ALLOWMULTSEL");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_LEAFONLY");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_SHOWFORMAT");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_DEF_VALUE");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_VERTITY");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_CALC");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_OWN_TABLEID");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_REF_Field");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_TABLE_NAME");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "FD_FIELD_NAME");
            sqlSb.AppendFormat(" {0}{2}={1}{2}, ", tableNamePre2, parameter, "SERVERCODE");
            sqlSb.AppendFormat(" {0}{2}={1}{2} ", tableNamePre2, parameter, "UPDATETIME");            
            // FD_ORDER is appended after UPDATETIME with its own leading comma, matching
            // GetFieldParas, where the order parameter is also last; e.g. includeId false and
            // includeOrder true give 28 pairs, lining up with the 28-parameter array for the same
            // flags.
            if (includeOrder) {
                sqlSb.Append(",").AppendFormat(" {0}{2}={1}{2} ", tableNamePre2, parameter, "FD_ORDER");
            }

            return sqlSb.ToString();
        }

        /// <summary>
        /// 获取Insert语句的字段设置部分
        /// </summary>
        /// <param name="paraMode">参数模式标示</param>
        /// <param name="includeId">是否包含“FD_ID”字段</param>
        /// <param name="tableNamePre">sql语句中的表名前缀</param>
        /// <returns>Insert sql语句中的字段设置部分</returns>
        public static string GetSqlStrOfInsert(bool paraMode, bool includeId, string tableNamePre = null)
        {
            StringBuilder sqlSb = new StringBuilder();
            // With paraMode true every name gets the placeholder token, giving a VALUES list, and
            // tableNamePre is ignored. With paraMode false every name gets the prefix plus a dot,
            // or nothing when the prefix is null or empty, giving a column list. Calling it once
            // each way with the same includeId yields two lists of equal length and order.
            String parameter = paraMode ? new DatabaseHelper(AppUtils.CurrentContext).ParameterToken : (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");
            if (includeId)
            {
                sqlSb.Append(parameter).Append("FD_ID").Append(",");
            }
            sqlSb.Append(parameter).Append("FD_TITLE").Append(",");
            sqlSb.Append(parameter).Append("FD_CODE").Append(",");
            sqlSb.Append(parameter).Append("FD_DESC").Append(",");
            sqlSb.Append(parameter).Append("FD_TYPE").Append(",");
            sqlSb.Append(parameter).Append("FD_SIZE").Append(",");
            sqlSb.Append(parameter).Append("FD_NULLABLE").Append(",");
            sqlSb.Append(parameter).Append("FD_FIXEDSIZE").Append(",");
            sqlSb.Append(parameter).Append("FD_GLBUNIQUE").Append(",");
            sqlSb.Append(parameter).Append("FD_TEMP").Append(",");
            sqlSb.Append(parameter).Append("FD_ISMONEY").Append(",");
            sqlSb.Append(parameter).Append("FD_NEEDSYNC").Append(",");
            sqlSb.Append(parameter).Append("FD_DIGITS").Append(",");
            sqlSb.Append(parameter).Append("FD_VALUETYPE").Append(",");
            sqlSb.Append(parameter).Append("FD_GATHERTYPE").Append(",");
            sqlSb.Append(parameter).Append("FD_ALLOWTMPCODE").Append(",");
            sqlSb.Append(parameter).Append("FD_ALLOWMULTSEL").Append(",");
            sqlSb.Append(parameter).Append("FD_LEAFONLY").Append(",");
            sqlSb.Append(parameter).Append("FD_SHOWFORMAT").Append(",");
            sqlSb.Append(parameter).Append("FD_DEF_VALUE").Append(",");
            sqlSb.Append(parameter).Append("FD_VERTITY").Append(",");
            sqlSb.Append(parameter).Append("FD_CALC").Append(",");
            sqlSb.Append(parameter).Append("FD_OWN_TABLEID").Append(",");
            sqlSb.Append(parameter).Append("FD_REF_Field").Append(",");
            sqlSb.Append(parameter).Append("FD_TABLE_NAME").Append(",");
            sqlSb.Append(parameter).Append("FD_FIELD_NAME").Append(",");
            sqlSb.Append(parameter).Append("SERVERCODE").Append(",");
            sqlSb.Append(parameter).Append("UPDATETIME").Append(",");
            // FD_ORDER always closes the list with no comma after it, so the matching parameter
            // array must come from GetFieldParas with includeOrder true. With includeId false and
            // no prefix, the result runs "FD_TITLE,FD_CODE,...,UPDATETIME,FD_ORDER".
            sqlSb.Append(parameter).Append("FD_ORDER");
            return sqlSb.ToString();
        }

        /// <summary>
        /// 获取insert语句的字段参数
        /// </summary>
        /// <param name="dao">数据访问操作IDao</param>
        /// <param name="fieldDefine">要创建参数的FieldDefine对象</param>
        /// <param name="includeId">是否包含“FD_ID”字段</param>
        /// <param name="includeOrder">是否包含“FD_ORDER”字段</param>
        /// <returns>针对FieldDefine对象的可用作SQL参数的参数列表</returns>
        public static IDaParameter[] GetFieldParas(IDao dao, FieldDefine fieldDefine, bool includeId, bool includeOrder)
        {
            // Each parameter is given the column name as its name, the same name the builders
            // place after the token, so named binding pairs them regardless of position.
            IDaParameter daPara_Id = null;
            if (includeId)
            {
                // This stays null when includeId is false, and it is then left out of the returned
                // array rather than passed as a null element.
                daPara_Id = dao.CreateParameter("FD_ID", DbType.Int32, fieldDefine.ID);
            }            
            IDaParameter daPara_Title = dao.CreateParameter("FD_TITLE", DbType.String, fieldDefine.Title);
            IDaParameter daPara_Code = dao.CreateParameter("FD_CODE", DbType.String, fieldDefine.Code);
            IDaParameter daPara_Description = dao.CreateParameter("FD_DESC", DbType.String, fieldDefine.Description);
            // Type is cast to int explicitly, while ValueType and GatherType further down are
            // handed over as they are, typed as DbType.Int32.
            IDaParameter daPara_Type = dao.CreateParameter("FD_TYPE", DbType.Int32, (int)fieldDefine.Type);
            IDaParameter daPara_Size = dao.CreateParameter("FD_SIZE", DbType.Int32, fieldDefine.Size);
            // Boolean flags are stored as Int32 1 or 0; DataReader2Field reads the same columns
            // back with GetBoolean.
            IDaParameter daPara_Nullable = dao.CreateParameter("FD_NULLABLE", DbType.Int32, fieldDefine.Nullable ? 1 : 0);
            IDaParameter daPara_FixedSize = dao.CreateParameter("FD_FIXEDSIZE", DbType.Int32, fieldDefine.FixedSize ? 1 : 0);
            IDaParameter daPara_GlobalUnique = dao.CreateParameter("FD_GLBUNIQUE", DbType.Int32, fieldDefine.GlobalUnique ? 1 : 0);
            IDaParameter daPara_Temporary = dao.CreateParameter("FD_TEMP", DbType.Int32, fieldDefine.Temporary ? 1 : 0);
            IDaParameter daPara_IsMoneyMeasure = dao.CreateParameter("FD_ISMONEY", DbType.Int32, fieldDefine.IsMoneyMeasure ? 1 : 0);
            IDaParameter daPara_NeedSynchronize = dao.CreateParameter("FD_NEEDSYNC", DbType.Int32, fieldDefine.NeedSynchronize ? 1 : 0);
            // FractionDigits is sent as DbType.Byte, and DataReader2Field turns it back into a
            // byte with Convert.ToByte.
            IDaParameter daPara_FractionDigits = dao.CreateParameter("FD_DIGITS", DbType.Byte, fieldDefine.FractionDigits);
            IDaParameter daPara_ValueType = dao.CreateParameter("FD_VALUETYPE", DbType.Int32, fieldDefine.ValueType);
            IDaParameter daPara_GatherType = dao.CreateParameter("FD_GATHERTYPE", DbType.Int32, fieldDefine.GatherType);
            IDaParameter daPara_AllowUndefinedCode = dao.CreateParameter("FD_ALLOWTMPCODE", DbType.Int32, fieldDefine.AllowUndDeineCode ? 1 : 0);
            IDaParameter daPara_AllowMultSelect = dao.CreateParameter("FD_ALLOWMULTSEL", DbType.Int32, fieldDefine.AllowMultSelect ? 1 : 0);
            IDaParameter daPara_AllowNotLeafNodeRefer = dao.CreateParameter("FD_LEAFONLY", DbType.Int32, fieldDefine.AllowNotLeafNodeRefer ? 1 : 0);
            IDaParameter daPara_ShowFormat = dao.CreateParameter("FD_SHOWFORMAT", DbType.String, fieldDefine.ShowFormat);
            IDaParameter daPara_DefaultValue = dao.CreateParameter("FD_DEF_VALUE", DbType.String, fieldDefine.DefaultValue);
            IDaParameter daPara_Verification = dao.CreateParameter("FD_VERTITY", DbType.String, fieldDefine.Verification);
            IDaParameter daPara_Calculation = dao.CreateParameter("FD_CALC", DbType.String, fieldDefine.Calculation);
            IDaParameter daPara_OwnerTableID = dao.CreateParameter("FD_OWN_TABLEID", DbType.Int32, fieldDefine.OwnerTableID);
            IDaParameter daPara_ReferField = dao.CreateParameter("FD_REF_Field", DbType.Int32, fieldDefine.ReferField);
            IDaParameter daPara_TableName = dao.CreateParameter("FD_TABLE_NAME", DbType.String, fieldDefine.TableName);
            IDaParameter daPara_FieldName = dao.CreateParameter("FD_FIELD_NAME", DbType.String, fieldDefine.FieldName);
            IDaParameter daPara_ServerCode = dao.CreateParameter("SERVERCODE", DbType.String, fieldDefine.ServerCode);
            IDaParameter daPara_UpdateTime = dao.CreateParameter("UPDATETIME", DbType.DateTime, fieldDefine.UpdateTime);

            IDaParameter daPara_FordOrder = null;
            if (includeOrder)
            {
                // Side effect: a null or empty Order on the passed object is replaced by a newly
                // generated order before binding, so after the call the caller's FieldDefine holds
                // the same order value as the FD_ORDER parameter.
                if (string.IsNullOrEmpty(fieldDefine.Order))
                {
                    fieldDefine.Order = com.miletra.util.OrderGenerator.NewStringOrder();
                }
                daPara_FordOrder = dao.CreateParameter("FD_ORDER", DbType.String, fieldDefine.Order);
            }
            IDaParameter[] daParas;
            // Four layouts: both flags give 29 parameters, with FD_ID first and FD_ORDER last;
            // either flag alone gives 28; neither gives 27. The 27 shared entries run from
            // FD_TITLE to UPDATETIME in the builders' sequence.
            if (includeId && includeOrder)
            {
                daParas = new IDaParameter[]{
                    daPara_Id, daPara_Title, daPara_Code, daPara_Description,  daPara_Type,  daPara_Size, 
                    daPara_Nullable, daPara_FixedSize, daPara_GlobalUnique,  daPara_Temporary,  daPara_IsMoneyMeasure, 
                    daPara_NeedSynchronize, daPara_FractionDigits, daPara_ValueType,  daPara_GatherType,  daPara_AllowUndefinedCode, 
                    daPara_AllowMultSelect, daPara_AllowNotLeafNodeRefer, daPara_ShowFormat,  daPara_DefaultValue, daPara_Verification, 
                    daPara_Calculation, daPara_OwnerTableID, daPara_ReferField, daPara_TableName, daPara_FieldName, daPara_ServerCode, 
                    daPara_UpdateTime, daPara_FordOrder
                };
            }
            else if (includeOrder)
            {
                daParas = new IDaParameter[]{
                    daPara_Title, daPara_Code, daPara_Description,  daPara_Type,  daPara_Size, daPara_Nullable, daPara_FixedSize, 
                    daPara_GlobalUnique,  daPara_Temporary,  daPara_IsMoneyMeasure, daPara_NeedSynchronize, daPara_FractionDigits, 
                    daPara_ValueType,  daPara_GatherType,  daPara_AllowUndefinedCode, daPara_AllowMultSelect, daPara_AllowNotLeafNodeRefer, 
                    daPara_ShowFormat,  daPara_DefaultValue, daPara_Verification, daPara_Calculation, daPara_OwnerTableID, daPara_ReferField, 
                    daPara_TableName, daPara_FieldName, daPara_ServerCode, daPara_UpdateTime, daPara_FordOrder
                };
            }
            else if (includeId)
            {
                daParas = new IDaParameter[]{
                    daPara_Id, daPara_Title, daPara_Code, daPara_Description,  daPara_Type,  daPara_Size, 
                    daPara_Nullable, daPara_FixedSize, daPara_GlobalUnique,  daPara_Temporary,  daPara_IsMoneyMeasure, 
                    daPara_NeedSynchronize, daPara_FractionDigits, daPara_ValueType,  daPara_GatherType,  daPara_AllowUndefinedCode, 
                    daPara_AllowMultSelect, daPara_AllowNotLeafNodeRefer, daPara_ShowFormat,  daPara_DefaultValue, daPara_Verification, 
                    daPara_Calculation, daPara_OwnerTableID, daPara_ReferField, daPara_TableName, daPara_FieldName, daPara_ServerCode, 
                    daPara_UpdateTime
                };
            }
            else
            {
                daParas = new IDaParameter[]{
                                daPara_Title, daPara_Code, daPara_Description,  daPara_Type,  daPara_Size, daPara_Nullable, daPara_FixedSize, 
                                daPara_GlobalUnique,  daPara_Temporary,  daPara_IsMoneyMeasure, daPara_NeedSynchronize, daPara_FractionDigits, 
                                daPara_ValueType,  daPara_GatherType,  daPara_AllowUndefinedCode, daPara_AllowMultSelect, daPara_AllowNotLeafNodeRefer, 
                                daPara_ShowFormat,  daPara_DefaultValue, daPara_Verification, daPara_Calculation, daPara_OwnerTableID, daPara_ReferField, 
                                daPara_TableName, daPara_FieldName, daPara_ServerCode, daPara_UpdateTime
                            };
            }

            return daParas;
        }

        /// <summary>
        /// data Reader生成FieldDefine
        /// </summary>
        public static void DataReader2Field(IDataReader dataReader, ref FieldDefine fieldItem)
        {
            // Columns are read by position 0 to 28, in the order GetSqlStrOfInsert lists them when
            // includeId is true. A NULL column skips its assignment, leaving whatever value
            // fieldItem already held, so defaults set before the call survive.
            if (!dataReader.IsDBNull(0))
            {
                // Integer columns are read with GetDecimal and narrowed with Convert.ToInt32. That
                // call rounds a .5 fraction to the nearest even integer and throws
                // OverflowException outside the Int32 range.
                fieldItem.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1))
            {
                fieldItem.Title = dataReader.GetString(1);
            }
            if (!dataReader.IsDBNull(2))
            {
                fieldItem.Code = dataReader.GetString(2);
            }
            if (!dataReader.IsDBNull(3))
            {
                fieldItem.Description = dataReader.GetString(3);
            }
            if (!dataReader.IsDBNull(4))
            {
                // The int is cast to byte before becoming FieldType; in an unchecked context only
                // the low 8 bits survive, so a stored 300 would come back as 44.
                fieldItem.Type = (FieldType)(int)((byte)Convert.ToInt32(dataReader.GetDecimal(4)));
            }
            if (!dataReader.IsDBNull(5))
            {
                fieldItem.Size = Convert.ToInt32(dataReader.GetDecimal(5));
            }
            if (!dataReader.IsDBNull(6))
            {
                // Flag columns that GetFieldParas writes as 1 or 0 are read back here with
                // GetBoolean.
                fieldItem.Nullable = dataReader.GetBoolean(6);
            }
            if (!dataReader.IsDBNull(7))
            {
                fieldItem.FixedSize = dataReader.GetBoolean(7);
            }
            if (!dataReader.IsDBNull(8))
            {
                fieldItem.GlobalUnique = dataReader.GetBoolean(8);
            }
            if (!dataReader.IsDBNull(9))
            {
                fieldItem.Temporary = dataReader.GetBoolean(9);
            }
            if (!dataReader.IsDBNull(10))
            {
                fieldItem.IsMoneyMeasure = dataReader.GetBoolean(10);
            }
            if (!dataReader.IsDBNull(11))
            {
                fieldItem.NeedSynchronize = dataReader.GetBoolean(11);
            }
            // A value outside 0 to 255 makes Convert.ToByte throw OverflowException instead of
            // wrapping the way the byte casts for Type, ValueType and GatherType do.
            if (!dataReader.IsDBNull(12))
            {
                //将InvariantCulture作为System.IFormatProvider参数传入Convert.ToByte(decimal value, IFormatProvider provider)。
                //格式化当前实例的值，并使用特定区域性的格式设置信息将其表示形式等效的 8 位无符号整数的字节形式返回。
                fieldItem.FractionDigits = Convert.ToByte(dataReader.GetDecimal(12), CultureInfo.InvariantCulture);
            }
            if (!dataReader.IsDBNull(13))
            {
                // ValueType and GatherType go through the same int-to-byte narrowing as Type
                // before the enum cast.
                fieldItem.ValueType = (FieldValueType)(int)((byte)Convert.ToInt32(dataReader.GetDecimal(13)));
            }
            if (!dataReader.IsDBNull(14))
            {
                fieldItem.GatherType = (FieldGatherType)(int)((byte)Convert.ToInt32(dataReader.GetDecimal(14)));
            }
            if (!dataReader.IsDBNull(15))
            {
                fieldItem.AllowUndDeineCode = dataReader.GetBoolean(15);
            }
            if (!dataReader.IsDBNull(16))
            {
                fieldItem.AllowMultSelect = dataReader.GetBoolean(16);
            }
            if (!dataReader.IsDBNull(17))
            {
                fieldItem.AllowNotLeafNodeRefer = dataReader.GetBoolean(17);
            }
            if (!dataReader.IsDBNull(18))
            {
                fieldItem.ShowFormat = dataReader.GetString(18);
            }
            if (!dataReader.IsDBNull(19))
            {
                fieldItem.DefaultValue = dataReader.GetString(19);
            }
            if (!dataReader.IsDBNull(20))
            {
                fieldItem.Verification = dataReader.GetString(20);
            }
            if (!dataReader.IsDBNull(21))
            {
                fieldItem.Calculation = dataReader.GetString(21);
            }
            if (!dataReader.IsDBNull(22))
            {
                fieldItem.OwnerTableID = Convert.ToInt32(dataReader.GetDecimal(22));
            }
            if (!dataReader.IsDBNull(23))
            {
                fieldItem.ReferField = Convert.ToInt32(dataReader.GetDecimal(23));
            }
            if (!dataReader.IsDBNull(24))
            {
                fieldItem.TableName = dataReader.GetString(24);
            }
            if (!dataReader.IsDBNull(25))
            {
                fieldItem.FieldName = dataReader.GetString(25);
            }
            if (!dataReader.IsDBNull(26))
            {
                fieldItem.ServerCode = dataReader.GetString(26);
            }
            if (!dataReader.IsDBNull(27))
            {
                fieldItem.UpdateTime = dataReader.GetDateTime(27);
            }
            // Ordinal 28 is checked on every call, so the reader must expose at least 29 columns
            // even when the caller has no use for the order.
            if (!dataReader.IsDBNull(28))
            {
                fieldItem.Order = dataReader.GetString(28);
            }
        }

        /// <summary>
        /// data Reader生成code
        /// </summary>
        public static void DataReader2Field(IDataReader dataReader, ref string code)
        {
            // Only ordinal 0 is read, as a string; on NULL, code keeps the value passed in, so the
            // caller decides what a missing code looks like.
            if (!dataReader.IsDBNull(0))
            {
                code = dataReader.GetString(0);
            }
        }
    }
}
