/*
 * Reads and writes layout scheme rows in a notice table whose name comes from the parameter type
 * chosen at construction, which defaults to the runtime type. Each public method builds its SQL
 * text with a StringBuilder, using colon-prefixed named placeholders, and gets a data-access
 * object from NoticeTableProvider. Values are bound through the private parameter builders or the
 * static GetIdParam and GetTitleParam helpers. Inserts assign a sequence ID when none is set and
 * stamp a freshly generated order value, while reads copy each row column by column into a
 * LayoutScheme object. ExchangeLayoutScheme combines the single-row lookup and the update to swap
 * two schemes' order values.
 */
using com.miletra.util;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Nep.Extensions;
using System.Linq;

namespace CaltaFen.ROL.PortalIndexModules.DAO
{
    using LayoutSchemeBll = CaltaFen.ROL.PortalIndexModules.LayoutScheme.LayoutScheme;

	/// <summary>
	/// Implements ILayoutSchemeDAO. The LayoutSchemeBll alias is needed because, inside this
	/// namespace, a bare LayoutScheme resolves to the sibling LayoutScheme namespace rather than to
	/// the class it contains.
	/// </summary>
	public class LayoutSchemeDAO : ILayoutSchemeDAO
    {
        /// <summary>
        /// Fixed for the object's lifetime. Besides the table type, it is the only input
        /// GetTableName passes to NoticeTableProvider, so it decides which table every statement
        /// targets.
        /// </summary>
        private readonly NoticeParamType _paramType;
        /// <summary>
        /// Uses qpt_Runtime as the parameter type when none is given.
        /// </summary>
        public LayoutSchemeDAO()
            : this(NoticeParamType.qpt_Runtime)
        {
        }
        public LayoutSchemeDAO(NoticeParamType paramType)
        {
            this._paramType = paramType;
        }
        /// <summary>
        /// Resolved again on every call rather than cached, so each statement asks
        /// NoticeTableProvider for the name at the moment it is built.
        /// </summary>
        private string GetTableName()
        {
            return NoticeTableProvider.GetTableName(NoticeTableType.qt_LayoutScheme, this._paramType);
        }

        /// <summary>
        /// Changes the object it is given: ID is set when it is zero or negative, and Order is
        /// always replaced by a newly generated value in GetInsertParams. Returns the ID.
        /// </summary>
        public int InsertLayoutScheme(LayoutSchemeBll layoutScheme)
        {
            IDao dao = NoticeTableProvider.GetDAO();

            // Zero or negative means no ID has been assigned yet. For example, a new scheme with
            // ID 0 gets the next sequence value before the insert, so the stored row and the
            // caller's object carry the same ID.
            if (layoutScheme.ID <= 0)
            {
                layoutScheme.ID = NoticeTableProvider.GetSeqValueForNext(dao, NoticeTableType.qt_LayoutScheme);
            }

            // The column list and the placeholder list must keep the same count and order, and
            // each placeholder name must match a ParameterName built in GetInsertParams.
            StringBuilder builder = new StringBuilder();
            builder.Append(" insert into ");
            builder.Append(this.GetTableName());
            builder.Append("(");
            builder.Append("ls_id").Append(",");
            builder.Append("ls_title").Append(",");
            builder.Append("ls_schemestyle").Append(",");
            builder.Append("ls_schemepageurl").Append(",");
            builder.Append("ls_schemepageselectlayout").Append(",");
            builder.Append("ls_order");
            builder.Append(")");
            builder.Append(" values ");
            builder.Append("(");
            builder.Append(":").Append("ls_id").Append(",");
            builder.Append(":").Append("ls_title").Append(",");
            builder.Append(":").Append("ls_schemestyle").Append(",");
            builder.Append(":").Append("ls_schemepageurl").Append(",");
            builder.Append(":").Append("ls_schemepageselectlayout").Append(",");
            builder.Append(":").Append("ls_order");
            builder.Append(")");


            // GetInsertParams runs here, before the statement executes, and this is the point
            // where layoutScheme.Order is overwritten.
            dao.ExecuteNonQuery(builder.ToString(), this.GetInsertParams(dao, layoutScheme));
            if (layoutScheme.ID <= 0)
            {
                object obj2 = dao.ExecuteScalar(NoticeTableProvider.GetSqlForCurSeq(NoticeTableType.qt_CharacterNotice));
                return int.Parse(obj2.ToString());
            }
            return layoutScheme.ID;
        }

