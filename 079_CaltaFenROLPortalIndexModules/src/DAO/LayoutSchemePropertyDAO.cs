/*
 * Stores and loads layout scheme property records (ID, width, height, two show flags, title bar
 * icon, title colour, title icon and window background image) in a table whose name
 * NoticeTableProvider resolves from the table type and the parameter type fixed at construction.
 * Each public operation builds its SQL text with colon-prefixed named placeholders, obtains an
 * IDao from NoticeTableProvider and executes the statement with parameters from a private helper
 * whose names match those placeholders. Insert draws an ID from a sequence when the caller
 * supplies none. Update, delete and get find rows by lsp_id, and get turns the integer flag
 * columns back into booleans. Calls share no state apart from the parameter type.
 */
using System.Collections.Generic;
using System.Text;
using System.Data;
using CaltaFen.ROL.PortalIndexModules;
using CaltaFen.Nep.DA;
using CaltaFen.Nep;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;

namespace CaltaFen.ROL.PortalIndexModules.DAO
{
	/// <summary>
	/// 布局方案属性数据访问类。
	/// </summary>
    public class LayoutSchemePropertyDAO : ILayoutSchemePropertyDAO
	{
        /// <summary>
        /// Set once in a constructor and passed to every table-name lookup, so one instance always
        /// works against the same table variant.
        /// </summary>
        private readonly NoticeParamType _paramType;
        /// <summary>
        /// The parameterless form selects qpt_Runtime.
        /// </summary>
        public LayoutSchemePropertyDAO()
		{
            _paramType = NoticeParamType.qpt_Runtime;
		}

        public LayoutSchemePropertyDAO(NoticeParamType paramType)
        {
            _paramType = paramType;
        }

        /// <summary>
        /// Resolved again on every call rather than cached, from the layout scheme property table
        /// type and _paramType.
        /// </summary>
        private string GetTableName()
        {
            return NoticeTableProvider.GetTableName(NoticeTableType.qt_LayoutSchemeProperty, _paramType);
        }


        #region ILayoutSchemePropertyDAO 成员

        /// <summary>
        /// Returns the ID of the row written. A zero or negative ID is replaced by the next
        /// sequence value before the SQL is built, and that value is stored back into the passed
        /// object, so the caller sees it too. A positive ID is inserted as given.
        /// </summary>
        public int InsertLayoutSchemeProperty(LayoutSchemeProperty layoutSchemeProperty)
        {
            IDao dao = NoticeTableProvider.GetDAO();
            if (layoutSchemeProperty.ID <= 0)
            {
                layoutSchemeProperty.ID = NoticeTableProvider.GetSeqValueForNext(dao, NoticeTableType.qt_LayoutSchemeProperty);//获取Seq下一个值
            }

            // The column list and the values list must stay in the same order, and each
            // placeholder name must match a ParameterName from GetInsertParams. Adding a column
            // means editing all three.
            StringBuilder sql = new StringBuilder();
            sql.Append(" insert into ");
            sql.Append(GetTableName());
            sql.Append("(");
            sql.Append("lsp_id").Append(",");
            sql.Append("lsp_height").Append(",");
            sql.Append("lsp_isshow").Append(",");
            sql.Append("lsp_showtitle").Append(",");
            sql.Append("lsp_titlebaricon").Append(",");
            sql.Append("lsp_titlecolor").Append(",");
            sql.Append("lsp_titleicon").Append(",");
            sql.Append("lsp_width").Append(",");
            sql.Append("lsp_windowbackgroundimg");
            sql.Append(")");
            sql.Append(" values ");
            sql.Append("(");
            sql.Append(":").Append("lsp_id").Append(",");
            sql.Append(":").Append("lsp_height").Append(",");
            sql.Append(":").Append("lsp_isshow").Append(",");
            sql.Append(":").Append("lsp_showtitle").Append(",");
            sql.Append(":").Append("lsp_titlebaricon").Append(",");
            sql.Append(":").Append("lsp_titlecolor").Append(",");
            sql.Append(":").Append("lsp_titleicon").Append(",");
            sql.Append(":").Append("lsp_width").Append(",");
            sql.Append(":").Append("lsp_windowbackgroundimg");
            sql.Append(")");

            dao.ExecuteNonQuery(sql.ToString(), GetInsertParams(dao, layoutSchemeProperty));
             
            // Reached only when ID is still zero or negative after the sequence step above. It
            // then runs the SQL that GetSqlForCurSeq gives for qt_CharacterNotice and parses the
            // result as an int, so a non-numeric result throws. Otherwise the inserted ID is
            // returned; for example, a fresh sequence value of 57 returns 57.
            if (layoutSchemeProperty.ID <= 0)
            {
                object val = dao.ExecuteScalar(NoticeTableProvider.GetSqlForCurSeq(NoticeTableType.qt_CharacterNotice));
                return int.Parse(val.ToString());
            }
            else
            {
                return layoutSchemeProperty.ID;
            }
        }

