/*
 * Stores, deletes and loads query block records in one table, which QueryTableProvider picks from
 * the block table kind and the QueryParamType set at construction. Inserts build a parameterized
 * statement whose placeholders are the column names behind the DAO's parameter token. When the
 * block has no key, the insert first takes one from a sequence query, then binds the values built
 * by GetAllParams. The two readers select every column, by block id or by model id, and copy each
 * column into a QueryBlock, turning stored integers back into booleans and enums. Binary columns
 * are read in two GetBytes passes, and relation options round-trip through ToString and
 * FromString.
 */
using System;
using System.Text;
using System.Data;
using System.Collections.Generic;
using CaltaFen.Nep.DA;
using static CaltaFen.Nep.AppUtils;
using CaltaFen.Library;
using CaltaFen.ROL.Query.DAO;
using CaltaFen.ROL.Query;

namespace CaltaFen.ROL.QueryImpl.DAO
{
    /// <summary>
    /// Implements IQueryBlockDAO with SQL text built per call. It keeps no connection or reader
    /// between calls; its only state is the table variant in _paramType, and each method gets its
    /// own IDao from QueryTableProvider.
    /// </summary>
    public class QueryBlockDAO : IQueryBlockDAO
    {
        /// <summary>
        /// Chooses the table every statement in this instance targets; being readonly, it cannot
        /// change after construction.
        /// </summary>
        private readonly QueryParamType _paramType;
        /// <summary>
        /// Defaults to the submit variant, so new QueryBlockDAO() works on the same table as new
        /// QueryBlockDAO(QueryParamType.submit).
        /// </summary>
        public QueryBlockDAO()
        {
            _paramType = QueryParamType.submit;
        }
        /// <summary>
        /// Points this instance at whichever table QueryTableProvider maps paramType to.
        /// </summary>
        public QueryBlockDAO(QueryParamType paramType)
        {
            _paramType = paramType;
        }

        /// <summary>
        /// 不同类型，不同的表
        /// </summary>
        /// <returns></returns>
        private string GetTableName()
        {
            // Looked up on every call rather than cached; each SQL builder in this class appends
            // the result right after insert into, delete from or from.
            return QueryTableProvider.GetTableName(QueryTableType.qt_QueryBlock, this._paramType);
        }

