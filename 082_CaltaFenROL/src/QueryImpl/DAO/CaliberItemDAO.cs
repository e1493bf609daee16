/*
 * Stores and reads CaliberItem rows in one table, whose name QueryTableProvider resolves from
 * qt_CaliberItem and the fixed PT_COMMON parameter type. Each method builds its SQL text with a
 * StringBuilder and prefixes every placeholder with the DAO's DatabaseParameterToken. Values
 * travel as IDaParameter arrays from three private helpers, and their ParameterName values must
 * match the placeholder names exactly. Insert and update share GetAllParams, so their column lists
 * and its five parameters have to be kept in step. Delete gets its DAO from GetDAO, while the
 * other methods use GetQueryDAO.
 */
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.Caliber;
using CaltaFen.ROL.Query.DAO;
using System.Collections.Generic;
using System.Data;

namespace CaltaFen.ROL.QueryImpl.DAO
{
    public class CaliberItemDAO : ICaliberItemDAO
    {
        /// <summary>
        /// Fixed parameter type passed to the table-name lookup, so every statement in this class
        /// targets the same table.
        /// </summary>
        private readonly QueryParamType _paramType = QueryParamType.PT_COMMON;
        private string GetTableName()
        {
            return QueryTableProvider.GetTableName(QueryTableType.qt_CaliberItem,_paramType);
        }
        #region ICaliberItemDAO 成员

        /// <summary>
        /// Assigns the row ID and a default Order onto the passed item before writing it, so the
        /// caller's object reflects what was stored. Returns the ID that was inserted.
        /// </summary>
        public int InsertCaliberItem(CaliberItem caliberItem)
        {
            var dao = QueryTableProvider.GetQueryDAO();
            var parameterToken = dao.DatabaseParameterToken;
            // Any ID the caller set is overwritten with the next sequence value.
            caliberItem.ID =QueryTableProvider.GetSeqValueForNext(dao,QueryTableType.qt_CaliberItem);
            // A null Order gets a newly generated string order. Because it is written back onto
            // the item, the fallback inside GetAllParams does not fire for inserts.
            caliberItem.Order = caliberItem.Order ?? com.miletra.util.OrderGenerator.NewStringOrder();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(" insert into ");
            sb.Append(GetTableName());
            sb.Append("(");
            sb.Append("qci_id").Append(",");
            sb.Append("qci_title").Append(",");
            sb.Append("qci_order").Append(",");
            sb.Append("qci_formula").Append(",");
            sb.Append("qci_caliberid");
            sb.Append(")");
            sb.Append(" values ");
            sb.Append("(");
            sb.Append(parameterToken).Append("qci_id").Append(",");
            sb.Append(parameterToken).Append("qci_title").Append(",");
            sb.Append(parameterToken).Append("qci_order").Append(",");
            sb.Append(parameterToken).Append("qci_formula").Append(",");
            sb.Append(parameterToken).Append("qci_caliberid");
            sb.Append(")");
            // When the next-value lookup yields zero or less, the ID is replaced by the result of
            // the current-sequence query, parsed as an int.
            if (caliberItem.ID <= 0)
            {
                object test = dao.ExecuteScalar(QueryTableProvider.GetSqlForCurSeq(QueryTableType.qt_CaliberItem));
                caliberItem.ID = int.Parse(test.ToString());
            }
            // The parameters are built only after ID and Order are final, since GetAllParams reads
            // both from the model.
            dao.ExecuteNonQuery(sb.ToString(), this.GetAllParams(dao, caliberItem));
            return caliberItem.ID;
        }

        /// <summary>
        /// Sets every column, including qci_id, and matches the row on that same qci_id value. The
        /// item's ID therefore selects the row and is written back unchanged. The statement uses
        /// the qci_id placeholder twice but sends only one parameter with that name.
        /// </summary>
        public void UpdateCaliberItem(CaliberItem caliberItem)
        {
            var dao = QueryTableProvider.GetQueryDAO();
            var parameterToken = dao.DatabaseParameterToken;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(" update ");
            sb.Append(GetTableName());
            sb.Append(" set ");
            sb.Append("qci_id").Append("=");
            sb.Append(parameterToken).Append("qci_id").Append(",");
            sb.Append("qci_title").Append("=");
            sb.Append(parameterToken).Append("qci_title").Append(",");
            sb.Append("qci_order").Append("=");
            sb.Append(parameterToken).Append("qci_order").Append(",");
            sb.Append("qci_formula").Append("=");
            sb.Append(parameterToken).Append("qci_formula").Append(",");
            sb.Append("qci_caliberid").Append("=");
            sb.Append(parameterToken).Append("qci_caliberid");
            sb.Append(" where ");
            sb.Append("qci_id").Append("=");
            sb.Append(parameterToken).Append("qci_id");
            dao.ExecuteNonQuery(sb.ToString(), this.GetAllParams(dao, caliberItem));
        }