        /// <summary>
        /// Overwrites every column of the row whose lsp_id equals the object's ID. If no row
        /// matches, nothing is updated and nothing is raised here.
        /// </summary>
        public void UpdateLayoutSchemeProperty(LayoutSchemeProperty layoutSchemeProperty)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" update ");
            sql.Append(GetTableName());
            sql.Append(" set ");
            // lsp_id appears both in the SET list and in the WHERE clause, and both bind to the
            // one lsp_id parameter. The key is written back to itself, so this method cannot
            // change a row's ID.
            sql.Append("lsp_id").Append("=");
            sql.Append(":").Append("lsp_id").Append(",");
            sql.Append("lsp_height").Append("=");
            sql.Append(":").Append("lsp_height").Append(",");
            sql.Append("lsp_isshow").Append("=");
            sql.Append(":").Append("lsp_isshow").Append(",");
            sql.Append("lsp_showtitle").Append("=");
            sql.Append(":").Append("lsp_showtitle").Append(",");
            sql.Append("lsp_titlebaricon").Append("=");
            sql.Append(":").Append("lsp_titlebaricon").Append(",");
            sql.Append("lsp_titlecolor").Append("=");
            sql.Append(":").Append("lsp_titlecolor").Append(",");
            sql.Append("lsp_titleicon").Append("=");
            sql.Append(":").Append("lsp_titleicon").Append(",");
            sql.Append("lsp_width").Append("=");
            sql.Append(":").Append("lsp_width").Append(",");
            sql.Append("lsp_windowbackgroundimg").Append("=");
            sql.Append(":").Append("lsp_windowbackgroundimg");
            sql.Append(" where ");
            sql.Append("lsp_id").Append("=");
            sql.Append(":").Append("lsp_id");							
            