        /// <summary>
        /// Writes one block as a new row and returns its key. A zero or negative BlockId is
        /// replaced by a sequence value, and that value is written back into the passed object, so
        /// the caller's block holds the stored id afterwards. A positive BlockId is inserted
        /// unchanged. The argument is cast to QueryBlock, so any other IQueryBlock implementation
        /// throws InvalidCastException here.
        /// </summary>
        public int InsertQueryBlock(IQueryBlock queryblock)
        {
            QueryBlock qBlock = (QueryBlock)queryblock;
            // Taken from GetQueryDAO, while the delete and select methods use GetDAO.
            IDao dao = QueryTableProvider.GetQueryDAO();

            // Prepended to each placeholder name below, so the qb_BlockID placeholder is this
            // token followed by qb_BlockID. The parameter objects from GetAllParams carry the bare
            // names.
            string prefix = dao.DatabaseParameterToken;

            StringBuilder sql = new StringBuilder();
            sql.Append(" insert into ").Append(GetTableName());
            // The column list here and the value list that follows must stay in step, with 35
            // entries each. Adding a column means adding it here, adding its placeholder, growing
            // the array in GetAllParams and reading it back in both query methods.
            sql.Append("(").Append("qb_BlockID").Append(",").Append("qb_ModalId").Append(",").Append("qb_BlockTitle").Append(",").Append("qb_BlockName").Append(",").Append("qb_BlockCondition").Append(",").Append("qb_PosX").Append(",").Append("qb_PosY").Append(",").Append("qb_Width").Append(",").Append("qb_Hight").Append(",").Append("qb_AutoMake").Append(",").Append("qb_HorzAlign").Append(",").Append("qb_HorzIndent").Append(",").Append("qb_VertAlign").Append(",").Append("qb_OwnerId").Append(",").Append("qb_BlockType").Append(",").Append("QB_ConditionShow").Append(",").Append("QB_AutoRow").Append(",").Append("QB_Distance").Append(",").Append("QB_IsShowPage").Append(",").Append("QB_PageRowCount").Append(",").Append("QB_SortFlag").Append(",").Append("QB_ViewRowCount").Append(",").Append("QB_SHOWSUM").Append(",").Append("QB_SumRange").Append(",").Append("QB_SHOWZERO").Append(",").Append("QB_SHOWLIST").Append(",").Append("qb_griddata").Append(",").Append("qb_relationtype").Append(",").Append("qb_relationoptions").Append(",").Append("qb_mergedirection").Append(",").Append("QD_ISDIALOGVIEW");
            sql.Append(",").Append("qb_BinaryData");
            sql.Append(",").Append("qb_printdata");
            sql.Append(",").Append("qb_iscusttemplate");
            sql.Append(",qb_printlabels");
            sql.Append(")");
            sql.Append(" values ");
            // Each placeholder reuses its column's exact spelling, mixed casing included
            // (qb_Hight, QB_ConditionShow, QD_ISDIALOGVIEW). Keep it identical to the
            // ParameterName set in GetAllParams.
            sql.Append("(").Append(prefix).Append("qb_BlockID").Append(",").Append(prefix).Append("qb_ModalId").Append(",").Append(prefix).Append("qb_BlockTitle").Append(",").Append(prefix).Append("qb_BlockName").Append(",").Append(prefix).Append("qb_BlockCondition").Append(",").Append(prefix).Append("qb_PosX").Append(",").Append(prefix).Append("qb_PosY").Append(",").Append(prefix).Append("qb_Width").Append(",").Append(prefix).Append("qb_Hight").Append(",").Append(prefix).Append("qb_AutoMake").Append(",").Append(prefix).Append("qb_HorzAlign").Append(",").Append(prefix).Append("qb_HorzIndent").Append(",").Append(prefix).Append("qb_VertAlign").Append(",").Append(prefix).Append("qb_OwnerId").Append(",").Append(prefix).Append("qb_BlockType").Append(",").Append(prefix).Append("QB_ConditionShow").Append(",").Append(prefix).Append("QB_AutoRow").Append(",").Append(prefix).Append("QB_Distance").Append(",").Append(prefix).Append("QB_IsShowPage").Append(",").Append(prefix).Append("QB_PageRowCount").Append(",").Append(prefix).Append("QB_SortFlag").Append(",").Append(prefix).Append("QB_ViewRowCount").Append(",").Append(prefix).Append("QB_SHOWSUM").Append(",").Append(prefix).Append("QB_SumRange").Append(",").Append(prefix).Append("QB_SHOWZERO").Append(",").Append(prefix).Append("QB_SHOWLIST").Append(",").Append(prefix).Append("qb_griddata").Append(",").Append(prefix).Append("qb_relationtype").Append(",").Append(prefix).Append("qb_relationoptions").Append(",").Append(prefix).Append("qb_mergedirection").Append(",").Append(prefix).Append("QD_ISDIALOGVIEW");
            sql.Append(",").Append(prefix).Append("qb_BinaryData");
            sql.Append(",").Append(prefix).Append("qb_printdata");
            sql.Append(",").Append(prefix).Append("qb_iscusttemplate");
            sql.Append(",").Append(prefix).Append("qb_printlabels");
            sql.Append(")");

            // The key must be set before GetAllParams runs, because parameter 0 reads
            // qBlock.BlockId. The scalar goes through its string form, so a sequence result of 57
            // becomes BlockId 57. A value outside Int32 range makes int.Parse throw before the
            // insert executes.
            if (qBlock.BlockId <= 0)
            {
                object cValue = dao.ExecuteScalar(QueryTableProvider.GetSqlForCurSeq(QueryTableType.qt_QueryBlock));
                qBlock.BlockId = int.Parse(cValue.ToString());
            }
            // The statement's result is discarded; the method reports only the key.
            dao.ExecuteNonQuery(sql.ToString(), GetAllParams(dao, qBlock));
            return qBlock.BlockId;
        }


        /// <summary>
        /// Removes the row whose qb_BlockID equals queryBlockID. An id with no row matches nothing,
        /// and because the statement's result is discarded, the caller gets no signal either way.
        /// </summary>
        public void DeleteQueryBlockByID(int queryBlockID)
        {
            IDao dao = QueryTableProvider.GetDAO();

            string prefix = dao.DatabaseParameterToken;

            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ").Append(GetTableName());
            sql.Append(" where ").Append("qb_BlockID").Append("=");
            sql.Append(prefix).Append("qb_BlockID");
            // GetIdParams supplies the single qb_BlockID parameter that the where clause's
            // placeholder expects.
            dao.ExecuteNonQuery(sql.ToString(), GetIdParams(dao, queryBlockID));
        }

        #region 获取对象

