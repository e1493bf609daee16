/*
 * Persists query service records to a table whose name QueryTableProvider picks from the param
 * type fixed at construction; the parameterless constructor uses QP_Authority. Each record holds a
 * modal id, a setting flag, a range-change flag, a condition, a range and a data area. Every
 * statement is assembled with StringBuilder and uses parameter names prefixed by the DAO's
 * DatabaseParameterToken, and these names match the ParameterName values built by the helper
 * methods. Insert, update and delete obtain their IDao from QueryTableProvider.GetDAO, while the
 * two reads use GetQueryDAO. Both reads map rows to QueryInfo in the same way, turning the stored
 * integer flags into booleans.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;
using CaltaFen.ROL.Query.DAO;

namespace CaltaFen.ROL.QueryImpl.DAO
{

    /// <summary>
    ///QueryService数据访问类
    /// </summary>
    public class QueryServiceDAO : IQueryServiceDAO
    {

        /// <summary>
        /// Set once in a constructor, so every statement of one instance asks QueryTableProvider
        /// for the table with the same param type.
        /// </summary>
        private readonly Query.QueryParamType _paramType;

        public QueryServiceDAO()
        {
            // Callers that need a table other than the QP_Authority one must use the constructor
            // that takes a QueryParamType.
            this._paramType = Query.QueryParamType.QP_Authority;
        }

        public QueryServiceDAO(Query.QueryParamType paramType)
        {
            this._paramType = paramType;
        }

        /// <summary>
        /// 获取表名
        /// </summary>
        private string GetTableName()
        {
            // Called for each statement rather than cached, so the name is looked up in
            // QueryTableProvider every time.
            return Query.QueryTableProvider.GetTableName(Query.QueryTableType.qt_QueryService, _paramType);
        }

        /// <summary>
        /// 获取Insert语句的参数列表
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, Query.IQueryInfo queryService)
        {
            // Six parameters, one per column. Their names match the ones InsertQueryService
            // appends after DatabaseParameterToken, and they are listed in the same order as its
            // column list: ModalID, Setting, CanChangerange, condition, Range, DataArea.
            IDaParameter[] daParamters = new IDaParameter[6];

            daParamters[0] = dao.CreateParameter();
            daParamters[0].DbType = DbType.Int32;
            daParamters[0].ParameterName = "qms_ModalID";
            daParamters[0].Value = queryService.ModalId;
            daParamters[1] = dao.CreateParameter();
            daParamters[1].DbType = DbType.Int32;
            daParamters[1].ParameterName = "qms_Setting";
            daParamters[1].Value = queryService.Setting;
            daParamters[2] = dao.CreateParameter();
            daParamters[2].DbType = DbType.Int32;
            daParamters[2].ParameterName = "qms_CanChangerange";
            daParamters[2].Value = queryService.CanChangerange;
            daParamters[3] = dao.CreateParameter();
            daParamters[3].DbType = DbType.String;
            daParamters[3].ParameterName = "qms_condition";
            daParamters[3].Value = queryService.Condition;
            daParamters[4] = dao.CreateParameter();
            daParamters[4].DbType = DbType.String;
            daParamters[4].ParameterName = "qms_Range";
            daParamters[4].Value = queryService.Range;
            daParamters[5] = dao.CreateParameter();
            daParamters[5].DbType = DbType.String;
            daParamters[5].ParameterName = "qms_DataArea";
            daParamters[5].Value = queryService.DataArea;

            return daParamters;
        }

        /// <summary>
        /// 获取Update语句的参数列表
        /// </summary>
        private IDaParameter[] GetUpdateParams(IDao dao, Query.IQueryInfo queryService)
        {
            // Builds the same six parameters as GetInsertParams. The single qms_ModalID parameter
            // serves both the SET list and the WHERE clause of UpdateQueryService.
            IDaParameter[] daParamters = new IDaParameter[6];

            daParamters[0] = dao.CreateParameter();
            daParamters[0].DbType = DbType.Int32;
            daParamters[0].ParameterName = "qms_ModalID";
            daParamters[0].Value = queryService.ModalId;
            daParamters[1] = dao.CreateParameter();
            daParamters[1].DbType = DbType.Int32;
            daParamters[1].ParameterName = "qms_Setting";
            daParamters[1].Value = queryService.Setting;
            daParamters[2] = dao.CreateParameter();
            daParamters[2].DbType = DbType.Int32;
            daParamters[2].ParameterName = "qms_CanChangerange";
            daParamters[2].Value = queryService.CanChangerange;
            daParamters[3] = dao.CreateParameter();
            daParamters[3].DbType = DbType.String;
            daParamters[3].ParameterName = "qms_condition";
            daParamters[3].Value = queryService.Condition;
            daParamters[4] = dao.CreateParameter();
            daParamters[4].DbType = DbType.String;
            daParamters[4].ParameterName = "qms_Range";
            daParamters[4].Value = queryService.Range;
            daParamters[5] = dao.CreateParameter();
            daParamters[5].DbType = DbType.String;
            daParamters[5].ParameterName = "qms_DataArea";
            daParamters[5].Value = queryService.DataArea;

            return daParamters;
        }

        /// <summary>
        /// 获取以ID为参数的IDataParameter
        /// </summary>
        public static IDaParameter GetIdParam(string fieldName, int queryServiceID)
        {
            // Static, so it creates the parameter from AppUtils.CurrentContext.Dao instead of a
            // passed-in IDao. fieldName becomes the parameter name and must equal the name
            // appended after the token in the SQL, as with "qms_ModalID" in both callers.
            IDaParameter daParam = AppUtils.CurrentContext.Dao.CreateParameter();
            daParam.DbType = DbType.Int32;
            daParam.ParameterName = fieldName;
            daParam.Value = queryServiceID;
            return daParam;
        }

        /// <summary>
        /// 获取以ID为参数的IDataParameter
        /// </summary>
        private IDaParameter GetBlockIDParam(IDao dao, int modalID)
        {
            IDaParameter daParam = dao.CreateParameter();
            daParam.DbType = DbType.Int32;
            daParam.ParameterName = "qms_ModalID";
            daParam.Value = modalID;
            return daParam;
        }

        /// <summary>
        /// 获取以ID为参数的IDataParameter
        /// </summary>
        private IDaParameter GetQueryServiceIDParam(IDao dao, int queryServiceID)
        {
            IDaParameter daParam = dao.CreateParameter();
            daParam.DbType = DbType.Int32;
            daParam.ParameterName = "qms_ModalID";
            daParam.Value = queryServiceID;
            return daParam;
        }

        public int InsertQueryService(Query.IQueryInfo queryService)
        {
            // Writes use the DAO from GetDAO; the reads further down use GetQueryDAO.
            IDao dao = Query.QueryTableProvider.GetDAO();
            string DbParameterToken = dao.DatabaseParameterToken;

            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append(" insert into ");
            strBuilder.Append(GetTableName());
            strBuilder.Append("(");
            strBuilder.Append("qms_ModalID").Append(",");
            strBuilder.Append("qms_Setting").Append(",");
            strBuilder.Append("qms_CanChangerange").Append(",");
            strBuilder.Append("qms_condition").Append(",");
            strBuilder.Append("qms_Range").Append(",");
            strBuilder.Append("qms_DataArea");
            strBuilder.Append(")");
            strBuilder.Append(" values ");
            strBuilder.Append("(");
            strBuilder.Append(DbParameterToken).Append("qms_ModalID").Append(",");
            strBuilder.Append(DbParameterToken).Append("qms_Setting").Append(",");
            strBuilder.Append(DbParameterToken).Append("qms_CanChangerange").Append(",");
            strBuilder.Append(DbParameterToken).Append("qms_condition").Append(",");
            strBuilder.Append(DbParameterToken).Append("qms_Range").Append(",");
            strBuilder.Append(DbParameterToken).Append("qms_DataArea");
            strBuilder.Append(")");

            dao.ExecuteNonQuery(strBuilder.ToString(), GetInsertParams(dao, queryService));
            // Returns the ModalId already carried by queryService, not a value generated by the
            // database. For example, inserting a record with ModalId 42 returns 42.
            return queryService.ModalId;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public void UpdateQueryService(Query.IQueryInfo queryService)
        {
            IDao dao = Query.QueryTableProvider.GetDAO();
            string DbParameterToken = dao.DatabaseParameterToken;

            StringBuilder strBuilder = new StringBuilder();
            // The row is located by qms_ModalID, and the SET list writes that same value back, so
            // the key is unchanged. The other five columns are all overwritten from queryService.
            strBuilder.Append(" update ");
            strBuilder.Append(GetTableName());
            strBuilder.Append(" set ");
            strBuilder.Append("qms_ModalID").Append("=");
            strBuilder.Append(DbParameterToken).Append("qms_ModalID").Append(",");
            strBuilder.Append("qms_condition").Append("=");
            strBuilder.Append(DbParameterToken).Append("qms_condition").Append(",");
            strBuilder.Append("qms_DataArea").Append("=");
            strBuilder.Append(DbParameterToken).Append("qms_DataArea").Append(",");
            strBuilder.Append("qms_Range").Append("=");
            strBuilder.Append(DbParameterToken).Append("qms_Range").Append(",");
            strBuilder.Append("qms_CanChangerange").Append("=");
            strBuilder.Append(DbParameterToken).Append("qms_CanChangerange").Append(",");
            strBuilder.Append("qms_Setting").Append("=");
            strBuilder.Append(DbParameterToken).Append("qms_Setting");
            strBuilder.Append(" where ");
            strBuilder.Append("qms_ModalID").Append("=");
            strBuilder.Append(DbParameterToken).Append("qms_ModalID");

            dao.ExecuteNonQuery(strBuilder.ToString(),
                GetUpdateParams(dao, queryService));
        }

        /// <summary>
        /// 根据ID找出一个块
        /// </summary>
        public Query.IQueryInfo FindQueryServiceByModalID(int modalID)
        {
            IDao dao = Query.QueryTableProvider.GetQueryDAO();
            string DbParameterToken = dao.DatabaseParameterToken;
            // Stays null when no row matches, so callers receive null rather than an empty
            // QueryInfo.
            Query.IQueryInfo queryService = null;
            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append(" select ");
            strBuilder.Append("*");
            strBuilder.Append(" from ");
            strBuilder.Append(GetTableName());
            strBuilder.Append(" where ");
            strBuilder.Append("qms_ModalID").Append("=");
            strBuilder.Append(DbParameterToken).Append("qms_ModalID");

            IDataReader indbReader = dao.ExecuteReader(strBuilder.ToString(),
                new IDaParameter[] { GetIdParam("qms_ModalID", modalID) });

            try
            {
                // Each matching row replaces queryService, so if several rows share the modal id
                // the last one read is the one returned.
                while (indbReader.Read())
                {
                    queryService = new Query.QueryInfo();
                    queryService.Condition = indbReader["qms_condition"].ToString();
                    // Flags are stored as integers and read through their string form, and any
                    // value above zero becomes true. For example, "1" gives true, while "0" or
                    // "-1" gives false. A database null turns into an empty string, on which
                    // int.Parse throws FormatException.
                    queryService.Setting = int.Parse(indbReader["qms_Setting"].ToString()) > 0;
                    queryService.DataArea = indbReader["qms_DataArea"].ToString();
                    queryService.CanChangerange = int.Parse(indbReader["qms_CanChangerange"].ToString()) > 0;
                    queryService.Range = indbReader["qms_Range"].ToString();
                    if (indbReader["qms_ModalID"] != null)
                    {
                        queryService.ModalId = int.Parse(indbReader["qms_ModalID"].ToString());
                    }
                }
            }
            finally
            {
                // The finally block disposes the reader even when parsing a column throws inside
                // the loop.
                if (indbReader != null)
                {
                    indbReader.Dispose();
                }
            }

            return queryService;
        }

        /// <summary>
        /// 根据qms_ModalID删除一个对象
        /// </summary>
        public void DeleteQueryServiceByModalIDD(int modalID)
        {
            IDao dao = Query.QueryTableProvider.GetDAO();
            string DbParameterToken = dao.DatabaseParameterToken;
            StringBuilder strBuilder = new StringBuilder();
            // Removes every row whose qms_ModalID equals modalID; nothing is done when there is
            // none.
            strBuilder.Append(" delete from ");
            strBuilder.Append(GetTableName());
            strBuilder.Append(" where ");
            strBuilder.Append("qms_ModalID").Append("=");
            strBuilder.Append(DbParameterToken).Append("qms_ModalID");

            dao.ExecuteNonQuery(strBuilder.ToString(),
                new IDaParameter[] { GetIdParam("qms_ModalID", modalID) });
        }

        /// <summary>
        /// 获取所有QueryService
        /// </summary>
        public List<Query.IQueryInfo> GetQueryServices()
        {
            // Starts empty, so an empty table yields an empty list rather than null.
            List<Query.IQueryInfo> queryServices = new List<Query.IQueryInfo>();

            StringBuilder strBuilder = new StringBuilder();
            strBuilder.Append(" select ");
            strBuilder.Append("*");
            strBuilder.Append(" from ");
            strBuilder.Append(GetTableName());

            IDao dao = Query.QueryTableProvider.GetQueryDAO();
            // Reads every row of the table with no filter. The using block closes the reader even
            // if int.Parse throws partway through, and in that case no list is returned.
            using (IDataReader indbReader = dao.ExecuteReader(strBuilder.ToString()))
            {
                while (indbReader.Read())
                {
                    Query.IQueryInfo queryService = new Query.QueryInfo();
                    // Uses the same row mapping as FindQueryServiceByModalID, so a column change
                    // must be made in both places.
                    queryService.Condition = indbReader["qms_condition"].ToString();
                    queryService.Setting = int.Parse(indbReader["qms_Setting"].ToString()) > 0;
                    queryService.DataArea = indbReader["qms_DataArea"].ToString();
                    queryService.CanChangerange = int.Parse(indbReader["qms_CanChangerange"].ToString()) > 0;
                    queryService.Range = indbReader["qms_Range"].ToString();
                    if (indbReader["qms_ModalID"] != null)
                    {
                        queryService.ModalId = int.Parse(indbReader["qms_ModalID"].ToString());
                    }
                    queryServices.Add(queryService);
                }
            }
            return queryServices;
        }
    }
}