            IDao dao = NoticeTableProvider.GetDAO();
            dao.ExecuteNonQuery(sql.ToString(), GetUpdateParams(dao, layoutSchemeProperty));
        }

        /// <summary>
        /// Removes the row with the given id. The parameter comes from the static GetIdParam, which
        /// creates it through AppUtils.CurrentContext.Dao rather than through the dao that runs the
        /// statement.
        /// </summary>
        public void DeleteLayoutSchemeProperty(int id)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.Append("lsp_id").Append("=");
            sql.Append(":").Append("lsp_id");
            IDao dao = NoticeTableProvider.GetDAO();
            dao.ExecuteNonQuery(sql.ToString(), GetIdParam("lsp_id", id));
        }

        /// <summary>
        /// Returns null when no row matches. If several rows match, each pass of the loop builds a
        /// new object and the last one read is returned.
        /// </summary>
        public LayoutSchemeProperty  GetLayoutSchemeProperty(int id)
        {
            LayoutSchemeProperty layoutSchemeProperty = null;
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("*");
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.Append("lsp_id").Append("=");
            sql.Append(":").Append("lsp_id");
            // Reads go through GetCharacterNoticeDAO, while insert, update and delete use GetDAO.
            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();
            using (IDataReader reader = dao.ExecuteReader(sql.ToString(), GetParam(dao, id)))
            {
                while (reader.Read())
                {
                    layoutSchemeProperty = new LayoutSchemeProperty();
                    // String columns are read with ToString, so a database null arrives as DBNull
                    // and becomes an empty string.
                    layoutSchemeProperty.TitleBarIcon = reader["lsp_titlebaricon"].ToString();
                    layoutSchemeProperty.TitleColor = reader["lsp_titlecolor"].ToString();
                    layoutSchemeProperty.TitleIcon = reader["lsp_titleicon"].ToString();
                    layoutSchemeProperty.WindowBackgroundImg = reader["lsp_windowbackgroundimg"].ToString();

                    if (reader["lsp_id"] != null)
                    {
                        // The key is parsed from its text form, so a non-numeric value throws
                        // FormatException.
                        layoutSchemeProperty.ID = int.Parse(reader["lsp_id"].ToString());
                    }

                    if (reader["lsp_width"] != null)
                    {
                        // Width and Height are kept as strings end to end, matching the
                        // DbType.String parameters used when writing them.
                        layoutSchemeProperty.Width = reader["lsp_width"].ToString();
                    }
                    
                    if (reader["lsp_height"] != null)
                    {
                        layoutSchemeProperty.Height = reader["lsp_height"].ToString();
                    }

                    if (reader["lsp_isshow"] != null)
                    {
                        // The stored integer becomes a boolean: any nonzero value, such as 1,
                        // gives true and 0 gives false. This mirrors how the parameter helpers
                        // write true as 1 and false as 0.
                        layoutSchemeProperty.IsShow = System.Convert.ToBoolean(System.Convert.ToInt32(reader["lsp_isshow"]));
                    }

                    if (reader["lsp_showtitle"] != null)
                    {
                        layoutSchemeProperty.ShowTitle = System.Convert.ToBoolean(System.Convert.ToInt32(reader["lsp_showtitle"]));
                    }  
                }
            }
            return layoutSchemeProperty;
        }


        /// <summary>
        /// 获取插入参数
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, LayoutSchemeProperty layoutSchemeProperty)
        {
            // Builds nine parameters, one per column, named after the placeholders in the INSERT
            // text. Height and Width are bound as strings, and the two flags as Int32 through
            // Convert.ToInt32.
            List<IDaParameter> ps = new List<IDaParameter>();

            IDaParameter p1 = dao.CreateParameter();
            p1.DbType = DbType.Int32;
            p1.ParameterName = "lsp_id";
            p1.Value = layoutSchemeProperty.ID;
            ps.Add(p1);

            IDaParameter p2 = dao.CreateParameter();
            p2.DbType = DbType.String;
            p2.ParameterName = "lsp_height";
            p2.Value = layoutSchemeProperty.Height;
            ps.Add(p2);

            IDaParameter p3 = dao.CreateParameter();
            p3.DbType = DbType.Int32;
            p3.ParameterName = "lsp_isshow";
            p3.Value = System.Convert.ToInt32(layoutSchemeProperty.IsShow);
            ps.Add(p3);

            IDaParameter p4 = dao.CreateParameter();
            p4.DbType = DbType.Int32;
            p4.ParameterName = "lsp_showtitle";
            p4.Value = System.Convert.ToInt32(layoutSchemeProperty.ShowTitle);
            ps.Add(p4);

            IDaParameter p5 = dao.CreateParameter();
            p5.DbType = DbType.String;
            p5.ParameterName = "lsp_titlebaricon";
            p5.Value = layoutSchemeProperty.TitleBarIcon;
            ps.Add(p5);

            IDaParameter p6 = dao.CreateParameter();
            p6.DbType = DbType.String;
            p6.ParameterName = "lsp_titlecolor";
            p6.Value = layoutSchemeProperty.TitleColor;
            ps.Add(p6);

            IDaParameter p7 = dao.CreateParameter();
            p7.DbType = DbType.String;
            p7.ParameterName = "lsp_titleicon";
            p7.Value = layoutSchemeProperty.TitleIcon;
            ps.Add(p7);

            IDaParameter p8 = dao.CreateParameter();
            p8.DbType = DbType.String;
            p8.ParameterName = "lsp_width";
            p8.Value = layoutSchemeProperty.Width;
            ps.Add(p8);

            IDaParameter p9 = dao.CreateParameter();
            p9.DbType = DbType.String;
            p9.ParameterName = "lsp_windowbackgroundimg";
            p9.Value = layoutSchemeProperty.WindowBackgroundImg;
            ps.Add(p9);

            return ps.ToArray();
        }

        /// <summary>
        /// 获取更新参数。
        /// </summary>
        private IDaParameter[] GetUpdateParams(IDao dao, LayoutSchemeProperty layoutSchemeProperty)
        {
            // Builds the same nine parameters as GetInsertParams. Here the lsp_id value serves
            // both the SET assignment and the WHERE match, so it must hold the ID of an existing
            // row.
            List<IDaParameter> ps = new List<IDaParameter>();

            IDaParameter p1 = dao.CreateParameter();
            p1.DbType = DbType.Int32;
            p1.ParameterName = "lsp_id";
            p1.Value = layoutSchemeProperty.ID;
            ps.Add(p1);

            IDaParameter p2 = dao.CreateParameter();
            p2.DbType = DbType.String;
            p2.ParameterName = "lsp_height";
            p2.Value = layoutSchemeProperty.Height;
            ps.Add(p2);

            IDaParameter p3 = dao.CreateParameter();
            p3.DbType = DbType.Int32;
            p3.ParameterName = "lsp_isshow";
            p3.Value = System.Convert.ToInt32(layoutSchemeProperty.IsShow);
            ps.Add(p3);

            IDaParameter p4 = dao.CreateParameter();
            p4.DbType = DbType.Int32;
            p4.ParameterName = "lsp_showtitle";
            p4.Value = System.Convert.ToInt32(layoutSchemeProperty.ShowTitle);
            ps.Add(p4);

            IDaParameter p5 = dao.CreateParameter();
            p5.DbType = DbType.String;
            p5.ParameterName = "lsp_titlebaricon";
            p5.Value = layoutSchemeProperty.TitleBarIcon;
            ps.Add(p5);

            IDaParameter p6 = dao.CreateParameter();
            p6.DbType = DbType.String;
            p6.ParameterName = "lsp_titlecolor";
            p6.Value = layoutSchemeProperty.TitleColor;
            ps.Add(p6);

            IDaParameter p7 = dao.CreateParameter();
            p7.DbType = DbType.String;
            p7.ParameterName = "lsp_titleicon";
            p7.Value = layoutSchemeProperty.TitleIcon;
            ps.Add(p7);

            IDaParameter p8 = dao.CreateParameter();
            p8.DbType = DbType.String;
            p8.ParameterName = "lsp_width";
            p8.Value = layoutSchemeProperty.Width;
            ps.Add(p8);

            IDaParameter p9 = dao.CreateParameter();
            p9.DbType = DbType.String;
            p9.ParameterName = "lsp_windowbackgroundimg";
            p9.Value = layoutSchemeProperty.WindowBackgroundImg;
            ps.Add(p9);

            return ps.ToArray();
        }

        /// <summary>
        /// 获取ID组件参数
        /// </summary>
        public static IDaParameter GetIdParam(string fieldName, int layoutSchemeId)
        {
            // Being static, it has no instance dao and takes its factory from the current
            // application context. fieldName must match the placeholder the caller wrote into its
            // SQL, as Delete passes "lsp_id".
            IDaParameter id = AppUtils.CurrentContext.Dao.CreateParameter();
            id.DbType = DbType.Int32;
            id.ParameterName = fieldName;
            id.Value = layoutSchemeId;
            return id;
        }

        /// <summary>
        /// Builds the single lsp_id key parameter for the select from the same dao that executes
        /// the read, so the parameter and the reader come from one source.
        /// </summary>
        private IDaParameter GetParam(IDao dao, int id)
        {
            IDaParameter iDaParameter = dao.CreateParameter();
            iDaParameter.DbType = DbType.Int32;
            iDaParameter.ParameterName = "lsp_id";
            iDaParameter.Value = id;
            return iDaParameter;
        }

        #endregion
    }
}
