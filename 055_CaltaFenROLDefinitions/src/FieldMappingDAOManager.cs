/*
 * Builds the SQL fragments, parameter arrays and reader mappings for two shapes of the same FMP_
 * column set. The full link carries current and target task, table, field and form codes; the
 * shorter mapping carries only the current codes. For each shape, an insert-list builder, an
 * update SET builder, a single-row parameter builder, a bulk parameter builder and a
 * reader-to-object copier must agree on column names and order. The insert lists put ID first and
 * the update fragments leave ID out. The readers use ordinal positions that follow the insert-list
 * order. Every member is static and keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;
using System.Data;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;

namespace CaltaFen.ROL.Definitions
{
    #region DAO相关

    /// <summary>
    /// 字段映射的SQL及参数定义，主要用于更新和插入操作。
    /// </summary>
    class FieldMappingDAOManager
    {
        /// <summary>
        /// 更新的时候用的SQL语句
        /// </summary>
        /// <param name="tableNamePre"></param>
        /// <returns></returns>
        public static string GetSqlStrOfUpdate(string tableNamePre)
        {
            // Produces a comma-separated list of "column=parameter" pairs for a SET clause. Each
            // parameter name is the token plus the column name, so it lines up with the names
            // created by GetFieldLinkParas. Example: with prefix "F" and a token t, the first
            // entry is " F.FMP_CURTASKCODE=tFMP_CURTASKCODE, ".
            StringBuilder sb = new StringBuilder();
            // A new DatabaseHelper is created on every call only to read the parameter token for
            // the current context; the token is not cached here.
            var helper = new DatabaseHelper(AppUtils.CurrentContext);
            var pToken = helper.ParameterToken;
            // A null or empty prefix yields bare column names. Otherwise the prefix and a dot
            // qualify each column on the left side only; the parameter side never carries the
            // prefix.
            string tableNameMark = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_CURTASKCODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_CURTABLECODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_CURFIELDCODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_CURFORMCODE");

            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_TARTASKCODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_TARTABLECODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_TARFIELDCODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_TARFORMCODE");
            
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_MAPSTRATEGY");
            // The last pair has no trailing comma, so the fragment ends without a dangling
            // separator. ID is not among the assigned columns.
            sb.AppendFormat(" {0}{2}={1}{2} ", tableNameMark, pToken, "FMP_LINKGROUPID");

            return sb.ToString();
        }

        /// <summary>
        /// 因为有两种插入操作，一种是写单条数据的SQL，一种是批量写数据的SQL，可根据需要在使用时进行选择
        /// </summary>
        /// <param name="paramMode">参数形式，参数化或者列名称加前缀格式</param>
        /// <returns></returns>
        public static string GetSqlStrOfInsert(bool paramMode, string tableNamePre)
        {
            StringBuilder sb = new StringBuilder();
            // paramMode picks the output. True gives the parameter list (token plus column name);
            // false gives the column list, qualified with tableNamePre when one is supplied.
            // Example: with paramMode false and prefix "F", the text starts
            // "F.ID,F.FMP_CURTASKCODE,"; with paramMode true, it starts with the token followed by
            // "ID,". Calling it once each way gives a column list and a value list of eleven
            // matching entries.
            string pToken = paramMode ?
                new DatabaseHelper(AppUtils.CurrentContext).ParameterToken :
                (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");
            // Unlike the update fragment, ID leads this list, so an insert built from it takes the
            // key value from the object.
            sb.Append(pToken).Append("ID").Append(",");
            sb.Append(pToken).Append("FMP_CURTASKCODE").Append(",");
            sb.Append(pToken).Append("FMP_CURTABLECODE").Append(",");
            sb.Append(pToken).Append("FMP_CURFIELDCODE").Append(",");
            sb.Append(pToken).Append("FMP_CURFORMCODE").Append(",");

            sb.Append(pToken).Append("FMP_TARTASKCODE").Append(",");
            sb.Append(pToken).Append("FMP_TARTABLECODE").Append(",");
            sb.Append(pToken).Append("FMP_TARFIELDCODE").Append(",");
            sb.Append(pToken).Append("FMP_TARFORMCODE").Append(",");
            
            sb.Append(pToken).Append("FMP_MAPSTRATEGY").Append(",");
            // This entry order is the order DataReader2FieldLink expects by ordinal, ending with
            // map strategy at 9 and link group at 10.
            sb.Append(pToken).Append("FMP_LINKGROUPID");            

            return sb.ToString();
        }


        /// <summary>
        /// 从数据库读出的文本赋值给字段链接对象
        /// </summary>
        /// <param name="dataReader"></param>
        /// <param name="fieldLink"></param>
        /// <returns></returns>
        public static void DataReader2FieldLink(IDataReader dataReader, ref FieldLinkDefine fieldLink)
        {
            // Columns are read by position, not by name: ordinal 0 is ID, through to ordinal 10,
            // the link group, matching the insert column order. A NULL column is skipped and
            // leaves whatever value the object already held, so reusing one object across rows can
            // keep values from an earlier row.
            if (!dataReader.IsDBNull(0))
            {
                // Numeric columns are fetched with GetDecimal, so the provider must return them as
                // decimal. Convert.ToInt32 then rounds any fraction to the nearest even integer
                // and throws OverflowException outside the Int32 range.
                fieldLink.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1))
            {
                fieldLink.CurTaskCode = dataReader.GetString(1);
            }
            if (!dataReader.IsDBNull(2))
            {
                fieldLink.CurTableCode = dataReader.GetString(2);
            }
            if (!dataReader.IsDBNull(3))
            {
                fieldLink.CurFieldCode = dataReader.GetString(3);
            }
            if (!dataReader.IsDBNull(4))
            {
                fieldLink.CurFormCode = dataReader.GetString(4);
            }
            if (!dataReader.IsDBNull(5))
            {
                fieldLink.TarTaskCode = dataReader.GetString(5);
            }
            if (!dataReader.IsDBNull(6))
            {
                fieldLink.TarTableCode = dataReader.GetString(6);
            }
            if (!dataReader.IsDBNull(7))
            {
                fieldLink.TarFieldCode = dataReader.GetString(7);
            }
            if (!dataReader.IsDBNull(8))
            {
                fieldLink.TarFormCode = dataReader.GetString(8);
            }
            if (!dataReader.IsDBNull(9))
            {
                // The enum cast does not check the value, so an integer with no named member is
                // stored without error.
                fieldLink.FieldMapStreategy = (FieldMapStrategyEnum)Convert.ToInt32(dataReader.GetDecimal(9));
            }
            if (!dataReader.IsDBNull(10))
            {
                fieldLink.LinkGroupID = Convert.ToInt32(dataReader.GetDecimal(10));
            }

        }
        


        /// <summary>
        /// 获得字段链接的参数
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="fildLink"></param>
        /// <returns></returns>
        public static IDaParameter[] GetFieldLinkParas(IDao dao, FieldLinkDefine fildLink)
        {
            // Parameter names equal the column names emitted by GetSqlStrOfInsert and
            // GetSqlStrOfUpdate, so they correspond to the token-prefixed placeholders those
            // builders produce. All eleven are included, ID among them, even though the update
            // fragment does not assign ID.
            IDaParameter[] daParas = {
                                        dao.CreateParameter("ID", DbType.Int32, fildLink.ID),
                                        dao.CreateParameter("FMP_CURTASKCODE",DbType.String,  fildLink.CurTaskCode),
                                        dao.CreateParameter("FMP_CURTABLECODE", DbType.String, fildLink.CurTableCode),
                                        dao.CreateParameter("FMP_CURFIELDCODE", DbType.String, fildLink.CurFieldCode),
                                        dao.CreateParameter("FMP_CURFORMCODE", DbType.String, fildLink.CurFormCode),
                                        dao.CreateParameter("FMP_TARTASKCODE", DbType.String, fildLink.TarTaskCode),
                                        dao.CreateParameter("FMP_TARTABLECODE", DbType.String, fildLink.TarTableCode),
                                        dao.CreateParameter("FMP_TARFIELDCODE", DbType.String, fildLink.TarFieldCode),
                                        dao.CreateParameter("FMP_TARFORMCODE", DbType.String, fildLink.TarFormCode),
                                        dao.CreateParameter("FMP_MAPSTRATEGY", DbType.Int32, fildLink.FieldMapStreategy),
                                        dao.CreateParameter("FMP_LINKGROUPID", DbType.Int32, fildLink.LinkGroupID)
                                    };
            return daParas;

        }

        /// <summary>
        /// 获得字段链接的参数，为批量操作服务
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="fieldLinks"></param>
        /// <returns></returns>
        public static BulkValuesParameter[] GetFieldLinkParas(IDao dao, List<FieldLinkDefine> fieldLinks)
        {
            // Turns the list of row objects into one array per column, where index i in every
            // array belongs to fieldLinks[i]. An empty list gives eleven zero-length arrays, and a
            // null list fails on Count.
            int len = fieldLinks.Count;
            int[] pid = new int[len];
            string[] pTaskCode = new string[len];
            string[] pTableCode = new string[len];
            string[] pFieldCode = new string[len];
            string[] pFormCode = new string[len];
            string[] pTarTaskCode = new string[len];
            string[] pTarTableCode = new string[len];
            string[] pTarFieldCode = new string[len];
            string[] pTarFormCode = new string[len];
            int[] pTarStreagety = new int[len];
            int[] pLinkGroup = new int[len];
            for (int i = 0; i < len; i++)
            {
                pid[i] = fieldLinks[i].ID;
                pTaskCode[i] = fieldLinks[i].CurTaskCode;
                pTableCode[i] = fieldLinks[i].CurTableCode;
                pFieldCode[i] = fieldLinks[i].CurFieldCode;
                pFormCode[i] = fieldLinks[i].CurFormCode;
                pTarTaskCode[i] = fieldLinks[i].TarTaskCode;
                pTarTableCode[i] = fieldLinks[i].TarTableCode;
                pTarFieldCode[i] = fieldLinks[i].TarFieldCode;
                pTarFormCode[i] = fieldLinks[i].TarFormCode;
                // The enum is cast to int here, whereas the single-row builder passes the enum
                // value itself to CreateParameter.
                pTarStreagety[i] = (int)fieldLinks[i].FieldMapStreategy;
                pLinkGroup[i] = fieldLinks[i].LinkGroupID;
            }
            // ForBulkOps is run on the caller's dao before the parameters are built, so calling
            // this overload acts on that dao and not only on the list.
            dao.ForBulkOps();
            // Names and order match GetSqlStrOfInsert, with each parameter carrying a whole column
            // of values instead of a single value.
            BulkValuesParameter[] daParas = 
            {
                new BulkValuesParameter("ID", 
                                        DbType.Int32,
                                        pid),
                new BulkValuesParameter("FMP_CURTASKCODE", 
                                        DbType.String,
                                        pTaskCode),
                new BulkValuesParameter("FMP_CURTABLECODE",
                                        DbType.String,
                                        pTableCode),
                new BulkValuesParameter("FMP_CURFIELDCODE",
                                        DbType.String,
                                        pFieldCode),
                new BulkValuesParameter("FMP_CURFORMCODE",
                                        DbType.String,
                                        pFormCode),

                new BulkValuesParameter("FMP_TARTASKCODE",
                                        DbType.String,
                                        pTarTaskCode),
                new BulkValuesParameter("FMP_TARTABLECODE",
                                        DbType.String,
                                        pTarTableCode),
                new BulkValuesParameter("FMP_TARFIELDCODE",
                                        DbType.String,
                                        pTarFieldCode),
                new BulkValuesParameter("FMP_TARFORMCODE",
                                        DbType.String,
                                        pTarFormCode),

                new BulkValuesParameter("FMP_MAPSTRATEGY",
                                        DbType.Int32,
                                        pTarStreagety),
                new BulkValuesParameter("FMP_LINKGROUPID",
                                        DbType.Int32,
                                        pLinkGroup)
            };

            return daParas;
        }

        /// <summary>
        /// Performs the same positional copy as DataReader2FieldLink, but over seven columns. Here
        /// ordinal 5 is the link group and 6 is the strategy, the reverse of the full link layout;
        /// this follows GetFieldMapSqlStrOfInsert. NULL columns leave the object's value untouched,
        /// and numbers go through GetDecimal and Convert.ToInt32 with the same rounding and
        /// overflow behaviour.
        /// </summary>
        public static void DataReader2FieldMapDTO(IDataReader dataReader, ref FieldMapDTO fieldMap)
        {
            if (!dataReader.IsDBNull(0))
            {
                fieldMap.ID = Convert.ToInt32(dataReader.GetDecimal(0));
            }
            if (!dataReader.IsDBNull(1))
            {
                fieldMap.TaskCode = dataReader.GetString(1);
            }
            if (!dataReader.IsDBNull(2))
            {
                fieldMap.TableCode = dataReader.GetString(2);
            }
            if (!dataReader.IsDBNull(3))
            {
                fieldMap.FieldCode = dataReader.GetString(3);
            }
            if (!dataReader.IsDBNull(4))
            {
                fieldMap.FormCode = dataReader.GetString(4);
            }
            if (!dataReader.IsDBNull(5))
            {
                fieldMap.LinkGroupID = Convert.ToInt32(dataReader.GetDecimal(5));
            }
            if (!dataReader.IsDBNull(6))
            {
                fieldMap.FieldMapStreategy = (FieldMapStrategyEnum)Convert.ToInt32(dataReader.GetDecimal(6));
            }

        }




        /// <summary>
        /// Uses the same paramMode switch as GetSqlStrOfInsert, limited to ID, the four current
        /// codes, link group and strategy, in that order. The target columns are absent from this
        /// list.
        /// </summary>
        public static string GetFieldMapSqlStrOfInsert(bool paramMode, string tableNamePre)
        {
            StringBuilder sb = new StringBuilder();
            string pToken = paramMode ?
                new DatabaseHelper(AppUtils.CurrentContext).ParameterToken :
                (string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".");
            sb.Append(pToken).Append("ID").Append(",");
            sb.Append(pToken).Append("FMP_CURTASKCODE").Append(",");
            sb.Append(pToken).Append("FMP_CURTABLECODE").Append(",");
            sb.Append(pToken).Append("FMP_CURFIELDCODE").Append(",");
            sb.Append(pToken).Append("FMP_CURFORMCODE").Append(",");

            // Link group comes before strategy here, opposite to GetSqlStrOfInsert;
            // GetFieldMapParas and DataReader2FieldMapDTO use this same order.
            sb.Append(pToken).Append("FMP_LINKGROUPID").Append(",");
            sb.Append(pToken).Append("FMP_MAPSTRATEGY");
            return sb.ToString();
        }

        /// <summary>
        /// Builds the SET fragment for the shorter mapping: six pairs, with no ID and no target
        /// columns, so an update through it does not touch the target codes. As in
        /// GetSqlStrOfUpdate, the prefix applies only to the column side, and the last pair has no
        /// trailing comma.
        /// </summary>
        public static string GetFieldMapSqlStrOfUpdate(string tableNamePre)
        {
            StringBuilder sb = new StringBuilder();
            var helper = new DatabaseHelper(AppUtils.CurrentContext);
            var pToken = helper.ParameterToken;
            string tableNameMark = string.IsNullOrEmpty(tableNamePre) ? "" : tableNamePre + ".";
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_CURTASKCODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_CURTABLECODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_CURFIELDCODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_CURFORMCODE");
            sb.AppendFormat(" {0}{2}={1}{2}, ", tableNameMark, pToken, "FMP_LINKGROUPID");
            sb.AppendFormat(" {0}{2}={1}{2} ", tableNameMark, pToken, "FMP_MAPSTRATEGY");

            return sb.ToString();
        }


        /// <summary>
        /// 获得字段映射的参数
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="fildLink"></param>
        /// <returns></returns>
        public static IDaParameter[] GetFieldMapParas(IDao dao, FieldMapDTO fildLink)
        {
            // Maps the DTO's TaskCode, TableCode, FieldCode and FormCode onto the FMP_CUR columns.
            // The seven names match those emitted by GetFieldMapSqlStrOfInsert and
            // GetFieldMapSqlStrOfUpdate.
            IDaParameter[] daParas = {
                                        dao.CreateParameter("ID", DbType.Int32, fildLink.ID),
                                        dao.CreateParameter("FMP_CURTASKCODE",DbType.String,  fildLink.TaskCode),
                                        dao.CreateParameter("FMP_CURTABLECODE", DbType.String, fildLink.TableCode),
                                        dao.CreateParameter("FMP_CURFIELDCODE", DbType.String, fildLink.FieldCode),
                                        dao.CreateParameter("FMP_CURFORMCODE", DbType.String, fildLink.FormCode),
                                        dao.CreateParameter("FMP_LINKGROUPID", DbType.Int32, fildLink.LinkGroupID),
                                        dao.CreateParameter("FMP_MAPSTRATEGY", DbType.Int32, fildLink.FieldMapStreategy)
                                    };
            return daParas;

        }

        /// <summary>
        /// 获得字段映射的参数，为批量操作服务
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="fieldLinks"></param>
        /// <returns></returns>
        public static BulkValuesParameter[] GetFieldMapParas(IDao dao, List<FieldMapDTO> fieldLinks)
        {


            // Performs the same column-wise transpose as the FieldLinkDefine overload, with seven
            // arrays. Index i in each array comes from fieldLinks[i], an empty list yields empty
            // arrays, and a null list fails on Count.
            int len = fieldLinks.Count;
            int[] pid = new int[len];
            string[] pTaskCode = new string[len];
            string[] pTableCode = new string[len];
            string[] pFieldCode = new string[len];
            string[] pFormCode = new string[len];
            int[] pLinkGroupID = new int[len];
            int[] pStrategy = new int[len];


            for (int i = 0; i < len; i++)
            {
                pid[i] = fieldLinks[i].ID;
                pTaskCode[i] = fieldLinks[i].TaskCode;
                pTableCode[i] = fieldLinks[i].TableCode;
                pFieldCode[i] = fieldLinks[i].FieldCode;
                pFormCode[i] = fieldLinks[i].FormCode;
                pLinkGroupID[i] = fieldLinks[i].LinkGroupID;
                // The strategy is stored as its integer value to fill the Int32 bulk parameter.
                pStrategy[i] = (int)fieldLinks[i].FieldMapStreategy;
            }
            // As in the other bulk overload, ForBulkOps runs on the supplied dao before the
            // parameter array is made.
            dao.ForBulkOps();
            BulkValuesParameter[] daParas = 
            {
                new BulkValuesParameter("ID", 
                                        DbType.Int32,
                                        pid),
                new BulkValuesParameter("FMP_CURTASKCODE", 
                                        DbType.String,
                                        pTaskCode),
                new BulkValuesParameter("FMP_CURTABLECODE",
                                        DbType.String,
                                        pTableCode),
                new BulkValuesParameter("FMP_CURFIELDCODE",
                                        DbType.String,
                                        pFieldCode),
                new BulkValuesParameter("FMP_CURFORMCODE",
                                        DbType.String,
                                        pFormCode),
                new BulkValuesParameter("FMP_LINKGROUPID",
                                        DbType.Int32,
                                        pLinkGroupID),
                new BulkValuesParameter("FMP_MAPSTRATEGY",
                                        DbType.Int32,
                                        pStrategy)
            };

            // The returned array is in insert-list order: ID, the four current codes, link group,
            // then strategy.
            return daParas;
        }
    }

    #endregion

}
