/*
 * Stores, changes, deletes and loads data-link definition rows, and the field rows those links
 * point to, through SQL text built in a StringBuilder. Each public method gets the DAO from the
 * current context, takes table names from ParamTableProvider for the _paramType chosen at
 * construction, binds values as IDaParameter objects where it uses them, and maps each result row
 * with DataLinkDaoHelper or FieldDefineDaoHelper. GetAllEnumsInForms is the exception: it names
 * fixed des_sys_ tables and formats form IDs straight into its text. Apart from _paramType and the
 * splittedIDList collector, calls share no state and need no set order.
 */
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
using CaltaFen.ROL.Definitions.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Linq;

namespace CaltaFen.ROL.Definitions
{
     /// <summary>
     /// Data-access object for link definitions; one instance is tied to one parameter-table set
     /// (runtime by default), so all its table names resolve for the same set.
     /// </summary>
     class DataLinkDAO : IDataLinkDAO
    {
        /// <summary>
        /// Picks which physical tables ParamTableProvider returns, so reads and writes made through
        /// one instance all go to the same set of tables.
        /// </summary>
        private readonly ParamType _paramType;

        /// <summary>
        /// Read again on every access, so each statement runs against whatever
        /// AppUtils.CurrentContext is at the moment it runs.
        /// </summary>
        IContext Context
        {
            get { return AppUtils.CurrentContext; }
        }

        /// <summary>
        /// Builds a new DatabaseHelper on every access; the methods use it only for ParameterToken,
        /// the prefix that turns a name into a bound parameter in the SQL text.
        /// </summary>
        DatabaseHelper Helper
        {
            get { return new DatabaseHelper(Context); }
        }

        /// <summary>
        /// Defaults to ParamType.RunTime when no type is given.
        /// </summary>
        public DataLinkDAO(ParamType paramType = ParamType.RunTime)
        {
            _paramType = paramType;
        }

        /// <summary>
        /// 获取当前表名
        /// </summary>
        /// <returns></returns>
        private string GetTableName()
        {
            // Resolves the data-link table name for this instance's _paramType.
            return GetTableName(ParamTableType.DataLink);
        }

        /// <summary>
        /// Collector filled by GetSplitedIDSet; it lives as long as the instance and that method
        /// never clears it, so chunks from earlier calls stay in it.
        /// </summary>
        private List<IEnumerable<string>> splittedIDList = new List<IEnumerable<string>>();

        /// <summary>
        /// 获取表名称
        /// </summary>
        /// <param name="tableType"></param>
        /// <returns></returns>
        private string GetTableName(ParamTableType tableType)
        {
            // Every table-name lookup goes through here, so all statements use the same
            // _paramType.
            return ParamTableProvider.GetTableName(tableType, _paramType);
        }

