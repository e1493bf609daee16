/*
 * Carries out data area merging and detaching against the database by asking DataMergeNDetchHelper
 * for SQL text and running it through a DAO. Most methods run the helper's SQL on the current
 * context's DAO and treat empty SQL as nothing to do. The cover methods delete matching target
 * rows before inserting from the source, and the duplicate and non-duplicate queries turn each
 * reader row into a CodeNameSet. Data area records are read by title and updated by id in the
 * table named by GetTableName, using named parameters, and CheckNCreateTable creates a storage
 * table with its primary key when it does not yet exist.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text;
using CaltaFen.ROL.Definitions;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;

namespace CaltaFen.ROL.BLL
{
    public class DataMergeNDetach : IDataMergeNDetach
    {
        /// <summary>
        /// Only builds the definition in memory as a sparse-matrix area that is not kept
        /// synchronized; IsTemporary is true only for DataAreaProperty.Temporary, and nothing is
        /// written to the database here.
        /// </summary>
        public DataAreaDefine CreateNewDataArea(DataAreaProperty dataAreaProperty, string dataAreaCode, string newDataAreaTitle)
        {
            DataAreaDefine returnDefine = new DataAreaDefine();
            returnDefine.AreaType = DataAreaType.SPARSE_MATRIX;
            returnDefine.Code = dataAreaCode;
            returnDefine.IsTemporary = dataAreaProperty == DataAreaProperty.Temporary;
            returnDefine.Description = "数据分区合并时根据分区CODE创建的新分区";
            returnDefine.KeepSynchronized = false;
            returnDefine.Title = newDataAreaTitle;

            return returnDefine;
        }

        public DataAreaDefine QueryDataAreaByTitle(string dataAreaCodeTitle)
        {
            // Builds " select <columns> from <table> where  DA_TITLE=:DA_TITLE ": the AppendFormat
            // puts "DA_TITLE" at {1} twice and ":" at {0}, giving a parameter marker that matches
            // titlePara's name.
            StringBuilder sqlbuilder = new StringBuilder();
            sqlbuilder.Append(" select ");
            sqlbuilder.Append(DataMergeNDetchHelper.GetSqlStrOfInsert(false, true, null));
            sqlbuilder.Append(" from ");
            sqlbuilder.Append(GetTableName());
            sqlbuilder.Append(" where ");
            sqlbuilder.AppendFormat(" {1}={0}{1} ", ":", "DA_TITLE");

            // This lookup gets its DAO from ParamTableProvider, while the other database methods
            // here use AppUtils.CurrentContext.Dao.
            IDao defaultDao = ParamTableProvider.GetDAO();
            IDaParameter titlePara = defaultDao.CreateParameter("DA_TITLE", DbType.String, dataAreaCodeTitle);
            using (IDaReader reader = defaultDao.ExecuteReader(sqlbuilder.ToString(), titlePara))
            {
                // Only the first matching row becomes a DataAreaDefine; further rows with the same
                // title are ignored, and no row at all gives null.
                if (reader.Read())
                {
                    DataAreaDefine dataAreaDefine = new DataAreaDefine();
                    DataMergeNDetchHelper.DataReader2DataArea(reader, ref dataAreaDefine);
                    return dataAreaDefine;
                }
            }
            return null;
        }

        public bool DuplicateTableMerge(IList<FieldItem> fields, string originalTable, string targetTable)
        {
            // Returns false both when the helper gives no SQL and when the statement changes no
            // rows, so callers cannot tell these two cases apart.
            string sql = DataMergeNDetchHelper.GetMergeSql(fields, originalTable, targetTable);
            IDao defaultDao = AppUtils.CurrentContext.Dao;
            return string.IsNullOrEmpty(sql) ? false : defaultDao.ExecuteNonQuery(sql) > 0;
        }

        public bool DuplicateTableMerge(IList<FieldItem> fields, string DWZDMCODEName, string SQCODEName, string originalTable, string targetTable, string Temp_TableName, string period)
        {
            // Same contract as the overload above, but the insert SQL is built from the
            // DWZDMCODEName and SQCODEName columns, Temp_TableName and the period value.
            string sql = DataMergeNDetchHelper.GetTableInsertSql(fields, DWZDMCODEName, SQCODEName, originalTable, targetTable, Temp_TableName, period);
            IDao defaultDao = AppUtils.CurrentContext.Dao;
            return string.IsNullOrEmpty(sql) ? false : defaultDao.ExecuteNonQuery(sql) > 0;
        }

        public bool DuplicateTableCover(IList<FieldItem> fields, string DWZDMCODEName, string SQCODEName, string originalTable, string targetTable, string Temp_TableName, string period)
        {
            // Both statements are built before either runs; if either one is empty, neither runs
            // and the result is false.
            string deleteSql = DataMergeNDetchHelper.GetTableDeleteSql(fields, DWZDMCODEName, SQCODEName, targetTable, Temp_TableName, period);
            string insertSql = DataMergeNDetchHelper.GetTableInsertSql(fields, DWZDMCODEName, SQCODEName, originalTable, targetTable, Temp_TableName, period);
            IDao defaultDao = AppUtils.CurrentContext.Dao;
            if (!string.IsNullOrEmpty(deleteSql) && !string.IsNullOrEmpty(insertSql))
            {
                // The delete always runs before the insert and its affected-row count is ignored,
                // so the result is true only when the insert adds at least one row, even if the
                // delete removed rows.
                defaultDao.ExecuteNonQuery(deleteSql);
                return defaultDao.ExecuteNonQuery(insertSql) > 0;
            }
            return false;
        }

        public bool TextTableCover(IList<FieldItem> fields, string DWZDMCODEName, string SQCODEName, string originalTable, string targetTable, IList<string> dwCodeList, string period)
        {
            return false;
        }

        /// <summary>
        /// Covers the rows selected through Temp_TableName with the same delete-then-insert pattern
        /// as DuplicateTableCover.
        /// </summary>
        public bool DuplicateDWCover(IList<FieldItem> fieldItems, string DWZDMCODEName, string originalTableName, string targetTableName, string Temp_TableName)
        {
            string deleteSql = DataMergeNDetchHelper.GetFMDMDeleteSql(fieldItems, DWZDMCODEName, targetTableName, Temp_TableName);
            string insertSql = DataMergeNDetchHelper.GetFMDMInsertSql(fieldItems, DWZDMCODEName, originalTableName, targetTableName, Temp_TableName);
            IDao defaultDao = AppUtils.CurrentContext.Dao;
            if (!string.IsNullOrEmpty(deleteSql) && !string.IsNullOrEmpty(insertSql))
            {
                defaultDao.ExecuteNonQuery(deleteSql);
                return defaultDao.ExecuteNonQuery(insertSql) > 0;
            }
            return false;
        }

        /// <summary>
        /// Same delete-then-insert cover, with the rows chosen by an explicit DWCODEList instead of
        /// a temp table.
        /// </summary>
        public bool DuplicateDWCover(IList<FieldItem> fields, string DWZDMCODEName, string originalTable, string targetTable, IList<string> DWCODEList)
        {
            string deleteSql = DataMergeNDetchHelper.GetFMDMDeleteSql(fields, DWZDMCODEName, targetTable, DWCODEList);
            string insertSql = DataMergeNDetchHelper.GetFMDMInsertSql(fields, DWZDMCODEName, originalTable, targetTable, DWCODEList);
            IDao defaultDao = AppUtils.CurrentContext.Dao;
            if (!string.IsNullOrEmpty(deleteSql) && !string.IsNullOrEmpty(insertSql))
            {
                defaultDao.ExecuteNonQuery(deleteSql);
                return defaultDao.ExecuteNonQuery(insertSql) > 0;
            }
            return false;
        }

        public bool DuplicateDWCoverKeepTreeStruct(IList<FieldItem> fields, string DWZDMCODEName, string originalTable, string targetTable, string Temp_TableName, string SJDWCODE)
        {
            // Runs a single update instead of a delete plus insert, passing SJDWCODE to the
            // helper; the result is false when the SQL is empty or changes no rows.
            string updateSql = DataMergeNDetchHelper.GetFMDMUpdateKeepTreeStruceSql(fields, DWZDMCODEName, originalTable, targetTable, Temp_TableName, SJDWCODE);
            IDao defaultDao = AppUtils.CurrentContext.Dao;
            return string.IsNullOrEmpty(updateSql) ? false : defaultDao.ExecuteNonQuery(updateSql) > 0;
        }

        public void DataAreaDetach(IList<FieldItem> fields, string originalTable, string targetTable)
        {
            // The detach SQL depends on the two table names; empty SQL is skipped and the
            // affected-row count is discarded.
            string sql = DataMergeNDetchHelper.GetDetachDataSql(originalTable, targetTable);
            IDao defaultDao = AppUtils.CurrentContext.Dao;
            if (!string.IsNullOrEmpty(sql))
            {
                defaultDao.ExecuteNonQuery(sql);
            }
        }

        public List<CodeNameSet> GetDuplicacyDWCodeSets(IList<FieldItem> fieldItems, string DWZDMCODE, string DWMCCODE, string originalTableName, string targetTableName)
        {
            List<CodeNameSet> returnList = new List<CodeNameSet>();
            // Each reader row becomes one CodeNameSet through
            // DataMergeNDetchHelper.DataReader2CodeNameSet, in reader order; empty SQL or no rows
            // gives an empty list, never null.
            string Sql = DataMergeNDetchHelper.GetDuplicacyDWDataFormFMDMSql(fieldItems, DWZDMCODE, DWMCCODE, originalTableName, targetTableName);
            IDao defaultDao = AppUtils.CurrentContext.Dao;
            if (!string.IsNullOrEmpty(Sql))
            {
                using (IDataReader reader = defaultDao.ExecuteReader(Sql))
                {
                    while (reader.Read())
                    {
                        CodeNameSet codeNameSet = new CodeNameSet();
                        DataMergeNDetchHelper.DataReader2CodeNameSet(reader, ref codeNameSet);
                        returnList.Add(codeNameSet);
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Narrows the duplicate query with DWCODE groups that are already split into several
        /// lists, which are passed to the helper as given.
        /// </summary>
        public List<CodeNameSet> GetDuplicacyCorpSets(IList<FieldItem> fields, string DWZDMCODEName, string DWMCCODEName, string originalTable, string targetTable, IList<IEnumerable<string>> SlittedDWCODEList)
        {
            List<CodeNameSet> returnList = new List<CodeNameSet>();
            string Sql = DataMergeNDetchHelper.GetDuplicacyDWDataFormFMDMSql(fields, DWZDMCODEName, DWMCCODEName, originalTable, targetTable, SlittedDWCODEList);
            IDao defaultDao = AppUtils.CurrentContext.Dao;
            if (!string.IsNullOrEmpty(Sql))
            {
                using (IDataReader reader = defaultDao.ExecuteReader(Sql))
                {
                    while (reader.Read())
                    {
                        CodeNameSet codeNameSet = new CodeNameSet();
                        DataMergeNDetchHelper.DataReader2CodeNameSet(reader, ref codeNameSet);
                        returnList.Add(codeNameSet);
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Variant that takes the set of units from Temp_TableName instead of code lists; rows are
        /// mapped the same way.
        /// </summary>
        public List<CodeNameSet> GetDuplicacyCorpSets(IList<FieldItem> fieldItems, string DWZDMCODEName, string DWMCCODEName, string originalTableName, string targetTableName, string Temp_TableName)
        {
            List<CodeNameSet> returnList = new List<CodeNameSet>();
            string Sql = DataMergeNDetchHelper.GetDuplicacyDWDataFormFMDMSql(fieldItems, DWZDMCODEName, DWMCCODEName, originalTableName, targetTableName, Temp_TableName);
            IDao defaultDao = AppUtils.CurrentContext.Dao;
            if (!string.IsNullOrEmpty(Sql))
            {
                using (IDataReader reader = defaultDao.ExecuteReader(Sql))
                {
                    while (reader.Read())
                    {
                        CodeNameSet codeNameSet = new CodeNameSet();
                        DataMergeNDetchHelper.DataReader2CodeNameSet(reader, ref codeNameSet);
                        returnList.Add(codeNameSet);
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Counterpart of GetDuplicacyDWCodeSets that uses the helper's non-duplicate SQL; the
        /// reader loop and the empty-list behaviour are the same.
        /// </summary>
        public List<CodeNameSet> GetNonDuplicacyCorpSets(IList<FieldItem> fieldItems, string DWZDMCODE, string DWMCCODE, string originalTableName, string targetTableName)
        {
            List<CodeNameSet> returnList = new List<CodeNameSet>();
            string Sql = DataMergeNDetchHelper.GetNonDuplicacyDWDataFromFMDMSql(fieldItems, DWZDMCODE, DWMCCODE, originalTableName, targetTableName);
            IDao defaultDao = AppUtils.CurrentContext.Dao;
            if (!string.IsNullOrEmpty(Sql))
            {
                using (IDataReader reader = defaultDao.ExecuteReader(Sql))
                {
                    while (reader.Read())
                    {
                        CodeNameSet codeNameSet = new CodeNameSet();
                        DataMergeNDetchHelper.DataReader2CodeNameSet(reader, ref codeNameSet);
                        returnList.Add(codeNameSet);
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Non-duplicate query limited by the split code lists in SplittedDWCODEList.
        /// </summary>
        public List<CodeNameSet> GetNonDuplicacyCorpSets(IList<FieldItem> fields, string DWZDMCODEName, string DWMCCODEName, string originalTable, string targetTable, IList<IEnumerable<string>> SplittedDWCODEList)
        {
            List<CodeNameSet> returnList = new List<CodeNameSet>();
            string Sql = DataMergeNDetchHelper.GetNonDuplicacyDWDataFromFMDMSql(fields, DWZDMCODEName, DWMCCODEName, originalTable, targetTable, SplittedDWCODEList);
            IDao defaultDao = AppUtils.CurrentContext.Dao;
            if (!string.IsNullOrEmpty(Sql))
            {
                using (IDataReader reader = defaultDao.ExecuteReader(Sql))
                {
                    while (reader.Read())
                    {
                        CodeNameSet codeNameSet = new CodeNameSet();
                        DataMergeNDetchHelper.DataReader2CodeNameSet(reader, ref codeNameSet);
                        returnList.Add(codeNameSet);
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Non-duplicate query limited through Temp_TableName.
        /// </summary>
        public List<CodeNameSet> GetNonDuplicacyCorpSets(IList<FieldItem> fieldItems, string DWZDMCODEName, string DWMCCODEName, string originalTableName, string targetTableName, string Temp_TableName)
        {
            List<CodeNameSet> returnList = new List<CodeNameSet>();
            string Sql = DataMergeNDetchHelper.GetNonDuplicacyDWDataFromFMDMSql(fieldItems, DWZDMCODEName, DWMCCODEName, originalTableName, targetTableName, Temp_TableName);
            IDao defaultDao = AppUtils.CurrentContext.Dao;
            if (!string.IsNullOrEmpty(Sql))
            {
                using (IDataReader reader = defaultDao.ExecuteReader(Sql))
                {
                    while (reader.Read())
                    {
                        CodeNameSet codeNameSet = new CodeNameSet();
                        DataMergeNDetchHelper.DataReader2CodeNameSet(reader, ref codeNameSet);
                        returnList.Add(codeNameSet);
                    }
                }
            }
            return returnList;
        }

        public void UpdateDataArea(DataAreaDefine dataAreaDefine)
        {
            // Builds " update <table> set <assignments> where  DA_ID=:DA_ID " with the same
            // {1}={0}{1} format as the title query; the values are passed as parameters built by
            // GetDataAreaParas from dataAreaDefine rather than being written into the SQL text.
            StringBuilder sqlbuilder = new StringBuilder();
            sqlbuilder.Append(" update ");
            sqlbuilder.Append(GetTableName());
            sqlbuilder.Append(" set ");
            sqlbuilder.Append(DataMergeNDetchHelper.GetUpdateOfDataAreaSql(true, null));
            sqlbuilder.Append(" where ");
            sqlbuilder.AppendFormat(" {1}={0}{1} ", ":", "DA_ID");

            IDao defaultDao = AppUtils.CurrentContext.Dao;
            // The update's row count is discarded, so an id that matches no record produces no
            // error or signal.
            defaultDao.ExecuteNonQuery(sqlbuilder.ToString(), DataMergeNDetchHelper.GetDataAreaParas(defaultDao, dataAreaDefine, true, false));
        }

        /// <summary>
        /// These builders only forward to DataMergeNDetchHelper and return its SQL without running
        /// it, so callers can inspect or run the text themselves.
        /// </summary>
        public string GetTableInsertSql(IList<FieldItem> fields, string originalTable, string targetTable)
        {
            return DataMergeNDetchHelper.GetTableInsertSql(fields, originalTable, targetTable);
        }

        public string GetTableInsertSql(IList<FieldItem> fields, string DWZDMCODE, string SQCODE, string originalTable, string targetTable, string TEMP_TableName, string period)
        {
            return DataMergeNDetchHelper.GetTableInsertSql(fields, DWZDMCODE, SQCODE, originalTable, targetTable, TEMP_TableName, period);
        }

        public string GetTableInsertSql(IList<FieldItem> fields, string DWZDMCODE, string SQCODE, string originalTable, string targetTable, IList<string> DWCODEList, string period)
        {
            return DataMergeNDetchHelper.GetTableInsertSql(fields, DWZDMCODE, SQCODE, originalTable, targetTable, DWCODEList, period);
        }

        public string GetTableDeleteSql(IList<FieldItem> fields, string DWZDMCODEName, string SQCODEName, string targetTable, IList<string> DWCODEList, string period)
        {
            return null;
        }

        public string GetFMDMInsertSql(IList<FieldItem> fields, string DWZDMCODEName, string originalTable, string targetTable, IList<string> DWCODEList)
        {
            return DataMergeNDetchHelper.GetFMDMInsertSql(fields, DWZDMCODEName, originalTable, targetTable, DWCODEList);
        }

        public string GetFMDMInsertSql(IList<FieldItem> fields, string DWZDMCODEName, string originalTable, string targetTable, string Temp_TableName)
        {
            return DataMergeNDetchHelper.GetFMDMInsertSql(fields, DWZDMCODEName, originalTable, targetTable, Temp_TableName);
        }

        public string GetFMDMDeleteSql(IList<FieldItem> fields, string DWZDMCODE, string targetTable, IList<string> DWCODEList)
        {
            return DataMergeNDetchHelper.GetFMDMDeleteSql(fields, DWZDMCODE, targetTable, DWCODEList);
        }

        public List<CodeNameSet> QueryFMDMDetailByDataAreaCode(IList<FieldItem> fields, string DWZDMCODEName, string DWMCCODEName, string targetTable)
        {
            List<CodeNameSet> returnList = new List<CodeNameSet>();
            string dwbm = string.Empty;
            string dwmc = string.Empty;
            // Picks the code and name columns by substring: a column matches when its upper-cased
            // name contains the given name, so the given names must themselves be upper case, and
            // the last matching field wins. Example: with DWZDMCODEName "DWDM", a field "dwdm"
            // matches and dwbm becomes "dwdm" in its stored case.
            for (int i = 0; i < fields.Count; i++)
            {
                if (fields[i].ColumnDbName.ToUpper().Contains(DWZDMCODEName))
                {
                    dwbm = fields[i].ColumnDbName;
                }
                if (fields[i].ColumnDbName.ToUpper().Contains(DWMCCODEName))
                {
                    dwmc = fields[i].ColumnDbName;
                }
            }
            // Selects code, then name, then name again, so each row read has three columns in that
            // order; there is no WHERE clause, so every row of targetTable is returned.
            StringBuilder sqlbuilder = new StringBuilder();
            sqlbuilder.Append("SELECT ");
            sqlbuilder.Append(String.Format("{0}.{1}", targetTable, dwbm));
            sqlbuilder.Append(" , ");
            sqlbuilder.Append(String.Format("{0}.{1}", targetTable, dwmc));
            sqlbuilder.Append(" , ");
            sqlbuilder.Append(String.Format("{0}.{1}", targetTable, dwmc));
            sqlbuilder.Append(" FROM ");
            sqlbuilder.Append(targetTable);

            IDao defaultDao = AppUtils.CurrentContext.Dao;
            if (!string.IsNullOrEmpty(sqlbuilder.ToString()))
            {
                using (IDataReader reader = defaultDao.ExecuteReader(sqlbuilder.ToString()))
                {
                    while (reader.Read())
                    {
                        CodeNameSet codeNameSet = new CodeNameSet();
                        DataMergeNDetchHelper.DataReader2CodeNameSet(reader, ref codeNameSet);
                        returnList.Add(codeNameSet);
                    }
                }
            }
            return returnList;
        }

        public void CheckNCreateTable(IList<FieldItem> fields, string tableName)
        {
            // Nothing happens if the table already exists, even when its columns differ from
            // fields.
            if (!DboManager.TableExsist(tableName))
            {
                var columns = new Dictionary<string, FieldItem>();
                foreach (var field in fields)
                {
                    // Dictionary.Add throws when two fields share a ColumnDbName, and because this
                    // happens before the try, that error is not rewrapped.
                    columns.Add(field.ColumnDbName, field);
                }
                try
                {
                    DboManager.CreateTable(tableName, columns);

                    CaltaFen.Library.DAO.TableDescribe table = new TableDescribe();
                    table.Name = tableName;

                    List<string> keys = new List<string>();
                    foreach (var item in columns)
                    {
                        if (item.Value.IsKey)
                        {
                            keys.Add(item.Value.ColumnDbName);
                        }
                    }
                    // Key columns are joined with commas, for example ID and PERIOD give
                    // "ID,PERIOD" for the constraint "PK_" + tableName; when there are no key
                    // columns, no constraint is added.
                    string primaryKeyStr = string.Join(",", keys.ToArray());
                    if (!string.IsNullOrEmpty(primaryKeyStr))
                    {
                        DboManager.AddConstraint("PK_" + tableName, CaltaFen.Library.DAO.ConstraintType.Primary, table, primaryKeyStr);
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures from table creation or from the constraint step are rethrown as a
                    // plain Exception that carries the table name and the original message.
                    throw new Exception(string.Format("创建分区下的存储表{0}时出错，出错信息为：\r\n" + ex.Message, tableName));
                }
            }
        }

        /// <summary>
        /// Resolves the data area parameter table through ParamTableProvider; QueryDataAreaByTitle
        /// reads from this table and UpdateDataArea writes to it.
        /// </summary>
        private string GetTableName()
        {
            return ParamTableProvider.GetTableName(ParamTableType.DataModeling_Sys, ParamType.DataArea);
        }
    }
}
