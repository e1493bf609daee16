/*
 * Reads and writes field definitions, and links between fields and field groups, in parameter
 * tables. Their physical names come from ParamTableProvider for the ParamType chosen at
 * construction, so one class serves whichever table set that type selects. Every method builds its
 * SQL text in a StringBuilder, binds values through parameters named after the column they filter,
 * and runs the statement on the Dao of the ambient context. For reads, each row becomes a
 * FieldDefine through FieldDefineDaoHelper.DataReader2Field. No state is kept between calls beyond
 * the ParamType, and the context is fetched again on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Library.DAO;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.MultiStageDeploy;
using CaltaFen.ROL.Authority;
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// Implements both the field and the field-group-link data access interfaces, so one instance
    /// handles field rows and link rows for one ParamType.
    /// </summary>
    internal class FieldLocalDAO: IFieldDAO,IFieldGroupLinkDAO
    {
        #region 内部私有成员/方法

        /// <summary>
        /// Chooses which physical table set every query addresses. It is fixed by the constructor
        /// and passed to each ParamTableProvider.GetTableName call.
        /// </summary>
        ParamType _ParamType;

        /// <summary>
        /// Read from AppUtils.CurrentContext on each access rather than cached, so every call works
        /// with the context, and its Dao, that is current at call time.
        /// </summary>
        private IContext Context
        {
            get 
            {
                return CaltaFen.Nep.AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// Builds a new DatabaseHelper over the current context on each access. The methods here
        /// only use its ParameterToken, the prefix that turns a parameter name into a placeholder
        /// in the SQL text.
        /// </summary>
        private DatabaseHelper Helper
        {
            get 
            {
                return new DatabaseHelper(Context);
            }
        }

        #endregion 内部私有成员/方法

        #region 构造方法
        /// <summary>
        /// Defaults to RunTime, so an instance created without arguments reads and writes the
        /// runtime parameter tables.
        /// </summary>
        public FieldLocalDAO(ParamType paramType = ParamType.RunTime)
        {
            _ParamType = paramType;
        }
        #endregion

        #region IFieldDAO 成员

        /// <summary>
        /// Inserts one field row and returns its ID. When an ID is assigned here, the caller's
        /// object is changed in place.
        /// </summary>
        public int InsertField(FieldDefine fieldDefine)
        {
            // An ID below 1 counts as unset and gets the next sequence value. A positive ID
            // supplied by the caller is inserted as given, so it must not already exist.
            if (fieldDefine.ID<1)
            {
                fieldDefine.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.FieldDefine);
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(" insert into ");
            sb.Append(GetTableName());
            sb.Append("(");
            // The same helper yields the column list here (first argument false, as the selects in
            // this class also use it) and the value list below, keeping both in the same order.
            sb.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sb.Append(") values (");
            sb.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(true, true));
            sb.Append(")");

            IDao dao = this.Context.Dao;
            // GetFieldParas builds the values from fieldDefine. It runs after the ID assignment
            // above, so a newly drawn ID is the one bound.
            dao.ExecuteNonQuery(sb.ToString(), FieldDefineDaoHelper.GetFieldParas(dao,fieldDefine, true, true));

            // The returned ID is either the caller's own positive ID or the sequence value drawn
            // above.
            return fieldDefine.ID;
        }

        /// <summary>
        /// Overwrites the columns named by GetSqlStrOfUpdate on the row whose ID matches
        /// fieldDefine.ID. If no row matches, nothing changes and no error is raised.
        /// </summary>
        public void UpdateField(FieldDefine fieldDefine)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" update ");
            sql.Append(GetTableName());
            sql.Append(" set ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfUpdate(true));
            sql.Append(" where ");
            // Placeholders follow one pattern throughout: the column name, '=', then
            // ParameterToken followed by the column name again. A parameter created under that
            // same column name binds to it.
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_ID);

            IDao dao = this. Context.Dao ;
            // The full parameter set is passed, including the ID that the where clause compares
            // against.
            dao.ExecuteNonQuery(sql.ToString(), FieldDefineDaoHelper.GetFieldParas(dao, fieldDefine, true, true));
        }


        /// <summary>
        /// Swaps the order values of two field rows. Example: field 5 with order "A" and field 9
        /// with order "B" end with 5 at "B" and 9 at "A".
        /// </summary>
        public void ExchangeField(int fieldId1, int fieldId2)
        {
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.FD_ID).Append(",");
            sql.Append(FieldDefineDaoHelper.FD_ORDER);
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            // The placeholder names get suffixes 1 and 2 because the same column is compared
            // twice. The two parameters below are created with the matching suffixed names.
            sql.AppendFormat(" {1} in ({0}{1}1, {0}{1}2) ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_ID);

            IDao dao = this.Context.Dao;
            IDaParameter[] paras = new IDaParameter[2];
            paras[0] = dao.CreateParameter(FieldDefineDaoHelper.FD_ID + 1, DbType.Int32, fieldId1);
            paras[1] = dao.CreateParameter(FieldDefineDaoHelper.FD_ID + 2, DbType.Int32, fieldId2);
            int fieldId1_N;
            string fieldOrder1;
            int fieldId2_N;
            string fieldOrder2;
            // The rows may come back in either order. This does not matter, because each order
            // value read is written to the other row read, so the result is the same swap
            // whichever row comes first.
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), paras))
            {
                if (dr.Read())
                {
                    // IDs are read with GetDecimal and converted to int, so the ID column must
                    // come back as a decimal-compatible numeric type.
                    fieldId1_N = Convert.ToInt32(dr.GetDecimal(0));
                    fieldOrder1 = dr.GetString(1);
                    if (dr.Read())
                    {
                        fieldId2_N = Convert.ToInt32(dr.GetDecimal(0));
                        fieldOrder2 = dr.GetString(1);
                    }
                    else
                    {
                        // Fewer than two rows stops the swap before anything is written. This
                        // happens when either ID does not exist or both IDs are equal.
                        throw new Exception("error on obtaining fieldOrder");
                    }
                }
                else
                {
                    throw new Exception("error on obtaining fieldOrder");
                }
            }
            // Empties the builder so the same instance can hold the update statement.
            sql.Length = 0;
            sql.Append(" update ");
            sql.Append(GetTableName());
            sql.Append(" set ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_ORDER);
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_ID);

            // The two parameter objects are recreated under the plain column names the update
            // uses. Both updates then reuse them, changing only their values.
            paras[0] = dao.CreateParameter(FieldDefineDaoHelper.FD_ORDER, DbType.String, null);
            paras[1] = dao.CreateParameter(FieldDefineDaoHelper.FD_ID, DbType.Int32, null);

            ((IDataParameter)paras[0]).Value = fieldOrder1;
            ((IDataParameter)paras[1]).Value = fieldId2_N;
            // First update: the row read second receives the order value of the row read first.
            dao.ExecuteNonQuery(sql.ToString(), paras);

            ((IDataParameter)paras[0]).Value = fieldOrder2;
            ((IDataParameter)paras[1]).Value = fieldId1_N;
            // Second update: the row read first receives the order value of the row read second,
            // completing the swap.
            dao.ExecuteNonQuery(sql.ToString(), paras);
        }

        /// <summary>
        /// Deletes the single field row with this ID. Its group links, and fields that refer to it,
        /// are left untouched; RemoveAllLinkByFieldId and RemoveReferFieldById clear those.
        /// </summary>
        public void DelField(int fieldId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" delete from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_ID);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(FieldDefineDaoHelper.FD_ID, DbType.Int32, fieldId);
            dao.ExecuteNonQuery(sql.ToString(), para);
        }

        /// <summary>
        /// 删除引用指定字段的列的引用信息
        /// </summary>
        /// <param name="fieldId">要移除引用的字段ID</param>
        public void RemoveReferFieldById(int fieldId)
        {
            // Sets the reference column to null on every field row that currently holds fieldId
            // there. The referenced field itself stays; if no row refers to it, nothing changes.
            StringBuilder sql = new StringBuilder();

            sql.Append(" update ");
            sql.Append(GetTableName());
            sql.Append(" set ");
            sql.AppendFormat(" {0} = null ",FieldDefineDaoHelper.FD_REF_Field );
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_REF_Field);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(FieldDefineDaoHelper.FD_REF_Field, DbType.Int32, fieldId);
            dao.ExecuteNonQuery(sql.ToString(), para);
        }

        /// <summary>
        /// Deletes every field owned by the table; a table without fields deletes nothing. Links of
        /// those fields are not removed here; RemoveAllLinkByTableId must run first while the
        /// fields still exist.
        /// </summary>
        public void DelFieldByTable(int tableId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" delete from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_OWN_TABLEID);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(FieldDefineDaoHelper.FD_OWN_TABLEID, DbType.Int32, tableId);
            dao.ExecuteNonQuery(sql.ToString(), para);
        }

        /// <summary>
        /// Deletes the fields whose owning table is a table definition of this task. It uses a
        /// correlated exists over the table-definition table resolved with the same ParamType.
        /// </summary>
        public void DelFieldByTask(int taskId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" delete from ");
            sql.Append(GetTableName());
            // The alias s on the field table is what the correlated subquery compares against.
            sql.Append(" s where ");
            sql.AppendFormat(" exists (select 1 from {0} t where s.{1} = t.{2} and t.{3} = {4}{3})",
                this.GetTableDefineTableName(), FieldDefineDaoHelper.FD_OWN_TABLEID, TableDefineDaoHelper.TD_ID,
                TableDefineDaoHelper.TD_TaskId, Helper.ParameterToken);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(TableDefineDaoHelper.TD_TaskId, DbType.Int32, taskId);
            dao.ExecuteNonQuery(sql.ToString(), para);
        }

        /// <summary>
        /// Deletes the field rows whose IDs are linked to this group, even if those fields are also
        /// linked to other groups. The link rows themselves stay; RemoveAllLinkByGroupId deletes
        /// them.
        /// </summary>
        public void DelFieldByGroup(int groupId)
        {
            IDao dao = this.Context.Dao;
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.Append(FieldDefineDaoHelper.FD_ID);
            sql.Append(" in (");
            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.FD_ID);
            sql.Append(" from ");
            sql.Append(GetFieldGroupLinkTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldGroupLinkDAOHelper.FG_ID);
            sql.Append(")");

            IDaParameter para = dao.CreateParameter(FieldGroupLinkDAOHelper.FG_ID, DbType.Int32, groupId);
            dao.ExecuteNonQuery(sql.ToString(), para);
        }

        /// <summary>
        /// Returns the first field, by order, that has this code in this table, or null when none
        /// matches.
        /// </summary>
        public FieldDefine GetFieldByCodeFormTable(string fieldCode, int tableId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_OWN_TABLEID)
                .Append(" and ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_CODE);
            sql.Append(" order by ");
            sql.Append(FieldDefineDaoHelper.FD_ORDER);

            IDao dao = this.Context.Dao;
            IDaParameter[] paras = new IDaParameter[2];
            paras[0] = dao.CreateParameter(FieldDefineDaoHelper.FD_OWN_TABLEID, DbType.Int32, tableId);
            paras[1] = dao.CreateParameter(FieldDefineDaoHelper.FD_CODE, DbType.String, fieldCode);
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), paras))
            {
                // Only the first row is mapped; any later row with the same code and table is
                // ignored.
                if (dr.Read())
                {
                    FieldDefine field = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(dr, ref field);
                    return field;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns one table's fields sorted by their order column, or an empty list when the table
        /// has none.
        /// </summary>
        public List<FieldDefine> GetFieldByTable(int tableId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_OWN_TABLEID);
            sql.Append(" order by ");
            sql.Append(FieldDefineDaoHelper.FD_ORDER);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(FieldDefineDaoHelper.FD_OWN_TABLEID, DbType.Int32, tableId);
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), para))
            {
                List<FieldDefine> fields = new List<FieldDefine>();
                while (dr.Read())
                {
                    FieldDefine item = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(dr, ref item);
                    fields.Add(item);
                }
                return fields;
            }
        }

        /// <summary>
        /// 按类型获取字段列表
        /// </summary>
        /// <param name="tableId"></param>
        /// <returns></returns>
        public List<FieldDefine> GetAllFieldsInTableByFieldType(int tableId, int fieldType)
        {
            StringBuilder sql = new StringBuilder();
            // The value-type column name is kept in a local because it supplies both the
            // placeholder and the parameter name, which must be equal. The fieldType integer is
            // compared directly with the stored value.
            string fieldValueTypeName = FieldDefineDaoHelper.FD_VALUETYPE;
            

            sql.Append(" SELECT ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true));

            sql.Append(" FROM ");
            sql.Append(GetTableName());
            
            sql.Append(" WHERE ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_OWN_TABLEID);
            sql.Append(" AND ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, fieldValueTypeName);
            sql.Append(" ORDER BY ");
            sql.Append(FieldDefineDaoHelper.FD_ORDER);

            IDao dao = this.Context.Dao;
            IDaParameter[] paramArry = new IDaParameter[2];
            paramArry[0] = dao.CreateParameter(FieldDefineDaoHelper.FD_OWN_TABLEID, DbType.Int32, tableId);
            paramArry[1] = dao.CreateParameter(fieldValueTypeName, DbType.Int32, fieldType);
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), paramArry))
            {
                List<FieldDefine> fieldDataList = new List<FieldDefine>();
                while (dr.Read())
                {
                    FieldDefine fieldData = new FieldDefine();

                    FieldDefineDaoHelper.DataReader2Field(dr, ref fieldData);
                    fieldDataList.Add(fieldData);
                }
                return fieldDataList;
            }
        }

        /// <summary>
        /// Returns the fields owned by any of the given tables, sorted by order across all of them
        /// rather than per table.
        /// </summary>
        public List<FieldDefine> GetFieldByTables(int[] tableIds)
        {
            // An empty array returns at once, so no SQL with an empty in-list is ever built.
            if (tableIds.Length == 0)
                return new List<FieldDefine>();

            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            string whereFrag = FieldDefineDaoHelper.FD_OWN_TABLEID + " in ({0})";
            // HandlerSQLINExpReachMaxSize fills the {0} of the fragment from the IDs, writing them
            // into the SQL text. That is why the reader below runs without parameters.
            string where = ParamTableProvider.HandlerSQLINExpReachMaxSize(tableIds,whereFrag);
            sql.Append(where);
            sql.Append(" order by ");
            sql.Append(FieldDefineDaoHelper.FD_ORDER);
            IDao dao = this.Context.Dao;
            using (IDataReader dr = dao.ExecuteReader(sql.ToString()))
            {
                List<FieldDefine> fields = new List<FieldDefine>();
                while (dr.Read())
                {
                    FieldDefine item = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(dr, ref item);
                    fields.Add(item);
                }
                return fields;
            }
        }
        

        /// <summary>
        /// Returns the field with this ID, or null when no row matches.
        /// </summary>
        public FieldDefine GetFieldById(int fieldId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_ID);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(FieldDefineDaoHelper.FD_ID, DbType.Int32, fieldId);
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), para))
            {
                if (dr.Read())
                {
                    FieldDefine field = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(dr, ref field);
                    return field;
                }
            }
            return null;
        }

        /// <summary>
        /// Works like GetFieldByTables but filters on the field ID column. The IDs are written into
        /// the SQL by HandlerSQLINExpReachMaxSize, and results are sorted by order, not by the
        /// position of the IDs in the array.
        /// </summary>
        public List<FieldDefine> GetFieldByIds(int[] fieldIds)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");

            IDao dao = this.Context.Dao;
            string whereFrag = FieldDefineDaoHelper.FD_ID + " in ({0})";
            string where = ParamTableProvider.HandlerSQLINExpReachMaxSize(fieldIds, whereFrag);
            sql.Append(where);
            sql.Append(" order by ");
            sql.Append(FieldDefineDaoHelper.FD_ORDER);
            using (IDataReader dr = dao.ExecuteReader(sql.ToString()))
            {
                List<FieldDefine> fields = new List<FieldDefine>();
                while (dr.Read())
                {
                    FieldDefine item = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(dr, ref item);
                    fields.Add(item);
                }
                return fields;
            }
        }

        /// <summary>
        /// Returns the IDs of every field with this code, across all tables, sorted by order. An
        /// unknown code gives an empty list.
        /// </summary>
        public List<int> GetFieldIdsByCode(string fieldCode)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.FD_ID);
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_CODE);
            sql.Append(" order by ");
            sql.Append(FieldDefineDaoHelper.FD_ORDER);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(FieldDefineDaoHelper.FD_CODE, DbType.String, fieldCode);

            List<int> fieldIds = new List<int>();
            using (IDaReader dr = dao.ExecuteReader(sql.ToString(), para))
            {
                while (dr.Read())
                {
                    // Each ID is read as a decimal and converted, like the IDs in ExchangeField.
                    fieldIds.Add(Convert.ToInt32(dr.GetDecimal(0)));
                }
            }
            return fieldIds;
        }

        /// <summary>
        /// Returns full rows for the same match as GetFieldIdsByCode, so a code used in several
        /// tables yields several fields.
        /// </summary>
        public List<FieldDefine> GetFieldByCode(string fieldCode)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_CODE);
            sql.Append(" order by ");
            sql.Append(FieldDefineDaoHelper.FD_ORDER);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(FieldDefineDaoHelper.FD_CODE, DbType.String, fieldCode);

            List<FieldDefine> fields = new List<FieldDefine>();
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), para))
            {
                while (dr.Read())
                {
                    FieldDefine item = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(dr, ref item);
                    fields.Add(item);
                }
            }
            return fields;
        }

        /// <summary>
        /// Exact title match across all tables; an unmatched title gives an empty list.
        /// </summary>
        public List<FieldDefine> GetFieldByTitle(string fieldTitle)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_TITLE);
            sql.Append(" order by ");
            sql.Append(FieldDefineDaoHelper.FD_ORDER);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(FieldDefineDaoHelper.FD_TITLE, DbType.String, fieldTitle);

            List<FieldDefine> fields = new List<FieldDefine>();
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), para))
            {
                while (dr.Read())
                {
                    FieldDefine item = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(dr, ref item);
                    fields.Add(item);
                }
            }
            return fields;
        }

        /// <summary>
        /// Returns the fields referenced by the data links of one form. A field qualifies when its
        /// ID appears as the link expression of a data link whose data region belongs to the form.
        /// The data-link and data-region tables are resolved with the same ParamType.
        /// </summary>
        public List<FieldDefine> GetFieldsByForm(int formId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append("select ");
            // The "t" alias is passed so the column list is qualified with the alias of the outer
            // field table, which the nested subqueries also shadow with t1 and t2.
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, "t"));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" t ");
            sql.Append(" where t.");
            sql.Append(FieldDefineDaoHelper.FD_ID);
            sql.Append(" in ");
            sql.Append("(select t1.");
            sql.Append(DataLinkDaoHelper.dl_linkExpression);
            sql.Append(" from ");
            sql.Append(ParamTableProvider.GetTableName(ParamTableType.DataLink, _ParamType));
            sql.Append(" t1 where ");
            // On Oracle, REGEXP_INSTR with '[^[:digit:]]' returns 0 when the expression has no
            // non-digit character, so only link expressions made entirely of digits pass this
            // test.
            if (Context.Dao.DatabaseType == DatabaseType.Oracle)
            {
                sql.Append(" REGEXP_INSTR(t1.");
                sql.Append(DataLinkDaoHelper.dl_linkExpression);
                sql.Append(", '[^[:digit:]]') <= 0 and ");
            }
            else if (Context.Dao.DatabaseType == DatabaseType.MySql)
            {
                // On MySQL, the test passes link expressions that contain at least one digit. For
                // any other database type, no filter on the expression is added and the
                // in-comparison alone decides.
                sql.Append(" t1.");
                sql.Append(DataLinkDaoHelper.dl_linkExpression);
                sql.Append(" regexp '[0-9]' <> 0 and ");
            }

            sql.Append("t1.");
            sql.Append(DataLinkDaoHelper.dl_dataRegionId);
            sql.Append(" in ");
            sql.Append(" (select t2.");
            sql.Append(DataRegionDaoHelper.dr_id);
            sql.Append(" from ");
            sql.Append(ParamTableProvider.GetTableName(ParamTableType.DataRegion, _ParamType));
            sql.Append(" t2 where t2.");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, DataRegionDaoHelper.dr_formId);
            // Closes the data-region subquery first and then the data-link subquery.
            sql.Append("))");

            IDao dao = this.Context.Dao;
            // The single bound value is the form ID, named after the data-region form column used
            // in the innermost where.
            IDaParameter para = dao.CreateParameter(DataRegionDaoHelper.dr_formId, DbType.Int32, formId);

            List<FieldDefine> fields = new List<FieldDefine>();
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), para))
            {
                while (dr.Read())
                {
                    FieldDefine item = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(dr, ref item);
                    fields.Add(item);
                }
            }
            return fields;
        }

        /// <summary>
        /// Returns every field in the table set, grouped by owning table and ordered within each
        /// table.
        /// </summary>
        public List<FieldDefine> GetAllField()
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" order by ");
            sql.AppendFormat(" {0},{1} ", FieldDefineDaoHelper.FD_OWN_TABLEID, FieldDefineDaoHelper.FD_ORDER);

            IDao dao = this.Context.Dao;
            using (IDataReader dr = dao.ExecuteReader(sql.ToString()))
            {
                List<FieldDefine> fields = new List<FieldDefine>();
                while (dr.Read())
                {
                    FieldDefine item = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(dr, ref item);
                    fields.Add(item);
                }
                return fields;
            }
        }

        /// <summary>
        /// Returns each distinct code once. The order is whatever the database yields, since no
        /// order by is given.
        /// </summary>
        public List<string> GetAllFieldCodes()
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select distinct ");
            sql.Append(FieldDefineDaoHelper.FD_CODE);
            sql.Append(" from ");
            sql.Append(GetTableName());

            IDao dao = this.Context.Dao;
            using (IDataReader dr = dao.ExecuteReader(sql.ToString()))
            {
                List<string> codes = new List<string>();
                while (dr.Read())
                {
                    string item = "";
                    // The string overload of DataReader2Field fills item from the single selected
                    // code column.
                    FieldDefineDaoHelper.DataReader2Field(dr, ref item);
                    codes.Add(item);
                }
                return codes;
            }
        }

        /// <summary>
        /// Returns the fields whose server-code column matches any of the given servers. Example:
        /// for two servers, the where clause compares the column against placeholders ending in 0
        /// and 1, bound to servers[0].Code and servers[1].Code.
        /// </summary>
        public List<FieldDefine> GetAllFieldDefineByServer(List<Server> servers)
        {
            // Null or empty input throws. This also guarantees that the do-while below, which
            // always runs once, can read servers[0].
            if (servers == null || servers.Count == 0)
            {
                throw new Exception("没有输入服务器信息！");
            }

            StringBuilder sql = new StringBuilder();
            sql.Append("select ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            int index = 0;
            List<IDaParameter> paras = new List<IDaParameter>();
            IDao dao = this.Context.Dao;
            do
            {
                if (index != 0)
                {
                    sql.Append(" or ");
                }
                // Each server adds one comparison joined by or, and one parameter named SERVERCODE
                // plus its index. The loop stops once the incremented index reaches the server
                // count.
                sql.AppendFormat(" {0}={1}{0}{2} ", DatabaseProvider.SERVERCODE, Helper.ParameterToken, index);
                paras.Add(dao.CreateParameter(DatabaseProvider.SERVERCODE + index, DbType.String, servers[index].Code));
            } while (servers.Count > ++index);

            List<FieldDefine> fieldDefineList = new List<FieldDefine>();
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), paras.ToArray()))
            {
                while (dr.Read())
                {
                    FieldDefine item = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(dr, ref item);
                    fieldDefineList.Add(item);
                }
            }
            return fieldDefineList;
        }

        /// <summary>
        /// Physical name of the field-definition table for this instance's ParamType.
        /// </summary>
        private string GetTableName()
        {
            return ParamTableProvider.GetTableName(ParamTableType.FieldDefine, _ParamType);
        }

        #endregion

        #region IFieldLinkDAO 成员

        /// <summary>
        /// Links a field to a group at most once: if the pair already exists, it returns without
        /// inserting.
        /// </summary>
        public void AddFieldToGroup(int fieldId, int fieldGroupId)
        {
            // A zero for either ID throws before any SQL runs; negative IDs are not rejected here.
            if (fieldId == 0 || fieldGroupId == 0)
            {
                throw new Exception("Error on filedDefine id or fieldgroupId ");
            }
            StringBuilder sql = new StringBuilder();
            sql.Append(" select count(1) from ");
            sql.Append(GetFieldGroupLinkTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} and ", this.Helper.ParameterToken, FieldGroupLinkDAOHelper.FD_ID);
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldGroupLinkDAOHelper.FG_ID);
            IDao dao = this.Context.Dao;
            IDaParameter[] paras = new IDaParameter[3];
            paras[0] = dao.CreateParameter(FieldGroupLinkDAOHelper.FD_ID, DbType.Int32, fieldId);
            paras[1] = dao.CreateParameter(FieldGroupLinkDAOHelper.FG_ID, DbType.Int32, fieldGroupId);
            // The third parameter carries the local server code from the multi-stage deploy data
            // manager, which the insert below writes. The same array is passed to both the count
            // and the insert.
            paras[2] = dao.CreateParameter(DatabaseProvider.SERVERCODE, DbType.String, MSDManagerFactory.GetDataManageInstance().LocalServer.Code.ToString());

            object result = dao.ExecuteScalar(sql.ToString(), paras);
            // The scalar is parsed through its string form, so whatever numeric type the database
            // returns for count(1) is accepted.
            if ((int.Parse(result.ToString())) > 0)
            {
                return;
            }

            // Reuses the builder for the insert, which stores the field ID, the group ID and the
            // local server code.
            sql.Length = 0;
            sql.Append(" insert into ");
            sql.Append(GetFieldGroupLinkTableName());
            sql.Append("(");
            sql.Append(FieldGroupLinkDAOHelper.FD_ID).Append(",");
            sql.Append(FieldGroupLinkDAOHelper.FG_ID).Append(",");
            sql.Append(DatabaseProvider.SERVERCODE);
            sql.Append(") values (");
            sql.Append(Helper.ParameterToken).Append(FieldGroupLinkDAOHelper.FD_ID).Append(",");
            sql.Append(Helper.ParameterToken).Append(FieldGroupLinkDAOHelper.FG_ID).Append(",");
            sql.Append(Helper.ParameterToken).Append(DatabaseProvider.SERVERCODE);
            sql.Append(")");
            dao.ExecuteNonQuery(sql.ToString(), paras);
        }

        /// <summary>
        /// Deletes the one link between this field and group; a missing link deletes nothing.
        /// </summary>
        public void RemoveFieldFromGroup(int fieldId, int fieldGroupId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" delete from ");
            sql.Append(GetFieldGroupLinkTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldGroupLinkDAOHelper.FD_ID).Append(" and ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldGroupLinkDAOHelper.FG_ID);

            IDao dao = this.Context.Dao;
            IDaParameter[] paras = new IDaParameter[2];
            paras[0] = dao.CreateParameter(FieldGroupLinkDAOHelper.FD_ID, DbType.Int32, fieldId);
            paras[1] = dao.CreateParameter(FieldGroupLinkDAOHelper.FG_ID, DbType.Int32, fieldGroupId);
            dao.ExecuteNonQuery(sql.ToString(), paras);
        }

        /// <summary>
        /// Deletes every link row of the group. The linked fields themselves stay.
        /// </summary>
        public void RemoveAllLinkByGroupId(int fieldGroupId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" delete from ");
            sql.Append(GetFieldGroupLinkTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldGroupLinkDAOHelper.FG_ID);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(FieldGroupLinkDAOHelper.FG_ID, DbType.Int32, fieldGroupId);
            dao.ExecuteNonQuery(sql.ToString(), para);
        }

        /// <summary>
        /// Removes all links of every field in the group, including their links to other groups,
        /// and then the group's own links. Any failure is recorded on the context before being
        /// rethrown.
        /// </summary>
        public void ForceRemoveAllLinkByGroupId(int fieldGroupId)
        {
            IDao dao = this.Context.Dao;
            try
            {
                IDaParameter para = dao.CreateParameter(FieldGroupLinkDAOHelper.FG_ID, DbType.Int32, fieldGroupId);
                StringBuilder sql = new StringBuilder();
                sql.Append(" delete from ");
                sql.Append(GetFieldGroupLinkTableName());
                sql.Append(" where ");
                sql.Append(FieldDefineDaoHelper.FD_ID);
                sql.Append(" in (");
                sql.Append(" select ");
                sql.Append(FieldDefineDaoHelper.FD_ID);
                sql.Append(" from ");
                sql.Append(GetFieldGroupLinkTableName());
                sql.Append(" where ");
                sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldGroupLinkDAOHelper.FG_ID);
                sql.Append(")");
                // For each field linked to the group, deletes all its link rows in every group,
                // the group's own rows included.
                dao.ExecuteNonQuery(sql.ToString(), para);

                // Runs after the broader delete, which already removed this group's rows, so it
                // normally deletes nothing more.
                RemoveAllLinkByGroupId(fieldGroupId);
            }
            catch (Exception ex)
            {
                // MarkException records the failure on the context, and the bare throw keeps the
                // original stack trace.
                Context.MarkException(ex);
                throw;
            }
        }

        /// <summary>
        /// Deletes the links of every field owned by the table. Call it before DelFieldByTable,
        /// because once the fields are gone the subquery finds nothing to match.
        /// </summary>
        public void RemoveAllLinkByTableId(int tableId)
        {
            IDao dao = this.Context.Dao;
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ");
            sql.Append(GetFieldGroupLinkTableName());
            sql.Append(" where ");
            sql.Append(FieldDefineDaoHelper.FD_ID);
            sql.Append(" in (");
            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.FD_ID);
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_OWN_TABLEID);
            sql.Append(")");
            IDaParameter para = dao.CreateParameter(FieldDefineDaoHelper.FD_OWN_TABLEID, DbType.Int32, tableId);
            dao.ExecuteNonQuery(sql.ToString(), para);
        }

        /// <summary>
        /// Deletes link rows tied to the task by either path. The field path goes from the field to
        /// its owning table definition to the task; the group path goes from the group row to its
        /// task column.
        /// </summary>
        public void RemoveAllLinkByTaskId(int taskId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" delete from ");
            sql.Append(GetFieldGroupLinkTableName());
            sql.Append(" s where ");
            sql.AppendFormat(" exists (select 1 from {0} t1, {1} t2 where s.{2} = t1.{2} and t1.{3} = t2.{4} and t2.{5} = {6}{5})",
                this.GetTableName(), this.GetTableDefineTableName(), FieldGroupLinkDAOHelper.FD_ID, FieldDefineDaoHelper.FD_OWN_TABLEID,
                 TableDefineDaoHelper.TD_ID, TableDefineDaoHelper.TD_TaskId, Helper.ParameterToken);
            sql.AppendFormat(" or exists (select 1 from {0} t1 where s.{1} = t1.{1} and t1.{2} = {3}{2})",
                this.GetFieldGroupTableName(), FieldGroupLinkDAOHelper.FG_ID, FieldGroupDaoHelper.FG_TaskId, Helper.ParameterToken);

            IDao dao = this.Context.Dao;
            // One parameter is created, named after the table-definition task column.
            IDaParameter para = dao.CreateParameter(TableDefineDaoHelper.TD_TaskId, DbType.Int32, taskId);
            dao.ExecuteNonQuery(sql.ToString(), para);
        }

        /// <summary>
        /// Deletes link rows whose field belongs to any defined table, or whose group exists in the
        /// group table. Rows matching neither condition stay.
        /// </summary>
        public void RemoveAllLinks()
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" delete from ");
            sql.Append(GetFieldGroupLinkTableName());
            sql.Append(" s where ");
            sql.AppendFormat(" exists (select 1 from {0} t1, {1} t2 where s.{2} = t1.{2} and t1.{3} = t2.{4} )",
                this.GetTableName(), this.GetTableDefineTableName(), FieldGroupLinkDAOHelper.FD_ID, FieldDefineDaoHelper.FD_OWN_TABLEID,
                 TableDefineDaoHelper.TD_ID);
            sql.AppendFormat(" or exists (select 1 from {0} t1 where s.{1} = t1.{1} )",
                this.GetFieldGroupTableName(), FieldGroupLinkDAOHelper.FG_ID);

            IDao dao = this.Context.Dao;
            dao.ExecuteNonQuery(sql.ToString());
        }

        /// <summary>
        /// Deletes every link of one field, in all groups; the field row itself stays.
        /// </summary>
        public void RemoveAllLinkByFieldId(int fieldId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" delete from ");
            sql.Append(GetFieldGroupLinkTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldGroupLinkDAOHelper.FD_ID);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(FieldGroupLinkDAOHelper.FD_ID, DbType.Int32, fieldId);
            dao.ExecuteNonQuery(sql.ToString(), para);
        }

        /// <summary>
        /// Returns the IDs of the fields linked to the group, in the order the database returns
        /// them, since no order by is given.
        /// </summary>
        public List<int> GetAllFieldIDsByGroup(int fieldGroupId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldGroupLinkDAOHelper.FD_ID);
            sql.Append(" from ");
            sql.Append(GetFieldGroupLinkTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, FieldGroupLinkDAOHelper.FG_ID);

            IDao dao = this.Context.Dao;
            IDaParameter[] paras = new IDaParameter[1];
            paras[0] = dao.CreateParameter(FieldGroupLinkDAOHelper.FG_ID, DbType.Int32, fieldGroupId);
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), paras))
            {
                List<int> fieldIds = new List<int>();
                while (dr.Read())
                {
                    fieldIds.Add(Convert.ToInt32(dr.GetDecimal(0)));
                }
                return fieldIds;
            }
        }

        /// <summary>
        /// Joins the field table with the link table to return the group's fields sorted by field
        /// order. An unknown group gives an empty list.
        /// </summary>
        public List<FieldDefine> GetAllFieldsByGroup(int fieldGroupId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, "a"));
            sql.Append(" from ");
            sql.Append(GetTableName()).Append(" a, ");
            sql.Append(GetFieldGroupLinkTableName()).Append(" b ");
            sql.Append(" where ");
            sql.AppendFormat(" b.{1}={0}{1} and ", this.Helper.ParameterToken, FieldGroupLinkDAOHelper.FG_ID);
            // Joins link rows to field rows on the field ID column, which this code names the same
            // in both tables.
            sql.AppendFormat(" b.{0}=a.{0} ", FieldGroupLinkDAOHelper.FD_ID);
            sql.Append(" order by ");
            sql.AppendFormat(" a.{0} ", FieldDefineDaoHelper.FD_ORDER);

            IDao dao = this.Context.Dao;
            IDaParameter[] paras = new IDaParameter[1];
            paras[0] = dao.CreateParameter(FieldGroupLinkDAOHelper.FG_ID, DbType.Int32, fieldGroupId);
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), paras))
            {
                List<FieldDefine> fields = new List<FieldDefine>();
                while (dr.Read())
                {
                    FieldDefine item = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(dr, ref item);
                    fields.Add(item);
                }
                return fields;
            }
        }

        /// <summary>
        /// Returns the IDs of every group the field is linked to, or an empty list when it has no
        /// links.
        /// </summary>
        public List<int> GetAllGroupIDsByFieldId(int fieldId)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldGroupLinkDAOHelper.FG_ID);
            sql.Append(" from ");
            sql.Append(GetFieldGroupLinkTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1} = {0}{1} ", this.Helper.ParameterToken, FieldGroupLinkDAOHelper.FD_ID);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(FieldGroupLinkDAOHelper.FD_ID, DbType.Int32, fieldId);
            using (IDaReader dr = dao.ExecuteReader(sql.ToString(), para))
            {
                List<int> groupIds = new List<int>();
                while (dr.Read())
                {
                    groupIds.Add(Convert.ToInt32(dr.GetDecimal(0)));
                }
                return groupIds;
            }
        }

        /// <summary>
        /// Returns the IDs of fields with the given value type; the enum is bound as its integer
        /// value.
        /// </summary>
        public List<int> GetFieldsIdByFieldValueType(FieldValueType valueType)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.FD_ID);
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1} = {0}{1} ", this.Helper.ParameterToken, FieldDefineDaoHelper.FD_VALUETYPE);

            IDao dao = this.Context.Dao;
            IDaParameter para = dao.CreateParameter(FieldDefineDaoHelper.FD_VALUETYPE, DbType.Int32, (int)valueType);
            using (IDaReader dr = dao.ExecuteReader(sql.ToString(), para))
            {
                List<int> fieldIDs = new List<int>();
                while (dr.Read())
                {
                    fieldIDs.Add(Convert.ToInt32(dr.GetDecimal(0)));
                }
                return fieldIDs;
            }
        }

        /// <summary>
        /// Returns full rows for the same match as GetFieldsIdByFieldValueType, in no set order.
        /// </summary>
        public List<FieldDefine> GetFieldsByFieldValueType(FieldValueType valueType)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, ""));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1} = {0}{1} ", Helper.ParameterToken, FieldDefineDaoHelper.FD_VALUETYPE);

            IDao dao = Context.Dao;
            IDaParameter para = dao.CreateParameter(FieldDefineDaoHelper.FD_VALUETYPE, DbType.Int32, (int)valueType);
            using (IDaReader dr = dao.ExecuteReader(sql.ToString(), para))
            {
                List<FieldDefine> fieldDefineList = new List<FieldDefine>();
                while (dr.Read())
                {
                    FieldDefine field = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(dr, ref field);                 
                    fieldDefineList.Add(field);
                }
                return fieldDefineList;
            }
        }

        /// <summary>
        /// 获取一个字段被引用的列表
        /// </summary>
        /// <param name="field">被引用的字段</param>
        /// <returns></returns>
        public List<FieldDefine> GetReferencedFieldByField(FieldDefine field)
        {
            // Both parameters come from the given field: its ID for the reference column and its
            // owning table for the exclusion.
            StringBuilder sql = new StringBuilder();

            sql.Append("select ");
            sql.Append(FieldDefineDaoHelper.GetSqlStrOfInsert(false, true, ""));
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, FieldDefineDaoHelper.FD_REF_Field);
            // A field that refers to one in its own table is excluded, so only references from
            // other tables are returned.
            sql.AppendFormat(" and {1}<>{0}{1}", Helper.ParameterToken, FieldDefineDaoHelper.FD_OWN_TABLEID);

            IDao dao = Context.Dao;
            IDaParameter paraField = dao.CreateParameter(FieldDefineDaoHelper.FD_REF_Field, DbType.Int32, field.ID);
            IDaParameter paraTable = dao.CreateParameter(FieldDefineDaoHelper.FD_OWN_TABLEID, DbType.Int32, field.OwnerTableID);
            using (IDaReader dr = dao.ExecuteReader(sql.ToString(), paraField, paraTable))
            {
                List<FieldDefine> fieldDefineList = new List<FieldDefine>();
                while (dr.Read())
                {
                    FieldDefine item = new FieldDefine();
                    FieldDefineDaoHelper.DataReader2Field(dr, ref item);
                    fieldDefineList.Add(item);
                }
                return fieldDefineList;
            }
        }


        /// <summary>
        /// Returns one GroupDefine per link row, with ID holding the link's field ID and ParentID
        /// holding its group ID. Columns are read by name from the select *.
        /// </summary>
        public List<GroupDefine> GetAllFieldGroupLink()
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append("*");
            sql.Append(" from ");
            sql.Append(GetFieldGroupLinkTableName());

            IDao dao = Context.Dao;
            using (IDaReader dr = dao.ExecuteReader(sql.ToString()))
            {
                List<GroupDefine> fieldGroupList = new List<GroupDefine>();
                while (dr.Read())
                {
                    GroupDefine fieldGroup = new GroupDefine();

                    if (dr[FieldDefineDaoHelper.FD_ID] != null)
                    {
                        fieldGroup.ID = int.Parse(dr[FieldDefineDaoHelper.FD_ID].ToString());
                    }

                    if (dr[FieldGroupLinkDAOHelper.FG_ID] != null)
                    {
                        fieldGroup.ParentID = int.Parse(dr[FieldGroupLinkDAOHelper.FG_ID].ToString());
                    }

                    fieldGroupList.Add(fieldGroup);
                }
                return fieldGroupList;
            }
        }

        /// <summary>
        /// Physical name of the field-group link table for this instance's ParamType.
        /// </summary>
        private string GetFieldGroupLinkTableName()
        {
            return ParamTableProvider.GetTableName(ParamTableType.FieldGroupLink, _ParamType);
        }

        /// <summary>
        /// Group table name, used by the task-based and global link deletes to reach each group's
        /// task.
        /// </summary>
        private string GetFieldGroupTableName()
        {
            return ParamTableProvider.GetTableName(ParamTableType.FieldGroup, _ParamType);
        }

        /// <summary>
        /// Table-definition table name, used by the task-based deletes to reach the task of a
        /// field's owning table.
        /// </summary>
        private string GetTableDefineTableName()
        {
            return ParamTableProvider.GetTableName(ParamTableType.TableDefine, _ParamType);
        }

        #endregion
    }
}