        /// <summary>
        /// 创建数据链接定义
        /// </summary>
        /// <param name="dataLinkDefine"></param>
        /// <returns></returns>
        public int InsertDataLinkDefine(DataLinkDefine dataLinkDefine)
        {
            IDao dao = Context.Dao;
            // A caller-supplied ID above zero is kept; zero or a negative ID is replaced by the
            // next value of the data-link sequence and written back into the object.
            if (dataLinkDefine.ID <= 0)
                dataLinkDefine.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.DataLink); //获取最新ID
            StringBuilder insertSql = new StringBuilder();
            insertSql.Append(" insert into ");
            insertSql.Append(GetTableName());
            insertSql.Append("(");
            // The first call fills the column list, the same list the select queries read; the
            // second call below fills the value placeholders, and both must line up with the
            // parameters from GetFieldParas.
            insertSql.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null));

            insertSql.Append(" ) values (");
            insertSql.Append(DataLinkDaoHelper.GetSqlStrOfInsert(true, true, null));

            insertSql.Append(")");

            // The parameters come from the object itself, so the ID set above must be in place
            // before this point.
            dao.ExecuteNonQuery(insertSql.ToString(),
                DataLinkDaoHelper.GetFieldParas(dao, dataLinkDefine, true, true));

            // Returns the ID actually stored, which is the new sequence value when one was drawn.
            return dataLinkDefine.ID;
        }

        /// <summary>
        /// 更新数据链接定义
        /// </summary>
        /// <param name="dataLinkDefine"></param>
        public void UpdateDataLinkDefine(DataLinkDefine dataLinkDefine)
        {
            StringBuilder updateSql = new StringBuilder();
            updateSql.Append(" update ");
            updateSql.Append(GetTableName());
            updateSql.Append(" set ");
            // The where clause below looks up a parameter named dl_id, so the set that
            // GetFieldParas builds for update must contain one.
            updateSql.Append(DataLinkDaoHelper.GetSqlStrOfUpdate(true, null));
            updateSql.Append(" where ");
            // Writes the column name, then the parameter token and the same name, so the name
            // given to CreateParameter must match the column string exactly.
            updateSql.AppendFormat(
                " {1}={0}{1} ", Helper.ParameterToken, "dl_id");

            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(updateSql.ToString(),
                DataLinkDaoHelper.GetFieldParas(dao, dataLinkDefine, true, false));
        }

        /// <summary>
        /// 删除数据链接定义
        /// </summary>
        /// <param name="dataLinkId"></param>
        public void DeleteDataLinkDefine(int dataLinkId)
        {
            StringBuilder deleteSql = new StringBuilder();
            deleteSql.Append(" delete from ");
            deleteSql.Append(GetTableName());
            deleteSql.Append(" where ");
            deleteSql.AppendFormat(
                " {1}={0}{1} ", Helper.ParameterToken, "dl_id");
            
            IDao dao = Context.Dao;
            // The parameter name has to equal the name written after the token in the where
            // clause.
            IDaParameter para = dao.CreateParameter("dl_id", DbType.Int32, dataLinkId);
            dao.ExecuteNonQuery(deleteSql.ToString(), para);
        }

        /// <summary>
        /// 根据DataRegionId删除链接
        /// </summary>
        /// <param name="dataRegionId"></param>
        public void DeleteDataLinkByRegionId(int dataRegionId)
        {
            StringBuilder deleteSql = new StringBuilder();
            deleteSql.Append(" delete from ");
            deleteSql.Append(GetTableName());
            deleteSql.Append(" where ");
            deleteSql.AppendFormat(
                " {1}={0}{1} ", Helper.ParameterToken, "dl_dataRegionId");

            IDao dao = Context.Dao;
            IDaParameter para = dao.CreateParameter("dl_dataRegionId", DbType.Int32, dataRegionId);
            dao.ExecuteNonQuery(deleteSql.ToString(), para);
        }
        
        /// <summary>
        /// 清空数据链接定义
        /// </summary>
        public void DeleteAllDataLinkDefines()
        {
            // No where clause: this empties the whole data-link table of the current parameter
            // set.
            StringBuilder deleteSql = new StringBuilder();
            deleteSql.Append(" delete from ");
            deleteSql.Append(GetTableName());

            IDao dao = Context.Dao;
            dao.ExecuteNonQuery(deleteSql.ToString());
        }

        /// <summary>
        /// 加载数据链接定义
        /// </summary>
        /// <param name="dataLinkId"></param>
        /// <returns></returns>
        public DataLinkDefine QueryDataLinkDefine(int dataLinkId)
        {
            // Stays null when no row matches, so callers get null, not an exception, for an
            // unknown ID.
            DataLinkDefine dataLinkDefine = null;

            StringBuilder querySql = new StringBuilder();
            querySql.Append(" select ");
            querySql.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null));
            querySql.Append(" from ");
            querySql.Append(GetTableName());

            querySql.Append(" where ");
            querySql.AppendFormat(
                " {1}={0}{1} ", Helper.ParameterToken, "dl_id");

            IDao dao = Context.Dao;
            IDaParameter para = dao.CreateParameter("dl_id", DbType.Int32, dataLinkId);
            using (IDaReader dr = dao.ExecuteReader(querySql.ToString(), para))
            {
                // Only the first row is read; dl_id is the filter, and any further rows are
                // ignored.
                if (dr.Read())
                {
                    dataLinkDefine = new DataLinkDefine();
                    DataLinkDaoHelper.DataReader2Field(dr, ref dataLinkDefine);
                }
            }
            return dataLinkDefine;
        }


        /// <summary>
        /// 加载指定表单下的所有数据链接定义
        /// </summary>
        /// <returns></returns>
        public List<DataLinkDefine> GetAllLinksInForm(int formId)
        {
            // Delegates to the private query, which finds the form's links through its data
            // regions.
            return GetAllLinksInFormById(formId);
        }

   
        private List<DataLinkDefine> GetAllLinksInFormById(int formId)
        {
            List<DataLinkDefine> dataLinkDefines = new List<DataLinkDefine>();

            StringBuilder querySql = new StringBuilder();

            querySql.Append(" select ");
            querySql.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null));
            querySql.Append(" from ");
            querySql.Append(GetTableName());
			// Links belong to regions, not forms, so the filter is a subquery that lists the
			// region IDs of the given form.
			querySql.Append("  where ");
            querySql.Append("dl_dataRegionId");
			querySql.Append(" in ");
            querySql.Append(" (select t2.");
            querySql.Append("dr_id");
            querySql.Append(" from ");
            // The region table is resolved for the same _paramType as the link table, so both come
            // from one parameter set.
            querySql.Append(ParamTableProvider.GetTableName(ParamTableType.DataRegion, _paramType));
			querySql.Append(" t2 where t2.");
			querySql.AppendFormat(
			    " {1}={0}{1} ", Helper.ParameterToken, "dr_formId");
            querySql.Append(")");
            // Rows come back in dl_order, and the list keeps that order.
            querySql.Append(" order by ");
            querySql.Append("dl_order");

            IDao dao = Context.Dao;
            IDaParameter para = dao.CreateParameter("dr_formId", DbType.Int32, formId);
            using (IDaReader dr = dao.ExecuteReader(querySql.ToString(), para))
            {
                while (dr.Read())
                {
                    DataLinkDefine dataLinkDefine = new DataLinkDefine();
                    DataLinkDaoHelper.DataReader2Field(dr, ref dataLinkDefine);
                    dataLinkDefines.Add(dataLinkDefine);
                }
            }
            return dataLinkDefines;
        }

        public List<EnumSetObject> GetAllEnumsInForms(List<FormDefine> forms)
        {
            // Joins four levels: links with a nonzero selector view and nonzero position in
            // regions of the listed forms (paired with their form to get fm_code), then the entity
            // view named by dl_selectorviewid, the table that view points to, and finally the
            // field whose fd_id equals the link expression. A link that misses any of these joins
            // is not returned.
            string sqlModel = @"select dlkk.dl_id,
                       dlkk.dl_title,
                       dlkk.dl_dataregionid,
                       dlkk.dl_linkexpression,
                       dlkk.dl_bindingexpression,
                       dlkk.dl_posx,
                       dlkk.dl_posy,
                       dlkk.dl_colnum,
                       dlkk.dl_rownum,
                       dlkk.dl_selectorviewid,
                       dlkk.dl_editmode,
                       dlkk.dl_enumstyle,
                       dlkk.servercode,
                       dlkk.updatetime,
                       dlkk.dl_formmaked,
                       dlkk.dl_order,
                       dlkk.dl_userowcond,
                       dlkk.dl_usecolcond,
                       dlkk.td_title,
                       fd.fd_code,
                       dlkk.fm_code,
                       dlkk.DL_FILTERENUMBYAUTH
                  from (select dlk.dl_id,
                               dlk.dl_title,
                               dlk.dl_order,
                               dlk.dl_dataregionid,
                               dlk.dl_linkexpression,
                               dlk.dl_bindingexpression,
                               dlk.dl_posx,
                               dlk.dl_posy,
                               dlk.dl_colnum,
                               dlk.dl_rownum,
                               dlk.dl_selectorviewid,
                               dlk.dl_editmode,
                               dlk.dl_enumstyle,
                               dlk.dl_formmaked,
                               dlk.updatetime,
                               dlk.servercode,
                               dlk.dl_userowcond,
                               dlk.dl_usecolcond,
                               dlk.DL_FILTERENUMBYAUTH,
                               td.td_title,
                               dlk.fm_code
                          from (select dl.dl_id,
                                       dl.dl_title,
                                       dl.dl_order,
                                       dl.dl_dataregionid,
                                       dl.dl_linkexpression,
                                       dl.dl_bindingexpression,
                                       dl.dl_posx,
                                       dl.dl_posy,
                                       dl.dl_colnum,
                                       dl.dl_rownum,
                                       dl.dl_selectorviewid,
                                       dl.dl_editmode,
                                       dl.dl_enumstyle,
                                       dl.dl_formmaked,
                                       dl.updatetime,
                                       dl.servercode,
                                       dl.dl_userowcond,
                                       dl.dl_usecolcond,
                                       dl.fm_code,
                                       dl.DL_FILTERENUMBYAUTH,
                                       ev.ev_title,
                                       ev.ev_tableid
                                  from (select t.dl_id,
                                               t.dl_title,
                                               t.dl_order,
                                               t.dl_dataregionid,
                                               t.dl_linkexpression,
                                               t.dl_bindingexpression,
                                               t.dl_posx,
                                               t.dl_posy,
                                               t.dl_colnum,
                                               t.dl_rownum,
                                               t.dl_selectorviewid,
                                               t.dl_editmode,
                                               t.dl_enumstyle,
                                               t.dl_formmaked,
                                               t.updatetime,
                                               t.servercode,
                                               t.dl_userowcond,
                                               t.dl_usecolcond,
                                               fm.fm_code,
                                               t.DL_FILTERENUMBYAUTH
                                          from des_sys_datalinkdefine t, des_sys_formdefine fm
                                         where t.dl_selectorviewid <> 0
                                           and t.dl_posx <> 0
                                           and t.dl_posy <> 0
                                           and t.dl_dataregionid in
                                               (select dr.dr_id
                                                  from des_sys_dataregiondefine dr
                                                 where dr.dr_formid in ({0})
                                                   and fm.fm_id = dr.dr_formid)) dl,
                                       des_sys_entityview ev
                                 where dl.dl_selectorviewid = ev.ev_id) dlk,
                               des_sys_tabledefine td
                         where td.td_id = dlk.ev_tableid) dlkk,
                       des_sys_fielddefine fd
                 where fd.fd_id = dlkk.dl_linkexpression";
            List<EnumSetObject> enums = new List<EnumSetObject>();
            StringBuilder whereExpression = new StringBuilder();
            // Builds the text for the IN list, e.g. forms 3 and 8 give "3,8," before the trailing
            // comma is cut.
            foreach (FormDefine fm in forms)
            {
                whereExpression.Append(fm.ID);
                whereExpression.Append(",");
            }
            // Drops the trailing comma; with an empty list the builder is empty, setting Length to
            // -1 throws ArgumentOutOfRangeException, so at least one form is required.
            whereExpression.Length -= 1;
            // The IDs are integers written straight into the {0} slot of the template, so no
            // parameters are bound for this query.
            string sql = string.Format(sqlModel, whereExpression);
            IDao dao = Context.Dao;
            using (IDaReader dr = dao.ExecuteReader(sql))
            {
                while (dr.Read())
                {
                    var es = new EnumSetObject();
                    var dl = new DataLinkDefine();
                    var td = new TableDefine();
                    var fd = new FieldDefine();
                    var form = new FormDefine();
                    // One row fills four objects at once: the link, its table, its field and the
                    // form (only what the row carries, such as fm_code).
                    DataLinkDaoHelper.DataReader2Field(dr, ref dl, ref td, ref fd, ref form);                   
                    es.DataLink = dl;
                    es.Table = td;
                    es.Field = fd;
                    es.Form = form;
                    enums.Add(es);
                }
            }
            return enums;
        }

        /// <summary>
        /// 加载指定数据区域下的所有数据链接定义
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
		public List<DataLinkDefine> GetAllLinksInRegion(int dataRegionId)
        {
            List<DataLinkDefine> dataLinkDefines = new List<DataLinkDefine>();

            StringBuilder querySql = new StringBuilder();
            querySql.Append(" select ");
            querySql.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null));
            querySql.Append(" from ");
            querySql.Append(GetTableName());
            querySql.Append(" where ");
            // Only links of the given region are read; the order by below keeps them in dl_order.
            querySql.AppendFormat(
                " {1}={0}{1} ", Helper.ParameterToken, "dl_dataRegionId");
            querySql.Append(" order by ");
            querySql.Append("dl_order");

            IDao dao = Context.Dao;
            IDaParameter para = dao.CreateParameter(
                "dl_dataRegionId", DbType.Int32, dataRegionId);
            using (IDaReader dr = dao.ExecuteReader(querySql.ToString(), para))
            {
                while (dr.Read())
                {
                    DataLinkDefine dataLinkDefine = new DataLinkDefine();
                    DataLinkDaoHelper.DataReader2Field(dr, ref dataLinkDefine);
                    dataLinkDefines.Add(dataLinkDefine);
                }
            }
            return dataLinkDefines;
        }


        /// <summary>
        /// 加载所有的数据链接定义
        /// </summary>
        /// <returns></returns>
        public List<DataLinkDefine> GetAllLinks()
        {
            List<DataLinkDefine> dataLinkDefines = new List<DataLinkDefine>();

            StringBuilder querySql = new StringBuilder();
            querySql.Append(" select ");
            // No filter: every link in the current parameter set, in dl_order.
            querySql.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null));
            querySql.Append(" from ");
            querySql.Append(GetTableName());
            querySql.Append(" order by ");
            querySql.Append("dl_order");

            IDao dao = Context.Dao;
            using (IDaReader dr = dao.ExecuteReader(querySql.ToString()))
            {
                while (dr.Read())
                {
                    DataLinkDefine dataLinkDefine = new DataLinkDefine();
                    DataLinkDaoHelper.DataReader2Field(dr, ref dataLinkDefine);
                    dataLinkDefines.Add(dataLinkDefine);
                }
            }
            return dataLinkDefines;
        }

        /// <summary>
        /// 加载指定数据区域下的录入项对应的录入类型
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public List<FieldDefine> GetAllFieldsByLinksInRegion(int dataRegionId)
        {
            StringBuilder querySql = new StringBuilder();
            querySql.Append(" select ");
            // The alias "a" is passed so the field column list refers to the field table aliased
            // below.
            querySql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, "a"));
            querySql.Append(" from ");
            querySql.Append(ParamTableProvider.GetTableName(ParamTableType.Field, _paramType)).Append(" a, ");
            querySql.Append(ParamTableProvider.GetTableName(ParamTableType.DataLink, _paramType)).Append(" b ");
            querySql.Append(" where ");
            // Links are restricted to the region first; the engine-specific text below then adds
            // another condition ending in "and".
            querySql.AppendFormat(" b.{1}={0}{1} and ", Helper.ParameterToken, "dl_dataRegionId");

            // On Oracle, REGEXP_INSTR returns 0 when no non-digit character is found, so this
            // keeps only link expressions made of digits, the ones that can equal a field ID.
            if (Context.Dao.DatabaseType == DatabaseType.Oracle)
            {
                querySql.Append(" REGEXP_INSTR(b.");
                querySql.Append("dl_linkExpression");
                querySql.Append(", '[^[:digit:]]') <= 0 and ");
            }
            else if (Context.Dao.DatabaseType == DatabaseType.MySql)
            {
                // On MySQL, this keeps link expressions that contain at least one digit; any other
                // database type adds no such condition.
                querySql.Append(" b.");
                querySql.Append("dl_linkExpression");
                querySql.Append(" regexp '[0-9]' <> 0 and ");
            }

            // The join itself: a link points to a field by holding the field's FD_ID in
            // dl_linkExpression.
            querySql.AppendFormat(" b.{0} = a.{1}", "dl_linkExpression", "FD_ID");
            querySql.Append(" order by ");
            // Fields come back in their FD_ORDER order, not in link order.
            querySql.AppendFormat(" a.{0} ", "FD_ORDER");

            IDao dao = Context.Dao;
            IDaParameter para = dao.CreateParameter(
                "dl_dataRegionId", DbType.Int32, dataRegionId);
            using (IDaReader dr = dao.ExecuteReader(querySql.ToString(), para))
            {
                // The list is built and returned inside the using block, so the reader is disposed
                // only after all rows have been read.
                List<FieldDefine> fieldDefines = new List<FieldDefine>();
                while (dr.Read())
                {
                    FieldDefine defFld=new FieldDefine();
                    
                    FieldDefineDaoHelper.DataReader2Field(dr, ref defFld);
                    
                    fieldDefines.Add(defFld);
                }

                return fieldDefines;
            }
        }

        /// <summary>
        /// 加载指定数据区域下的录入项对应的录入类型
        /// </summary>
        /// <param name="dataRegionId"></param>
        /// <returns></returns>
        public Dictionary<int, FieldDefine> GetFieldsDictionaryByLinksInRegion(int dataRegionId)
        {
            StringBuilder querySql = new StringBuilder();
            querySql.Append(" select ");
            querySql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, "a"));
            // Same query as GetAllFieldsByLinksInRegion, plus the link's dl_id as one more column
            // after the field columns, so each field can be keyed by the link that refers to it.
            querySql.Append(" , b.");
            querySql.Append("dl_id");
            querySql.Append(" from ");
            querySql.Append(ParamTableProvider.GetTableName(ParamTableType.Field, _paramType)).Append(" a, ");
            querySql.Append(ParamTableProvider.GetTableName(ParamTableType.DataLink, _paramType)).Append(" b ");
            querySql.Append(" where ");
            querySql.AppendFormat(" b.{1}={0}{1} and ", Helper.ParameterToken, "dl_dataRegionId");

            if (Context.Dao.DatabaseType == DatabaseType.Oracle)
            {
                querySql.Append(" REGEXP_INSTR(b.");
                querySql.Append("dl_linkExpression");
                querySql.Append(", '[^[:digit:]]') <= 0 and ");
            }
            else if (Context.Dao.DatabaseType == DatabaseType.MySql)
            {
                querySql.Append(" b.");
                querySql.Append("dl_linkExpression");
                querySql.Append(" regexp '[0-9]' <> 0 and ");
            }

            querySql.AppendFormat(" b.{0} = a.{1}", "dl_linkExpression", "FD_ID");
            querySql.Append(" order by ");
            querySql.AppendFormat(" a.{0} ", "FD_ORDER");

            IDao dao = Context.Dao;
            IDaParameter para = dao.CreateParameter(
                "dl_dataRegionId", DbType.Int32, dataRegionId);
            using (IDaReader dr = dao.ExecuteReader(querySql.ToString(), para))
            {
                Dictionary<int, FieldDefine> fieldDefines = new Dictionary<int, FieldDefine>();
                while (dr.Read())
                {
                    FieldDefine defFld = new FieldDefine();

                    FieldDefineDaoHelper.DataReader2Field(dr, ref defFld);
                    // The key is read at ordinal 29, so this relies on the field column list
                    // filling ordinals 0 to 28; adding or removing a field column shifts it off
                    // dl_id. The value is read as a decimal and then turned into an int.
                    int key = Convert.ToInt32(dr.GetDecimal(29));

                    // Dictionary.Add throws ArgumentException if the same dl_id turns up in a
                    // second row.
                    fieldDefines.Add(key, defFld);

                }

                return fieldDefines;
            }
        }

        /// <summary>
        /// 删除指定表单的所有链接
        /// </summary>
        /// <param name="formId"></param>
        public void DeleteAllDataLinkDefineByForm(int formId)
        {
            StringBuilder deleteSql = new StringBuilder();
            deleteSql.Append(" delete from ");
            deleteSql.Append(GetTableName());
            // The delete target gets the alias t so the subquery below can refer to the region
            // table separately.
            deleteSql.AppendFormat(" t where t.{0} in ", "dl_dataRegionId");
            deleteSql.Append(" ( select  ");
            deleteSql.Append("dr_id");
            deleteSql.Append(" from  ");
            deleteSql.Append(GetTableName(ParamTableType.DataRegion));
            // Deletes the links of every region of the form; the form and its regions themselves
            // are not touched.
            deleteSql.AppendFormat(" t1 where t1.{0} ={1}{0} )", "dr_formId", Helper.ParameterToken);

            IDao dao = Context.Dao;
            IDaParameter parameter = dao.CreateParameter("dr_formId", DbType.Int32, formId);
            dao.ExecuteNonQuery(deleteSql.ToString(), parameter);
        }

        public void DeleteAllDataLinkDefineByTask(int taskId)
        {
            StringBuilder deleteSql = new StringBuilder();
            deleteSql.Append(" delete from ");
            deleteSql.Append(GetTableName());
            deleteSql.AppendFormat(" t where t.{0} in ", "dl_dataRegionId");
            deleteSql.Append(" ( select  ");
            deleteSql.Append("dr_id");
            deleteSql.Append(" from  ");
            deleteSql.Append(GetTableName(ParamTableType.DataRegion));
            // Two nested subqueries go from task to forms and from forms to regions, and every
            // link in those regions is deleted.
            deleteSql.AppendFormat(" t1 where t1.{0} in", "dr_formId");
            deleteSql.Append(" ( select ");
            deleteSql.Append("fm_id");
            deleteSql.Append(" from ");
            deleteSql.Append(GetTableName(ParamTableType.Form));
            // The only bound parameter is FM_TaskId, so the name given to CreateParameter below
            // must stay the same.
            deleteSql.AppendFormat(" t2 where t2.{0}={1}{0} ))", "FM_TaskId", Helper.ParameterToken);

            IDao dao = Context.Dao;
            IDaParameter parameter = dao.CreateParameter("FM_TaskId", DbType.Int32, taskId);
            dao.ExecuteNonQuery(deleteSql.ToString(), parameter);
        }

        /// <summary>
        /// 删除所有字段对应的链接
        /// </summary>
        /// <param name="fieldid"></param>
        public void DeleteAllDataLinkDefineByFieldId(int fieldid)
        {
            StringBuilder deleteSql = new StringBuilder();
            deleteSql.Append(" delete from ");
            deleteSql.Append(GetTableName());
            deleteSql.Append(" where ");
            // A LIKE match, not equality, on the link expression text.
            deleteSql.AppendFormat(
                " {1} like {0}{1}", Helper.ParameterToken, "dl_linkExpression");


            IDao dao = Context.Dao;
            IDaParameter para = dao.CreateParameter(
                "dl_linkExpression", DbType.String, "%" + fieldid + "%");
            dao.ExecuteNonQuery(deleteSql.ToString(), para);
        }

        /// <summary>
        /// 根据录入项ID获取引用该录入项的链接
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public List<DataLinkDefine> GetRefrencedDataLinkByField(FieldDefine field)
        {

            List<DataLinkDefine> retList = new List<DataLinkDefine>();
            StringBuilder sql = new StringBuilder();

            sql.Append("select ");
            sql.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            // Uses the same contains-style LIKE as DeleteAllDataLinkDefineByFieldId, so the two
            // methods pick the same rows for the same field ID.
            sql.AppendFormat(" {1} like {0}{1}", Helper.ParameterToken, "dl_linkExpression");


            IDao dao = Context.Dao;
            IDaParameter para = dao.CreateParameter(
                "dl_linkExpression", DbType.String, "%" + field.ID + "%");
            using (IDaReader dr = dao.ExecuteReader(sql.ToString(), para))
            {
                while (dr.Read())
                {
                    DataLinkDefine dataLinkDefine = new DataLinkDefine();
                    DataLinkDaoHelper.DataReader2Field(dr, ref dataLinkDefine);

                    retList.Add(dataLinkDefine);
                }
            }
            return retList;
        }

        /// <summary>
        /// 根据服务器获取该服务器上所有的数据链接
        /// </summary>
        /// <param name="servers"></param>
        /// <returns></returns>
        public List<DataLinkDefine> GetAllDataLinkByServer(List<Server> servers)
        {

            // This check is what lets the do-while below run once without an index check.
            if (servers == null || servers.Count == 0)
                throw new Exception("没有输入服务器信息！");
            StringBuilder sql = new StringBuilder();

 
            sql.Append("select ");
            sql.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");

            int i = 0;
            List<IDaParameter> paraList = new List<IDaParameter>();
            IDao dao = Context.Dao;
            do
            {
                // From the second server on, each condition is joined with OR, e.g. two servers
                // give two SERVERCODE comparisons with parameters SERVERCODE0 and SERVERCODE1.
                if (i != 0)
                    sql.Append(" or ");
                // Each server code gets its own numbered parameter, SERVERCODE0, SERVERCODE1 and
                // so on, joined with OR. The column name is written without the index.
                sql.AppendFormat(" {0}={1}{0}{2} ", "SERVERCODE", Helper.ParameterToken, i);
                paraList.Add(dao.CreateParameter("SERVERCODE" + i, DbType.String, servers[i].Code));
                i++;
            }
            while (servers.Count > i);
            
            List<DataLinkDefine> retList = new List<DataLinkDefine>();
            // All server parameters are passed together as one array, in the same order as their
            // index suffixes.
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), paraList.ToArray()))
            {
                while (dr.Read())
                {
                    DataLinkDefine dataLinkDefine = new DataLinkDefine();
                    DataLinkDaoHelper.DataReader2Field(dr, ref dataLinkDefine);

                    retList.Add(dataLinkDefine);
                }
            }
            return retList;
        }

        /// <summary>
        /// 根据录入项信息与表单信息和taskid获取所有相关联的链接关系
        /// </summary>
        /// <param name="fieldDefines"></param>
        /// <param name="formDefines"></param>
        /// <param name="taskId"></param>
        /// <returns></returns>
        public Dictionary<int, List<DataLinkDefine>> GetDataLinkByField(List<FieldDefine> fieldDefines, List<FormDefine> formDefines, int taskId)
        {
            Dictionary<int, List<DataLinkDefine>> dict = new Dictionary<int, List<DataLinkDefine>>();
            // With no fields or no forms, an empty dictionary is returned and no query runs.
            if (fieldDefines == null || fieldDefines.Count == 0)
                return dict;

            if (formDefines == null || formDefines.Count == 0)
                return dict;

            
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null));
            sql.Append(" from ");
            sql.Append(ParamTableProvider.GetTableName(ParamTableType.DataLink, _paramType));
            sql.Append(" t1 ");
            sql.Append(" where t1.");

            //录入项ID
            int[] values = new int[fieldDefines.Count];
            // Adds one empty list per distinct field ID before querying, so every requested field
            // is a key even when no link refers to it; duplicate IDs are added only once.
            for (int i = 0; i < fieldDefines.Count; i++)
            {
                values[i] = fieldDefines[i].ID;
                if (!dict.Keys.Contains(fieldDefines[i].ID))
                    dict.Add(fieldDefines[i].ID, new List<DataLinkDefine>());
            }
            string sqlFormat = "dl_linkExpression in ({0})";
            // ParamTableProvider builds the IN condition on dl_linkExpression from the ID array,
            // using a single quote as the quoting character; its text becomes the first filter.
            string oldSplitStr = ParamTableProvider.HandlerSQLINExpReachMaxSize(values, sqlFormat, "'");
            
            sql.Append(oldSplitStr);
            sql.Append(" and t1.");
            sql.Append("dl_dataRegionId");
            sql.Append(" in ( select t4.");
            sql.Append("dr_id");
            sql.Append(" from ");
            sql.Append(ParamTableProvider.GetTableName(ParamTableType.DataRegion, _paramType));
            sql.Append(" t4 where t4.");
            sql.Append("dr_formId");
            sql.Append(" in (");
            // Form IDs are written straight into the region subquery, e.g. forms 3 and 8 give "in
            // (3,8))" once the trailing comma is cut.
            foreach (FormDefine fm in formDefines)
            {
                sql.Append(fm.ID);
                sql.Append(",");
            }
            sql.Length -= 1;
            sql.Append("))");

            IDao dao = Context.Dao;
            IDaParameter param = dao.CreateParameter("FMGP_TaskId", DbType.Int32, taskId);
            using (IDaReader dr = dao.ExecuteReader(sql.ToString(), param))
            {

                while (dr.Read())
                {
                    DataLinkDefine dataLinkDefine = new DataLinkDefine();
                    DataLinkDaoHelper.DataReader2Field(dr, ref dataLinkDefine);
                    // Each row is filed under its link expression read as an int; text that is not
                    // a whole number throws FormatException, and a number that is not a key throws
                    // KeyNotFoundException.
                    dict[int.Parse(dataLinkDefine.LinkExpression)].Add(dataLinkDefine);
                }
            }
            return dict;
        }

        /// <summary>
        /// 加载所有过滤过的数据链接定义
        /// </summary>
        /// <returns></returns>
        public List<DataLinkDefine> GetAllLinksInRegionFilterBySelectorViewId(int dataRegionId, DataLinkEditMode dataLinkEditMode)
        {
            List<DataLinkDefine> dataLinkDefines = new List<DataLinkDefine>();

            StringBuilder querySql = new StringBuilder();
            querySql.Append(" SELECT ");
            querySql.Append(DataLinkDaoHelper.GetSqlStrOfInsert(false, true, null));
            querySql.Append(" FROM ");
            querySql.Append(GetTableName());
            querySql.Append(" WHERE ");
            querySql.AppendFormat(
                " {1}={0}{1} ", Helper.ParameterToken, "dl_dataRegionId");

            // Both filters must hold: the given region and the given edit mode.
            querySql.Append(" AND ");
            querySql.AppendFormat(
                " {1}={0}{1} ", Helper.ParameterToken, "dl_editMode");
            querySql.Append(" order by ");
            querySql.Append("dl_order");

            IDao dao = Context.Dao;
            IDaParameter[] paras = new IDaParameter[2];
            paras[0] = dao.CreateParameter("dl_dataRegionId", DbType.Int32, dataRegionId);
            // The enum value is stored as its integer, so it is converted with Convert.ToInt32
            // before binding.
            paras[1] = dao.CreateParameter("dl_editMode", DbType.Int32, Convert.ToInt32(dataLinkEditMode));
            using (IDaReader dr = dao.ExecuteReader(querySql.ToString(), paras))
            {
                while (dr.Read())
                {
                    DataLinkDefine dataLinkDefine = new DataLinkDefine();
                    DataLinkDaoHelper.DataReader2Field(dr, ref dataLinkDefine);
                    dataLinkDefines.Add(dataLinkDefine);
                }
            }
            return dataLinkDefines;
        }


        /// <summary>
        /// Cuts an ID list into chunks of at most 999 and appends them to splittedIDList, e.g. 2500
        /// IDs give chunks of 999, 999 and 502. The caller's list is changed: taken IDs are removed
        /// from it.
        /// </summary>
        private List<IEnumerable<string>> GetSplitedIDSet(List<string> IDSet)
        {

            if (IDSet.Count > 999)
            {

                // Copies the first 999 IDs into a new list before they are removed from the source
                // below.
                IEnumerable<string> iitem = IDSet.Take(999);

                List<string> addressList = new List<string>();
                addressList.AddRange(iitem);

                splittedIDList.Add(addressList);

                // Removes the IDs just copied, so the next round starts at ID 1000 of the
                // original.
                IDSet.RemoveRange(0, 999);
                if (IDSet.Count > 0)
                {
                    // Recurses on what remains; in the 2500 example, 1501 IDs remain and one more
                    // full chunk is taken before the last 502.
                    return GetSplitedIDSet(IDSet);
                }
            }
            else
            {
                if (IDSet.Count > 0)
                {
                    // The last chunk is the caller's own list object, not a copy, so later changes
                    // to that list show up in the collector; an empty list adds nothing.
                    splittedIDList.Add(IDSet);
                }
            }
            // Returns the shared collector, which also holds any chunks added by earlier calls on
            // this instance.
            return splittedIDList;
        }

    }
}