        /// <summary>
        /// 根据id查询查询块对象
        /// </summary>
        /// <param name="queryBlockID"></param>
        /// <returns></returns>
        public IQueryBlock QueryQueryBlockByID(int queryBlockID)
        {
            // Stays null when no row matches, so an unknown id yields null rather than an empty
            // block.
            IQueryBlock queryBlock = null;
            IDao dao = QueryTableProvider.GetDAO();

            string prefix = dao.DatabaseParameterToken;

            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("*");
            sql.Append(" from ").Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qb_BlockID").Append("=");
            sql.Append(prefix).Append("qb_BlockID");
            // The using block disposes the reader even when a conversion inside the loop throws.
            using (IDataReader dataRd = dao.ExecuteReader(sql.ToString(), GetIdParams(dao, queryBlockID)))
            {
                // Each matching row builds a fresh object and replaces queryBlock, so if several
                // rows shared the id, the last one read is returned.
                while (dataRd.Read())
                {
                    queryBlock = new QueryBlock();
                    queryBlock.BlockTitle = dataRd["qb_BlockTitle"].ToString();
                    queryBlock.BlockName = dataRd["qb_BlockName"].ToString();
                    queryBlock.BlockCondition = dataRd["qb_BlockCondition"].ToString();
                    // Any positive stored value counts as true: 1 or 2 give true, 0 gives false.
                    queryBlock.AutoMake = int.Parse(dataRd["qb_AutoMake"].ToString()) > 0;
                    // Alignment codes are parsed as byte, so only stored values from 0 to 255
                    // convert. GetAllParams writes them as Int32 from the same enums.
                    queryBlock.HorzAlign = (QueryHorzAlign)byte.Parse(dataRd["qb_HorzAlign"].ToString());
                    queryBlock.VertAlign = (QueryVertAlign)byte.Parse(dataRd["qb_VertAlign"].ToString());
                    queryBlock.PrintData = dataRd["qb_printdata"].ToString();
                    queryBlock.PrintLabels = dataRd["qb_printlabels"].ToString();
                    // Any nonzero value turns the flag on; GetAllParams writes it as Int16 1 or 0.
                    if (dataRd["qb_iscusttemplate"] != null) queryBlock.IsCustTemplate = (short.Parse(dataRd["qb_iscusttemplate"].ToString()) == 0 ? false : true);

                    // The raw value goes through Convert.ToInt32 and then Convert.ToBoolean, so
                    // nonzero gives true and 0 gives false.
                    if (dataRd["QB_AutoRow"] != null) queryBlock.AutoRow = Convert.ToBoolean(Convert.ToInt32(dataRd["QB_AutoRow"]));

                    // Binary columns are read in two passes. GetBytes with a null buffer returns
                    // the field's full length, and an array of that size is then filled from
                    // offset 0. For a 120-byte value, the first call returns 120, a 120-byte array
                    // is allocated, and the second call copies all 120 bytes.
                    int bdIndex = dataRd.GetOrdinal("qb_BinaryData");
                    // A database NULL arrives as DBNull, whose string form is empty, so this test
                    // skips NULL columns and BinaryData keeps whatever the new QueryBlock starts
                    // with.
                    if (!string.IsNullOrEmpty(dataRd["qb_BinaryData"].ToString()) && dataRd["qb_BinaryData"].ToString().Length > 0)
                    {
                        byte[] btTemp = null;
                        long liReturn = 0;
                        liReturn = dataRd.GetBytes(bdIndex, 0, btTemp, 0, 1);
                        // A zero-length value leaves BinaryData unset instead of assigning an
                        // empty array.
                        if (liReturn >= 1)
                        {
                            btTemp = new byte[liReturn];
                            dataRd.GetBytes(bdIndex, 0, btTemp, 0, (int)liReturn);
                            queryBlock.BinaryData = btTemp;
                        }
                    }

                    // Distance, page row count and the other integer columns are parsed from their
                    // string form, so each must hold plain integer text.
                    if (dataRd["QB_Distance"] != null) queryBlock.Distance = int.Parse(dataRd["QB_Distance"].ToString());

                    if (dataRd["QB_ConditionShow"] != null) queryBlock.ConditionShow = (QueryConditionShowType)int.Parse(dataRd["QB_ConditionShow"].ToString());

                    if (dataRd["QB_IsShowPage"] != null) queryBlock.IsShowPage = Convert.ToBoolean(Convert.ToInt32(dataRd["QB_IsShowPage"]));

                    if (dataRd["QB_PageRowCount"] != null) queryBlock.PageRowCount = int.Parse(dataRd["QB_PageRowCount"].ToString());

                    if (dataRd["qb_BlockType"] != null) queryBlock.BlockType = dataRd["qb_BlockType"].ToString();

                    if (dataRd["qb_HorzAlign"] != null) queryBlock.HorzIndent = int.Parse(dataRd["qb_HorzIndent"].ToString());

                    // Grid data uses the same two-pass read, but the bytes go to SetGridData, the
                    // counterpart of the GetGridData call made on insert.
                    int bdIndex3 = dataRd.GetOrdinal("qb_griddata");
                    if (!string.IsNullOrEmpty(dataRd["qb_griddata"].ToString()) && dataRd["qb_griddata"].ToString().Length > 0)
                    {
                        byte[] btTemp = null;
                        long liReturn = 0;
                        liReturn = dataRd.GetBytes(bdIndex3, 0, btTemp, 0, 1);
                        if (liReturn >= 1)
                        {
                            btTemp = new byte[liReturn];
                            dataRd.GetBytes(bdIndex3, 0, btTemp, 0, (int)liReturn);
                            queryBlock.SetGridData(btTemp);
                        }
                    }
                    if (dataRd["qb_relationtype"] != null) queryBlock.RelationType = (BlockRelationType)int.Parse(dataRd["qb_relationtype"].ToString());
                    // Relation options are stored as text; FromString rebuilds the object that
                    // GetAllParams serialized with ToString.
                    if (dataRd["qb_relationoptions"] != null) queryBlock.RelationOptions = RelationOptions.FromString(dataRd["qb_relationoptions"].ToString());

                    // The key and model id are read back from their own columns, so the returned
                    // block carries the stored qb_BlockID.
                    if (dataRd["qb_BlockID"] != null) queryBlock.BlockId = int.Parse(dataRd["qb_BlockID"].ToString());

                    if (dataRd["qb_ModalId"] != null) queryBlock.ModalId = int.Parse(dataRd["qb_ModalId"].ToString());

                    if (dataRd["qb_PosX"] != null) queryBlock.PosX = int.Parse(dataRd["qb_PosX"].ToString());

                    if (dataRd["qb_PosY"] != null) queryBlock.PosY = int.Parse(dataRd["qb_PosY"].ToString());

                    if (dataRd["qb_Width"] != null) queryBlock.Width = int.Parse(dataRd["qb_Width"].ToString());

                    if (dataRd["qb_Hight"] != null) queryBlock.Height = int.Parse(dataRd["qb_Hight"].ToString());

                    if (dataRd["qb_OwnerId"] != null) queryBlock.OwnerId = int.Parse(dataRd["qb_OwnerId"].ToString());

                    if (dataRd["QB_SortFlag"] != null) queryBlock.SortFlag = dataRd["QB_SortFlag"].ToString();

                    if (dataRd["QB_ViewRowCount"] != null) queryBlock.ViewRowCount = int.Parse(dataRd["QB_ViewRowCount"].ToString());

                    if (dataRd["QB_SHOWSUM"] != null) queryBlock.ShowSum = Convert.ToBoolean(int.Parse(dataRd["QB_SHOWSUM"].ToString()));

                    if (dataRd["QB_SumRange"] != null) queryBlock.SumRange = dataRd["QB_SumRange"].ToString();

                    if (dataRd["QB_SHOWZERO"] != null) queryBlock.ShowZero = Convert.ToBoolean(int.Parse(dataRd["QB_SHOWZERO"].ToString()));
                    // An empty QB_SHOWLIST string is skipped, leaving ShowList at the value a new
                    // QueryBlock starts with. Any other value is parsed, with nonzero giving true.
                    if (dataRd["QB_SHOWLIST"] != null && dataRd["QB_SHOWLIST"].ToString() != "") queryBlock.ShowList = Convert.ToBoolean(int.Parse(dataRd["QB_SHOWLIST"].ToString()));
                    if (dataRd["qb_mergedirection"] != null) queryBlock.MergeDirection = dataRd["qb_mergedirection"].ToString();
                    // An empty value is parsed as 0, so a blank QD_ISDIALOGVIEW reads as false.
                    // The column is prefixed QD_ rather than QB_ and must be spelled that way in
                    // every statement.
                    if (dataRd["QD_ISDIALOGVIEW"] != null) queryBlock.IsDialogView = Convert.ToBoolean(int.Parse(dataRd["QD_ISDIALOGVIEW"].ToString() == "" ? "0" : dataRd["QD_ISDIALOGVIEW"].ToString()));

                }
            }
            return queryBlock;
        }