        /// <summary>
        /// Deletes the row whose qci_id equals the argument; an ID with no matching row changes
        /// nothing.
        /// </summary>
        public void DeleteCaliberItemById(int caliberItemId)
        {
            var dao = QueryTableProvider.GetDAO();
            var parameterToken = dao.DatabaseParameterToken;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(" delete from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append("qci_id").Append("=");
            sb.Append(parameterToken).Append("qci_id");
            dao.ExecuteNonQuery(sb.ToString(), this.GetIdParams(dao, caliberItemId));
        }

        /// <summary>
        /// Returns the first matching row mapped to a CaliberItem, or null when the reader yields
        /// no rows.
        /// </summary>
        public CaliberItem QueryCaliberItemById(int caliberItemId)
        {
            var dao = QueryTableProvider.GetQueryDAO();
            var parameterToken = dao.DatabaseParameterToken;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append("qci_id").Append("=");
            sb.Append(parameterToken).Append("qci_id");
            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), this.GetIdParams(dao, caliberItemId)))
            {
                // Returning inside the loop stops after the first row, and the using block still
                // disposes the reader.
                while (reader.Read())
                {
                    // This column-to-property mapping is repeated in
                    // QueryAllCaliberItemsByCaliberId, so a change to either copy must be made to
                    // both.
                    CaliberItem model = new CaliberItem();
                    model.ID =int.Parse(reader["qci_id"].ToString());
                    if (reader["qci_title"] != null)
                    {
                        model.Title =reader["qci_title"].ToString();
                    }
                    if (reader["qci_order"] != null)
                    {
                        model.Order =reader["qci_order"].ToString();
                    }
                    if (reader["qci_formula"] != null)
                    {
                        model.Formula =reader["qci_formula"].ToString();
                    }
                    if (reader["qci_caliberid"] != null)
                    {
                        model.CaliberId =int.Parse(reader["qci_caliberid"].ToString());
                    }
                    return model;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns every item of the given caliber, sorted by qci_order in the database. When the
        /// caliber has no items, the result is an empty list rather than null.
        /// </summary>
        public List<CaliberItem> QueryAllCaliberItemsByCaliberId(int caliberId)
        {
            List<CaliberItem> lstReturn = new List<CaliberItem>();
            var dao = QueryTableProvider.GetQueryDAO();
            var parameterToken = dao.DatabaseParameterToken;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append("qci_caliberid").Append("=");
            sb.Append(parameterToken).Append("qci_caliberid");
            sb.Append(" order by ").Append("qci_order");
            using (IDataReader reader = dao.ExecuteReader(sb.ToString(), this.GetCaliberIdParams(dao, caliberId)))
            {
                while (reader.Read())
                {
                    CaliberItem model = new CaliberItem();
                    model.ID = int.Parse(reader["qci_id"].ToString());
                    if (reader["qci_title"] != null)
                    {
                        model.Title = reader["qci_title"].ToString();
                    }
                    if (reader["qci_order"] != null)
                    {
                        model.Order = reader["qci_order"].ToString();
                    }
                    if (reader["qci_formula"] != null)
                    {
                        model.Formula = reader["qci_formula"].ToString();
                    }
                    if (reader["qci_caliberid"] != null)
                    {
                        model.CaliberId = int.Parse(reader["qci_caliberid"].ToString());
                    }
                    lstReturn.Add(model);
                }
            }
            return lstReturn;
        }

        /// <summary>
        /// Builds the five parameters in the same order as the insert column list. IDs use Int32
        /// and the text fields use String.
        /// </summary>
        private IDaParameter[] GetAllParams(IDao dao, CaliberItem model)
        {
            IDaParameter[] p = new IDaParameter[5];


            IDaParameter p1 = dao.CreateParameter();
            p1.DbType = DbType.Int32;
            p1.ParameterName = "qci_id";
            p1.Value = model.ID;
            p[0] = p1;

            IDaParameter p2 = dao.CreateParameter();
            p2.DbType = DbType.String;
            p2.ParameterName = "qci_title";
            p2.Value = model.Title;
            p[1] = p2;

            IDaParameter p3 = dao.CreateParameter();
            p3.DbType = DbType.String;
            p3.ParameterName = "qci_order";
            // Only an update of an item whose Order is null reaches this fallback. The generated
            // order goes to the database but is not stored on the model.
            p3.Value = model.Order ?? com.miletra.util.OrderGenerator.NewStringOrder();
            p[2] = p3;

            IDaParameter p4 = dao.CreateParameter();
            p4.DbType = DbType.String;
            p4.ParameterName = "qci_formula";
            p4.Value = model.Formula;
            p[3] = p4;

            IDaParameter p5 = dao.CreateParameter();
            p5.DbType = DbType.Int32;
            p5.ParameterName = "qci_caliberid";
            p5.Value = model.CaliberId;
            p[4] = p5;

            return p;
        }

        /// <summary>
        /// Single Int32 parameter named qci_id, shared by delete and fetch-by-id to fill their
        /// where clause.
        /// </summary>
        private IDaParameter[] GetIdParams(IDao dao,int id)
        {
            IDaParameter param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qci_id";
            param.Value = id;

            return new IDaParameter[] { param };
        }

        /// <summary>
        /// Single Int32 parameter named qci_caliberid, matching the placeholder in the caliber
        /// query.
        /// </summary>
        private IDaParameter[] GetCaliberIdParams(IDao dao,int caliberId)
        {
            IDaParameter param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qci_caliberid";
            param.Value = caliberId;

            return new IDaParameter[] { param };
        }
        #endregion
    }
}
