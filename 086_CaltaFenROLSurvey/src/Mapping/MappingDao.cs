/*
 * Reads and writes rows of the URI mapping table through the current context's DAO. Each SQL
 * statement is built as text with colon-prefixed named placeholders, and the values are passed
 * separately as IDaParameter objects. Insert takes a new id from the table sequence and writes it
 * back into the caller's Mapping before the row is written. Each of the three queries selects the
 * same five columns in the same order, reads them by ordinal into new Mapping objects and returns
 * them ordered by update time. The update-time column is written from the local clock and is not
 * read back by these queries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Survey.Mapping
{
    internal class MappingDao : IMappingDao
    {
        /// <summary>
        /// Resolved anew on each access; each public method reads it once and uses that DAO for its
        /// whole statement.
        /// </summary>
        private IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }

        public void Insert(Mapping mapping)
        {
            IDao dao = Context.Dao;

            StringBuilder strSql = new StringBuilder();

            // Overwrites any MappingId the caller set; MappingCtrl relies on this change to cache
            // the mapping under the id the row actually gets.
            mapping.MappingId = MappingTableProvider.GetSeqValueForNext();

            // Produces ' insert into
            // SYS_URIMAPPING(MP_ID,MP_URI,MP_TAG,MP_TYPE,MP_START,UPDATETIME) values
            // (:MP_ID,:MP_URI,:MP_TAG,:MP_TYPE,:MP_START,:UPDATETIME)'.
            strSql.Append(" insert into ");
            strSql.Append(MappingUriConst.Table_Name_MappingURI);
            strSql.Append("(");
            strSql.Append(MappingUriConst.MP_ID).Append(",");
            strSql.Append(MappingUriConst.MP_URI).Append(",");
            strSql.Append(MappingUriConst.MP_TAG).Append(",");
            strSql.Append(MappingUriConst.MP_TYPE).Append(",");
            strSql.Append(MappingUriConst.MP_START).Append(",");
            strSql.Append(MappingUriConst.UPDATETIME);
            strSql.Append(")");
            strSql.Append(" values ");
            strSql.Append("(");
            strSql.Append(":").Append(MappingUriConst.MP_ID).Append(",");
            strSql.Append(":").Append(MappingUriConst.MP_URI).Append(",");
            strSql.Append(":").Append(MappingUriConst.MP_TAG).Append(",");
            strSql.Append(":").Append(MappingUriConst.MP_TYPE).Append(",");
            strSql.Append(":").Append(MappingUriConst.MP_START).Append(",");
            strSql.Append(":").Append(MappingUriConst.UPDATETIME);
            strSql.Append(")");

            // The caller's Mapping already carries the new sequence id at this point, even if this
            // statement then throws.
            dao.ExecuteNonQuery(strSql.ToString(), GetInsertParams(dao, mapping));
        }

        /// <summary>
        /// Builds the six values for Insert; each ParameterName equals a placeholder name without
        /// its colon, and the array order mirrors the column list.
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, Mapping mapping)
        {
            IDaParameter[] daParams = new IDaParameter[6];

            IDaParameter mappingIdParam = dao.CreateParameter();
            // Each parameter gets an explicit DbType next to its value rather than leaving the
            // type to be inferred.
            mappingIdParam.DbType = DbType.Int32;
            mappingIdParam.ParameterName = MappingUriConst.MP_ID;
            mappingIdParam.Value = mapping.MappingId;
            daParams[0] = mappingIdParam;

            IDaParameter uriIdParam = dao.CreateParameter();
            uriIdParam.DbType = DbType.String;
            uriIdParam.ParameterName = MappingUriConst.MP_URI;
            uriIdParam.Value = mapping.MappingUri;
            daParams[1] = uriIdParam;

            IDaParameter tagParam = dao.CreateParameter();
            tagParam.DbType = DbType.String;
            tagParam.ParameterName = MappingUriConst.MP_TAG;
            tagParam.Value = mapping.MappingTag;
            daParams[2] = tagParam;

            IDaParameter typeParam = dao.CreateParameter();
            typeParam.DbType = DbType.String;
            typeParam.ParameterName = MappingUriConst.MP_TYPE;
            typeParam.Value = (int)mapping.MappingType;
            daParams[3] = typeParam;

            IDaParameter startParam = dao.CreateParameter();
            startParam.DbType = DbType.Int32;
            startParam.ParameterName = MappingUriConst.MP_START;
            // Enum properties are stored as their underlying integer values.
            startParam.Value = (int)mapping.MappingStart;
            daParams[4] = startParam;

            IDaParameter updatetimeParam = dao.CreateParameter();
            updatetimeParam.DbType = DbType.DateTime;
            updatetimeParam.ParameterName = MappingUriConst.UPDATETIME;
            // The timestamp is taken when the parameters are built, in local time (DateTime.Now),
            // not UTC.
            updatetimeParam.Value = System.DateTime.Now;
            daParams[5] = updatetimeParam;

            return daParams;
        }

        public void Delete(int mappingId)
        {
            IDao dao = Context.Dao;

            StringBuilder strSql = new StringBuilder();
            // Produces ' delete from SYS_URIMAPPING where MP_ID=:MP_ID'.
            strSql.Append(" delete from ");
            strSql.Append(MappingUriConst.Table_Name_MappingURI);
            strSql.Append(" where ");
            strSql.Append(MappingUriConst.MP_ID).Append("=");
            strSql.Append(":").Append(MappingUriConst.MP_ID);

            dao.ExecuteNonQuery(strSql.ToString(), GetDeleteParams(dao, mappingId));
        }

        /// <summary>
        /// Returns a single parameter rather than an array, matching the one placeholder in the
        /// delete statement.
        /// </summary>
        private IDaParameter GetDeleteParams(IDao dao, int mappingId)
        {
            IDaParameter mappingIdParam = dao.CreateParameter();
            mappingIdParam.DbType = DbType.Int32;
            mappingIdParam.ParameterName = MappingUriConst.MP_ID;
            mappingIdParam.Value = mappingId;
            return mappingIdParam;
        }

        public void Update(Mapping mapping)
        {
            IDao dao = Context.Dao;

            StringBuilder strSql = new StringBuilder();
            // All five non-key columns are rewritten from the passed Mapping, so the caller must
            // supply a complete object, not just the fields that changed.
            strSql.Append(" update ");
            strSql.Append(MappingUriConst.Table_Name_MappingURI);
            strSql.Append(" set ");
            strSql.Append(MappingUriConst.MP_URI).Append("=");
            strSql.Append(":").Append(MappingUriConst.MP_URI).Append(",");
            strSql.Append(MappingUriConst.MP_TAG).Append("=");
            strSql.Append(":").Append(MappingUriConst.MP_TAG).Append(",");
            strSql.Append(MappingUriConst.MP_TYPE).Append("=");
            strSql.Append(":").Append(MappingUriConst.MP_TYPE).Append(",");
            strSql.Append(MappingUriConst.MP_START).Append("=");
            strSql.Append(":").Append(MappingUriConst.MP_START).Append(",");
            strSql.Append(MappingUriConst.UPDATETIME).Append("=");
            strSql.Append(":").Append(MappingUriConst.UPDATETIME);

            // MP_ID appears only in the where clause, so the id itself never changes; an id with
            // no row updates nothing.
            strSql.Append(" where ");
            strSql.Append(MappingUriConst.MP_ID).Append("=");
            strSql.Append(":").Append(MappingUriConst.MP_ID);


            dao.ExecuteNonQuery(strSql.ToString(), GetUpdateParams(dao, mapping));
        }

        /// <summary>
        /// Same six parameters as GetInsertParams, with MP_ID here serving the where clause.
        /// </summary>
        private IDaParameter[] GetUpdateParams(IDao dao, Mapping mapping)
        {
            IDaParameter[] daParams = new IDaParameter[6];

            IDaParameter mappingIdParam = dao.CreateParameter();
            mappingIdParam.DbType = DbType.Int32;
            mappingIdParam.ParameterName = MappingUriConst.MP_ID;
            mappingIdParam.Value = mapping.MappingId;
            daParams[0] = mappingIdParam;

            IDaParameter uriIdParam = dao.CreateParameter();
            uriIdParam.DbType = DbType.String;
            uriIdParam.ParameterName = MappingUriConst.MP_URI;
            uriIdParam.Value = mapping.MappingUri;
            daParams[1] = uriIdParam;

            IDaParameter tagParam = dao.CreateParameter();
            tagParam.DbType = DbType.String;
            tagParam.ParameterName = MappingUriConst.MP_TAG;
            tagParam.Value = mapping.MappingTag;
            daParams[2] = tagParam;

            IDaParameter typeParam = dao.CreateParameter();
            typeParam.DbType = DbType.String;
            typeParam.ParameterName = MappingUriConst.MP_TYPE;
            typeParam.Value = (int)mapping.MappingType;
            daParams[3] = typeParam;

            IDaParameter startParam = dao.CreateParameter();
            startParam.DbType = DbType.Int32;
            startParam.ParameterName = MappingUriConst.MP_START;
            startParam.Value = mapping.MappingStart;
            daParams[4] = startParam;

            IDaParameter updatetimeParam = dao.CreateParameter();
            updatetimeParam.DbType = DbType.DateTime;
            updatetimeParam.ParameterName = MappingUriConst.UPDATETIME;
            updatetimeParam.Value = System.DateTime.Now;
            daParams[5] = updatetimeParam;

            return daParams;
        }

        /// <summary>
        /// Returns a list rather than a single Mapping; it is empty when no row has this id.
        /// </summary>
        public IList<Mapping> QueryMappingById(int mappingId)
        {
            List<Mapping> list = new List<Mapping>();

            IDao dao = Context.Dao;

            StringBuilder strSql = new StringBuilder();
            // Gives 'SYS_URIMAPPING.' so each selected column is table-qualified, e.g.
            // SYS_URIMAPPING.MP_ID.
            string strTableName = string.Format("{0}.", MappingUriConst.Table_Name_MappingURI);
            strSql.Append(" select ");
            strSql.Append(strTableName).Append(MappingUriConst.MP_ID).Append(",");
            strSql.Append(strTableName).Append(MappingUriConst.MP_URI).Append(",");
            strSql.Append(strTableName).Append(MappingUriConst.MP_TAG).Append(",");
            strSql.Append(strTableName).Append(MappingUriConst.MP_TYPE).Append(",");
            strSql.Append(strTableName).Append(MappingUriConst.MP_START);
            strSql.Append(" from ");
            strSql.Append(MappingUriConst.Table_Name_MappingURI);
            strSql.Append(" where ");
            strSql.Append(MappingUriConst.MP_ID).Append("=");
            strSql.Append(":").Append(MappingUriConst.MP_ID);
            // Ascending by default, so with several rows the least recently updated comes first;
            // callers that take element 0 get that row.
            strSql.Append(" order by ").Append(MappingUriConst.UPDATETIME);

            // The id travels as a parameter, not spliced into the text, so the statement text is
            // the same for every id.
            IDataReader reader = dao.ExecuteReader(strSql.ToString(), GetMappingIdParam(dao, mappingId));

            // If ExecuteReader throws, the try is never entered; once a reader exists, the finally
            // disposes it even if a read or cast fails.
            try
            {
                // The loop ends when Read returns false, so zero rows give an empty list, not
                // null.
                while (reader.Read())
                {
                    Mapping mapping = new Mapping();

                    // Ordinals 0 to 4 follow the select list: id, URI, tag, type, start. A NULL
                    // column leaves the new Mapping's default value for that property.
                    if (!reader.IsDBNull(0))
                    {
                        mapping.MappingId = reader.GetInt32(0);
                    }

                    if (!reader.IsDBNull(1))
                    {
                        mapping.MappingUri = reader.GetString(1);
                    }

                    if (!reader.IsDBNull(2))
                    {
                        mapping.MappingTag = reader.GetString(2);
                    }

                    if (!reader.IsDBNull(3))
                    {
                        // Casting an int to an enum accepts any value, including ones with no
                        // named member, so an unknown stored code passes through unchecked.
                        mapping.MappingType = (MappingType)reader.GetInt32(3);
                    }

                    if (!reader.IsDBNull(4))
                    {
                        // MappingStart is cast the same way as MappingType, with no range check.
                        mapping.MappingStart = (MappingStart)reader.GetInt32(4);
                    }


                    // Rows are appended in reader order, which keeps the UPDATETIME ordering.
                    list.Add(mapping);
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }

            return list;
        }

        /// <summary>
        /// Same select as QueryMappingById but filtered on the URI column; if several rows share a
        /// URI, all are returned, oldest update first.
        /// </summary>
        public IList<Mapping> QueryMappingByUri(string uri)
        {
            List<Mapping> list = new List<Mapping>();

            IDao dao = Context.Dao;

            StringBuilder strSql = new StringBuilder();
            string strTableName = string.Format("{0}.", MappingUriConst.Table_Name_MappingURI);
            strSql.Append(" select ");
            strSql.Append(strTableName).Append(MappingUriConst.MP_ID).Append(",");
            strSql.Append(strTableName).Append(MappingUriConst.MP_URI).Append(",");
            strSql.Append(strTableName).Append(MappingUriConst.MP_TAG).Append(",");
            strSql.Append(strTableName).Append(MappingUriConst.MP_TYPE).Append(",");
            strSql.Append(strTableName).Append(MappingUriConst.MP_START);
            strSql.Append(" from ");
            strSql.Append(MappingUriConst.Table_Name_MappingURI);
            strSql.Append(" where ");
            strSql.Append(MappingUriConst.MP_URI).Append("=");
            strSql.Append(":").Append(MappingUriConst.MP_URI);
            strSql.Append(" order by ").Append(MappingUriConst.UPDATETIME);

            IDataReader reader = dao.ExecuteReader(strSql.ToString(), GetMappingUriParam(dao, uri));

            try
            {
                while (reader.Read())
                {
                    Mapping mapping = new Mapping();

                    if (!reader.IsDBNull(0))
                    {
                        // The id is read as a double and cast to int, which truncates toward zero,
                        // e.g. 12.9 becomes 12.
                        mapping.MappingId = (int)reader.GetDouble(0);
                    }

                    if (!reader.IsDBNull(1))
                    {
                        mapping.MappingUri = reader.GetString(1);
                    }

                    if (!reader.IsDBNull(2))
                    {
                        mapping.MappingTag = reader.GetString(2);
                    }

                    if (!reader.IsDBNull(3))
                    {
                        mapping.MappingType = (MappingType)reader.GetInt32(3);
                    }

                    if (!reader.IsDBNull(4))
                    {
                        mapping.MappingStart = (MappingStart)reader.GetInt32(4);
                    }

                    list.Add(mapping);
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }

            return list;
        }

        /// <summary>
        /// Same select filtered on MP_TYPE; the enum is sent as its integer value, so the column
        /// must hold those integer codes.
        /// </summary>
        public IList<Mapping> QueryMappingByMappingType(MappingType type)
        {
            List<Mapping> list = new List<Mapping>();

            IDao dao = Context.Dao;

            StringBuilder strSql = new StringBuilder();
            string strTableName = string.Format("{0}.", MappingUriConst.Table_Name_MappingURI);
            strSql.Append(" select ");
            strSql.Append(strTableName).Append(MappingUriConst.MP_ID).Append(",");
            strSql.Append(strTableName).Append(MappingUriConst.MP_URI).Append(",");
            strSql.Append(strTableName).Append(MappingUriConst.MP_TAG).Append(",");
            strSql.Append(strTableName).Append(MappingUriConst.MP_TYPE).Append(",");
            strSql.Append(strTableName).Append(MappingUriConst.MP_START);
            strSql.Append(" from ");
            strSql.Append(MappingUriConst.Table_Name_MappingURI);
            strSql.Append(" where ");
            strSql.Append(MappingUriConst.MP_TYPE).Append("=");
            strSql.Append(":").Append(MappingUriConst.MP_TYPE);
            strSql.Append(" order by ").Append(MappingUriConst.UPDATETIME);

            IDataReader reader = dao.ExecuteReader(strSql.ToString(), GetMappingTypeParam(dao, type));

            try
            {
                while (reader.Read())
                {
                    Mapping mapping = new Mapping();

                    if (!reader.IsDBNull(0))
                    {
                        // Convert.ToInt32 rounds a double to the nearest integer with ties to
                        // even, e.g. 2.5 gives 2 and 3.5 gives 4, while the cast in
                        // QueryMappingByUri truncates.
                        mapping.MappingId = Convert.ToInt32(reader.GetDouble(0));
                    }

                    if (!reader.IsDBNull(1))
                    {
                        mapping.MappingUri = reader.GetString(1);
                    }

                    if (!reader.IsDBNull(2))
                    {
                        mapping.MappingTag = reader.GetString(2);
                    }

                    if (!reader.IsDBNull(3))
                    {
                        mapping.MappingType = (MappingType)reader.GetInt32(3);
                    }

                    if (!reader.IsDBNull(4))
                    {
                        mapping.MappingStart = (MappingStart)reader.GetInt32(4);
                    }
  
                    list.Add(mapping);
                }
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                }
            }

            return list;
        }

        /// <summary>
        /// Each of these helpers builds one parameter whose name matches the column constant used
        /// in its query's where clause.
        /// </summary>
        private IDaParameter GetMappingIdParam(IDao dao, int mappingId)
        {
            IDaParameter daParam = dao.CreateParameter();
            daParam.DbType = DbType.Int32;
            daParam.ParameterName = MappingUriConst.MP_ID;
            daParam.Value = mappingId;

            return daParam;
        }

        private IDaParameter GetMappingUriParam(IDao dao, string uri)
        {
            IDaParameter daParam = dao.CreateParameter();
            daParam.DbType = DbType.String;
            daParam.ParameterName = MappingUriConst.MP_URI;
            daParam.Value = uri;

            return daParam;
        }

        private IDaParameter GetMappingTypeParam(IDao dao, MappingType type)
        {
            IDaParameter daParam = dao.CreateParameter();
            daParam.DbType = DbType.Int32;
            daParam.ParameterName = MappingUriConst.MP_TYPE;
            daParam.Value = (int)type;

            return daParam;
        }
    }
}
