/*
 * Reads and writes data area rows, and the links between data areas and data area groups, using
 * SQL built by hand. Table names come from ParamTableProvider for the ParamType chosen at
 * construction, so one class can serve different sets of parameter tables. Most methods take the
 * database access object from the current application context at call time. Each builds a
 * statement whose placeholders are the parameter token followed by the column name, and binds
 * parameters named after the same columns. Result rows are turned into DataAreaDefine objects by
 * DataAreaDaoHelper.DataReader2DataArea.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 分区数据库操作
    /// </summary>
    internal class DataAreaDefineLocalDAO : IDataAreaDefineDAO, IDataAreaGroupLinkDAO
    {
        //param type
        private ParamType _ParamType;
        /// <summary>
        /// 上下文
        /// </summary>
        private static IContext Context
        {
            // The context is read afresh on each access, so every call works on whatever context
            // is current at that moment, not one captured when the DAO was built.
            get { return AppUtils.CurrentContext; }
        }

        /// <summary>
        /// 数据辅助类
        /// </summary>
        private DatabaseHelper Helper
        {
            // A new helper is built on every access. It is used here only for its ParameterToken.
            get { return new DatabaseHelper(Context); }
        }

        public DataAreaDefineLocalDAO(ParamType paramType)
        {
            this._ParamType = paramType;
        }

        #region IDataAreaDefineDAO 成员
        /// <summary>
        /// Counts rows whose code equals the given value. The scalar is converted to int, so 0
        /// means no row has that code.
        /// </summary>
        public int GetCountByCode(string dataAreaCode)
        {
            StringBuilder sql = new StringBuilder();

            sql.Append(" select ");
            sql.Append(" count(1) ");
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            // Format argument 1 is the column and argument 0 is the token, so the text becomes
            // column = token followed by column. The parameter below is created under the same
            // column name, so the two match.
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaDaoHelper.DA_CODE);
            IDao dao = Context.Dao;
            IDaParameter pm1 = dao.CreateParameter(DataAreaDaoHelper.DA_CODE, DbType.String, dataAreaCode);
            return System.Convert.ToInt32(dao.ExecuteScalar(sql.ToString(), pm1));
        }

        public int InsertDataArea(DataAreaDefine dataAreaDefine)
        {
            // An ID below 1 means none has been assigned yet. The next sequence value for the data
            // area table is taken and written back into the object, so the caller gets it both as
            // the return value and on the instance passed in.
            if (dataAreaDefine.ID < 1)
            {
                dataAreaDefine.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.DataArea);
            }
            StringBuilder ssql = new StringBuilder();
            ssql.Append(" insert into ");
            ssql.Append(GetTableName());
            ssql.Append("(");
            // The same helper gives the column list when the first flag is false, and the matching
            // placeholder list when it is true, so columns and values line up in the same order.
            ssql.Append(DataAreaDaoHelper.GetSqlStrOfInsert(false, true));
            ssql.Append(") values (");
            ssql.Append(DataAreaDaoHelper.GetSqlStrOfInsert(true, true));
            ssql.Append(")");
            IDao dao = Context.Dao;
            IDaParameter[] parameters = DataAreaDaoHelper.GetParas(dao, dataAreaDefine, true, true);
            dao.ExecuteNonQuery(ssql.ToString(), parameters);
            return dataAreaDefine.ID;
        }

        /// <summary>
        /// Rewrites the row identified by the object's ID. The SET list and the parameter set both
        /// come from DataAreaDaoHelper, so the parameter for the ID column has to be among them for
        /// the WHERE clause to bind.
        /// </summary>
        public void UpdateDataArea(DataAreaDefine dataAreaDefine)
        {
            StringBuilder ssql = new StringBuilder();
            ssql.Append(" update ");
            ssql.Append(GetTableName());
            ssql.Append(" set ");
            ssql.Append(DataAreaDaoHelper.GetSqlStrOfUpdate(true, null));
            ssql.Append(" where ");
            ssql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaDaoHelper.DA_ID);
            IDao dao = Context.Dao;
            IDaParameter[] parameters = DataAreaDaoHelper.GetParas(dao, dataAreaDefine, true, false);
            dao.ExecuteNonQuery(ssql.ToString(), parameters);
        }

        public void DelDataAreaByCode(string dataAreaDefineCode)
        {
            // A null or empty code is refused with an exception before any SQL runs, so rows whose
            // code is empty cannot be removed through this method.
            if (string.IsNullOrEmpty(dataAreaDefineCode))
            {
                throw new System.Exception("默认分区不可以删除!");
            }
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaDaoHelper.DA_CODE);
            IDao dao = Context.Dao;
            IDaParameter pm1 = dao.CreateParameter(DataAreaDaoHelper.DA_CODE, DbType.String, dataAreaDefineCode);
            dao.ExecuteNonQuery(sql.ToString(), pm1);

        }

        /// <summary>
        /// 交换大区编号
        /// </summary>
        public void ExchangeDataArea(int areaId1, int areaId2)
        {
            // Swaps the DA_ORDER values of two areas. Both rows are read first, then each ID is
            // written back with the other row's order.
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.Append(DataAreaDaoHelper.DA_ID).Append(",");
            sql.Append(DataAreaDaoHelper.DA_ORDER);
            sql.Append(" from ");
            sql.Append(this.GetTableName());
            sql.Append(" where ");
            // The two IDs are bound as separate parameters, named after the ID column with 1 and 2
            // appended.
            sql.AppendFormat(" {1} in ({0}{1}1, {0}{1}2) ", Helper.ParameterToken, DataAreaDaoHelper.DA_ID);
            IDao dao = Context.Dao;
            IDaParameter[] pms = new IDaParameter[] { dao.CreateParameter(DataAreaDaoHelper.DA_ID + "1", DbType.Int32, areaId1), dao.CreateParameter(DataAreaDaoHelper.DA_ID + "2", DbType.Int32, areaId2) };
            string ord1, ord2;
            int id1, id2;
            using (IDataReader dr = dao.ExecuteReader(sql.ToString(), pms))
            {
                // The rows may come back in either order. Each ID stays paired with its own order
                // value, so the swap comes out the same either way. If fewer than two rows come
                // back, including when both IDs are equal and so match only one row, the method
                // throws before anything is updated.
                if (dr.Read())
                {
                    // The ID column is read as a decimal and narrowed to int.
                    id1 = System.Convert.ToInt32(dr.GetDecimal(0));
                    ord1 = dr.GetString(1);
                    if (dr.Read())
                    {
                        id2 = System.Convert.ToInt32(dr.GetDecimal(0));
                        ord2 = dr.GetString(1);
                    }
                    else { throw new System.Exception(" error on obtain FieldGroupId"); }
                }
                else { throw new System.Exception(" error on obtain FieldGroupId"); }
            }
            // Setting Length to zero empties the builder so it can be reused for the UPDATE
            // statement.
            sql.Length = 0;
            sql.Append(" update ");
            sql.Append(this.GetTableName());
            sql.Append(" set ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, DataAreaDaoHelper.DA_ORDER);
            sql.AppendFormat(" where ");
            sql.AppendFormat(" {1}={0}{1} ", this.Helper.ParameterToken, DataAreaDaoHelper.DA_ID);

            // The array entries are replaced with parameters that match the UPDATE placeholders.
            // Their values are filled in separately for each statement below.
            pms[0] = dao.CreateParameter(DataAreaDaoHelper.DA_ORDER, DbType.String, null);
            pms[1] = dao.CreateParameter(DataAreaDaoHelper.DA_ID, DbType.Int32, null);

            // Example: if area 5 with order 'A' is read first and area 8 with order 'B' second,
            // the first update gives area 5 the order 'B'. The second gives area 8 the order 'A'.
            pms[0].Value = ord2;
            pms[1].Value = id1;
            // The two updates run as separate statements, and nothing in this method undoes the
            // first if the second fails.
            dao.ExecuteNonQuery(sql.ToString(), pms);

            pms[0].Value = ord1;
            pms[1].Value = id2;
            dao.ExecuteNonQuery(sql.ToString(), pms);
        }
        /// <summary>
        /// 通过id删除数据区
        /// </summary>
        /// <param name="dataAreaId">数据区id</param>
        public void DelDataAreaById(int dataAreaId)
        {
            // An ID of -1 is refused before any SQL runs, like an empty code in DelDataAreaByCode.
            if (dataAreaId == -1) { throw new System.Exception("默认分区不可以删除!"); }
            StringBuilder sql = new StringBuilder();
            sql.Append(" delete from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            sql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaDaoHelper.DA_ID);
            IDao dao = Context.Dao;
            IDaParameter pm1 = dao.CreateParameter(DataAreaDaoHelper.DA_ID, DbType.Int32, dataAreaId);
            dao.ExecuteNonQuery(sql.ToString(), pm1);
        }

        /// <summary>
        /// Returns the row with the given ID, or null when no row matches.
        /// </summary>
        public DataAreaDefine GetDataAreaById(int dataAreaId)
        {

            StringBuilder ssql = new StringBuilder();

            ssql.Append(" select ");
            // The insert column list doubles as the select list. Every query here therefore
            // returns the same columns in the same order for DataReader2DataArea.
            ssql.Append(DataAreaDaoHelper.GetSqlStrOfInsert(false, true));
            ssql.Append(" from ");
            ssql.Append(GetTableName());
            ssql.Append(" where ");
            ssql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaDaoHelper.DA_ID);
            IDao dao = Context.Dao;
            IDaParameter pm1 = dao.CreateParameter(DataAreaDaoHelper.DA_ID, DbType.Int32, dataAreaId);
            using (IDaReader reader = dao.ExecuteReader(ssql.ToString(), pm1))
            {
                if (reader.Read())
                {
                    DataAreaDefine dataAreaDefine = new DataAreaDefine();
                    DataAreaDaoHelper.DataReader2DataArea(reader, ref dataAreaDefine);
                    return dataAreaDefine;
                }

            }
            return null;
        }

        /// <summary>
        /// Returns every area ordered by ID. An empty table gives an empty list, not null.
        /// </summary>
        public List<DataAreaDefine> GetAllDataArea()
        {

            StringBuilder ssql = new StringBuilder();

            ssql.Append(" select ");
            ssql.Append(DataAreaDaoHelper.GetSqlStrOfInsert(false, true));
            ssql.Append(" from ");
            ssql.Append(GetTableName());

            ssql.Append(" ORDER BY "); ssql.Append(DataAreaDaoHelper.DA_ID);

            IDao dao = Context.Dao;
            List<DataAreaDefine> list = new List<DataAreaDefine>();
            using (IDaReader reader = dao.ExecuteReader(ssql.ToString()))
            {
                while (reader.Read())
                {
                    DataAreaDefine item = new DataAreaDefine();
                    DataAreaDaoHelper.DataReader2DataArea(reader, ref item);
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// 获得所有有效的分区
        /// </summary>
        /// <returns></returns>
        public List<DataAreaDefine> GetAllActiveDataAreas()
        {
            // Returns only rows whose active column equals 1, which is the value bound below.
            StringBuilder ssql = new StringBuilder();

            ssql.Append(" select ");
            ssql.Append(DataAreaDaoHelper.GetSqlStrOfInsert(false, true));
            ssql.Append(" from ");
            ssql.Append(GetTableName());
            ssql.Append(" where ");
            ssql.AppendFormat(" {0}=:{0} ", DataAreaDaoHelper.DA_ACTIVE);
            IDao dao = Context.Dao;
            List<DataAreaDefine> list = new List<DataAreaDefine>();
            IDaParameter pm1 = dao.CreateParameter(DataAreaDaoHelper.DA_ACTIVE, DbType.Int32, 1);
            using (IDaReader reader = dao.ExecuteReader(ssql.ToString(), pm1))
            {
                while (reader.Read())
                {
                    DataAreaDefine item = new DataAreaDefine();
                    DataAreaDaoHelper.DataReader2DataArea(reader, ref item);
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取所有未分组分区
        /// </summary>
        /// <returns></returns>
        public List<DataAreaDefine> GetAllUnGroupedDataAreas()
        {
            // Returns areas that have no row in the group link table, by excluding every area ID
            // that appears there.
            StringBuilder ssql = new StringBuilder();
            ssql.Append(" SELECT ");
            ssql.Append(DataAreaDaoHelper.GetSqlStrOfInsert(false, true));
            ssql.Append(" FROM ");
            ssql.Append(GetTableName()); ssql.Append(" t WHERE ");
            ssql.AppendFormat(" t.{0} NOT IN ", DataAreaDaoHelper.DA_ID);
            ssql.AppendFormat(" ( SELECT {0}.{1} FROM {0} )", GetDataAreaGroupLinkTableName(), DataAreaDaoHelper.DA_ID);

            IDao dao = Context.Dao;
            List<DataAreaDefine> list = new List<DataAreaDefine>();
            using (IDataReader reader = dao.ExecuteReader(ssql.ToString()))
            {
                while (reader.Read())
                {
                    DataAreaDefine item = new DataAreaDefine();
                    DataAreaDaoHelper.DataReader2DataArea(reader, ref item);
                    list.Add(item);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取最大的分区代码值
        /// </summary>
        /// <param name="property">获取指定性质的最大的分区代码值</param>
        /// <returns></returns>
        public string GetMaxCode(DataAreaProperty property)
        {
            // MAX compares codes as text, so the result is the lexically greatest code. For
            // example, given 'Z2' and 'Z10' it returns 'Z2'.
            StringBuilder sql = new StringBuilder();
            sql.Append(" select ");
            sql.AppendFormat(" Max({0})", DataAreaDaoHelper.DA_CODE);
            sql.Append(" from ");
            sql.Append(GetTableName());
            sql.Append(" where ");
            // Classical codes start with Z and Flexible codes start with Y. Any other property
            // value selects codes that start with neither letter.
            switch (property)
            {
                case DataAreaProperty.Classical:
                    sql.AppendFormat(" {0} like 'Z%'", DataAreaDaoHelper.DA_CODE);
                    break;
                case DataAreaProperty.Flexible:
                    sql.AppendFormat(" {0} like 'Y%'", DataAreaDaoHelper.DA_CODE);
                    break;
                default:
                    sql.AppendFormat(" not ({0} like 'Z%' or {0} like 'Y%')", DataAreaDaoHelper.DA_CODE);
                    break;
            }
            IDao dao = Context.Dao;
            object result = dao.ExecuteScalar(sql.ToString());
            // With no matching rows, MAX yields a database null whose text is empty. Both that
            // case and a null result are returned as null.
            if (result == null || string.IsNullOrEmpty(result.ToString()))
                return null;

            return result.ToString();
        }

        public List<DataAreaDefine> GetDataAreaByTitle(string title, int id)
        {
            // Finds areas with the given title that are linked to group id in the link table. Only
            // the first matching row is read, so the list holds zero or one entry.
            StringBuilder ssql = new StringBuilder(" select ");
            ssql.Append(DataAreaDaoHelper.GetSqlStrOfInsert(false, true));
            ssql.Append(" from ").Append(GetTableName()).Append(" s ");
            ssql.Append(" where ");
            ssql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaDaoHelper.DA_TITLE);
            // The area table is aliased s and the link table t. The EXISTS ties them by area ID
            // and filters the link rows by group ID.
            ssql.AppendFormat(" and exists (select 1 from {1} t where t.{2}=s.{2} and t.{3} ={0}{3}) ", Helper.ParameterToken, GetDataAreaGroupLinkTableName(), DataAreaDaoHelper.DA_ID, DataAreaGroupDaoHelper.DG_ID);

            IDao dao = Context.Dao;
            IDaParameter pm1 = dao.CreateParameter(DataAreaDaoHelper.DA_TITLE, System.Data.DbType.String, title);
            IDaParameter pm2 = dao.CreateParameter(DataAreaGroupDaoHelper.DG_ID, System.Data.DbType.String, id);
            List<DataAreaDefine> ls = new List<DataAreaDefine>();
            using (IDaReader reader = dao.ExecuteReader(ssql.ToString(), pm1, pm2))
            {
                if (reader.Read())
                {
                    DataAreaDefine item = new DataAreaDefine();
                    DataAreaDaoHelper.DataReader2DataArea(reader, ref item);

                    ls.Add(item);
                }
            }
            return ls;
        }

        public DataAreaDefine GetDataAreaByCode(string code)
        {
            StringBuilder ssql = new StringBuilder();

            ssql.Append(" select ");
            ssql.Append(DataAreaDaoHelper.GetSqlStrOfInsert(false, true));
            ssql.Append(" from ");
            ssql.Append(GetTableName());
            // A null or empty code is matched against rows whose code column is null or empty,
            // because an equality test cannot match SQL null. Any other code uses a bound
            // parameter. The first matching row is returned, or null when none match.
            if (string.IsNullOrEmpty(code))
            {
                ssql.Append(" where ");
                ssql.AppendFormat("( {0} is null or {0}='' )", DataAreaDaoHelper.DA_CODE);
            }
            else
            {
                ssql.Append(" where ");
                ssql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaDaoHelper.DA_CODE);
            }
            IDao dao = Context.Dao;
            IDaParameter pm = dao.CreateParameter(DataAreaDaoHelper.DA_CODE, DbType.String, code);
            using (IDaReader reader = dao.ExecuteReader(ssql.ToString(), pm))
            {
                if (reader.Read())
                {
                    DataAreaDefine dataAreaDefine = new DataAreaDefine();
                    DataAreaDaoHelper.DataReader2DataArea(reader, ref dataAreaDefine);
                    return dataAreaDefine;
                }

            }
            return null;
        }

        public List<DataAreaDefine> GetDataAreaByTitle(string title)
        {
            // This works like the overload above but without the group filter. It also reads only
            // the first row, so the list has at most one entry.
            StringBuilder ssql = new StringBuilder();
            ssql.Append(" select ");
            ssql.Append(DataAreaDaoHelper.GetSqlStrOfInsert(false, true));
            ssql.Append(" from ");
            ssql.Append(GetTableName());
            ssql.Append(" where ");
            ssql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaDaoHelper.DA_TITLE);

            IDao dao = Context.Dao;
            IDaParameter pm1 = dao.CreateParameter(DataAreaDaoHelper.DA_TITLE, System.Data.DbType.String, title);
            List<DataAreaDefine> ls = new List<DataAreaDefine>();
            using (IDaReader reader = dao.ExecuteReader(ssql.ToString(), pm1))
            {
                if (reader.Read())
                {

                    DataAreaDefine item = new DataAreaDefine();
                    DataAreaDaoHelper.DataReader2DataArea(reader, ref item);

                    ls.Add(item);
                }
            }
            return ls;
        }

        public List<DataAreaDefine> GetAllAreaByServer(List<Server> servers)
        {
            return null;
        }
        #endregion

        /// <summary>
        /// Resolves the data area table name for this instance's ParamType.
        /// </summary>
        private string GetTableName()
        {
            return ParamTableProvider.GetTableName(ParamTableType.DataArea, _ParamType);
        }

        #region IDataAreaGroupLinkDAO 成员

        public void AddDataAreaToGroup(int dataAreaId, int dataAreaGroupId)
        {
            // An ID of zero on either side is refused before any query runs.
            if (dataAreaId == 0 || dataAreaGroupId == 0)
                throw new System.Exception("Error on filedDefine id or dataAreagroupId ");
            StringBuilder ssql = new StringBuilder();

            // Adding a link that already exists does nothing. The count query runs first, and the
            // method returns early when the pair is already linked.
            ssql.Append(" select count(1) from ");
            ssql.Append(GetDataAreaGroupLinkTableName());
            ssql.Append(" where ");
            ssql.AppendFormat(" {1}={0}{1} and ", Helper.ParameterToken, DataAreaDaoHelper.DA_ID);
            ssql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaGroupDaoHelper.DG_ID);
            IDao dao = Context.Dao;
            IDaParameter[] pms ={
                                    dao.CreateParameter(DataAreaDaoHelper.DA_ID, DbType.Int32, dataAreaId),
                                    dao.CreateParameter(DataAreaGroupDaoHelper.DG_ID, DbType.Int32, dataAreaGroupId)
                                };
            object obj = dao.ExecuteScalar(ssql.ToString(), pms);
            // The count comes back as an object and is parsed through its text.
            if (int.Parse(obj.ToString()) > 0)
                return;

            ssql.Length = 0;
            ssql.Append(" insert into ");
            ssql.Append(GetDataAreaGroupLinkTableName());
            ssql.Append("(");
            ssql.Append(DataAreaDaoHelper.DA_ID).Append(",");
            ssql.Append(DataAreaGroupDaoHelper.DG_ID);
            ssql.Append(") values (");
            ssql.Append(Helper.ParameterToken).Append(DataAreaDaoHelper.DA_ID).Append(",");
            ssql.Append(Helper.ParameterToken).Append(DataAreaGroupDaoHelper.DG_ID);
            ssql.Append(")");
            // The same parameter array serves both statements, because the INSERT placeholders use
            // the same token-plus-column names as the count query.
            dao.ExecuteNonQuery(ssql.ToString(), pms);
        }

        public void RemoveDataAreaFromGroup(int dataAreaId, int dataAreaGroupId)
        {
            // Deletes the link between one area and one group. If no link matches, nothing is
            // deleted.
            StringBuilder ssql = new StringBuilder();

            ssql.Append(" delete from ");
            ssql.Append(GetDataAreaGroupLinkTableName());
            ssql.Append(" where ");
            ssql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaDaoHelper.DA_ID).Append(" and ");
            ssql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaGroupDaoHelper.DG_ID);
            IDao dao = Context.Dao;
            IDaParameter[] pms ={

                                    dao.CreateParameter(DataAreaDaoHelper.DA_ID, DbType.Int32, dataAreaId),
                                    dao.CreateParameter(DataAreaGroupDaoHelper.DG_ID, DbType.Int32, dataAreaGroupId)
                                };
            dao.ExecuteNonQuery(ssql.ToString(), pms);
        }

        public void RemoveAllLinkByGroupId(int dataAreaGroupId)
        {
            // Removes every link of a group and leaves the areas themselves in place.
            StringBuilder ssql = new StringBuilder();

            ssql.Append(" delete from ");
            ssql.Append(GetDataAreaGroupLinkTableName());
            ssql.Append(" where ");

            ssql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaGroupDaoHelper.DG_ID);
            IDao dao = Context.Dao;
            IDaParameter pm1 = dao.CreateParameter(DataAreaGroupDaoHelper.DG_ID, DbType.Int32, dataAreaGroupId);
            dao.ExecuteNonQuery(ssql.ToString(), pm1);
        }

        public void RemoveAllLinkByAreaId(int dataAreaId)
        {
            // Removes every link of an area, after which GetAllUnGroupedDataAreas returns that
            // area.
            StringBuilder ssql = new StringBuilder();

            ssql.Append(" delete from ");
            ssql.Append(GetDataAreaGroupLinkTableName());
            ssql.Append(" where ");

            ssql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaDaoHelper.DA_ID);
            IDao dao = Context.Dao;
            IDaParameter pm1 = dao.CreateParameter(DataAreaDaoHelper.DA_ID, DbType.Int32, dataAreaId);
            dao.ExecuteNonQuery(ssql.ToString(), pm1);

        }

        public List<int> GetAllDataAreaIDsByGroup(int dataAreaGroupId)
        {
            // Returns area IDs from the link table only, in the order the database returns them.
            // Each ID is read as a decimal and narrowed to int.
            StringBuilder ssql = new StringBuilder();

            ssql.Append(" select ");
            ssql.Append(DataAreaDaoHelper.DA_ID);
            ssql.Append(" from ");
            ssql.Append(GetDataAreaGroupLinkTableName());
            ssql.Append(" where ");
            ssql.AppendFormat(" {1}={0}{1} ", Helper.ParameterToken, DataAreaGroupDaoHelper.DG_ID);
            IDao dao = Context.Dao;
            IDaParameter pm1 = dao.CreateParameter(DataAreaGroupDaoHelper.DG_ID, System.Data.DbType.Int32, dataAreaGroupId);
            IDaParameter[] pms = { pm1 };
            using (IDataReader reader = dao.ExecuteReader(ssql.ToString(), pms))
            {
                List<int> ids = new List<int>();
                while (reader.Read())
                {
                    ids.Add(System.Convert.ToInt32(reader.GetDecimal(0)));
                }
                return ids;
            }
        }

        public List<DataAreaDefine> GetAllDataAreasByGroup(int dataAreaGroupId)
        {
            // Joins the area table (a) to the link table (b) on area ID and sorts by the order
            // column. That is the column ExchangeDataArea swaps, so a swap changes the positions
            // of the two areas in this list.
            StringBuilder ssql = new StringBuilder();

            ssql.Append(" select ");
            // The extra "a" argument qualifies the selected columns with the area table alias. The
            // join needs this because both tables have an area ID column.
            ssql.Append(DataAreaDaoHelper.GetSqlStrOfInsert(false, true, "a"));
            ssql.Append(" from ");
            ssql.Append(GetTableName());
            ssql.Append(" a, ");
            ssql.Append(GetDataAreaGroupLinkTableName()); ssql.Append(" b ");

            ssql.Append(" where ");
            ssql.AppendFormat(" b.{1}={0}{1} and ", Helper.ParameterToken, DataAreaGroupDaoHelper.DG_ID);
            ssql.AppendFormat(" b.{0}=a.{0} ", DataAreaDaoHelper.DA_ID);

            ssql.Append(" order by ");
            ssql.AppendFormat(" a.{0} ", DataAreaDaoHelper.DA_ORDER);
            IDao dao = Context.Dao;
            IDaParameter pm1 = dao.CreateParameter(DataAreaGroupDaoHelper.DG_ID, System.Data.DbType.Int32, dataAreaGroupId);
            IDaParameter[] pms = { pm1 };
            using (IDataReader reader = dao.ExecuteReader(ssql.ToString(), pms))
            {
                List<DataAreaDefine> areas = new List<DataAreaDefine>();
                while (reader.Read())
                {
                    DataAreaDefine item = new DataAreaDefine();
                    DataAreaDaoHelper.DataReader2DataArea(reader, ref item);

                    areas.Add(item);
                }
                return areas;
            }
        }

        public List<int> GetAllGroupIDsByDataAreaId(int dataAreaId)
        {
            // Lists the group IDs linked to one area. Each ID is read as a decimal and narrowed to
            // int.
            StringBuilder ssql = new StringBuilder();

            ssql.Append(" select ");
            ssql.Append(DataAreaGroupDaoHelper.DG_ID);
            ssql.Append(" from ");
            ssql.Append(GetDataAreaGroupLinkTableName());
            ssql.Append(" where ");

            ssql.AppendFormat(" {1} = {0}{1} ", Helper.ParameterToken, DataAreaDaoHelper.DA_ID);
            // Unlike the other methods, this one takes its access object from
            // ParamTableProvider.GetDAO rather than from the current context.
            IDao dao = ParamTableProvider.GetDAO();
            IDaParameter pm1 = dao.CreateParameter(DataAreaDaoHelper.DA_ID, System.Data.DbType.Int32, dataAreaId);
            using (IDaReader reader = dao.ExecuteReader(ssql.ToString(), pm1))
            {
                List<int> ids = new List<int>();
                while (reader.Read())
                {
                    ids.Add(System.Convert.ToInt32(reader.GetDecimal(0)));
                }
                return ids;
            }
        }

        private string GetDataAreaGroupLinkTableName()
        {
            // Resolves the area-to-group link table name for this instance's ParamType.
            return ParamTableProvider.GetTableName(ParamTableType.DataAreaGroupLink, _ParamType);
        }

        #endregion
    }
}
