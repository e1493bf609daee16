/*
 * Reads and writes the rows that hold a layout scheme's windows, one row per window. The table
 * name comes from NoticeTableProvider, based on the table type and the NoticeParamType given at
 * construction. Each public method builds SQL text with colon-prefixed placeholders, fills
 * parameters of the same names through the helper methods further down, and runs it on an IDao
 * obtained from NoticeTableProvider. Insert and update write the same eight columns. Both read
 * methods map a row to a LayoutSchemeWindowProperty the same way, including a window-property blob
 * fetched with two GetBytes calls. The only state an instance keeps is the parameter type.
 */
using com.miletra.util;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.PortalIndexModules.LayoutScheme;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
namespace CaltaFen.ROL.PortalIndexModules.DAO
{
    public class LayoutSchemeWindowPropertyDAO : ILayoutSchemeWindowPropertyDAO
    {
        /// <summary>
        /// Chooses which table every statement targets; it is set once in a constructor and read by
        /// GetTableName on each call.
        /// </summary>
        private readonly NoticeParamType _paramType;
        /// <summary>
        /// Without an argument the DAO works on the qpt_Runtime table.
        /// </summary>
        public LayoutSchemeWindowPropertyDAO()
        {
            _paramType = NoticeParamType.qpt_Runtime;
        }
        /// <summary>
        /// 根据窗口参数类型确定获取表的类型
        /// </summary>
        /// <param name="paramType"></param>
        public LayoutSchemeWindowPropertyDAO(NoticeParamType paramType)
        {
            this._paramType = paramType;
        }
        #region 数据库操作
        /// <summary>
        /// 获取表名,根据ParamType
        /// </summary>
        /// <returns></returns>
        private string GetTableName()
        {
            // The name is resolved again on every call rather than cached, always for
            // qt_LayoutSchemeWindowProperty with the type fixed at construction.
            return NoticeTableProvider.GetTableName(NoticeTableType.qt_LayoutSchemeWindowProperty, _paramType);
        }
        #endregion
        #region 实现ILayoutSchemeWindowPropertyDAO接口
        /// <summary>
        /// 插入LayoutSchemeWindowProperty
        /// </summary>
        /// <param name="layoutSchemeWindowProperty">LayoutSchemeWindowProperty对象</param>
        /// <returns>LayoutSchemeWindowPropert主键id</returns>
        public int InsertLayoutSchemeWindowProperty(LayoutSchemeWindowProperty layoutSchemeWindowProperty)
        {
            // This one dao serves the sequence lookup, the insert and the possible scalar read
            // below.
            IDao dao = NoticeTableProvider.GetDAO();
            // An ID of zero or less asks for a generated key, and the caller's object is changed
            // in place. For example, ID 0 becomes the next sequence value, say 42, and both the
            // row and the return value carry 42. A positive ID is inserted as given.
            if (layoutSchemeWindowProperty.ID <= 0)
            {
                // 使用序列生成ID
                layoutSchemeWindowProperty.ID = NoticeTableProvider.GetSeqValueForNext(dao, NoticeTableType.qt_LayoutSchemeWindowProperty);
            }
            // The column list and the values list must stay in step. Every :name placeholder has a
            // parameter of the same name from GetInsertParams.
            StringBuilder sqlstr = new StringBuilder();
            sqlstr.Append(" insert into ");
            sqlstr.Append(GetTableName());
            sqlstr.Append("(");
            sqlstr.Append("lswp_id").Append(",");
            sqlstr.Append("lswp_LayoutSchemeId").Append(",");
            sqlstr.Append("lswp_Module").Append(",");
            sqlstr.Append("lswp_Title").Append(",");
            sqlstr.Append("lswp_Position").Append(",");
            sqlstr.Append("lswp_WindowProperty").Append(",");
            sqlstr.Append("lswp_showtitlebar").Append(",");
            sqlstr.Append("lswp_Order");
            sqlstr.Append(")");
            sqlstr.Append(" values ");
            sqlstr.Append("(");
            sqlstr.Append(":").Append("lswp_id").Append(",");
            sqlstr.Append(":").Append("lswp_LayoutSchemeId").Append(",");
            sqlstr.Append(":").Append("lswp_Module").Append(",");
            sqlstr.Append(":").Append("lswp_Title").Append(",");
            sqlstr.Append(":").Append("lswp_Position").Append(",");
            sqlstr.Append(":").Append("lswp_WindowProperty").Append(",");
            sqlstr.Append(":").Append("lswp_showtitlebar").Append(",");
            sqlstr.Append(":").Append("lswp_Order");
            sqlstr.Append(")");
            // GetInsertParams supplies a newly generated lswp_Order, not the object's Order.
            dao.ExecuteNonQuery(sqlstr.ToString(), GetInsertParams(dao, layoutSchemeWindowProperty));
            // This branch is reached only when the ID is still not positive after the sequence
            // step. In that case the key is taken from ExecuteScalar on the current-value SQL that
            // GetSqlForCurSeq gives for qt_CharacterNotice, and is parsed from its text.
            if (layoutSchemeWindowProperty.ID <= 0)
            {
                object o = dao.ExecuteScalar(NoticeTableProvider.GetSqlForCurSeq(NoticeTableType.qt_CharacterNotice));
                return int.Parse(o.ToString());
            }
            // On the usual path this returns the key that was written, which the caller's object
            // now also holds.
            return layoutSchemeWindowProperty.ID;
        }
        /// <summary>
        /// 更新LayoutSchemeWindowProperty
        /// </summary>
        /// <param name="layoutSchemeWindowProperty">LayoutSchemeWindowProperty对象</param>
        public void UpdateLayoutSchemeWindowProperty(LayoutSchemeWindowProperty layoutSchemeWindowProperty)
        {
            // Every column is overwritten, including lswp_id itself. The single lswp_id parameter
            // feeds both the SET list and the WHERE clause, so the key is rewritten with its own
            // value and only the matching row changes.
            StringBuilder sqlstr = new StringBuilder();
            sqlstr.Append(" update ");
            sqlstr.Append(GetTableName());
            sqlstr.Append(" set ");
            sqlstr.Append("lswp_id").Append("=");
            sqlstr.Append(":").Append("lswp_id").Append(",");
            sqlstr.Append("lswp_LayoutSchemeId").Append("=");
            sqlstr.Append(":").Append("lswp_LayoutSchemeId").Append(",");
            sqlstr.Append("lswp_Module").Append("=");
            sqlstr.Append(":").Append("lswp_Module").Append(",");
            sqlstr.Append("lswp_Order").Append("=");
            sqlstr.Append(":").Append("lswp_Order").Append(",");
            sqlstr.Append("lswp_Position").Append("=");
            sqlstr.Append(":").Append("lswp_Position").Append(",");
            sqlstr.Append("lswp_Title").Append("=");
            sqlstr.Append(":").Append("lswp_Title").Append(",");
            sqlstr.Append("lswp_showtitlebar").Append("=");
            sqlstr.Append(":").Append("lswp_showtitlebar").Append(",");
            sqlstr.Append("lswp_WindowProperty").Append("=");
            sqlstr.Append(":").Append("lswp_WindowProperty");
            sqlstr.Append(" where ");
            sqlstr.Append("lswp_id").Append("=");
            sqlstr.Append(":").Append("lswp_id");
            // If no row has this ID, nothing changes; the count from ExecuteNonQuery is not looked
            // at.
            IDao dao = NoticeTableProvider.GetDAO();
            dao.ExecuteNonQuery(sqlstr.ToString(), GetUpdateParams(dao, layoutSchemeWindowProperty));
        }
        /// <summary>
        /// 删除LayoutSchemeWindowProperty
        /// </summary>
        /// <param name="id">LayoutSchemeWindowProperty主键id</param>
        public void DeleteLayoutSchemeWindowProperty(int id)
        {
            // Removes at most the one row with that key; other windows of the same scheme stay.
            StringBuilder sqlstr = new StringBuilder();
            sqlstr.Append(" delete from ");
            sqlstr.Append(GetTableName());
            sqlstr.Append(" where ");
            sqlstr.Append("lswp_id").Append("=");
            sqlstr.Append(":").Append("lswp_id");
            IDao dao = NoticeTableProvider.GetDAO();
            // The parameter comes from the static GetIdParam, which creates it through the current
            // context's Dao rather than through the dao that runs this statement.
            dao.ExecuteNonQuery(sqlstr.ToString(), new IDaParameter[] { GetIdParam("lswp_id", id) });
        }
        /// <summary>
        /// 获取LayoutSchemeWindowProperty
        /// </summary>
        /// <param name="layoutSchemeWindowPropertyid">LayoutSchemeWindowProperty主键ID</param>
        /// <returns>LayoutSchemeWindowProperty</returns>
        public LayoutSchemeWindowProperty GetLayoutSchemeWindowProperty(int layoutSchemeWindowPropertyid)
        {
            // Stays null when no row matches, so callers get null for an unknown ID.
            LayoutSchemeWindowProperty layoutSchemeWindowProperty = null;
            StringBuilder sqlstr = new StringBuilder();
            sqlstr.Append(" select ");
            sqlstr.Append("*");
            sqlstr.Append(" from ");
            sqlstr.Append(GetTableName());
            sqlstr.Append(" where ");
            sqlstr.Append("lswp_id").Append("=");
            sqlstr.Append(":").Append("lswp_id");
            // Reads go through GetCharacterNoticeDAO, while the write methods use GetDAO.
            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();
            using (IDataReader reader = dao.ExecuteReader(sqlstr.ToString(), new IDaParameter[] { GetParam(dao, layoutSchemeWindowPropertyid) }))
            {
                // If several rows came back, each would overwrite the variable and the last one
                // would be returned.
                while (reader.Read())
                {
                    // 构建LayoutSchemeWindowProperty
                    layoutSchemeWindowProperty = new LayoutSchemeWindowProperty();
                    layoutSchemeWindowProperty.Title = reader["lswp_Title"].ToString();
                    layoutSchemeWindowProperty.Order = reader["lswp_Order"].ToString();
                    layoutSchemeWindowProperty.Module = reader["lswp_Module"].ToString();
                    // The indexer returns DBNull rather than null for a NULL column, so these null
                    // checks do not skip NULL values. The title-bar check compares with DBNull.Value,
                    // so a NULL title-bar column leaves ShowTitleBar unset.
                    if (reader["lswp_showtitlebar"] != DBNull.Value)
                    {
                        // The stored integer becomes a bool by a non-zero test: 1 gives true and 0
                        // gives false.
                        layoutSchemeWindowProperty.ShowTitleBar = Convert.ToBoolean(Convert.ToInt32(reader["lswp_showtitlebar"]));
                    }
                    if (reader["lswp_id"] != null)
                    {
                        // int.Parse works on the text form of the column value, so the integer is
                        // taken from whatever numeric type the provider returns.
                        layoutSchemeWindowProperty.ID = int.Parse(reader["lswp_id"].ToString());
                    }
                    if (reader["lswp_LayoutSchemeId"] != null)
                    {
                        layoutSchemeWindowProperty.LayoutSchemeId = int.Parse(reader["lswp_LayoutSchemeId"].ToString());
                    }
                    if (reader["lswp_Position"] != null)
                    {
                        layoutSchemeWindowProperty.Position = reader["lswp_Position"].ToString();
                    }
                    // GetBytes needs the column's index rather than its name.
                    int index = reader.GetOrdinal("lswp_WindowProperty");
                    // A NULL blob reads as DBNull, whose ToString is empty, so in that case
                    // WindowProperty stays null.
                    if (!string.IsNullOrEmpty(reader["lswp_WindowProperty"].ToString()))
                    {
                        if (reader["lswp_WindowProperty"].ToString().Length > 0)
                        {
                            // Called with a null buffer, GetBytes returns the field's total length
                            // instead of copying anything; the second call then copies every byte
                            // at once. For example, a 300-byte value gives fileLength 300, a
                            // 300-byte array and one full read.
                            byte[] bufferFile = null;
                            //获取文件长度
                            long fileLength = reader.GetBytes(index, 0, bufferFile, 0, 1);
                            // A zero-length blob leaves WindowProperty unset.
                            if (fileLength >= 1)
                            {
                                bufferFile = new byte[fileLength];
                                reader.GetBytes(index, 0, bufferFile, 0, (int)fileLength);
                                layoutSchemeWindowProperty.WindowProperty = bufferFile;
                            }
                        }
                    }

                }
            }
            return layoutSchemeWindowProperty;
        }
        /// <summary>
        /// 获取LayoutSchemeWindowProperty集合
        /// </summary>
        /// <param name="layoutSchemeId">LayoutScheme主键ID</param>
        /// <returns>LayoutSchemeWindowProperty集合</returns>
        public List<LayoutSchemeWindowProperty> GetLayoutSchemeWindowPropertyByLayoutSchemeId(int layoutSchemeId)
        {
            // The list starts empty, so a scheme with no windows gives an empty list, never null.
            List<LayoutSchemeWindowProperty> layoutSchemeWindowPropertyList = new List<LayoutSchemeWindowProperty>();
            StringBuilder sqlstr = new StringBuilder();
            sqlstr.Append(" select ");
            sqlstr.Append("*");
            sqlstr.Append(" from ");
            sqlstr.Append(GetTableName());
            sqlstr.Append(" where ");
            sqlstr.Append("lswp_LayoutSchemeId").Append("=");
            sqlstr.Append(":").Append("lswp_LayoutSchemeId");
            // Rows are sorted by the lswp_Order text that OrderGenerator wrote on each row's last
            // insert or update. The comparison is on strings, not numbers.
            sqlstr.Append(" order by ").Append("lswp_Order");
            IDao dao = NoticeTableProvider.GetCharacterNoticeDAO();
            using (IDataReader reader = dao.ExecuteReader(sqlstr.ToString(), new IDaParameter[] { GetLayoutSchemeParam(dao, layoutSchemeId) }))
            {
                // Each row is mapped exactly as in GetLayoutSchemeWindowProperty, so a change to
                // one mapping needs the same change in the other.
                while (reader.Read())
                {
                    // 构建LayoutSchemeWindowProperty
                    LayoutSchemeWindowProperty layoutSchemeWindowProperty = new LayoutSchemeWindowProperty();
                    layoutSchemeWindowProperty.Title = reader["lswp_Title"].ToString();
                    layoutSchemeWindowProperty.Order = reader["lswp_Order"].ToString();
                    layoutSchemeWindowProperty.Module = reader["lswp_Module"].ToString();
                    if (reader["lswp_showtitlebar"] != DBNull.Value)
                    {
                        layoutSchemeWindowProperty.ShowTitleBar = Convert.ToBoolean(Convert.ToInt32(reader["lswp_showtitlebar"]));
                    }
                    if (reader["lswp_id"] != null)
                    {
                        layoutSchemeWindowProperty.ID = int.Parse(reader["lswp_id"].ToString());
                    }
                    if (reader["lswp_LayoutSchemeId"] != null)
                    {
                        layoutSchemeWindowProperty.LayoutSchemeId = int.Parse(reader["lswp_LayoutSchemeId"].ToString());
                    }
                    if (reader["lswp_Position"] != null)
                    {
                        layoutSchemeWindowProperty.Position = reader["lswp_Position"].ToString();
                    }
                    int index = reader.GetOrdinal("lswp_WindowProperty");
                    if (!string.IsNullOrEmpty(reader["lswp_WindowProperty"].ToString()))
                    {
                        if (reader["lswp_WindowProperty"].ToString().Length > 0)
                        {
                            byte[] bufferFile = null;
                            //获取文件长度
                            long fileLength = reader.GetBytes(index, 0, bufferFile, 0, 1);
                            if (fileLength >= 1)
                            {
                                bufferFile = new byte[fileLength];
                                reader.GetBytes(index, 0, bufferFile, 0, (int)fileLength);
                                layoutSchemeWindowProperty.WindowProperty = bufferFile;
                            }
                        }
                    }
                    layoutSchemeWindowPropertyList.Add(layoutSchemeWindowProperty);
                }
            }
            return layoutSchemeWindowPropertyList;
        }
        #endregion
        #region 辅助方法
        /// <summary>
        /// GetInsertParams
        /// </summary>
        /// <param name="dao">IDao</param>
        /// <param name="layoutSchemeWindowProperty">LayoutSchemeWindowProperty</param>
        /// <returns>IDaParameter</returns>
        private IDaParameter[] GetInsertParams(IDao dao, LayoutSchemeWindowProperty layoutSchemeWindowProperty)
        {
            // Parameters are created from the same dao that will run the statement.
            List<IDaParameter> daParams = new List<IDaParameter>();
            IDaParameter param = dao.CreateParameter();
            // By this point InsertLayoutSchemeWindowProperty has already replaced an ID of zero or
            // less with a sequence value.
            param.DbType = DbType.Int32;
            param.ParameterName = "lswp_id";
            param.Value = layoutSchemeWindowProperty.ID;
            daParams.Add(param);
            IDaParameter param2 = dao.CreateParameter();
            param2.DbType = DbType.Int32;
            param2.ParameterName = "lswp_LayoutSchemeId";
            param2.Value = layoutSchemeWindowProperty.LayoutSchemeId;
            daParams.Add(param2);
            IDaParameter param3 = dao.CreateParameter();
            param3.DbType = DbType.String;
            param3.ParameterName = "lswp_Module";
            param3.Value = layoutSchemeWindowProperty.Module;
            daParams.Add(param3);
            IDaParameter param4 = dao.CreateParameter();
            param4.DbType = DbType.String;
            param4.ParameterName = "lswp_Title";
            param4.Value = layoutSchemeWindowProperty.Title;
            daParams.Add(param4);
            IDaParameter param5 = dao.CreateParameter();
            param5.DbType = DbType.String;
            param5.ParameterName = "lswp_Position";
            param5.Value = layoutSchemeWindowProperty.Position;
            daParams.Add(param5);
            // The window-property bytes are bound as a Binary parameter.
            IDaParameter param9 = dao.CreateParameter();
            param9.DbType = DbType.Binary;
            param9.ParameterName = "lswp_WindowProperty";
            param9.Value = layoutSchemeWindowProperty.WindowProperty;
            daParams.Add(param9);
            // ShowTitleBar is a bool but is declared Int32, matching the integer column that the
            // readers turn back into a bool with Convert.ToInt32.
            IDaParameter param10 = dao.CreateParameter();
            param10.DbType = DbType.Int32;
            param10.ParameterName = "lswp_showtitlebar";
            param10.Value = layoutSchemeWindowProperty.ShowTitleBar;
            daParams.Add(param10);
            // The order is never taken from the object; each insert stores a new value from
            // OrderGenerator.NewStringOrder.
            IDaParameter param11 = dao.CreateParameter();
            param11.DbType = DbType.String;
            param11.ParameterName = "lswp_Order";
            param11.Value = OrderGenerator.NewStringOrder();
            daParams.Add(param11);
            return daParams.ToArray();
        }
        /// <summary>
        ///  GetUpdateParams
        /// </summary>
        /// <param name="dao">IDao</param>
        /// <param name="layoutSchemeWindowProperty">LayoutSchemeWindowProperty</param>
        /// <returns>IDaParameter</returns>
        private IDaParameter[] GetUpdateParams(IDao dao, LayoutSchemeWindowProperty layoutSchemeWindowProperty)
        {
            // Builds the same eight named parameters as GetInsertParams, in a different sequence.
            List<IDaParameter> daParams = new List<IDaParameter>();
            IDaParameter param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "lswp_id";
            param.Value = layoutSchemeWindowProperty.ID;
            daParams.Add(param);
            IDaParameter param2 = dao.CreateParameter();
            param2.DbType = DbType.Int32;
            param2.ParameterName = "lswp_LayoutSchemeId";
            param2.Value = layoutSchemeWindowProperty.LayoutSchemeId;
            daParams.Add(param2);
            IDaParameter param3 = dao.CreateParameter();
            param3.DbType = DbType.String;
            param3.ParameterName = "lswp_Module";
            param3.Value = layoutSchemeWindowProperty.Module;
            daParams.Add(param3);
            IDaParameter param4 = dao.CreateParameter();
            // As on insert, the order column gets a newly generated value on every update, so the
            // object's Order is never written.
            param4.DbType = DbType.String;
            param4.ParameterName = "lswp_Order";
            param4.Value = OrderGenerator.NewStringOrder();
            daParams.Add(param4);
            IDaParameter param5 = dao.CreateParameter();
            param5.DbType = DbType.String;
            param5.ParameterName = "lswp_Position";
            param5.Value = layoutSchemeWindowProperty.Position;
            daParams.Add(param5);
            IDaParameter param6 = dao.CreateParameter();
            param6.DbType = DbType.String;
            param6.ParameterName = "lswp_Title";
            param6.Value = layoutSchemeWindowProperty.Title;
            daParams.Add(param6);
            IDaParameter param7 = dao.CreateParameter();
            param7.DbType = DbType.Int32;
            param7.ParameterName = "lswp_showtitlebar";
            param7.Value = layoutSchemeWindowProperty.ShowTitleBar;
            daParams.Add(param7);
            IDaParameter param8 = dao.CreateParameter();
            param8.DbType = DbType.Binary;
            param8.ParameterName = "lswp_WindowProperty";
            param8.Value = layoutSchemeWindowProperty.WindowProperty;
            daParams.Add(param8);
            return daParams.ToArray();
        }
        /// <summary>
        /// GetIdParam
        /// </summary>
        /// <param name="fieldName">字段名</param>
        /// <param name="layoutSchemeId">LayoutScheme主键id</param>
        /// <returns>IDaParameter</returns>
        public static IDaParameter GetIdParam(string fieldName, int layoutSchemeId)
        {
            // Being static, this method has no instance dao and asks
            // CaltaFen.Nep.AppUtils.CurrentContext.Dao for the parameter. The caller names the
            // placeholder, and DeleteLayoutSchemeWindowProperty passes a window-property ID
            // through the argument called layoutSchemeId.
            IDaParameter param = CaltaFen.Nep.AppUtils.CurrentContext.Dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = fieldName;
            param.Value = layoutSchemeId;
            return param;
        }
        /// <summary>
        /// 获取GetParam
        /// </summary>
        /// <param name="dao">IDao</param>
        /// <param name="id">LayoutSchemeWindowProperty主键id</param>
        /// <returns>IDaParameter</returns>
        private IDaParameter GetParam(IDao dao, int id)
        {
            // Binds the lswp_id key used by GetLayoutSchemeWindowProperty.
            IDaParameter param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "lswp_id";
            param.Value = id;
            return param;
        }
        /// <summary>
        /// 获取GetLayoutSchemeParam
        /// </summary>
        /// <param name="dao">IDao</param>
        /// <param name="id">LayoutScheme主键id</param>
        /// <returns>IDaParameter</returns>
        private IDaParameter GetLayoutSchemeParam(IDao dao, int id)
        {
            // Binds the scheme key used by GetLayoutSchemeWindowPropertyByLayoutSchemeId.
            IDaParameter param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "lswp_LayoutSchemeId";
            param.Value = id;
            return param;
        }
        #endregion
    }
}
