/*
 * Reads and writes split scheme rows in the table that ParamTableProvider names for
 * T01_PARAM_SPLITSCHEME and the ParamType given to the constructor, looking that name up again on
 * each call. Each method takes the Dao from the current context and builds its SQL by hand,
 * prefixing placeholder names with the helper's ParameterToken. InsertScheme and UpdateScheme
 * share GetInsertParams and may draw a new id from the table's sequence. The query methods map
 * each row to a SplitSchemeDefine by column name and copy the SSE_OPTIONS binary column with two
 * GetBytes calls. Nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;

using System.Text;
using System.Data.Common;

using CaltaFen.Nep;

using CaltaFen.Nep.DA;
using CaltaFen.Nep.Special;
using CaltaFen.Library.UitlHelper;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 拆分方案DAO
    /// </summary>
    public class SplitSchemeDao : ISplitSchemeDao
    {
        /// <summary>
        /// Fixed at construction; together with the table type it decides which table every
        /// statement in this class targets.
        /// </summary>
        private readonly ParamType _paramType;

        /// <summary>
        /// Read from AppUtils.CurrentContext on every access, so each statement uses the Dao of the
        /// context current at call time.
        /// </summary>
        private IContext Context
        {
            get
            {
                return AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// Builds a new DatabaseHelper on each access, so every ParameterToken read while building
        /// a statement creates its own helper from the current context.
        /// </summary>
        private DatabaseHelper Helper
        {
            get
            {
                IContext context = Context;
                return new DatabaseHelper(context);
            }
        }

        public SplitSchemeDao(ParamType paramType)
        {
            _paramType = paramType;
        }

        #region ISplitSchemeDao 成员

        #region GetTableName
        private string GetTableName()
        {
            // Resolved on every call rather than stored, so whatever ParamTableProvider returns at
            // that moment is used.
            return ParamTableProvider.GetTableName(ParamTableType.T01_PARAM_SPLITSCHEME, _paramType);
        }
        #endregion


        #region InsertScheme
        /// <summary>
        /// An Id of zero or below is replaced by the next sequence value and written back into
        /// schemeDefine, so the caller's object carries the new id afterwards. The method returns
        /// that id, not an affected-row count.
        /// </summary>
        public int InsertScheme(ISplitSchemeDefine schemeDefine)
        {
            IDao dao = Context.Dao;
           
            if (schemeDefine.Id <= 0)
            {
                schemeDefine.Id = ParamTableProvider.GetSeqValueForNext(ParamTableType.T01_PARAM_SPLITSCHEME);
            }
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" insert into ");
            strSql.Append(GetTableName());
            strSql.Append("(");
            strSql.Append("SSE_ID").Append(",");
            strSql.Append("SSE_TITLE").Append(",");
            strSql.Append("SSE_TASK").Append(",");
            strSql.Append("SSE_OPTIONS");
            strSql.Append(")");
            strSql.Append(" values ");
            strSql.Append("(");
            // Each placeholder is the helper's ParameterToken followed by the column name; the
            // names must match the ParameterName values set in GetInsertParams.
            strSql.Append(this.Helper.ParameterToken).Append("SSE_ID").Append(",");
            strSql.Append(this.Helper.ParameterToken).Append("SSE_TITLE").Append(",");
            strSql.Append(this.Helper.ParameterToken).Append("SSE_TASK").Append(",");
            strSql.Append(this.Helper.ParameterToken).Append("SSE_OPTIONS");
            strSql.Append(")");
            dao.ExecuteNonQuery(strSql.ToString(), GetInsertParams(dao, schemeDefine));

            // Reached only when the id was still zero or below after the sequence step above; the
            // id is then read back with the provider's current-sequence SQL and parsed with
            // int.Parse, which throws FormatException for a non-integer value.
            if (schemeDefine.Id <= 0)
            {
                object obj = dao.ExecuteScalar(ParamTableProvider.GetSqlForCurSeq(ParamTableType.T01_PARAM_SPLITSCHEME));
                return int.Parse(obj.ToString());
            }
            return schemeDefine.Id;
        }

        /// <summary>
        /// Builds four named parameters, SSE_ID (Int32), SSE_TITLE (String), SSE_TASK (Int32) and
        /// SSE_OPTIONS (Binary), with names that carry no token prefix. UpdateScheme reuses the
        /// same array, where SSE_ID feeds the WHERE clause instead of a column value.
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, ISplitSchemeDefine splitSchemeDefine)
        {
            List<IDaParameter> parameterList = new List<IDaParameter>();

            IDaParameter sseIdParameter = dao.CreateParameter();
            sseIdParameter.DbType = DbType.Int32;
            sseIdParameter.ParameterName = "SSE_ID";
            sseIdParameter.Value = splitSchemeDefine.Id;
            parameterList.Add(sseIdParameter);


            IDaParameter sseTitleParameter = dao.CreateParameter();
            sseTitleParameter.DbType = DbType.String;
            sseTitleParameter.ParameterName = "SSE_TITLE";
            sseTitleParameter.Value = splitSchemeDefine.Title;
            parameterList.Add(sseTitleParameter);

            IDaParameter sseTaskParameter = dao.CreateParameter();
            sseTaskParameter.DbType = DbType.Int32;
            sseTaskParameter.ParameterName = "SSE_TASK";
            sseTaskParameter.Value = splitSchemeDefine.TaskId;
            parameterList.Add(sseTaskParameter);

            IDaParameter sseOptionsParameter = dao.CreateParameter();
            sseOptionsParameter.DbType = DbType.Binary;
            sseOptionsParameter.ParameterName = "SSE_OPTIONS";
            sseOptionsParameter.Value = splitSchemeDefine.Options;
            parameterList.Add(sseOptionsParameter);

            return parameterList.ToArray();
        }
        #endregion


        #region UpdateScheme
        /// <summary>
        /// As in InsertScheme, an id of zero or below is first replaced by the next sequence value,
        /// so the WHERE clause then targets that new id. Returns schemeDefine.Id whether or not any
        /// row matched.
        /// </summary>
        public int UpdateScheme(ISplitSchemeDefine schemeDefine)
        {
            IDao dao = Context.Dao;
            
            if (schemeDefine.Id <= 0)
            {
                schemeDefine.Id = ParamTableProvider.GetSeqValueForNext(ParamTableType.T01_PARAM_SPLITSCHEME);
            }
            // SSE_ID is not in the SET list, so an existing id never changes here; it only selects
            // the row.
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" update ");
            strSql.Append(GetTableName());
            strSql.Append(" set ");
            strSql.Append("SSE_TITLE").Append("=");
            strSql.Append(this.Helper.ParameterToken).Append("SSE_TITLE" ).Append(",");
            strSql.Append("SSE_TASK").Append("=");
            strSql.Append(this.Helper.ParameterToken).Append("SSE_TASK").Append(",");
            strSql.Append("SSE_OPTIONS").Append("=");
            strSql.Append(this.Helper.ParameterToken).Append("SSE_OPTIONS");
            strSql.Append(" where ");
            strSql.Append("SSE_ID").Append("=");
            strSql.Append(this.Helper.ParameterToken).Append("SSE_ID");
            dao.ExecuteNonQuery(strSql.ToString(), GetInsertParams(dao, schemeDefine));

            return schemeDefine.Id;
        }
        #endregion


        #region DeleteScheme
        /// <summary>
        /// Returns sid whatever the number of deleted rows, including when no row has that id.
        /// </summary>
        public int DeleteScheme(int sid)
        {

            StringBuilder strSql = new StringBuilder();
            strSql.Append(" delete from ");
            strSql.Append(GetTableName());
            strSql.Append(" where ");
            strSql.Append("SSE_ID").Append("=");
            strSql.Append(this.Helper.ParameterToken).Append("SSE_ID");
            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(strSql.ToString(), dao.CreateParameter("SSE_ID", DbType.Int32, sid.ToString()));

            return sid;
        }
        #endregion
        

        #region QueryOneSchemeByTitle
        /// <summary>
        /// Selects every column and reads them by name, so the table's column order does not
        /// matter; int.Parse on SSE_ID or SSE_TASK throws FormatException when that column is NULL,
        /// because DBNull converts to an empty string.
        /// </summary>
        public ISplitSchemeDefine QueryOneSchemeByTitle(string title)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select ");
            strSql.Append("*");
            strSql.Append(" from ");
            strSql.Append(GetTableName());
            strSql.Append(" where ");
            strSql.Append("SSE_TITLE").Append("=");
            strSql.Append(this.Helper.ParameterToken).Append("SSE_TITLE");
            IDao dao = Context.Dao;
            using (IDataReader reader = dao.ExecuteReader(strSql.ToString(), dao.CreateParameter("SSE_TITLE", DbType.String, title)))
            {
                while (reader.Read())
                {
                    SplitSchemeDefine splitSchemeDefine = new SplitSchemeDefine();
                    splitSchemeDefine.Id = int.Parse(reader["SSE_ID"].ToString());
                    splitSchemeDefine.Title = reader["SSE_TITLE"].ToString();
                    int optionsOrdinal = reader.GetOrdinal("SSE_OPTIONS");
                    splitSchemeDefine.TaskId = int.Parse(reader["SSE_TASK"].ToString());
                    // A NULL SSE_OPTIONS converts to an empty string and is skipped, leaving
                    // Options unset.
                    if (!string.IsNullOrEmpty(reader["SSE_OPTIONS"].ToString()) && reader["SSE_OPTIONS"].ToString().Length > 0)
                    {
                        byte[] binaryReader = null;
                        // With a null buffer, IDataRecord.GetBytes returns the field's total
                        // length instead of copying; for example, a 300-byte value returns 300, a
                        // 300-byte array is allocated and the second call copies all 300 bytes. A
                        // zero-length value returns 0, so Options stays unset.
                        long fileSize = reader.GetBytes(optionsOrdinal, 0, binaryReader, 0, 1);
                        if (fileSize >= 1)
                        {
                            binaryReader = new byte[(int)fileSize];
                            reader.GetBytes(optionsOrdinal, 0, binaryReader, 0, (int)fileSize);
                            splitSchemeDefine.Options = binaryReader;
                        }
                    }
                    splitSchemeDefine.TaskId = int.Parse(reader["SSE_TASK"].ToString());
                    // If no row matches the title the loop body never runs, and null is returned
                    // below.
                    return splitSchemeDefine; // 由于设置为唯一索引，所以直接返回

                }

                return null;
            }
        }
        #endregion


        #region QueryOneSchemeById
        /// <summary>
        /// Same row mapping and NULL handling as QueryOneSchemeByTitle, but matched on SSE_ID;
        /// returns null when no row has that id.
        /// </summary>
        public ISplitSchemeDefine QueryOneSchemeById(int id)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select ");
            strSql.Append("*");
            strSql.Append(" from ");
            strSql.Append(GetTableName());
            strSql.Append(" where ");
            strSql.Append("SSE_ID").Append("=");
            strSql.Append(this.Helper.ParameterToken).Append("SSE_ID");
            
            IDao dao = Context.Dao;
            
            using (IDataReader reader = dao.ExecuteReader(strSql.ToString(), dao.CreateParameter("SSE_ID", DbType.Int32, id.ToString())))
            {
                while (reader.Read())
                {
                    SplitSchemeDefine splitSchemeDefine = new SplitSchemeDefine();
                    splitSchemeDefine.Id = int.Parse(reader["SSE_ID"].ToString());
                    splitSchemeDefine.Title = reader["SSE_TITLE"].ToString();
                    splitSchemeDefine.TaskId = int.Parse(reader["SSE_TASK"].ToString());
                    int optionsOrdinal = reader.GetOrdinal("SSE_OPTIONS");
                    if (!string.IsNullOrEmpty(reader["SSE_OPTIONS"].ToString()) && reader["SSE_OPTIONS"].ToString().Length > 0)
                    {
                        byte[] binaryReader = null;
                        long fileSize = reader.GetBytes(optionsOrdinal, 0, binaryReader, 0, 1);
                        if (fileSize >= 1)
                        {
                            binaryReader = new byte[(int)fileSize];
                            reader.GetBytes(optionsOrdinal, 0, binaryReader, 0, (int)fileSize);
                            splitSchemeDefine.Options = binaryReader;
                        }
                    }
                    return splitSchemeDefine; // 由于设置为唯一索引，所以直接返回

                }

                return null;
            }
        }
        #endregion
        /// <summary>
        /// taskId is written into the SQL as literal digits rather than bound as a parameter, so
        /// taskId 7 gives "... where SSE_TASK=7". Returns an empty list, not null, when no scheme
        /// belongs to the task.
        /// </summary>
        public IList<ISplitSchemeDefine> QueryAllSplitSchemeByTask(int taskId)
        {
            IList<ISplitSchemeDefine> schemeList = new List<ISplitSchemeDefine>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select ");
            strSql.Append("*");
            strSql.Append(" from ");
            strSql.Append(GetTableName());
            strSql.Append(" where ");
            strSql.Append("SSE_TASK").Append("=").Append(taskId);
            IDao dao = Context.Dao;
           
            using (IDataReader reader = dao.ExecuteReader(strSql.ToString()))
            {
                while (reader.Read())
                {
                    SplitSchemeDefine splitSchemeDefine = new SplitSchemeDefine();
                    splitSchemeDefine.Id = int.Parse(reader["SSE_ID"].ToString());
                    splitSchemeDefine.Title = reader["SSE_TITLE"].ToString();
                    splitSchemeDefine.TaskId = int.Parse(reader["SSE_TASK"].ToString());
                    int optionsOrdinal = reader.GetOrdinal("SSE_OPTIONS");
                    if (!string.IsNullOrEmpty(reader["SSE_OPTIONS"].ToString()) && reader["SSE_OPTIONS"].ToString().Length > 0)
                    {
                        byte[] binaryReader = null;
                        long fileSize = reader.GetBytes(optionsOrdinal, 0, binaryReader, 0, 1);
                        if (fileSize >= 1)
                        {
                            binaryReader = new byte[(int)fileSize];
                            reader.GetBytes(optionsOrdinal, 0, binaryReader, 0, (int)fileSize);
                            // Options is assigned only when at least one byte was read, so a
                            // scheme without options keeps the default Options of a new
                            // SplitSchemeDefine.
                            splitSchemeDefine.Options = binaryReader;
                        }
                    }
                    schemeList.Add(splitSchemeDefine);

                }

                return schemeList;
            }
        }
        #region QueryAllSplitScheme
        /// <summary>
        /// Reads the whole table with no filter or ORDER BY, so the list follows whatever order the
        /// database returns; an empty table yields an empty list.
        /// </summary>
        public IList<ISplitSchemeDefine> QueryAllSplitScheme()
        {
            IList<ISplitSchemeDefine> schemeList = new List<ISplitSchemeDefine>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" select ");
            strSql.Append("*");
            strSql.Append(" from ");
            strSql.Append(GetTableName());
            IDao dao = Context.Dao;

            using (IDataReader reader = dao.ExecuteReader(strSql.ToString()))
            {
                while (reader.Read())
                {
                    SplitSchemeDefine splitSchemeDefine = new SplitSchemeDefine();
                    splitSchemeDefine.Id = int.Parse(reader["SSE_ID"].ToString());
                    splitSchemeDefine.Title = reader["SSE_TITLE"].ToString();
                    splitSchemeDefine.TaskId = int.Parse(reader["SSE_TASK"].ToString());
                    int optionsOrdinal = reader.GetOrdinal("SSE_OPTIONS");
                    if (!string.IsNullOrEmpty(reader["SSE_OPTIONS"].ToString()) && reader["SSE_OPTIONS"].ToString().Length > 0)
                    {
                        byte[] binaryReader = null;
                        long fileSize = reader.GetBytes(optionsOrdinal, 0, binaryReader, 0, 1);
                        if (fileSize >= 1)
                        {
                            binaryReader = new byte[(int)fileSize];
                            reader.GetBytes(optionsOrdinal, 0, binaryReader, 0, (int)fileSize);
                            splitSchemeDefine.Options = binaryReader;
                        }
                    }
                    schemeList.Add(splitSchemeDefine);

                }

                return schemeList;
            }
        }
        #endregion
        #endregion
    }
}
