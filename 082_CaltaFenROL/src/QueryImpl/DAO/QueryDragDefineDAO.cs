/*
 * Stores and loads drag-item definitions of query blocks in a table whose name QueryTableProvider
 * picks from ParamType. Each public method gets an IDao from QueryTableProvider and builds SQL
 * text that puts the DAO's parameter token before each placeholder name. It passes typed
 * IDaParameter objects whose ParameterName equals that placeholder name. Inserts fill 24 columns
 * through GetInsertParams and draw a sequence id when the object has none. Reads filter by block
 * id, rebuild each row as a QueryDragDefine and attach the owning block's model id. Deletes filter
 * by block id, and title updates filter by view id and drag type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

using CaltaFen.ROL.Definitions;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.DAO;
using static CaltaFen.Nep.AppUtils;
using com.miletra.util;
namespace CaltaFen.ROL.QueryImpl.DAO
{
    /// <summary>
    /// Holds no connection or cached state of its own; the only field is ParamType, and every call
    /// asks QueryTableProvider for a fresh DAO and table name.
    /// </summary>
    public class QueryDragDefineDAO : IQueryDragDefineDAO
    {

        /// <summary>
        /// 查询参数类型（服务端或客户端）
        /// </summary>
        public QueryParamType ParamType { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public QueryDragDefineDAO()
        {
            // The parameterless constructor defaults to the qpt_Prepose table set, so callers that
            // need the other set must use the overload or assign ParamType before calling any
            // method.
            this.ParamType = QueryParamType.qpt_Prepose;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="paramType">查询参数类型（服务端或客户端）
        /// </param>
        public QueryDragDefineDAO(QueryParamType paramType)
        {
            // ParamType stays writable after construction, and GetTableName reads it on each call,
            // so changing it redirects later calls to another table.
            this.ParamType = paramType;
        }

        /// <summary>
        /// 获取表名
        /// </summary>
        /// <returns>表名</returns>
        private string GetTableName()
        {
            // Evaluated per call rather than cached, so the table always follows the current
            // ParamType.
            return QueryTableProvider.GetTableName(QueryTableType.qt_QueryDragDefine, this.ParamType);
        }

        /// <summary>
        /// 插入查询方案
        /// </summary>
        /// <param name="queryDragDefine">查询方案信息表</param>
        /// <returns>新插入的ID</returns>
        public int InsertQueryDragDefine(QueryDragDefine queryDragDefine)
        {
            // Writes use GetDAO while QueryDragDefineByBlockID reads through GetQueryDAO; the
            // parameter token is taken from the same DAO that runs the statement, so the
            // placeholder syntax matches that connection.
            IDao dao = QueryTableProvider.GetDAO();

            // Each placeholder in the SQL is this token followed by the column name, and the
            // matching IDaParameter must carry exactly that column name as ParameterName.
            String token = dao.DatabaseParameterToken;

            // The column list and the value list must keep the same 24 names in the same order,
            // and GetInsertParams must supply one parameter for each name; adding a column means
            // touching all three places.
            StringBuilder sqlIns = new StringBuilder();
            sqlIns.Append(" insert into ");
            sqlIns.Append(this.GetTableName());
            sqlIns.Append("(");
            sqlIns.Append("qdd_id").Append(",");
            sqlIns.Append("qdd_title").Append(",");
            sqlIns.Append("qdd_order").Append(",");
            sqlIns.Append("qdd_ViewId").Append(",");
            sqlIns.Append("qdd_DragType").Append(",");
            sqlIns.Append("qdd_LayoutType").Append(",");
            sqlIns.Append("qdd_RefFieldId").Append(",");
            sqlIns.Append("qdd_RefFields").Append(",");
            sqlIns.Append("qdd_BlockId").Append(",");
            sqlIns.Append("qdd_EnumSplit").Append(",");
            sqlIns.Append("qdd_postpose").Append(",");
            sqlIns.Append("qdd_Prepose").Append(",");
            sqlIns.Append("QDD_ConditionLen").Append(",");
            sqlIns.Append("QDD_ShowSum").Append(",");
            sqlIns.Append("QDD_ShowCodeImp").Append(",");
            sqlIns.Append("QDD_ForwardSum").Append(",");
            sqlIns.Append("QDD_DefaultValue").Append(",");
            sqlIns.Append("QDD_HideDrag").Append(",");
            sqlIns.Append("QDD_LOCKSELECTITEM").Append(",");
			sqlIns.Append("QDD_DIMITEMCOUNT").Append(",");
			sqlIns.Append("QDD_ISHIDDEN").Append(",");
            sqlIns.Append("QDD_ISSHOWDIALOG").Append(",");
            sqlIns.Append("QDD_FormularCondition").Append(",");//公式处理条件
            // The last column takes no trailing comma, so a new column must be added before this
            // line or this line must gain a comma.
            sqlIns.Append("qdd_SelectList").Append("");
           
            sqlIns.Append(")");
            sqlIns.Append(" values ");
            sqlIns.Append("(");
            // Each value placeholder repeats its column name, which also serves as the parameter
            // name set in GetInsertParams.
            sqlIns.Append(token).Append("qdd_id").Append(",");
            sqlIns.Append(token).Append("qdd_title").Append(",");
            sqlIns.Append(token).Append("qdd_order").Append(",");
            sqlIns.Append(token).Append("qdd_ViewId").Append(",");
            sqlIns.Append(token).Append("qdd_DragType").Append(",");
            sqlIns.Append(token).Append("qdd_LayoutType").Append(",");
            sqlIns.Append(token).Append("qdd_RefFieldId").Append(",");
            sqlIns.Append(token).Append("qdd_RefFields").Append(",");
            sqlIns.Append(token).Append("qdd_BlockId").Append(",");
            sqlIns.Append(token).Append("qdd_EnumSplit").Append(",");
            sqlIns.Append(token).Append("qdd_postpose").Append(",");
            sqlIns.Append(token).Append("qdd_Prepose").Append(",");
            sqlIns.Append(token).Append("QDD_ConditionLen").Append(",");
            sqlIns.Append(token).Append("QDD_ShowSum").Append(",");
            sqlIns.Append(token).Append("QDD_ShowCodeImp").Append(",");
            sqlIns.Append(token).Append("QDD_ForwardSum").Append(",");
            sqlIns.Append(token).Append("QDD_DefaultValue").Append(",");
            sqlIns.Append(token).Append("QDD_HideDrag").Append(",");
            sqlIns.Append(token).Append("QDD_LOCKSELECTITEM").Append(",");
            sqlIns.Append(token).Append("QDD_DIMITEMCOUNT").Append(",");
			sqlIns.Append(token).Append("QDD_ISHIDDEN").Append(",");
            sqlIns.Append(token).Append("QDD_ISSHOWDIALOG").Append(",");
            sqlIns.Append(token).Append("QDD_FormularCondition").Append(",");//公式处理条件
            // Closes the value list without a comma, mirroring the last column name above.
            sqlIns.Append(token).Append("qdd_SelectList").Append("");            
            sqlIns.Append(")");

            // An Id of zero or below means the caller did not choose one; e.g. Id 0 is replaced by
            // the next value of the table's sequence, say 57, before the row is written.
            if(queryDragDefine.Id <= 0)
            {
                // The new id is written back into the caller's object, so the caller sees it even
                // without using the return value.
                queryDragDefine.Id =
                    QueryTableProvider.GetSeqValueForNextEx(QueryTableType.qt_QueryDragDefine);
            }

            // Parameters are built only after the id is settled, so the qdd_id parameter carries
            // the sequence value rather than the original zero.
            dao.ExecuteNonQuery(sqlIns.ToString(), this.GetInsertParams(dao, queryDragDefine));

            // Returns the id actually stored: either the caller's positive id or the one just
            // drawn from the sequence.
            return queryDragDefine.Id;
        }

        /// <summary>
        /// 根据区块ID删除
        /// </summary>
        /// <param name="blockId">区块ID</param>
        public void DeleteQueryDragDefineByBlockID(int blockId)
        {
            // Removes every drag definition whose qdd_BlockId equals the given id; rows of other
            // blocks are untouched.
            IDao dao = QueryTableProvider.GetDAO();

            String token = dao.DatabaseParameterToken;

            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ");
            sql.Append(this.GetTableName());
            sql.Append(" where ");
            sql.Append("qdd_BlockId").Append("=");
            sql.Append(token).Append("qdd_BlockId");

            // Shares GetBlockIDParam with the read method, so both bind the same parameter name,
            // qdd_BlockId.
            IDaParameter param = this.GetBlockIDParam(dao, blockId);

            /*执行*/
            dao.ExecuteNonQuery(sql.ToString(), param);
        }

        /// <summary>
        /// 根据区块ID查询查询方案
        /// </summary>
        /// <param name="blockID">区块ID</param>
        /// <returns>对象数组</returns>
        public List<QueryDragDefine> QueryDragDefineByBlockID(int blockID)
        {
            List<QueryDragDefine> queryDragDefines = new List<QueryDragDefine>();

            // Reads go through GetQueryDAO rather than the GetDAO used for inserts, deletes and
            // updates.
            IDao dao = QueryTableProvider.GetQueryDAO();

            String token = dao.DatabaseParameterToken;

            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            // Selects every column and then reads each by name below, so column order in the table
            // does not matter, but every column read below must exist.
            sql.Append("*");
            sql.Append(" from ");
            sql.Append(this.GetTableName());
            sql.Append(" where ");
            sql.Append("qdd_BlockId").Append("=");
            sql.Append(token).Append("qdd_BlockId");
            //排序
            sql.Append(" order by ").Append("qdd_id");

            // The block is looked up once before reading rows, so all rows share one model id
            // instead of one lookup per row.
            IQueryBlockDAO queryBlockDAO = QueryDAOFactory.NewQueryBlockDAOInstance();
            int modelId = 0;
            // A block id of zero or below skips the lookup and leaves modelId at 0.
            if (blockID > 0)
            {


                IQueryBlock queryBlock = queryBlockDAO.QueryQueryBlockByID(blockID);
                // When no block is found the model id falls back to 0 rather than failing.
                modelId = queryBlock != null ? queryBlock.ModalId : 0;
            }

            // The using block disposes the reader even if a parse below throws for a malformed
            // row.
            using (IDataReader reader = dao.ExecuteReader(sql.ToString(), this.GetBlockIDParam(dao, blockID)))
            {
                while (reader.Read())
                {
                    QueryDragDefine queryDragDefine = new QueryDragDefine();
                    // DragType and LayoutType are parsed without an empty check, so an empty or
                    // non-numeric value in these columns makes int.Parse throw and ends the whole
                    // read.
                    queryDragDefine.DragType = (QueryDragType)int.Parse(reader["qdd_DragType"].ToString());
                    queryDragDefine.LayoutType = (QueryLayoutType)int.Parse(reader["qdd_LayoutType"].ToString());
                    // Order is read back as stored, but insert never uses this property; it writes
                    // a freshly generated order string instead.
                    queryDragDefine.Order = reader["qdd_order"].ToString();
                    queryDragDefine.Title = reader["qdd_title"].ToString();
                    // Reverses the ';' join done on insert; e.g. "a;b" becomes ["a","b"], while an
                    // empty value yields one empty string, not an empty array.
                    queryDragDefine.SelectList = reader["qdd_SelectList"].ToString().Split(new char[] { ';' });
                    
                    // The value is parsed whenever this check passes, so an empty value here still
                    // reaches int.Parse.
                    if (reader["qdd_BlockId"] != null)
                    {
                        queryDragDefine.BlockId = int.Parse(reader["qdd_BlockId"].ToString());
                    }
                    if (reader["qdd_id"] != null)
                    {
                        queryDragDefine.Id = int.Parse(reader["qdd_id"].ToString());
                    }
                    // ViewId and RefFieldId are parsed only when the text is non-empty; otherwise
                    // the object keeps its default value for them.
                    if (reader["qdd_ViewId"] != null && reader["qdd_ViewId"].ToString() != "")
                    {
                        queryDragDefine.ViewId = int.Parse(reader["qdd_ViewId"].ToString());
                    }
                    if (reader["qdd_RefFieldId"] != null && reader["qdd_RefFieldId"].ToString() != "")
                    {
                        queryDragDefine.RefFieldId = int.Parse(reader["qdd_RefFieldId"].ToString());
                    }
                    queryDragDefine.RefFields = reader["qdd_RefFields"].ToString();
                    // EnumSplit is stored as text of a boolean, so Convert.ToBoolean expects
                    // "True" or "False"; any other text throws FormatException.
                    queryDragDefine.EnumSplit = Convert.ToBoolean(reader["qdd_EnumSplit"].ToString());
                    // Prepose and postpose are read as numbers and cast to their enums, matching
                    // the Convert.ToInt32 used when they are written.
                    queryDragDefine.Prepose = (QueryPreposeType)Convert.ToInt32(reader["qdd_Prepose"].ToString());
                    queryDragDefine.postpose = (QueryPostposeType)Convert.ToInt32(reader["qdd_postpose"].ToString());
                    // ConditionLen is optional; an empty value leaves the object's default length.
                    if (reader["QDD_ConditionLen"] != null && reader["QDD_ConditionLen"].ToString() != "")
                    {
                        queryDragDefine.ConditionLen = Convert.ToInt32(reader["QDD_ConditionLen"].ToString());
                    }
                    if (reader["QDD_ShowSum"] != null && reader["QDD_ShowSum"].ToString() != "")
                    {
                        // Flags such as ShowSum are stored as integers; e.g. "1" or "2" becomes
                        // true and "0" becomes false, matching Convert.ToInt32 of a bool on write.
                        queryDragDefine.ShowSum = Convert.ToBoolean(int.Parse(reader["QDD_ShowSum"].ToString()));
                    }

                    if (reader["QDD_ShowCodeImp"] != null && reader["QDD_ShowCodeImp"].ToString() != "")
                    {
                        // The stored integer is cast straight to DataLinkEnumStyle; values outside
                        // the enum still cast without error.
                        queryDragDefine.ShowCodeImp = (DataLinkEnumStyle)(Convert.ToInt32(reader["QDD_ShowCodeImp"].ToString()));
                    }
                    else
                    {
                        // An empty ShowCodeImp column means code display, so rows written without
                        // this value read back as des_code.
                        queryDragDefine.ShowCodeImp = DataLinkEnumStyle.des_code;
                    }

                    if (reader["QDD_ForwardSum"] != null && reader["QDD_ForwardSum"].ToString() != "")
                    {
                        queryDragDefine.ForwardSum = Convert.ToBoolean(int.Parse(reader["QDD_ForwardSum"].ToString()));
                    }
                    // DefaultValue is copied as text with no empty check; a database null becomes
                    // an empty string.
                    queryDragDefine.DefaultValue = reader["QDD_DefaultValue"].ToString();
                    if (reader["QDD_HideDrag"] != null && reader["QDD_HideDrag"].ToString() != "")
                    {
                        queryDragDefine.HideDrag = Convert.ToBoolean(int.Parse(reader["QDD_HideDrag"].ToString()));
                    }
                    if (reader["QDD_LOCKSELECTITEM"] != null && reader["QDD_LOCKSELECTITEM"].ToString() != "")
                    {
                        queryDragDefine.LockSelectItem = Convert.ToBoolean(int.Parse(reader["QDD_LOCKSELECTITEM"].ToString()));
                    }
                    if (reader["QDD_DIMITEMCOUNT"] != null && reader["QDD_DIMITEMCOUNT"].ToString() != "")
                    {
                        // DimItemCount is a plain integer, not a flag, so it is parsed directly
                        // rather than turned into a bool.
                        queryDragDefine.DimItemCount = Int32.Parse(reader["QDD_DIMITEMCOUNT"].ToString());
                    }
                    if (reader["QDD_ISHIDDEN"] != null && reader["QDD_ISHIDDEN"].ToString() != "")
                    {
                        queryDragDefine.IsHidden = Convert.ToBoolean(int.Parse(reader["QDD_ISHIDDEN"].ToString()));
                    }
                    if (reader["QDD_ISSHOWDIALOG"] != null && reader["QDD_ISSHOWDIALOG"].ToString() != "")
                    {
                        queryDragDefine.IsShowDialog = Convert.ToBoolean(int.Parse(reader["QDD_ISSHOWDIALOG"].ToString()));
                    }
                    // FormularCondition is copied as text, so an unset value reads back as an
                    // empty string.
                    if (reader["QDD_FormularCondition"] != null)
                    {
                        queryDragDefine.FormularCondition = reader["QDD_FormularCondition"].ToString();
                    }
                    // The block's model id is attached only to rows that belong to a positive
                    // block id; other rows keep their default ModelId.
                    if (queryDragDefine.BlockId > 0)
                    {
                        queryDragDefine.ModelId = modelId;
                    }
                    queryDragDefines.Add(queryDragDefine);
                }
            }

            // Returns an empty list, not null, when no row matches.
            return queryDragDefines;
        }

        /// <summary>
        /// Renames every definition that has the given view id and drag type, for example after a
        /// view's caliber title changes; no other column is touched.
        /// </summary>
        public void UpdateQueryDragDefineByCaliber(int viewID, QueryDragType type, string title)
        {
            IDao dao = QueryTableProvider.GetDAO();

            String token = dao.DatabaseParameterToken;

            StringBuilder sql = new StringBuilder();
            sql.Append(" update ");
            sql.Append(this.GetTableName());
            sql.Append(" set ");
            sql.Append("qdd_title").Append("=");
            sql.Append(token).Append("qdd_title");

            sql.Append(" where ");
            sql.Append("qdd_ViewId").Append("=");
            sql.Append(token).Append("qdd_ViewId");
            sql.Append(" and ");
            sql.Append("qdd_DragType").Append("=");
            sql.Append(token).Append("qdd_DragType");


            


            // Three parameters for the three placeholders: the new title in the SET clause and the
            // two filter values in the WHERE clause.
            IDaParameter[] paramlist = new IDaParameter[3];

            IDaParameter param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qdd_title";
            param.Value =title;
            paramlist[0] = param;


            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_ViewId";
            param.Value = viewID;
            paramlist[1] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_DragType";
            // The enum is passed as is under DbType.Int32, the same way GetInsertParams passes
            // DragType, so stored values are the enum's numbers.
            param.Value = type;
            paramlist[2] = param;

            /*执行*/
            dao.ExecuteNonQuery(sql.ToString(), paramlist);
        }

        /// <summary>
        /// Builds one parameter per placeholder in InsertQueryDragDefine; the array order does not
        /// follow the column list, so keep each ParameterName equal to its placeholder name.
        /// </summary>
        private IDaParameter[]  GetInsertParams(IDao dao, QueryDragDefine queryDragDefine)
        {
            // Size 24 matches the 24 columns of the insert, and every slot from 0 to 23 is filled.
            IDaParameter[] paramlist = new IDaParameter[24];
            IDaParameter param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_id";
            param.Value = queryDragDefine.Id;
            paramlist[0] = param;


            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qdd_title";
            param.Value = queryDragDefine.Title;
            paramlist[1] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qdd_order";
            // The order value is always generated here; whatever Order the caller set is ignored
            // on insert.
            param.Value = OrderGenerator.NewStringOrder();
            paramlist[2] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_ViewId";
            param.Value = queryDragDefine.ViewId;
            paramlist[3] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_DragType";
            param.Value = queryDragDefine.DragType;
            paramlist[4] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_LayoutType";
            param.Value = queryDragDefine.LayoutType;
            paramlist[5] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_RefFieldId";
            param.Value = queryDragDefine.RefFieldId;
            paramlist[6] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qdd_RefFields";
            param.Value = queryDragDefine.RefFields;
            paramlist[7] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_BlockId";
            param.Value = queryDragDefine.BlockId;
            paramlist[8] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qdd_EnumSplit";
            // EnumSplit goes in as a bool under DbType.String, and the read side expects the text
            // "True" or "False" back.
            param.Value = queryDragDefine.EnumSplit;
            paramlist[9] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_Prepose";
            // Enums and bools are turned into plain integers here; the read side reverses this
            // with Convert.ToInt32 and Convert.ToBoolean of an int.
            param.Value = Convert.ToInt32(queryDragDefine.Prepose);
            paramlist[10] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_postpose";
            param.Value = Convert.ToInt32(queryDragDefine.postpose);
            paramlist[11] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qdd_SelectList";
            // When SelectList is null the parameter's Value is left unset; otherwise the items are
            // joined with ';', e.g. ["a","b"] gives "a;b".
            if (queryDragDefine.SelectList != null)
            {
                param.Value = string.Join(";", queryDragDefine.SelectList);
            }
            paramlist[12] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_ConditionLen";
            // ConditionLen is run through Convert.ToInt32 so it is written as a plain integer
            // under DbType.Int32.
            param.Value = Convert.ToInt32(queryDragDefine.ConditionLen);
            paramlist[13] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_ShowSum";
            param.Value = Convert.ToInt32(queryDragDefine.ShowSum);
            paramlist[14] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_ShowCodeImp";
            // ShowCodeImp is passed as the enum itself rather than converted, unlike the flag
            // fields around it.
            param.Value = queryDragDefine.ShowCodeImp;
            paramlist[15] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_ForwardSum";
            param.Value = Convert.ToInt32(queryDragDefine.ForwardSum);
            paramlist[16] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "QDD_DefaultValue";
            param.Value = queryDragDefine.DefaultValue;
            paramlist[17] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_HideDrag";
            param.Value = Convert.ToInt32(queryDragDefine.HideDrag);
            paramlist[18] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_LOCKSELECTITEM";
            param.Value = Convert.ToInt32(queryDragDefine.LockSelectItem);
            paramlist[19] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_DIMITEMCOUNT";
            // DimItemCount is already a number and is stored unchanged.
            param.Value = queryDragDefine.DimItemCount;
            paramlist[20] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_ISHIDDEN";
            param.Value = Convert.ToInt32(queryDragDefine.IsHidden);
            paramlist[21] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_ISSHOWDIALOG";
            param.Value = Convert.ToInt32(queryDragDefine.IsShowDialog);
            paramlist[22] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "QDD_FormularCondition";
            // FormularCondition is the last slot, 23, matching the last placeholder before
            // qdd_SelectList in the value list.
            param.Value = queryDragDefine.FormularCondition;
            paramlist[23] = param;

           
            return paramlist;
        }

        /// <summary>
        /// Builds the same 24 named values as GetInsertParams, including a newly generated order
        /// string, but in a different slot order.
        /// </summary>
        private IDaParameter[] GetUpdateParams(IDao dao, QueryDragDefine queryDragDefine)
        {
            // Slots 0 to 23 are all filled, though not in the order of the statements below;
            // placeholders must be matched by ParameterName, not by slot.
            IDaParameter[] paramlist = new IDaParameter[24];
            IDaParameter param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_id";
            param.Value = queryDragDefine.Id;
            paramlist[0] = param;


            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qdd_title";
            param.Value = queryDragDefine.Title;
            paramlist[1] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qdd_order";
            param.Value = OrderGenerator.NewStringOrder();
            paramlist[2] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_ViewId";
            param.Value = queryDragDefine.ViewId;
            paramlist[3] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_LayoutType";
            param.Value = queryDragDefine.LayoutType;
            paramlist[4] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_BlockId";
            param.Value = queryDragDefine.BlockId;
            paramlist[5] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_DragType";
            param.Value = queryDragDefine.DragType;
            paramlist[6] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_RefFieldId";
            param.Value = queryDragDefine.RefFieldId;
            paramlist[7] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qdd_RefFields";
            param.Value = queryDragDefine.RefFields;
            paramlist[8] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qdd_EnumSplit";
            param.Value = queryDragDefine.EnumSplit;
            paramlist[9] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_Prepose";
            param.Value = Convert.ToInt32(queryDragDefine.Prepose);
            paramlist[10] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_postpose";
            param.Value = Convert.ToInt32(queryDragDefine.postpose);
            paramlist[11] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "qdd_SelectList";
            if (queryDragDefine.SelectList != null)
            {
                param.Value = string.Join(";", queryDragDefine.SelectList);
            }
            paramlist[12] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_ConditionLen";
            param.Value = Convert.ToInt32(queryDragDefine.ConditionLen);
            paramlist[13] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_ShowSum";
            param.Value = Convert.ToInt32(queryDragDefine.ShowSum);
            paramlist[14] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_ShowCodeImp";
            param.Value = queryDragDefine.ShowCodeImp;
            paramlist[15] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_ForwardSum";
            param.Value = Convert.ToInt32(queryDragDefine.ForwardSum);
            // ForwardSum takes slot 23, and DefaultValue through FormularCondition take slots 16
            // to 22.
            paramlist[23] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "QDD_DefaultValue";
            param.Value = queryDragDefine.DefaultValue;
            paramlist[16] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_HideDrag";
            param.Value = Convert.ToInt32(queryDragDefine.HideDrag);
            paramlist[17] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_LOCKSELECTITEM";
            param.Value = Convert.ToInt32(queryDragDefine.LockSelectItem);
            paramlist[18] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_DIMITEMCOUNT";
            param.Value = queryDragDefine.DimItemCount;
            paramlist[19] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_ISHIDDEN";
            param.Value = Convert.ToInt32(queryDragDefine.IsHidden);
            paramlist[20] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "QDD_ISSHOWDIALOG";
            param.Value = Convert.ToInt32(queryDragDefine.IsShowDialog);
            paramlist[21] = param;

            param = dao.CreateParameter();
            param.DbType = DbType.String;
            param.ParameterName = "QDD_FormularCondition";
            param.Value = queryDragDefine.FormularCondition;
            paramlist[22] = param;

            return paramlist;
        }

        /// <summary>
        /// A static helper that takes the column name from the caller, so the same integer
        /// parameter can serve any id column.
        /// </summary>
        public static IDaParameter GetQueryDragDefineIdParam(string fieldName, int queryDragDefineID)
        {
            // Unlike the instance helpers, this draws its parameter from the current context's DAO
            // instead of a DAO passed in by the caller.
            IDaParameter param = AppUtils.CurrentContext.Dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = fieldName;
            param.Value = queryDragDefineID;
            return param;
        }

        /// <summary>
        /// Shared by the delete and read methods; its name qdd_BlockId must match the placeholder
        /// both statements build.
        /// </summary>
        private IDaParameter GetBlockIDParam(IDao dao, int blockID)
        {
            IDaParameter param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_BlockId";
            param.Value = blockID;
            return param;
        }

        /// <summary>
        /// Builds an integer parameter named qdd_id, the same name InsertQueryDragDefine uses for
        /// its id placeholder.
        /// </summary>
        private IDaParameter GetDragDefineIDParam(IDao dao, int dragDefineID)
        {
            IDaParameter param = dao.CreateParameter();
            param.DbType = DbType.Int32;
            param.ParameterName = "qdd_id";
            param.Value = dragDefineID;
            return param;
        }
    }
}
