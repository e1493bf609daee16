/*
 * Stores and loads query select items for a drag id. The table name comes from QueryTableProvider,
 * using the select item table type and this instance's QueryParamType. InsertQuerySelectItem takes
 * an ID from the sequence when none is set, then writes eighteen columns using the full parameter
 * array from GetParams. QuerySelectItemBydragId reads the rows back ordered by ID, converts each
 * column to the item's type and fills defaults where columns are empty. The binary source tag is
 * serialized with BinaryFormatter in GetParams and deserialized in GetSourceTag. Writes run
 * through GetDAO, reads through GetQueryDAO, and deletes remove every item of a drag id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using com.miletra.util;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.DAO;
using CaltaFen.ROL.DataAccess;
using CoreDbType = System.Data.DbType;
using Exception = System.Exception;

namespace CaltaFen.ROL.QueryImpl.DAO
{
    /// <summary>
    /// 联机查询选择指标的数据访问类
    /// </summary>
    public class QuerySelectItemDAO : IQuerySelectItemDAO
    {
        /// <summary>
        /// Fixed at construction; GetTableName combines it with the select item table type on every
        /// statement.
        /// </summary>
        private readonly QueryParamType _paramType;//表名称类型参数
        #region 构造函数
        /// <summary>
        /// 不带查询模式的构造函数
        /// </summary>
        public QuerySelectItemDAO()
        {
            // With no argument, the DAO works against the default table.
            _paramType = QueryParamType.Default;
        }
        #endregion 构造函数

        #region IQuerySelectItemDAO 成员
        /// <summary>
        /// 联机查询条件类型参数构造函数
        /// </summary>
        /// <param name="paramType">联机查询条件类型参数</param>
        public QuerySelectItemDAO(QueryParamType paramType)
        {
            // Lets callers choose which table variant all statements of this instance use.
            _paramType = paramType;
        }
        private string GetTableName()
        {
            // Each insert, select and delete takes its table name from here.
            return QueryTableProvider.GetTableName(QueryTableType.qt_QuerySelectItem,_paramType);
        }


        public int InsertQuerySelectItem(QuerySelectItem item)
        {
            // Inserts use the write DAO; each placeholder is its token followed by the column
            // name, matching the parameter of that name.
            var dao = QueryTableProvider.GetDAO();
            string daoName = dao.DatabaseParameterToken;
            var sb = new StringBuilder();
            sb.Append(" insert into ");
            sb.Append(GetTableName());
            sb.Append("(");
            sb.Append(QuerySelectItemDbConst.qsi_id).Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_title).Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_order).Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_code).Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_dragid).Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_DotNum).Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_TaskId).Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_FieldType).Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_GatherType).Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_ROWNUM).Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_COLNUM).Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_PREWARM).Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_GUID).Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_HotZb).Append(",");
            // These three columns are named by literal strings rather than constants. GetParams
            // uses the same literals as parameter names and the reader uses them as column names,
            // so all three places must change together.
            sb.Append("QSI_HOTRELATEDBLOCK").Append(",");
            sb.Append("QSI_SHOWCODEIMP").Append(",");
            sb.Append("QSI_SOURCETAG").Append(",");
            sb.Append(QuerySelectItemDbConst.qsi_JECS);//单位换算
            sb.Append(")");
            sb.Append(" values ");
            sb.Append("(");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_id).Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_title).Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_order).Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_code).Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_dragid).Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_DotNum).Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_TaskId).Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_FieldType).Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_GatherType).Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_ROWNUM).Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_COLNUM).Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_PREWARM).Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_GUID).Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_HotZb).Append(",");
            sb.Append(daoName).Append("QSI_HOTRELATEDBLOCK").Append(",");
            sb.Append(daoName).Append("QSI_SHOWCODEIMP").Append(",");
            sb.Append(daoName).Append("QSI_SOURCETAG").Append(",");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_JECS);//单位换算
            sb.Append(")");
            // An ID of zero or less counts as unassigned and is replaced by the parsed current
            // sequence value before the parameters are built. For example, ID 0 with sequence 120
            // inserts and returns 120. A null scalar or non-integer text throws before the insert.
            if (item.ID <= 0)
            {
                object seq = dao.ExecuteScalar(QueryTableProvider.GetSqlForCurSeq(QueryTableType.qt_QuerySelectItem));

                item.ID = int.Parse(seq.ToString());
            }
            // Any positive ptype, here 2, selects the full eighteen-parameter array that matches
            // the eighteen placeholders above.
            dao.ExecuteNonQuery(sb.ToString(), GetParams(dao,item,2));
            return item.ID;
        }


        public void DeleteQuerySelectItemBydragId(int dragid)
        {
            var dao = QueryTableProvider.GetDAO();
            string daoName = dao.DatabaseParameterToken;
            var sb = new StringBuilder();
            sb.Append(" delete from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append(QuerySelectItemDbConst.qsi_dragid).Append("=");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_dragid);
            // GetIdParam is given the drag id column name, so the parameter name matches the
            // placeholder built above.
            dao.ExecuteNonQuery(sb.ToString(), new[] { GetIdParam(dao, QuerySelectItemDbConst.qsi_dragid, dragid) });
        }

        public IList<QuerySelectItem> QuerySelectItemBydragId(int dragid)
        {
            IList<QuerySelectItem> list = new List<QuerySelectItem>();
            // Reads go through the query DAO rather than the write DAO.
            var dao = QueryTableProvider.GetQueryDAO();
            string daoName = dao.DatabaseParameterToken;
            var sb = new StringBuilder();
            sb.Append(" select ");
            sb.Append("*");
            sb.Append(" from ");
            sb.Append(GetTableName());
            sb.Append(" where ");
            sb.Append(QuerySelectItemDbConst.qsi_dragid).Append("=");
            sb.Append(daoName).Append(QuerySelectItemDbConst.qsi_dragid);
            // Sorting by ID ascending returns the items in a stable order.
            sb.Append(" order by ").Append(QuerySelectItemDbConst.qsi_id);
            using (var reader=dao.ExecuteReader(sb.ToString(), new[] {GetIdParam(dao, QuerySelectItemDbConst.qsi_dragid, dragid)}))
            {
                while (reader.Read())
                {
                    var item = new QuerySelectItem();
                    // ID, drag id, field type, gather type and dot count are parsed without null
                    // checks, so a DBNull in any of them reaches int.Parse as empty text and
                    // throws FormatException.
                    item.ID = int.Parse(reader[QuerySelectItemDbConst.qsi_id].ToString());
                    item.Title = reader[QuerySelectItemDbConst.qsi_title].ToString();
                    item.Code = reader[QuerySelectItemDbConst.qsi_code].ToString();
                    item.Order = reader[QuerySelectItemDbConst.qsi_order].ToString();
                    item.DragId =  int.Parse(reader[QuerySelectItemDbConst.qsi_dragid].ToString());
                    // The stored number is cut to a byte before the enum cast. For example, 3
                    // gives FieldType value 3, while 258 would wrap to 2 in the default unchecked
                    // context.
                    item.FieldType = (FieldType)(byte)int.Parse(reader[QuerySelectItemDbConst.qsi_FieldType].ToString());
                    item.GatherType = (QueryGatherType)int.Parse(reader[QuerySelectItemDbConst.qsi_GatherType].ToString());
                    item.DotNum = int.Parse(reader[QuerySelectItemDbConst.qsi_DotNum].ToString());
                    // Empty text, which includes DBNull, becomes -1; any other value must parse as
                    // an integer.
                    item.TaskId = string.IsNullOrEmpty(reader[QuerySelectItemDbConst.qsi_TaskId].ToString())?-1:int.Parse(reader[QuerySelectItemDbConst.qsi_TaskId].ToString());
                    item.JECS = Convert.ToDouble(reader[QuerySelectItemDbConst.qsi_JECS]);
                    // Only the exact text "1" counts as true; DBNull gives empty text and
                    // therefore false.
                    item.IsHotZB = (reader[QuerySelectItemDbConst.qsi_HotZb] == null ? "0" : reader[QuerySelectItemDbConst.qsi_HotZb].ToString()) == "1";
                    // A DBNull value yields an empty string here, the same as a missing column
                    // value.
                    item.HotRelatedBlock = reader["QSI_HOTRELATEDBLOCK"] == null ? "" : reader["QSI_HOTRELATEDBLOCK"].ToString();
                    // DBNull is ruled out first because it cannot be cast to byte[].
                    if (reader["QSI_SOURCETAG"] != null && !(reader["QSI_SOURCETAG"] is DBNull))
                    {
                        // SourceTag becomes null when the bytes cannot be deserialized.
                        item.SourceTag = GetSourceTag((byte[])reader["QSI_SOURCETAG"]);
                    }
                     // An empty value, including DBNull, leaves ShowCodeImp at its default;
                     // otherwise the number is cut to a byte and cast to the enum.
                     if (reader["QSI_SHOWCODEIMP"] != null&&reader["QSI_SHOWCODEIMP"].ToString()!="")
                    {
                        item.ShowCodeImp = (DataLinkEnumStyle)(byte)Convert.ToInt32(reader["QSI_SHOWCODEIMP"].ToString());
                    }
                    // A null or DBNull row or column number defaults to 0; any other text must
                    // parse as an integer.
                    item.RowNum = int.Parse(reader[QuerySelectItemDbConst.qsi_ROWNUM] == null || reader[QuerySelectItemDbConst.qsi_ROWNUM] is DBNull ? "0" : reader[QuerySelectItemDbConst.qsi_ROWNUM].ToString());
                    item.ColNum = int.Parse(reader[QuerySelectItemDbConst.qsi_COLNUM] == null || reader[QuerySelectItemDbConst.qsi_COLNUM] is DBNull ? "0" : reader[QuerySelectItemDbConst.qsi_COLNUM].ToString());
                    // DBNull is not null, so a DBNull value yields an empty string here, not null.
                    item.PreWarn = reader[QuerySelectItemDbConst.qsi_PREWARM] == null ? null : reader[QuerySelectItemDbConst.qsi_PREWARM].ToString();
                    item.Guid = reader[QuerySelectItemDbConst.qsi_GUID] == null ? null : reader[QuerySelectItemDbConst.qsi_GUID].ToString();
                    // A missing or empty GUID is replaced by a new 32-hex-digit value in "N" form.
                    // It exists only in memory, so each read of such a row produces a different
                    // GUID.
                    if (string.IsNullOrEmpty(item.Guid))
                    {
                        item.Guid = Guid.NewGuid().ToString("N");
                    }
                    list.Add(item);
                }
            }
            return list;

        }


        /// <summary>
        /// 从数据库中读取SourceTag数据
        /// </summary>
        private object GetSourceTag(byte[] bytes)
        {
            // Any exception during deserialization, such as corrupt bytes or an unknown type, is
            // swallowed, and the result is null.
            try
            {
                System.IO.MemoryStream ms = null;
                ms = new System.IO.MemoryStream(bytes);
                ms.Flush();
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                object o = b.Deserialize(ms);
                return o;
            }
            catch (Exception )
            {
                return null;
            }
        }
        /// <summary>
        /// When ptype is positive, returns eighteen parameters in the insert's column set;
        /// otherwise it returns only the id parameter. The array order differs from the insert
        /// column order (for example, JECS sits at index 9 but is the last column), so the
        /// parameter names, not the positions, must match the placeholders.
        /// </summary>
        private IDaParameter[] GetParams(IDao dao, QuerySelectItem value,int ptype)
        {
            var paramArr = new IDaParameter[ptype>0?18:1];
            var param = dao.CreateParameter();
            param.DbType = CoreDbType.Int32;
            param.ParameterName = QuerySelectItemDbConst.qsi_id;
            param.Value = value.ID;


            paramArr[0] = param;
            if (ptype > 0)
            {
                var param1 = dao.CreateParameter();
                param1.DbType = CoreDbType.String;
                param1.ParameterName = QuerySelectItemDbConst.qsi_title;
                param1.Value = value.Title;
                paramArr[1] = param1;


                var param2 = dao.CreateParameter();
                param2.DbType = CoreDbType.String;
                param2.ParameterName = QuerySelectItemDbConst.qsi_order;
                // A new sort key is generated on every call, so the item's own Order value is not
                // what gets written.
                param2.Value = OrderGenerator.NewStringOrder();
                paramArr[2] = param2;


                var param3 = dao.CreateParameter();
                param3.DbType = CoreDbType.String;
                param3.ParameterName = QuerySelectItemDbConst.qsi_code;
                param3.Value = value.Code;
                paramArr[3] = param3;

                var param4 = dao.CreateParameter();
                param4.DbType = CoreDbType.Int32;
                param4.ParameterName = QuerySelectItemDbConst.qsi_dragid;
                param4.Value = value.DragId;
                paramArr[4] = param4;

                var param5 = dao.CreateParameter();
                param5.DbType = CoreDbType.Int32;
                param5.ParameterName = QuerySelectItemDbConst.qsi_DotNum;
                param5.Value = value.DotNum;
                paramArr[5] = param5;

                // The param5 variable is reused for the task id, which is placed at index 6.
                param5 = dao.CreateParameter();
                param5.DbType = CoreDbType.Int32;
                param5.ParameterName = QuerySelectItemDbConst.qsi_TaskId;
                param5.Value = value.TaskId;
                paramArr[6] = param5;

                var param6 = dao.CreateParameter();
                param6.DbType = CoreDbType.Int32;
                param6.ParameterName = QuerySelectItemDbConst.qsi_FieldType;
                // The enum values are handed over as they are; the reader later turns the stored
                // numbers back into FieldType and QueryGatherType.
                param6.Value = value.FieldType;
                paramArr[7] = param6;

                var param61 = dao.CreateParameter();
                param61.DbType = CoreDbType.Int32;
                param61.ParameterName = QuerySelectItemDbConst.qsi_GatherType;
                param61.Value = value.GatherType; //用于保存汇总方式
                paramArr[8] = param61;


                var param62 = dao.CreateParameter();
                param62.DbType = CoreDbType.Double;
                param62.ParameterName = QuerySelectItemDbConst.qsi_JECS;
                param62.Value = value.JECS;//用于保存单位换算
                paramArr[9] = param62;

                var param63 = dao.CreateParameter();
                param63.DbType = CoreDbType.Int32;
                param63.ParameterName = QuerySelectItemDbConst.qsi_ROWNUM;
                param63.Value = value.RowNum;
                paramArr[10] = param63;

                var param64 = dao.CreateParameter();
                param64.DbType = CoreDbType.Int32;
                param64.ParameterName = QuerySelectItemDbConst.qsi_COLNUM;
                param64.Value = value.ColNum;
                paramArr[11] = param64;

                var param65 = dao.CreateParameter();
                param65.DbType = CoreDbType.String;
                param65.ParameterName = QuerySelectItemDbConst.qsi_PREWARM;
                param65.Value = value.PreWarn;
                paramArr[12] = param65;

                var param66 = dao.CreateParameter();
                param66.DbType = CoreDbType.String;
                param66.ParameterName = QuerySelectItemDbConst.qsi_GUID;
                param66.Value = value.Guid;
                paramArr[13] = param66;

                var param67 = dao.CreateParameter();
                param67.DbType = CoreDbType.Int32;
                param67.ParameterName = QuerySelectItemDbConst.qsi_HotZb;
                param67.Value = value.IsHotZB;
                paramArr[14] = param67;


                var param68 = dao.CreateParameter();
                param68.DbType = CoreDbType.String;
                param68.ParameterName = "QSI_HOTRELATEDBLOCK";
                param68.Value = value.HotRelatedBlock;
                paramArr[15] = param68;

                var param69 = dao.CreateParameter();
                param69.DbType = CoreDbType.Int32;
                param69.ParameterName = "QSI_SHOWCODEIMP";
                param69.Value = value.ShowCodeImp;
                paramArr[16] = param69;

                var param70 = dao.CreateParameter();
                param70.DbType = CoreDbType.Binary;
                param70.ParameterName = "QSI_SOURCETAG";
                //添加参数时应该转换为字节流的形式存入数据库，读出来再重新反序列化
                param70.Value = null;
                // When SourceTag is null, the parameter stays null and the reader skips the
                // column; otherwise the object is serialized into bytes that GetSourceTag
                // deserializes on read.
                if (value.SourceTag != null)
                {
                    System.IO.MemoryStream ms = new System.IO.MemoryStream();
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter b = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    b.Serialize(ms, value.SourceTag);
                    ms.Flush();
                    // GetBuffer returns the stream's whole internal buffer, which can be longer
                    // than the written length. Deserialization reads only the serialized graph, so
                    // any extra trailing bytes do not change the value read back.
                    param70.Value = ms.GetBuffer();
                    ms.Close();
                }
                paramArr[17] = param70;
            }
            return paramArr;

        }
        /// <summary>
        /// 获得与传入ID相关的参数
        /// </summary>
        public static IDaParameter GetIdParam(IDao dao, string fieldName, int id)
        {
            // Static and public, so no instance is needed. The caller supplies the column name,
            // which must match the name that follows the token in the placeholder.
            var param = dao.CreateParameter();
            param.DbType = CoreDbType.Int32;
            param.ParameterName = fieldName;
            param.Value = id;
            return param;
        }

        /// <summary>
        /// 模态参数
        /// </summary>
        private IDaParameter[] GetModalParam(IDao dao, int modalId)
        {
            // The view id parameter is always 0; only the modal id varies between calls.
            var paramArr = new IDaParameter[2];
            var param = dao.CreateParameter();
            param.DbType = CoreDbType.Int32;
            param.ParameterName = QueryDragDefineDbConst.qdd_ViewId;
            param.Value = 0;

            paramArr[0] = param;
            var param1 = dao.CreateParameter();
            param1.DbType = CoreDbType.Int32;
            param1.ParameterName = QueryBaseDbConst.qb_ModalId;
            param1.Value = modalId;

            paramArr[1] = param1;
            return paramArr;
        }
        #endregion IQuerySelectItemDAO 成员
    }
}