        /// <summary>
        /// 获取查询记录块
        /// </summary>
        /// <param name="modalID"></param>
        /// <returns></returns>
        public List<IQueryBlock> QueryQueryBlockByModalID(int modalID)
        {
            // Returned empty, not null, when the model has no blocks.
            List<IQueryBlock> retList = new List<IQueryBlock>();
            IDao dao = QueryTableProvider.GetDAO();

            string prefix = dao.DatabaseParameterToken;

            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append("*");
            sql.Append(" from ").Append(GetTableName());
            sql.Append(" where ");
            sql.Append("qb_ModalId").Append("=");
            sql.Append(prefix).Append("qb_ModalId");
            // Rows come back in ascending qb_BlockID order, which fixes the order of the returned
            // list.
            sql.Append(" order by ").Append("qb_BlockID");

            using (IDataReader dataRd = dao.ExecuteReader(sql.ToString(), GetModalIdParams(dao, modalID)))
            {
                while (dataRd.Read())
                {
                    // A new object per row keeps the list entries independent. The field mapping
                    // matches QueryQueryBlockByID, with the same conversions and the same two-pass
                    // binary reads.
                    IQueryBlock queryBlock = new QueryBlock();
                    queryBlock.BlockTitle = dataRd["qb_BlockTitle"].ToString();
                    queryBlock.BlockName = dataRd["qb_BlockName"].ToString();
                    queryBlock.BlockCondition = dataRd["qb_BlockCondition"].ToString();
                    queryBlock.AutoMake = int.Parse(dataRd["qb_AutoMake"].ToString()) > 0;
                    queryBlock.PrintData = dataRd["qb_printdata"].ToString();
                    queryBlock.PrintLabels = dataRd["qb_printlabels"].ToString();
                    if (dataRd["qb_iscusttemplate"] != null) queryBlock.IsCustTemplate = (short.Parse(dataRd["qb_iscusttemplate"].ToString()) == 0 ? false : true);

                    int bdIndex = dataRd.GetOrdinal("qb_BinaryData");
                    if (!string.IsNullOrEmpty(dataRd["qb_BinaryData"].ToString()) && dataRd["qb_BinaryData"].ToString().Length > 0)
                    {
                        byte[] btTemp = null;
                        long liReturn = 0;
                        liReturn = dataRd.GetBytes(bdIndex, 0, btTemp, 0, 1);
                        if (liReturn >= 1)
                        {
                            btTemp = new byte[liReturn];
                            dataRd.GetBytes(bdIndex, 0, btTemp, 0, (int)liReturn);
                            queryBlock.BinaryData = btTemp;
                        }
                    }


                    // Parsed as byte with no guard, so a stored code outside 0 to 255 throws
                    // OverflowException and aborts the whole list.
                    queryBlock.HorzAlign = (QueryHorzAlign)byte.Parse(dataRd["qb_HorzAlign"].ToString());
                    queryBlock.VertAlign = (QueryVertAlign)byte.Parse(dataRd["qb_VertAlign"].ToString());
                    if (dataRd["qb_BlockType"] != null) queryBlock.BlockType = dataRd["qb_BlockType"].ToString();
                    int bdIndex3 = dataRd.GetOrdinal("qb_griddata");
                    if (!string.IsNullOrEmpty(dataRd["qb_griddata"].ToString()) && dataRd["qb_griddata"].ToString().Length > 0)
                    {
                        byte[] btTemp = null;
                        long liReturn = 0;
                        liReturn = dataRd.GetBytes(bdIndex3, 0, btTemp, 0, 1);
                        if (liReturn >= 1)
                        {
                            btTemp = new byte[liReturn];
                            dataRd.GetBytes(bdIndex3, 0, btTemp, 0, (int)liReturn);
                            queryBlock.SetGridData(btTemp);
                        }
                    }

                    // GetAllParams binds the enum itself under DbType.Int32; here its integer text
                    // is parsed and cast back to BlockRelationType.
                    queryBlock.RelationType = (BlockRelationType)int.Parse(dataRd["qb_relationtype"].ToString());
                    if (dataRd["qb_relationoptions"] != null) queryBlock.RelationOptions = RelationOptions.FromString(dataRd["qb_relationoptions"].ToString());

                    if (dataRd["qb_HorzAlign"] != null) queryBlock.HorzIndent = int.Parse(dataRd["qb_HorzIndent"].ToString());
                    if (dataRd["qb_BlockID"] != null) queryBlock.BlockId = int.Parse(dataRd["qb_BlockID"].ToString());
                    if (dataRd["qb_ModalId"] != null) queryBlock.ModalId = int.Parse(dataRd["qb_ModalId"].ToString());
                    if (dataRd["qb_PosX"] != null) queryBlock.PosX = int.Parse(dataRd["qb_PosX"].ToString());
                    if (dataRd["qb_PosY"] != null) queryBlock.PosY = int.Parse(dataRd["qb_PosY"].ToString());
                    if (dataRd["qb_Width"] != null) queryBlock.Width = int.Parse(dataRd["qb_Width"].ToString());
                    if (dataRd["qb_Hight"] != null) queryBlock.Height = int.Parse(dataRd["qb_Hight"].ToString());
                    if (dataRd["qb_OwnerId"] != null) queryBlock.OwnerId = int.Parse(dataRd["qb_OwnerId"].ToString());

                    //查询块属性
                    if (dataRd["QB_AutoRow"] != null) queryBlock.AutoRow = Convert.ToBoolean(int.Parse(dataRd["QB_AutoRow"].ToString()));
                    if (dataRd["QB_Distance"] != null) queryBlock.Distance = int.Parse(dataRd["QB_Distance"].ToString());
                    if (dataRd["QB_ConditionShow"] != null) queryBlock.ConditionShow = (QueryConditionShowType)int.Parse(dataRd["QB_ConditionShow"].ToString());
                    // The flags in this group are written as Int32 1 or 0 by GetAllParams and read
                    // back with nonzero meaning true.
                    if (dataRd["QB_IsShowPage"] != null) queryBlock.IsShowPage = Convert.ToBoolean(int.Parse(dataRd["QB_IsShowPage"].ToString()));
                    if (dataRd["QB_PageRowCount"] != null) queryBlock.PageRowCount = int.Parse(dataRd["QB_PageRowCount"].ToString());
                    if (dataRd["QB_SortFlag"] != null) queryBlock.SortFlag = dataRd["QB_SortFlag"].ToString();
                    if (dataRd["QB_ViewRowCount"] != null) queryBlock.ViewRowCount = int.Parse(dataRd["QB_ViewRowCount"].ToString());
                    if (dataRd["QB_SHOWSUM"] != null) queryBlock.ShowSum = Convert.ToBoolean(int.Parse(dataRd["QB_SHOWSUM"].ToString()));
                    if (dataRd["QB_SumRange"] != null) queryBlock.SumRange = dataRd["QB_SumRange"].ToString();
                    if (dataRd["QB_SHOWZERO"] != null) queryBlock.ShowZero = Convert.ToBoolean(int.Parse(dataRd["QB_SHOWZERO"].ToString()));
                    if (dataRd["QB_SHOWLIST"] != null && dataRd["QB_SHOWLIST"].ToString() != "") queryBlock.ShowList = Convert.ToBoolean(int.Parse(dataRd["QB_SHOWLIST"].ToString()));
                    if (dataRd["qb_mergedirection"] != null) queryBlock.MergeDirection = dataRd["qb_mergedirection"].ToString();
                    if (dataRd["QD_ISDIALOGVIEW"] != null) queryBlock.IsDialogView = Convert.ToBoolean(int.Parse(dataRd["QD_ISDIALOGVIEW"].ToString() == "" ? "0" : dataRd["QD_ISDIALOGVIEW"].ToString()));
                    // The block is added only after every column is mapped. A conversion exception
                    // part-way through a row leaves that row out and propagates after the using
                    // block disposes the reader.
                    retList.Add(queryBlock);
                }
            }
            return retList;
        }
        #endregion
        #region 获取参数

