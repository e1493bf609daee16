/*
 * Reads and writes data-region definition rows through the IDao of the current application
 * context, building each SQL statement as text. Table names come from ParamTableProvider, using
 * the table type and the ParamType fixed at construction, so one instance always works on the same
 * family of tables. Column lists, value placeholders, parameter sets and row-to-object mapping
 * come from DataRegionDaoHelper, so the column order there must match what the queries here read.
 * Inserts take a new ID from a sequence when the definition has none. The cross-table lookup by
 * field builds a nested subquery over the data-link, form, form-group-link and form-group tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// 实现IDataRegionDAO接口
    /// </summary>
    internal class DataRegionDAO : IDataRegionDAO {
        /// <summary>
        /// Set once in the constructor and passed to every table-name lookup, so this instance
        /// reads and writes only the tables of one parameter type. The default is RunTime.
        /// </summary>
        private readonly ParamType _paramType;

        /// <summary>
        /// Read again on every access with no caching, so each method uses whatever context
        /// AppUtils reports as current when it runs.
        /// </summary>
        private IContext Context {
            get { return AppUtils.CurrentContext; }
        }

        /// <summary>
        /// A new DatabaseHelper is built on each access. Its only use here is ParameterToken, the
        /// database-specific prefix written before parameter names in the SQL text.
        /// </summary>
        private DatabaseHelper Helper {
            get { return new DatabaseHelper(Context); }
        }

        public DataRegionDAO(ParamType paramType = ParamType.RunTime) {
            this._paramType = paramType;
        }

        /// <summary>
        /// The data-region table for this instance's parameter type. The overload below resolves
        /// any other table type, such as the form table used in subqueries.
        /// </summary>
        private String GetTableName() {
            return ParamTableProvider.GetTableName(ParamTableType.DataRegion, _paramType);
        }

        private String GetTableName(ParamTableType tableType) {
            return ParamTableProvider.GetTableName(tableType, _paramType);
        }

        #region DataRegionDefine

        /// <summary>
        /// Returns the row's ID and also writes it back into the passed object. The column list
        /// comes from GetSqlStrOfInsert(false) and the placeholder list from GetSqlStrOfInsert(),
        /// so both must list the same columns in the same order.
        /// </summary>
        public int InsertDataRegionDefine(DataRegionDefine dataRegionDefine) {
            IDao dao = Context.Dao;
            // Zero or a negative ID means unassigned: for ID 0 or -1 the next DataRegion sequence
            // value is taken. A positive ID, such as 15, is written unchanged.
            if (dataRegionDefine.ID <= 0)
                dataRegionDefine.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.DataRegion);
            StringBuilder sql = new StringBuilder();
            sql.Append(" insert into ");
            sql.Append(GetTableName());
            sql.Append(" (");
            sql.Append(DataRegionDaoHelper.GetSqlStrOfInsert(false));
            sql.Append(") values (");
            sql.Append(DataRegionDaoHelper.GetSqlStrOfInsert());
            sql.Append(")");
            // Parameters come from GetFieldParas with both flags true. The update below passes
            // true, false, so the two statements get different parameter sets from the helper.
            dao.ExecuteNonQuery(sql.ToString(), DataRegionDaoHelper.GetFieldParas(dao, dataRegionDefine, true, true));
            return dataRegionDefine.ID;
        }

        /// <summary>
        /// The SET list comes from the helper and the row is chosen by dr_id, so the object's ID
        /// decides which row changes. The row count is discarded, so an ID that matches no row
        /// changes nothing and raises no error.
        /// </summary>
        public void UpdateDataRegionDefine(DataRegionDefine dataRegionDefine) {
            StringBuilder sql = new StringBuilder();
            sql.Append(" update ");
            sql.Append(GetTableName());
            sql.Append(" set ");
            sql.Append(DataRegionDaoHelper.GetSqlStrOfUpdate());
            sql.Append(" where ");
            // The column name is reused as the parameter name. With token p the clause reads "
            // dr_id=pdr_id ", which must match the name of the dr_id parameter produced by
            // GetFieldParas.
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "dr_id");
            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sql.ToString(), DataRegionDaoHelper.GetFieldParas(dao, dataRegionDefine, true, false));
        }

        /// <summary>
        /// 根据数据区域ID删除数据区域定义
        /// </summary>
        public void DeleteDataRegionDefine(int dataRegionId) {
            // Removes at most the one row whose dr_id equals the argument. The value is bound
            // through GetDataRegionIdParam under the same name the SQL text uses.
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "dr_id");
            IDao dao = Context.Dao;
            dao.CreateParameter("dr_id", DbType.Int32, dataRegionId);
            dao.ExecuteNonQuery(sql.ToString(), GetDataRegionIdParam(dataRegionId, "dr_id"));
        }

        /// <summary>
        /// 删除数据区域定义
        /// </summary>
        public void DeleteAllDataRegionDefine() {
            // There is no WHERE clause, so every data-region row of this parameter type's table is
            // deleted.
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ");
            sql.Append(GetTableName());
            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(sql.ToString());
        }

        /// <summary>
        /// 删除数据区域定义
        /// </summary>
        public void DeleteAllDataRegionDefineByTask(int taskId) {
            // Deletes the regions of every form whose FM_TaskId equals taskId. The subquery on the
            // form table collects the form IDs, and the outer delete matches them against
            // dr_formId. A task with no forms deletes nothing.
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ");
            sql.Append(GetTableName());
            sql.AppendFormat(" t where t.{0} in", "dr_formId");
            sql.Append(" ( select ");
            sql.Append("fm_id");
            sql.Append(" from ");
            sql.Append(GetTableName(ParamTableType.Form));
            // With token p this appends " t1 where t1.FM_TaskId = pFM_TaskId )", so the parameter
            // created below must be named FM_TaskId.
            sql.AppendFormat(" t1 where t1.{0} = {1}{0} )", "FM_TaskId", Helper.ParameterToken);
            IDao dao = Context.Dao;
            IDaParameter dataRegionIdParam = dao.CreateParameter("FM_TaskId", DbType.Int32,
                                                                 taskId);
            dao.ExecuteNonQuery(sql.ToString(), dataRegionIdParam);
        }

        /// <summary>
        /// 删除数据区域定义
        /// </summary>
        public void DeleteAllDataRegionDefineByForm(int formId) {
            // Deletes every region whose dr_formId equals formId. The parameter name matches the
            // column name that is formatted into the SQL.
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ");
            sql.Append(GetTableName());
            sql.AppendFormat(" t where t.{0} ={1}{0}", "dr_formId", Helper.ParameterToken);
            IDao dao = Context.Dao;
            IDaParameter dataRegionIdParam = dao.CreateParameter("dr_formId", DbType.Int32, formId);
            dao.ExecuteNonQuery(sql.ToString(), dataRegionIdParam);
        }

        /// <summary>
        /// Returns null when no row has this ID. If several rows match, only the first one read is
        /// mapped.
        /// </summary>
        public DataRegionDefine QueryDataRegionDefine(int dataRegionId) {
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append(DataRegionDaoHelper.GetSqlStrOfInsert(false));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "dr_id");
            IDao dao = Context.Dao;
            IDaParameter dataRegionIdParam = dao.CreateParameter("dr_id", DbType.Int32, dataRegionId);
            DataRegionDefine item = null;
            using (IDaReader reader = dao.ExecuteReader(sql.ToString(), dataRegionIdParam)) {
                if (reader.Read()) {
                    item = new DataRegionDefine();
                    DataRegionDaoHelper.DataReader2Field(reader, ref item);
                }
            }
            return item;
        }

        ///<summary>
        /// 获取窗体里所有的数据区域定义
        ///</summary>
        public List<DataRegionDefine> GetAllRegionsInForm(int formId) {
            StringBuilder sql = new StringBuilder();
            sql.Append(@" select ");
            sql.Append(DataRegionDaoHelper.GetSqlStrOfInsert(false));
            sql.Append(@" from ");
            sql.Append(GetTableName());
            sql.Append(@" where ");
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "dr_formId");
            sql.Append("  order by DR_REGIONLEFT , DR_REGIONTOP ");
            IDao dao = Context.Dao;
            IDaParameter dataRegionIdParam = dao.CreateParameter("dr_formId", DbType.Int32, formId);
            List<DataRegionDefine> list = new List<DataRegionDefine>();
            using (IDaReader reader = dao.ExecuteReader(sql.ToString(), dataRegionIdParam)) {
                while (reader.Read()) {
                    DataRegionDefine item = new DataRegionDefine();
                    DataRegionDaoHelper.DataReader2Field(reader, ref item);
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取服务器绑定的数据区域列表
        /// </summary>
        public List<DataRegionDefine> GetAllRegionByServer(List<Server> servers) {
            // Without this guard, servers[0] in the do-while loop below would throw for an empty
            // list.
            if (servers == null || servers.Count == 0)
                throw new Exception("没有输入服务器信息！");
            StringBuilder sql = new StringBuilder();
            sql.Append("select ");
            sql.Append(DataRegionDaoHelper.GetSqlStrOfInsert(false));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            var i = 0;
            List<IDaParameter> ps = new List<IDaParameter>();
            IDao dao = Context.Dao;
            // The loop body runs before the count check, which is why the empty list is rejected
            // above. For two servers the clause becomes "SERVERCODE=p SERVERCODE0 or
            // SERVERCODE=p SERVERCODE1", with p being the parameter token.
            do {
                if (i != 0)
                    sql.Append(" or ");
                sql.AppendFormat(" {0}={1}{2} ", "SERVERCODE", Helper.ParameterToken, "SERVERCODE" + i);
                // Each parameter name carries the loop index (SERVERCODE0, SERVERCODE1, …), so no
                // two names collide. Each value is the server's Code.
                ps.Add(dao.CreateParameter("SERVERCODE" + i, DbType.String, servers[i].Code));
            } while (servers.Count > ++i);
            var result = new List<DataRegionDefine>();
            using (IDataReader reader = dao.ExecuteReader(sql.ToString(), ps.ToArray())) {
                while (reader.Read()) {
                    DataRegionDefine item = new DataRegionDefine();
                    DataRegionDaoHelper.DataReader2Field(reader, ref item);
                    result.Add(item);
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// 通过引用的字段获取数据区域定义
        /// </summary>
        public Dictionary<int, List<DataRegionDefine>> GetDataRegionByField(List<FieldDefine> fieldDefines, int taskId) {
            Dictionary<int, List<DataRegionDefine>> map = new Dictionary<int, List<DataRegionDefine>>();
            // For null or empty input, the empty map is returned without running a query.
            if (fieldDefines == null || fieldDefines.Count == 0)
                return map;
            StringBuilder sql = new StringBuilder();
            sql.Append("select ");
            sql.Append(DataRegionDaoHelper.GetSqlStrOfInsert(false));
            sql.Append(", t6.");
            sql.Append("dl_linkExpression");
            sql.Append(" from ");
            sql.Append(ParamTableProvider.GetTableName(ParamTableType.DataRegion, _paramType));
            sql.Append(" t5, (select ");
            sql.AppendFormat(" t1.{0}, t1.{1}", "dl_dataRegionId", "dl_linkExpression");
            sql.Append(" from ");
            sql.Append(ParamTableProvider.GetTableName(ParamTableType.DataLink, _paramType));
            sql.Append(" t1 ");
            sql.Append(" where t1.");
            int[] fieldIds = new int[fieldDefines.Count];
            for (int i = 0; i < fieldDefines.Count; i++) {
                fieldIds[i] = fieldDefines[i].ID;
                // Every requested ID is seeded with an empty list, so fields with no linked region
                // still appear as keys. A field listed twice gets one key, though its ID stays
                // twice in fieldIds.
                if (!map.ContainsKey(fieldDefines[i].ID))
                    map.Add(fieldDefines[i].ID, new List<DataRegionDefine>());
            }
            String expDataRegion = "dl_linkExpression in ({0})";
            // ParamTableProvider turns the ID array into the IN condition, using the template and
            // a single-quote character. The resulting text is placed straight after "where t1.".
            String hanleredLinkExps = ParamTableProvider.HandlerSQLINExpReachMaxSize(fieldIds, expDataRegion, "'");
            sql.Append(hanleredLinkExps);
            sql.Append(" and t1.");
            sql.Append("dl_dataRegionId");
            sql.Append(" in ( select t4.");
            sql.Append("dr_id");
            sql.Append(" from ");
            sql.Append(ParamTableProvider.GetTableName(ParamTableType.DataRegion, _paramType));
            sql.Append(" t4 where t4.");
            sql.Append("dr_formId");
            sql.Append(" in ( select t3.");
            sql.Append("fm_id");
            sql.Append(" from ");
            sql.Append(ParamTableProvider.GetTableName(ParamTableType.Form, _paramType));
            sql.Append(" t3 where t3.");
            sql.Append("fm_id");
            sql.Append(" in ( select distinct(t2.");
            sql.Append("gl_formId");
            sql.Append(") from ");
            sql.Append(ParamTableProvider.GetTableName(ParamTableType.FormGroupLink, _paramType));
            sql.Append(" t2 where t2.");
            sql.Append("gl_groupId");
            sql.Append(" in (select t.");
            sql.Append("fmgp_id");
            sql.Append(" from ");
            sql.Append(ParamTableProvider.GetTableName(ParamTableType.FormGroup, _paramType));
            sql.Append(" t where t.");
            // FMGP_TaskId is the statement's only bound parameter. The field IDs enter the SQL as
            // text through the IN expression above.
            sql.AppendFormat("{0}={1}{0}", "FMGP_TaskId", Helper.ParameterToken);
            // Closes the four nested subqueries and the derived table t6, which the following
            // WHERE clause joins to t5.
            sql.Append(" ))))) t6");
            sql.AppendFormat(" where t5.{0}= t6.{1}", "dr_id", "dl_dataRegionId");
            IDao dao = Context.Dao;
            IDaParameter taskIdParam = dao.CreateParameter("FMGP_TaskId", DbType.Int32, taskId);
            using (IDaReader reader = dao.ExecuteReader(sql.ToString(), taskIdParam)) {
                while (reader.Read()) {
                    DataRegionDefine item = new DataRegionDefine();
                    DataRegionDaoHelper.DataReader2Field(reader, ref item);
                    // The value at ordinal 22 is read as a string and parsed to an int that keys
                    // the map. For "15", the region is added to map[15]. A DBNull value raises the
                    // exception below. A non-numeric value makes int.Parse throw, and a number not
                    // among the requested IDs makes the indexer throw KeyNotFoundException. A
                    // region linked to several fields is added under each key as a separate
                    // object.
                    if (!reader.IsDBNull(22)) {
                        var key = reader.GetString(22);
                        map[int.Parse(key)].Add(item);
                    }
                    else {
                        throw new Exception("链接表达式解析错误，不能转换为Int或为DbNull");
                    }
                }
            }
            return map;
        }

        /// <summary>
        /// Builds 19 parameters, one per column, each named after its column: dr_id first, then the
        /// data columns, then SERVERCODE and UPDATETIME.
        /// </summary>
        private IDaParameter[] GetInsertParams(IDao dao, DataRegionDefine dataRegionDefine) {
            List<IDaParameter> ps = new List<IDaParameter>();
            //1.dr_id 
            IDaParameter p1 = dao.CreateParameter();
            p1.DbType = DbType.Int32;
            p1.ParameterName = "dr_id";
            p1.Value = dataRegionDefine.ID;
            ps.Add(p1);
            //2.dr_order 
            IDaParameter p2 = dao.CreateParameter();
            p2.DbType = DbType.String;
            p2.ParameterName = "dr_order";
            // An empty or null Order is replaced with a newly generated string order, so the
            // stored row always has an order value.
            p2.Value = String.IsNullOrEmpty(dataRegionDefine.Order)
                           ? com.miletra.util.OrderGenerator.NewStringOrder()
                           : dataRegionDefine.Order;
            ps.Add(p2);
            //3.dr_title 
            IDaParameter p3 = dao.CreateParameter();
            p3.DbType = DbType.String;
            p3.ParameterName = "dr_title";
            p3.Value = dataRegionDefine.Title;
            ps.Add(p3);
            //4.dr_bindingExpression 
            IDaParameter p4 = dao.CreateParameter();
            p4.DbType = DbType.String;
            p4.ParameterName = "dr_bindingExpression";
            p4.Value = dataRegionDefine.BindingExpression;
            ps.Add(p4);
            //5.dr_filterCondition 
            IDaParameter p5 = dao.CreateParameter();
            p5.DbType = DbType.String;
            p5.ParameterName = "dr_filterCondition";
            p5.Value = dataRegionDefine.FilterCondition;
            ps.Add(p5);
            //6.dr_formHasDataProof 
            IDaParameter p6 = dao.CreateParameter();
            p6.DbType = DbType.Int32;
            p6.ParameterName = "dr_formHasDataProof";
            p6.Value = dataRegionDefine.FormHasDataProof;
            ps.Add(p6);
            //7.dr_formId 
            IDaParameter p7 = dao.CreateParameter();
            p7.DbType = DbType.Int32;
            p7.ParameterName = "dr_formId";
            p7.Value = dataRegionDefine.FormID;
            ps.Add(p7);
            //8.dr_fullDeleteByForm 
            IDaParameter p8 = dao.CreateParameter();
            p8.DbType = DbType.Int32;
            p8.ParameterName = "dr_fullDeleteByForm";
            p8.Value = dataRegionDefine.FullDeleteByForm;
            ps.Add(p8);
            //9.dr_inputOrderFieldId 
            IDaParameter p9 = dao.CreateParameter();
            p9.DbType = DbType.Int32;
            p9.ParameterName = "dr_inputOrderFieldId";
            p9.Value = dataRegionDefine.InputOrderFieldID;
            ps.Add(p9);
            //10.dr_listPageSize 
            IDaParameter p10 = dao.CreateParameter();
            p10.DbType = DbType.Int32;
            p10.ParameterName = "dr_listPageSize";
            p10.Value = dataRegionDefine.ListPageSize;
            ps.Add(p10);
            //11.dr_regionBottom 
            IDaParameter p11 = dao.CreateParameter();
            p11.DbType = DbType.Int32;
            p11.ParameterName = "dr_regionBottom";
            p11.Value = dataRegionDefine.RegionBottom;
            ps.Add(p11);
            //12.dr_regionKind 
            IDaParameter p12 = dao.CreateParameter();
            p12.DbType = DbType.Int32;
            p12.ParameterName = "dr_regionKind";
            // RegionKind is stored as its underlying int value.
            p12.Value = (int)dataRegionDefine.RegionKind;
            ps.Add(p12);
            //13.dr_regionLeft 
            IDaParameter p13 = dao.CreateParameter();
            p13.DbType = DbType.Int32;
            p13.ParameterName = "dr_regionLeft";
            p13.Value = dataRegionDefine.RegionLeft;
            ps.Add(p13);
            //14.dr_regionRight 
            IDaParameter p14 = dao.CreateParameter();
            p14.DbType = DbType.Int32;
            p14.ParameterName = "dr_regionRight";
            p14.Value = dataRegionDefine.RegionRight;
            ps.Add(p14);
            //15.dr_regionTop 
            IDaParameter p15 = dao.CreateParameter();
            p15.DbType = DbType.Int32;
            p15.ParameterName = "dr_regionTop";
            p15.Value = dataRegionDefine.RegionTop;
            ps.Add(p15);
            //16.dr_singleTableID 
            IDaParameter p16 = dao.CreateParameter();
            p16.DbType = DbType.Int32;
            p16.ParameterName = "dr_singleTableID";
            p16.Value = dataRegionDefine.SingleTableID;
            ps.Add(p16);
            //17.dr_sortFieldsList 
            IDaParameter p17 = dao.CreateParameter();
            p17.DbType = DbType.String;
            p17.ParameterName = "dr_sortFieldsList";
            p17.Value = dataRegionDefine.SortFieldsList;
            ps.Add(p17);
            //18.SERVERCODE 
            IDaParameter p18 = dao.CreateParameter();
            p18.DbType = DbType.String;
            p18.ParameterName = "SERVERCODE";
            p18.Value = dataRegionDefine.ServerCode;
            ps.Add(p18);
            //19.UPDATETIME 
            IDaParameter p19 = dao.CreateParameter();
            p19.DbType = DbType.DateTime;
            p19.ParameterName = "UPDATETIME";
            p19.Value = dataRegionDefine.UpdateTime;
            ps.Add(p19);
            return ps.ToArray();
        }

        /// <summary>
        /// Builds 18 parameters. It has no dr_order parameter, and dr_id comes after the data
        /// columns, just before SERVERCODE and UPDATETIME.
        /// </summary>
        private IDaParameter[] GetUpdateParams(IDao dao, DataRegionDefine dataRegionDefine) {
            List<IDaParameter> ps = new List<IDaParameter>();
            //1.dr_title 
            IDaParameter p1 = dao.CreateParameter();
            p1.DbType = DbType.String;
            p1.ParameterName = "dr_title";
            p1.Value = dataRegionDefine.Title;
            ps.Add(p1);
            //2.dr_bindingExpression 
            IDaParameter p2 = dao.CreateParameter();
            p2.DbType = DbType.String;
            p2.ParameterName = "dr_bindingExpression";
            p2.Value = dataRegionDefine.BindingExpression;
            ps.Add(p2);
            //3.dr_filterCondition 
            IDaParameter p3 = dao.CreateParameter();
            p3.DbType = DbType.String;
            p3.ParameterName = "dr_filterCondition";
            p3.Value = dataRegionDefine.FilterCondition;
            ps.Add(p3);
            //4.dr_formHasDataProof 
            IDaParameter p4 = dao.CreateParameter();
            p4.DbType = DbType.Int32;
            p4.ParameterName = "dr_formHasDataProof";
            p4.Value = dataRegionDefine.FormHasDataProof;
            ps.Add(p4);
            //5.dr_formId 
            IDaParameter p5 = dao.CreateParameter();
            p5.DbType = DbType.Int32;
            p5.ParameterName = "dr_formId";
            p5.Value = dataRegionDefine.FormID;
            ps.Add(p5);
            //6.dr_fullDeleteByForm 
            IDaParameter p6 = dao.CreateParameter();
            p6.DbType = DbType.Int32;
            p6.ParameterName = "dr_fullDeleteByForm";
            p6.Value = dataRegionDefine.FullDeleteByForm;
            ps.Add(p6);
            //7.dr_inputOrderFieldId 
            IDaParameter p7 = dao.CreateParameter();
            p7.DbType = DbType.Int32;
            p7.ParameterName = "dr_inputOrderFieldId";
            p7.Value = dataRegionDefine.InputOrderFieldID;
            ps.Add(p7);
            //8.dr_listPageSize 
            IDaParameter p8 = dao.CreateParameter();
            p8.DbType = DbType.Int32;
            p8.ParameterName = "dr_listPageSize";
            p8.Value = dataRegionDefine.ListPageSize;
            ps.Add(p8);
            //9.dr_regionBottom 
            IDaParameter p9 = dao.CreateParameter();
            p9.DbType = DbType.Int32;
            p9.ParameterName = "dr_regionBottom";
            p9.Value = dataRegionDefine.RegionBottom;
            ps.Add(p9);
            //10.dr_regionKind 
            IDaParameter p10 = dao.CreateParameter();
            p10.DbType = DbType.Int32;
            p10.ParameterName = "dr_regionKind";
            p10.Value = (int)dataRegionDefine.RegionKind;
            ps.Add(p10);
            //11.dr_regionLeft 
            IDaParameter p11 = dao.CreateParameter();
            p11.DbType = DbType.Int32;
            p11.ParameterName = "dr_regionLeft";
            p11.Value = dataRegionDefine.RegionLeft;
            ps.Add(p11);
            //12.dr_regionRight 
            IDaParameter p12 = dao.CreateParameter();
            p12.DbType = DbType.Int32;
            p12.ParameterName = "dr_regionRight";
            p12.Value = dataRegionDefine.RegionRight;
            ps.Add(p12);
            //13.dr_regionTop 
            IDaParameter p13 = dao.CreateParameter();
            p13.DbType = DbType.Int32;
            p13.ParameterName = "dr_regionTop";
            p13.Value = dataRegionDefine.RegionTop;
            ps.Add(p13);
            //14.dr_singleTableID 
            IDaParameter p14 = dao.CreateParameter();
            p14.DbType = DbType.Int32;
            p14.ParameterName = "dr_singleTableID";
            p14.Value = dataRegionDefine.SingleTableID;
            ps.Add(p14);
            //15.dr_sortFieldsList 
            IDaParameter p15 = dao.CreateParameter();
            p15.DbType = DbType.String;
            p15.ParameterName = "dr_sortFieldsList";
            p15.Value = dataRegionDefine.SortFieldsList;
            ps.Add(p15);
            //16.dr_id 
            IDaParameter p16 = dao.CreateParameter();
            p16.DbType = DbType.Int32;
            p16.ParameterName = "dr_id";
            p16.Value = dataRegionDefine.ID;
            ps.Add(p16);
            //17.SERVERCODE 
            IDaParameter p17 = dao.CreateParameter();
            p17.DbType = DbType.String;
            p17.ParameterName = "SERVERCODE";
            p17.Value = dataRegionDefine.ServerCode;
            ps.Add(p17);
            //18.UPDATETIME 
            IDaParameter p18 = dao.CreateParameter();
            p18.DbType = DbType.DateTime;
            p18.ParameterName = "UPDATETIME";
            p18.Value = dataRegionDefine.UpdateTime;
            ps.Add(p18);
            return ps.ToArray();
        }

        /// <summary>
        /// Creates an Int32 parameter holding dataRegionId under the given name. The name must
        /// match the one written after the parameter token in the SQL.
        /// </summary>
        public IDaParameter GetDataRegionIdParam(int dataRegionId, string paramName) {
            IDaParameter p = Context.Dao.CreateParameter();
            p.DbType = DbType.Int32;
            p.ParameterName = paramName;
            p.Value = dataRegionId;
            return p;
        }

        /// <summary>
        /// Returns every region whose dr_singleTableID equals tableID, or an empty list if none
        /// match. There is no ORDER BY, so row order is left to the database.
        /// </summary>
        public List<DataRegionDefine> GetDataRegionsBySingleTableID(int tableID) {
            List<DataRegionDefine> l = new List<DataRegionDefine>();
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append(DataRegionDaoHelper.GetSqlStrOfInsert(false));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, "dr_singleTableID");
            IDao dao = Context.Dao;
            IDaParameter dataRegionIdParam = dao.CreateParameter("dr_singleTableID", DbType.Int32,
                                                                 tableID);
            using (IDaReader reader = dao.ExecuteReader(sql.ToString(), dataRegionIdParam)) {
                while (reader.Read()) {
                    DataRegionDefine item = new DataRegionDefine();
                    DataRegionDaoHelper.DataReader2Field(reader, ref item);
                    l.Add(item);
                }
            }
            return l;
        }
    }
}