        /// <summary>
        /// Rewrites every column of the row whose ls_id equals layoutScheme.ID, including ls_order,
        /// so the caller must pass a fully populated object. Fields left unset on the object are
        /// written too. Setting ls_id to its own value leaves the key unchanged.
        /// </summary>
        public void UpdateLayoutScheme(LayoutSchemeBll layoutScheme)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(" update ");
            builder.Append(this.GetTableName());
            builder.Append(" set ");
            builder.Append("ls_id").Append("=");
            builder.Append(":").Append("ls_id").Append(",");
            builder.Append("ls_title").Append("=");
            builder.Append(":").Append("ls_title").Append(",");
            builder.Append("ls_schemepageselectlayout").Append("=");
            builder.Append(":").Append("ls_schemepageselectlayout").Append(",");
            builder.Append("ls_schemepageurl").Append("=");
            builder.Append(":").Append("ls_schemepageurl").Append(",");
            builder.Append("ls_schemestyle").Append("=");
            builder.Append(":").Append("ls_schemestyle").Append(",");
            builder.Append("ls_order").Append("=");
            builder.Append(":").Append("ls_order");
            builder.Append(" where ");
            builder.Append("ls_id").Append("=");
            builder.Append(":").Append("ls_id");
            IDao dao = NoticeTableProvider.GetDAO();
            // The affected-row count is not checked, so an ID with no matching row completes
            // without any signal.
            dao.ExecuteNonQuery(builder.ToString(), this.GetUpdateParams(dao, layoutScheme));
        }
        /// <summary>
        /// Removes the row with the given ID. The affected-row count is not inspected, so an
        /// unknown ID is not reported back to the caller.
        /// </summary>
        public void DeleteLayoutScheme(int layoutSchemeId)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(" delete from ");
            builder.Append(this.GetTableName());
            builder.Append(" where ");
            builder.Append("ls_id").Append("=");
            builder.Append(":").Append("ls_id");
            IDao dao = NoticeTableProvider.GetDAO();
            dao.ExecuteNonQuery(builder.ToString(), new IDaParameter[] { GetIdParam("ls_id", layoutSchemeId) });
        }

        /// <summary>
        /// Returns every row sorted by ls_order, the value ExchangeLayoutScheme swaps to reorder
        /// schemes. An empty table gives an empty list, not null.
        /// </summary>
        public List<LayoutSchemeBll> GetAllLayoutScheme()
        {
            List<LayoutSchemeBll> list = new List<LayoutSchemeBll>();
            StringBuilder builder = new StringBuilder();
            builder.Append(" select ");
            builder.Append("*");
            builder.Append(" from ");
            builder.Append(this.GetTableName());
            builder.Append(" order by ").Append("ls_order");

            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();
            // The using block closes the reader even if a row throws while it is being mapped.
            using (IDataReader reader = dao.ExecuteReader(builder.ToString()))
            {
                while (reader.Read())
                {
                    // Each column is turned into a string with ToString, so Order keeps the stored
                    // text as is and the object holds no typed values apart from ID.
                    var schemeBll = new LayoutSchemeBll
                    {
                        Title = reader["ls_title"].ToString(),
                        SchemePageSelectLayout = reader["ls_schemepageselectlayout"].ToString(),
                        SchemePageUrl = reader["ls_schemepageurl"].ToString(),
                        SchemeStyle = reader["ls_schemestyle"].ToString(),
                        Order = reader["ls_order"].ToString()
                    };
                    if (reader["ls_id"] != null)
                    {
                        schemeBll.ID = int.Parse(reader["ls_id"].ToString());
                    }
                    list.Add(schemeBll);
                }
            }
            return list;
        }

        /// <summary>
        /// Swaps the ls_order values of two schemes. For example, front order "A" and back order
        /// "B" become "B" and "A", which swaps their positions in GetAllLayoutScheme. Both IDs must
        /// exist, because GetOneLayoutScheme returns null for a missing one. The two updates run as
        /// separate statements.
        /// </summary>
        public void ExchangeLayoutScheme(int frontLayoutSchemeId, int backLayoutSchemeId)
        {
            LayoutSchemeBll layoutSchemeFront = GetOneLayoutScheme(frontLayoutSchemeId);
            LayoutSchemeBll layoutSchemeBack = GetOneLayoutScheme(backLayoutSchemeId);
            // The temporary is needed because the front order is overwritten before the back
            // scheme receives it.
            string tempOrder = layoutSchemeFront.Order;   
            layoutSchemeFront.Order = layoutSchemeBack.Order;
            layoutSchemeBack.Order = tempOrder;
            // Each update writes back all columns from the freshly read objects, so in effect only
            // the two order values change.
            UpdateLayoutScheme(layoutSchemeFront);
            UpdateLayoutScheme(layoutSchemeBack);
        }

        /// <summary>
        /// Returns null when no row has this ID. The loop keeps overwriting schemeBll, so if
        /// several rows matched, the last one read would be returned.
        /// </summary>
        public LayoutSchemeBll GetOneLayoutScheme(int layoutSchemeId)
        {
            LayoutSchemeBll schemeBll = null;
            StringBuilder builder = new StringBuilder();
            builder.Append(" select ");
            builder.Append("*");
            builder.Append(" from ");
            builder.Append(this.GetTableName());
            builder.Append(" where ");
            builder.Append("ls_id").Append("=");
            builder.Append(":").Append("ls_id");
            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();

            // The ID parameter is created through GetIdParam, which builds it from
            // AppUtils.CurrentContext.Dao rather than from the dao that executes the reader.
            using (IDataReader reader = dao.ExecuteReader(builder.ToString(), new IDaParameter[] { GetIdParam("ls_id", layoutSchemeId) }))
            {
                while (reader.Read())
                {
                    schemeBll = new LayoutSchemeBll
                    {
                        Title = reader["ls_title"].ToString(),
                        SchemePageSelectLayout = reader["ls_schemepageselectlayout"].ToString(),
                        SchemePageUrl = reader["ls_schemepageurl"].ToString(),
                        SchemeStyle = reader["ls_schemestyle"].ToString(),
                        Order = reader["ls_order"].ToString()
                    };
                    if (reader["ls_id"] != null)
                    {
                        schemeBll.ID = int.Parse(reader["ls_id"].ToString());
                    }
                }
            }

            return schemeBll;
        }
        /// <summary>
        /// Matches the title exactly through a bound parameter. Returns null when nothing matches,
        /// and the last row read when several schemes share the title.
        /// </summary>
        public LayoutSchemeBll GetOneLayoutSchemeByTitle(string title)
        {
            LayoutSchemeBll schemeBll = null;
            StringBuilder builder = new StringBuilder();
            builder.Append(" select ");
            builder.Append("*");
            builder.Append(" from ");
            builder.Append(this.GetTableName());
            builder.Append(" where ");
            builder.Append("ls_title").Append("=");
            builder.Append(":").Append("ls_title");
            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();

            using (IDataReader reader = dao.ExecuteReader(builder.ToString(), new IDaParameter[] { GetTitleParam("ls_title", title) }))
            {
                while (reader.Read())
                {
                    schemeBll = new LayoutSchemeBll
                    {
                        Title = reader["ls_title"].ToString(),
                        SchemePageSelectLayout = reader["ls_schemepageselectlayout"].ToString(),
                        SchemePageUrl = reader["ls_schemepageurl"].ToString(),
                        SchemeStyle = reader["ls_schemestyle"].ToString(),
                        Order = reader["ls_order"].ToString()
                    };
                    if (reader["ls_id"] != null)
                    {
                        schemeBll.ID = int.Parse(reader["ls_id"].ToString());
                    }
                }
            }

            return schemeBll;
        }
        /// <summary>
        /// Builds the parameters in the insert column order. ls_order ignores the object's Order
        /// and takes OrderGenerator.NewStringOrder instead.
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, LayoutSchemeBll layoutScheme)
        {
            List<IDaParameter> list = new List<IDaParameter>();
            IDaParameter item = dao.CreateParameter();
            item.DbType = DbType.Int32;
            item.ParameterName = "ls_id";
            item.Value = layoutScheme.ID;
            list.Add(item);
            IDaParameter parameter2 = dao.CreateParameter();
            parameter2.DbType = DbType.String;
            parameter2.ParameterName = "ls_title";
            parameter2.Value = layoutScheme.Title;
            list.Add(parameter2);
            IDaParameter parameter3 = dao.CreateParameter();
            parameter3.DbType = DbType.String;
            parameter3.ParameterName = "ls_schemestyle";
            parameter3.Value = layoutScheme.SchemeStyle;
            list.Add(parameter3);
            IDaParameter parameter4 = dao.CreateParameter();
            parameter4.DbType = DbType.String;
            parameter4.ParameterName = "ls_schemepageurl";
            parameter4.Value = layoutScheme.SchemePageUrl;
            list.Add(parameter4);
            IDaParameter parameter5 = dao.CreateParameter();
            parameter5.DbType = DbType.String;
            parameter5.ParameterName = "ls_schemepageselectlayout";
            parameter5.Value = layoutScheme.SchemePageSelectLayout;
            list.Add(parameter5);
            IDaParameter parameter6 = dao.CreateParameter();
            parameter6.DbType = DbType.String;
            parameter6.ParameterName = "ls_order";
            parameter6.Value = OrderGenerator.NewStringOrder();
            list.Add(parameter6);
            // Copies the generated order back onto the object, so after InsertLayoutScheme
            // returns, the caller's object matches the stored row.
            layoutScheme.Order = parameter6.Value.ToString();
            return list.ToArray();
        }
        /// <summary>
        /// Uses the same parameter names as the insert, but ls_order comes from the object itself,
        /// which is what lets ExchangeLayoutScheme save swapped orders.
        /// </summary>
        private IDaParameter[] GetUpdateParams(IDao dao, LayoutSchemeBll layoutScheme)
        {
            List<IDaParameter> list = new List<IDaParameter>();
            IDaParameter item = dao.CreateParameter();
            item.DbType = DbType.Int32;
            item.ParameterName = "ls_id";
            item.Value = layoutScheme.ID;
            list.Add(item);
            IDaParameter parameter2 = dao.CreateParameter();
            parameter2.DbType = DbType.String;
            parameter2.ParameterName = "ls_title";
            parameter2.Value = layoutScheme.Title;
            list.Add(parameter2);
            IDaParameter parameter3 = dao.CreateParameter();
            parameter3.DbType = DbType.String;
            parameter3.ParameterName = "ls_schemepageselectlayout";
            parameter3.Value = layoutScheme.SchemePageSelectLayout;
            list.Add(parameter3);
            IDaParameter parameter4 = dao.CreateParameter();
            parameter4.DbType = DbType.String;
            parameter4.ParameterName = "ls_schemepageurl";
            parameter4.Value = layoutScheme.SchemePageUrl;
            list.Add(parameter4);
            IDaParameter parameter5 = dao.CreateParameter();
            parameter5.DbType = DbType.String;
            parameter5.ParameterName = "ls_schemestyle";
            parameter5.Value = layoutScheme.SchemeStyle;
            list.Add(parameter5);
            IDaParameter parameter6 = dao.CreateParameter();
            parameter6.DbType = DbType.String;
            parameter6.ParameterName = "ls_order";
            parameter6.Value = layoutScheme.Order;
            list.Add(parameter6);
            return list.ToArray();
        }

        /// <summary>
        /// Public and static, so it can be used without an instance. It builds the parameter from
        /// AppUtils.CurrentContext.Dao, not from the IDao that later runs the statement.
        /// </summary>
        public static IDaParameter GetIdParam(string fieldName, int layoutSchemeId)
        {
            IDaParameter param = AppUtils.CurrentContext.Dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = fieldName;
            param.Value = layoutSchemeId;
            return param;
        }
        /// <summary>
        /// Title counterpart of GetIdParam, typed as String and created from the same
        /// current-context Dao.
        /// </summary>
        public static IDaParameter GetTitleParam(string fieldName, string title)
        {
            IDaParameter param = AppUtils.CurrentContext.Dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = fieldName;
            param.Value = title;
            return param;
        }
    }
}