        /// <summary>
        /// 返回对象属性值
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="qBlock"></param>
        /// <returns></returns>
        private IDaParameter[] GetAllParams(IDao dao, QueryBlock qBlock)
        {
            // Sized to exactly 35, one parameter per column in the insert. The indexes do not
            // follow the column order: qb_BinaryData is index 15 but the 32nd column, and
            // QB_SHOWLIST is index 34 but the 26th. The insert therefore depends on each name
            // matching its placeholder. Adding a parameter without growing the array throws
            // IndexOutOfRangeException.
            IDaParameter[] daParams = new IDaParameter[35];
            IDaParameter idParam = dao.CreateParameter();
            idParam.DbType = DbType.Int32;
            idParam.ParameterName = "qb_BlockID";
            // Carries the key that InsertQueryBlock may have just taken from the sequence.
            idParam.Value = qBlock.BlockId;
            daParams[0] = idParam;

            IDaParameter moalIdParam = dao.CreateParameter();
            moalIdParam.DbType = DbType.Int32;
            moalIdParam.ParameterName = "qb_ModalId";
            moalIdParam.Value = qBlock.ModalId;
            daParams[1] = moalIdParam;

            IDaParameter blockTitleParam = dao.CreateParameter();
            blockTitleParam.DbType = DbType.String;
            blockTitleParam.ParameterName = "qb_BlockTitle";
            blockTitleParam.Value = qBlock.BlockTitle;
            daParams[2] = blockTitleParam;

            IDaParameter blockNameParam = dao.CreateParameter();
            blockNameParam.DbType = DbType.String;
            blockNameParam.ParameterName = "qb_BlockName";
            blockNameParam.Value = qBlock.BlockName;
            daParams[3] = blockNameParam;

            IDaParameter blockCondParam = dao.CreateParameter();
            blockCondParam.DbType = DbType.String;
            blockCondParam.ParameterName = "qb_BlockCondition";
            blockCondParam.Value = qBlock.BlockCondition;
            daParams[4] = blockCondParam;

            IDaParameter posXParam = dao.CreateParameter();
            posXParam.DbType = DbType.Int32;
            posXParam.ParameterName = "qb_PosX";
            posXParam.Value = qBlock.PosX;
            daParams[5] = posXParam;

            IDaParameter posYParam = dao.CreateParameter();
            posYParam.DbType = DbType.Int32;
            posYParam.ParameterName = "qb_PosY";
            posYParam.Value = qBlock.PosY;
            daParams[6] = posYParam;

            IDaParameter widthParam = dao.CreateParameter();
            widthParam.DbType = DbType.Int32;
            widthParam.ParameterName = "qb_Width";
            widthParam.Value = qBlock.Width;
            daParams[7] = widthParam;

            IDaParameter heightParam = dao.CreateParameter();
            heightParam.DbType = DbType.Int32;
            heightParam.ParameterName = "qb_Hight";
            heightParam.Value = qBlock.Height;
            daParams[8] = heightParam;

            IDaParameter autoMakeParam = dao.CreateParameter();
            autoMakeParam.DbType = DbType.Int32;
            autoMakeParam.ParameterName = "qb_AutoMake";
            // Booleans are written as Int32 through Convert.ToInt32, so true becomes 1 and false
            // 0. The readers turn them back with nonzero meaning true.
            autoMakeParam.Value = Convert.ToInt32(qBlock.AutoMake);
            daParams[9] = autoMakeParam;

            IDaParameter horzAlignParam = dao.CreateParameter();
            horzAlignParam.DbType = DbType.Int32;
            horzAlignParam.ParameterName = "qb_HorzAlign";
            // Enum values are bound as their integer codes; both query methods parse them back as
            // byte.
            horzAlignParam.Value = Convert.ToInt32(qBlock.HorzAlign);
            daParams[10] = horzAlignParam;

            IDaParameter horzIndentParam = dao.CreateParameter();
            horzIndentParam.DbType = DbType.Int32;
            horzIndentParam.ParameterName = "qb_HorzIndent";
            horzIndentParam.Value = qBlock.HorzIndent;
            daParams[11] = horzIndentParam;

            IDaParameter vertAlignParam = dao.CreateParameter();
            vertAlignParam.DbType = DbType.Int32;
            vertAlignParam.ParameterName = "qb_VertAlign";
            vertAlignParam.Value = Convert.ToInt32(qBlock.VertAlign);
            daParams[12] = vertAlignParam;

            IDaParameter ownerIDParam = dao.CreateParameter();
            ownerIDParam.DbType = DbType.Int32;
            ownerIDParam.ParameterName = "qb_OwnerId";
            ownerIDParam.Value = qBlock.OwnerId;
            daParams[13] = ownerIDParam;

            IDaParameter blockTypeParam = dao.CreateParameter();
            blockTypeParam.DbType = DbType.String;
            blockTypeParam.ParameterName = "qb_BlockType";
            blockTypeParam.Value = qBlock.BlockType;
            daParams[14] = blockTypeParam;

            IDaParameter binaryDataParam = dao.CreateParameter();
            binaryDataParam.DbType = System.Data.DbType.Binary;
            binaryDataParam.ParameterName = "qb_BinaryData";
            // The byte array is bound unchanged under DbType.Binary; the readers restore it with
            // the two-pass GetBytes read.
            binaryDataParam.Value = qBlock.BinaryData;
            daParams[15] = binaryDataParam;

            IDaParameter QB_ConditionShowParam = dao.CreateParameter();
            QB_ConditionShowParam.DbType = DbType.Int32;
            QB_ConditionShowParam.ParameterName = "QB_ConditionShow";
            QB_ConditionShowParam.Value = Convert.ToInt32(qBlock.ConditionShow);
            daParams[16] = QB_ConditionShowParam;

            IDaParameter QB_AutoRowParam = dao.CreateParameter();
            QB_AutoRowParam.DbType = DbType.Int32;
            QB_AutoRowParam.ParameterName = "QB_AutoRow";
            QB_AutoRowParam.Value = Convert.ToInt32(qBlock.AutoRow);
            daParams[17] = QB_AutoRowParam;

            IDaParameter QB_DistanceParam = dao.CreateParameter();
            QB_DistanceParam.DbType = DbType.Int32;
            QB_DistanceParam.ParameterName = "QB_Distance";
            QB_DistanceParam.Value = qBlock.Distance;
            daParams[18] = QB_DistanceParam;

            IDaParameter QB_IsShowPageParam = dao.CreateParameter();
            QB_IsShowPageParam.DbType = DbType.Int32;
            QB_IsShowPageParam.ParameterName = "QB_IsShowPage";
            QB_IsShowPageParam.Value = Convert.ToInt32(qBlock.IsShowPage);
            daParams[19] = QB_IsShowPageParam;

            IDaParameter QB_PageRowCountParam = dao.CreateParameter();
            QB_PageRowCountParam.DbType = DbType.Int32;
            QB_PageRowCountParam.ParameterName = "QB_PageRowCount";
            QB_PageRowCountParam.Value = qBlock.PageRowCount;
            daParams[20] = QB_PageRowCountParam;

            IDaParameter QB_SortFlagParam = dao.CreateParameter();
            QB_SortFlagParam.DbType = DbType.String;
            QB_SortFlagParam.ParameterName = "QB_SortFlag";
            QB_SortFlagParam.Value = qBlock.SortFlag;
            daParams[21] = QB_SortFlagParam;

            IDaParameter QB_ViewRowCountParam = dao.CreateParameter();
            QB_ViewRowCountParam.DbType = DbType.Int32;
            QB_ViewRowCountParam.ParameterName = "QB_ViewRowCount";
            QB_ViewRowCountParam.Value = Convert.ToInt32(qBlock.ViewRowCount);
            daParams[22] = QB_ViewRowCountParam;

            IDaParameter QB_SHOWSUMParam = dao.CreateParameter();
            QB_SHOWSUMParam.DbType = DbType.Int32;
            QB_SHOWSUMParam.ParameterName = "QB_SHOWSUM";
            QB_SHOWSUMParam.Value = Convert.ToInt32(qBlock.ShowSum);
            daParams[23] = QB_SHOWSUMParam;

            IDaParameter QB_SumRangeParam = dao.CreateParameter();
            QB_SumRangeParam.DbType = DbType.String;
            QB_SumRangeParam.ParameterName = "QB_SumRange";
            QB_SumRangeParam.Value = qBlock.SumRange;
            daParams[24] = QB_SumRangeParam;

            IDaParameter QB_SHOWZEROParam = dao.CreateParameter();
            QB_SHOWZEROParam.DbType = DbType.Int32;
            QB_SHOWZEROParam.ParameterName = "QB_SHOWZERO";
            QB_SHOWZEROParam.Value = Convert.ToInt32(qBlock.ShowZero);
            daParams[25] = QB_SHOWZEROParam;

            IDaParameter griddataParam = dao.CreateParameter();
            griddataParam.DbType = System.Data.DbType.Binary;
            griddataParam.ParameterName = "qb_griddata";
            // GetGridData produces the bytes that SetGridData receives when the block is read
            // back.
            griddataParam.Value = qBlock.GetGridData();
            daParams[26] = griddataParam;

            IDaParameter relationtypeParam = dao.CreateParameter();
            relationtypeParam.DbType = DbType.Int32;
            relationtypeParam.ParameterName = "qb_relationtype";
            // The enum value itself is assigned to a parameter declared as Int32.
            relationtypeParam.Value = qBlock.RelationType;
            daParams[27] = relationtypeParam;

            IDaParameter relationoptionsParam = dao.CreateParameter();
            relationoptionsParam.DbType = System.Data.DbType.String;
            relationoptionsParam.ParameterName = "qb_relationoptions";
            // Serialized with ToString so RelationOptions.FromString can rebuild it on read. A
            // null RelationOptions throws NullReferenceException here, before any statement runs.
            relationoptionsParam.Value = qBlock.RelationOptions.ToString();
            daParams[28] = relationoptionsParam;

            IDaParameter mergedirectionParam = dao.CreateParameter();
            mergedirectionParam.DbType = DbType.String;
            mergedirectionParam.ParameterName = "qb_mergedirection";
            mergedirectionParam.Value = qBlock.MergeDirection;
            daParams[29] = mergedirectionParam;

            IDaParameter triggerimmediateParam = dao.CreateParameter();
            triggerimmediateParam.DbType = DbType.Int32;
            triggerimmediateParam.ParameterName = "QD_ISDIALOGVIEW";
            // Fills the QD_ISDIALOGVIEW column with 1 or 0 from IsDialogView.
            triggerimmediateParam.Value = Convert.ToInt32(qBlock.IsDialogView);
            daParams[30] = triggerimmediateParam;

            IDaParameter PrintData = dao.CreateParameter();
            PrintData.DbType = System.Data.DbType.String;
            PrintData.ParameterName = "qb_printdata";
            PrintData.Value = qBlock.PrintData;
            daParams[31] = PrintData;
            IDaParameter IsCustTemplate = dao.CreateParameter();
            IsCustTemplate.DbType = System.Data.DbType.Int16;
            IsCustTemplate.ParameterName = "qb_iscusttemplate";
            // Written as Int16 1 or 0; the readers parse it as short and treat any nonzero as
            // true.
            IsCustTemplate.Value = qBlock.IsCustTemplate ? 1 : 0;
            daParams[32] = IsCustTemplate;
            IDaParameter PrintLabels = dao.CreateParameter();
            PrintLabels.DbType = DbType.String;
            PrintLabels.ParameterName = "qb_printlabels";
            PrintLabels.Value = qBlock.PrintLabels;
            daParams[33] = PrintLabels;
            IDaParameter QB_SHOWLIST = dao.CreateParameter();
            QB_SHOWLIST.DbType = DbType.Int32;
            QB_SHOWLIST.ParameterName = "QB_SHOWLIST";
            QB_SHOWLIST.Value = Convert.ToInt32(qBlock.ShowList);
            daParams[34] = QB_SHOWLIST;
            return daParams;
        }

        /// <summary>
        /// 获取id参数
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private IDaParameter[] GetIdParams(IDao dao, int id)
        {
            // Builds the single Int32 parameter named qb_BlockID that both the delete and the
            // by-id select put behind the prefix token. The id is bound unchanged, so zero or a
            // negative id simply matches no row.
            IDaParameter codeParam = CurrentContext.Dao.CreateParameter();
            codeParam.DbType = DbType.Int32;
            codeParam.ParameterName = "qb_BlockID";
            codeParam.Value = id;
            return new IDaParameter[] { codeParam };
        }

        /// <summary>
        /// 获取模块id参数
        /// </summary>
        /// <param name="modalId"></param>
        /// <returns></returns>
        private IDaParameter[] GetModalIdParams(IDao dao, int modalId)
        {
            // Builds the single Int32 parameter named qb_ModalId that the model-id select's where
            // clause expects. An id with no blocks yields an empty list rather than an error.
            IDaParameter codeParam = CurrentContext.Dao.CreateParameter();
            codeParam.DbType = DbType.Int32;
            codeParam.ParameterName = "qb_ModalId";
            codeParam.Value = modalId;
            return new IDaParameter[] { codeParam };
        }
        #endregion
    }
}
