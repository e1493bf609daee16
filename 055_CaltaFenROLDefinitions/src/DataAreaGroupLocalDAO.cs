/*
 * Persists and queries data-area groups in a local parameter table, chosen from
 * ParamTableType.DataAreaGroup and the design-time or runtime ParamType given at construction.
 * Each method builds SQL text from DataAreaGroupDaoHelper fragments and the current parameter
 * token, runs it through the context's IDao, and maps rows back with DataReader2DataAreaGroup.
 * Groups form a tree through ParentID, and every list query sorts by the string Order column, so
 * sibling order is lexical. Context and Helper are re-read on each access, so each call uses
 * whatever AppUtils.CurrentContext is at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.DAO;
using CaltaFen.Library.Extensions;
using CaltaFen.ROL.MultiStageDeploy;

namespace CaltaFen.ROL.Definitions {
    /// <summary>
    /// IDataAreaGroupDAO的本地数据库访问实现类
    /// </summary>
    internal class DataAreaGroupLocalDAO : IDataAreaGroupDAO {
        #region ItemDAO 成员
        /// <summary>
        /// DataAccess参数类型：
        /// DataAccess.ParamType._runTime: 0,
        /// DataAccess.ParamType._designTime: 1
        /// </summary>
        private ParamType _ParamType;

        /// <summary>
        /// Not cached: every use returns the current context, so one DAO instance follows context
        /// changes between calls.
        /// </summary>
        private IContext Context {
            get {
                return AppUtils.CurrentContext;
            }
        }

        /// <summary>
        /// A new DatabaseHelper is built on each access; here it is only used to read
        /// ParameterToken.
        /// </summary>
        private DatabaseHelper Helper {
            get {
                return new DatabaseHelper(Context);
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="paramType">参数类型:设计期或运行期</param>
        public DataAreaGroupLocalDAO(ParamType paramType) {
            // Fixed for the lifetime of the DAO; it selects which physical table every statement
            // targets.
            _ParamType = paramType;
        }

        /// <summary>
        /// 本地插入分组
        /// </summary>
        /// <param name="dataAreaGroup">待入库的分组</param>
        /// <returns></returns>
        public int InsertDataAreaGroup(DataAreaGroup dataAreaGroup) {
            // An ID of 0 or below takes the next DataAreaGroup sequence value; a positive ID is
            // kept as given. Either way the ID is written back onto the entity and returned.
            if (dataAreaGroup.ID < 1)
            {
                dataAreaGroup.ID = ParamTableProvider.GetSeqValueForNext(ParamTableType.DataAreaGroup);
            }
            StringBuilder sbSql = new StringBuilder();
            // The column list and the VALUES list both come from GetSqlStrOfInsert with includeId
            // true, so both sides name the same seven columns in the same order.
            sbSql.Append(" insert into ").Append(GetDataAreaGroupTableName());
            sbSql.Append(" (").Append(DataAreaGroupDaoHelper.GetSqlStrOfInsert(false, true, null)).Append(" ) ");
            sbSql.Append(" values (").Append(DataAreaGroupDaoHelper.GetSqlStrOfInsert(true, true, null)).Append(")");

            IDao dao = Context.Dao;
            // GetParas with both flags true supplies the seven matching parameters, and fills
            // Order first if it is empty.
            dao.ExecuteNonQuery(sbSql.ToString(), DataAreaGroupDaoHelper.GetParas(dao, dataAreaGroup, true, true));
            return dataAreaGroup.ID;
        }

        /// <summary>
        /// 本地更新分组
        /// </summary>
        /// <param name="dataAreaGroup">待更新的分组顶</param>
        public void UpdateDataAreaGroup(DataAreaGroup dataAreaGroup) {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" update ").Append(GetDataAreaGroupTableName()).Append(" set ");
            // The SET clause includes ID and leaves out Order, so an update never changes a
            // group's position; only ExchangeDataAreaGroup does that.
            sbSql.Append(DataAreaGroupDaoHelper.GetSqlStrOfUpdate(true, null));
            sbSql.Append(" where ");
            // The WHERE placeholder binds to the ID parameter GetParas creates under
            // DataAreaGroupDBField.ID, so that constant must equal this "DG_ID" literal.
            string dgid = "DG_ID";
            sbSql.Append($" {dgid}={Helper.ParameterToken}{dgid} ");

            IDao dao = Context.Dao;
            // withOrder false gives six parameters matching the update SET list. The single ID
            // parameter serves both the SET and the WHERE placeholder.
            dao.ExecuteNonQuery(sbSql.ToString(), DataAreaGroupDaoHelper.GetParas(dao, dataAreaGroup, true, false));
        }

        /// <summary>
        /// 删除本地分组
        /// </summary>
        /// <param name="dataAreaGroupId">分组Id</param>
        public void DelDataAreaGroup(int dataAreaGroupId) {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" delete from ").Append(GetDataAreaGroupTableName());
            sbSql.Append(" where ");
            string dgid = "DG_ID";
            // Deletes only the row with this id; child groups pointing at it through ParentID are
            // not touched here, and an unknown id deletes nothing without error.
            sbSql.Append($" {dgid}={Helper.ParameterToken}{dgid} ");

            IDao dao = Context.Dao;
            IDaParameter planIdParameter = dao.CreateParameter(
                "DG_ID", DbType.Int32, dataAreaGroupId);
            dao.ExecuteNonQuery(sbSql.ToString(), planIdParameter);
        }

        /// <summary>
        /// 交换两个分组的排序值
        /// </summary>
        /// <param name="dataAreaGroupId1">分组Id1</param>
        /// <param name="dataAreaGroupId2">分组Id2</param>
        public void ExchangeDataAreaGroup(int dataAreaGroupId1, int dataAreaGroupId2) {
            //获取两个分组的order
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append(DataAreaGroupDBField.ID).Append(",");
            sbSql.Append(DataAreaGroupDBField.Order);
            sbSql.Append(" from ").Append(GetDataAreaGroupTableName());
            sbSql.Append(" where ");
            string dgid = DataAreaGroupDBField.ID;
            // Reads both groups in one IN query. The placeholders end in 1 and 2 to match the
            // parameter names DG_ID1 and DG_ID2 created below.
            sbSql.Append($" {dgid} in ({Helper.ParameterToken}{dgid}1, {Helper.ParameterToken}{dgid}2) ");

            IDao dao = Context.Dao;
            IDaParameter[] dps = new IDaParameter[]{ 
                    dao.CreateParameter("DG_ID1", DbType.Int32, dataAreaGroupId1),
                    dao.CreateParameter("DG_ID2", DbType.Int32, dataAreaGroupId2)
            };
            string order1;
            int id1;
            string order2;
            int id2;
            using (IDataReader dataReader = dao.ExecuteReader(sbSql.ToString(), dps)) {
                // Rows come back in database order, not argument order. That is harmless, because
                // the swap uses the ids read from each row rather than the arguments.
                if (dataReader.Read()) {
                    id1 = Convert.ToInt32(dataReader.GetDecimal(0));
                    order1 = dataReader.GetString(1);
                    // Fewer than two rows throws, whether an id does not exist or the same id is
                    // passed twice (the IN then matches one row). A null Order in either row makes
                    // GetString throw.
                    if (dataReader.Read()) {
                        id2 = Convert.ToInt32(dataReader.GetDecimal(0));
                        order2 = dataReader.GetString(1);
                    } else {
                        throw new Exception(" error on obtain DataAreaGroupId");
                    }
                } else {
                    throw new Exception(" error on obtain DataAreaGroupId");
                }
            }
            //交互两个分组的order
            sbSql.Length = 0;
            sbSql.Append(" update ").Append(GetDataAreaGroupTableName());
            sbSql.Append(" set ");
            sbSql.Append($" {DataAreaGroupDBField.Order}={Helper.ParameterToken}{DataAreaGroupDBField.Order} ");
            sbSql.Append($" where ");
            sbSql.Append($" {dgid}={Helper.ParameterToken}{dgid} ");

            // The array is reused, and both slots are replaced by parameters named after the Order
            // and ID columns to match the UPDATE placeholders.
            dps[0] = dao.CreateParameter(DataAreaGroupDBField.Order, DbType.String, null);
            dps[1] = dao.CreateParameter(DataAreaGroupDBField.ID, DbType.Int32, null);

            // The first row takes the second row's order. For example, group 5 with "A" and group
            // 9 with "B" ends as 5→"B" after this statement and 9→"A" after the next.
            dps[0].Value = order2;
            dps[1].Value = id1;

            dao.ExecuteNonQuery(sbSql.ToString(), dps);

            dps[0].Value = order1;
            dps[1].Value = id2;

            // Runs the same statement text again with the parameter values swapped.
            dao.ExecuteNonQuery(sbSql.ToString(), dps);
        }

        /// <summary>
        /// 根据Id获取本地分组
        /// </summary>
        /// <param name="dataAreaGroupId">参数分组Id</param>
        /// <returns></returns>
        public DataAreaGroup GetDataAreaGroup(int dataAreaGroupId) {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            // Reuses the insert column list with ID included, so the ordinals match what
            // DataReader2DataAreaGroup expects.
            sbSql.Append(DataAreaGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ").Append(GetDataAreaGroupTableName());
            sbSql.Append(" where ");
            string dgid = DataAreaGroupDBField.ID;
            sbSql.Append($" {dgid}={Helper.ParameterToken}{dgid} ");

            IDao dao = Context.Dao;
            IDaParameter planIdParameter = dao.CreateParameter(
                "DG_ID", DbType.Int32, dataAreaGroupId);
            using (IDataReader dataReader = dao.ExecuteReader(sbSql.ToString(), planIdParameter)) {
                // Only the first row is read; if no row matches, the method falls through to null.
                if (dataReader.Read()) {
                    DataAreaGroup dataAreaGroup = new DataAreaGroup();
                    DataAreaGroupDaoHelper.DataReader2DataAreaGroup(dataReader, ref dataAreaGroup);
                    return dataAreaGroup;
                }
            }
            return null;
        }

        /// <summary>
        /// 从本地获取全部分组
        /// </summary>
        /// <returns></returns>
        public List<DataAreaGroup> GetAllDataAreaGroup() {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append(DataAreaGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ").Append(GetDataAreaGroupTableName());
            // No filter: every group at every tree level is returned, sorted by Order as a string.
            // An empty table gives an empty list.
            sbSql.Append(" order by ").Append(DataAreaGroupDBField.Order);

            IDao dao = Context.Dao;
            List<DataAreaGroup> list = new List<DataAreaGroup>();
            using (IDataReader dataReader = dao.ExecuteReader(sbSql.ToString())) {
                while (dataReader.Read()) {
                    DataAreaGroup dataAreaGroup = new DataAreaGroup();
                    DataAreaGroupDaoHelper.DataReader2DataAreaGroup(dataReader, ref dataAreaGroup);
                    list.Add(dataAreaGroup);
                }
            }

            return list;
        }

        /// <summary>
        /// 根据名称获取全部相同名称的分组
        /// </summary>
        /// <param name="dataAreaGroupTitle">分组名称</param>
        /// <returns></returns>
        public List<DataAreaGroup> GetDataAreaGroupByTitle(string dataAreaGroupTitle) {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append(DataAreaGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ").Append(GetDataAreaGroupTableName());
            sbSql.Append(" where ");
            string dgtitle = DataAreaGroupDBField.Title;
            // Exact equality match; a null title compares as SQL NULL and returns no rows.
            sbSql.Append($" {dgtitle}={Helper.ParameterToken}{dgtitle} ");

            sbSql.Append(" order by ").Append(DataAreaGroupDBField.Order);

            IDao dao = Context.Dao;
            // The "DG_TITLE" parameter name must equal DataAreaGroupDBField.Title for the
            // placeholder to bind.
            IDaParameter planIdParameter = dao.CreateParameter(
                "DG_TITLE", DbType.String, dataAreaGroupTitle);
            List<DataAreaGroup> list = new List<DataAreaGroup>();
            using (IDataReader dataReader = dao.ExecuteReader(sbSql.ToString(), planIdParameter)) {
                while (dataReader.Read()) {
                    DataAreaGroup dataAreaGroup = new DataAreaGroup();
                    DataAreaGroupDaoHelper.DataReader2DataAreaGroup(dataReader, ref dataAreaGroup);
                    list.Add(dataAreaGroup);
                }
            }

            return list;
        }

        /// <summary>
        /// 根据名称和父亲Id获取本地分组
        /// </summary>
        /// <param name="title">分组名称</param>
        /// <param name="pid">父亲节点的Id</param>
        /// <returns></returns>
        public List<DataAreaGroup> QueryChildGroupByTitle(string title, int pid) {

            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append(DataAreaGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ").Append(GetDataAreaGroupTableName());
            sbSql.Append(" where ");
            string dgtitle = DataAreaGroupDBField.Title;
            sbSql.Append($" {dgtitle}={Helper.ParameterToken}{dgtitle} ");
            string dgpid = DataAreaGroupDBField.ParentID;
            // Both title and parent must match. A pid of 0 matches only rows stored with ParentID
            // 0, not roots stored with NULL, unlike GetRootDataAreaGroup.
            sbSql.Append($" and {dgpid}={Helper.ParameterToken}{dgpid} ");

            sbSql.Append(" order by ").Append(DataAreaGroupDBField.Order);

            IDao dao = Context.Dao;
            IDaParameter planIdParameter = dao.CreateParameter(
                "DG_TITLE", DbType.String, title);
            IDaParameter pidParameter = dao.CreateParameter(
                "DG_PID", DbType.Int32, pid);
            List<DataAreaGroup> list = new List<DataAreaGroup>();
            using (IDataReader dataReader = dao.ExecuteReader(sbSql.ToString(), planIdParameter, pidParameter)) {
                while (dataReader.Read()) {
                    DataAreaGroup dataAreaGroup = new DataAreaGroup();
                    DataAreaGroupDaoHelper.DataReader2DataAreaGroup(dataReader, ref dataAreaGroup);
                    list.Add(dataAreaGroup);
                }
            }

            return list;
        }

        /// <summary>
        /// 获取所有根分组
        /// </summary>
        /// <returns></returns>
        public List<DataAreaGroup> GetRootDataAreaGroup() {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append(DataAreaGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ").Append(GetDataAreaGroupTableName());
            sbSql.Append(" where ");
            string dgpid = DataAreaGroupDBField.ParentID;
            // Treats both NULL and 0 as "no parent". The OR needs no brackets because it is the
            // only condition.
            sbSql.Append($" {dgpid} is null or {dgpid} = 0 ");

            sbSql.Append(" order by ").Append(DataAreaGroupDBField.Order);

            IDao dao = Context.Dao;
            List<DataAreaGroup> list = new List<DataAreaGroup>();
            using (IDataReader dataReader = dao.ExecuteReader(sbSql.ToString())) {
                while (dataReader.Read()) {
                    DataAreaGroup dataAreaGroup = new DataAreaGroup();
                    DataAreaGroupDaoHelper.DataReader2DataAreaGroup(dataReader, ref dataAreaGroup);
                    list.Add(dataAreaGroup);
                }
            }

            return list;
        }

        /// <summary>
        /// 获取所有某个分组的子分组
        /// </summary>
        /// <param name="parentGroupId">父分组Id</param>
        /// <returns>子分组</returns>
        public List<DataAreaGroup> GetChildGroup(int parentGroupId) {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append(DataAreaGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ").Append(GetDataAreaGroupTableName());
            sbSql.Append(" where ");
            string dgpid = DataAreaGroupDBField.ParentID;
            // Returns direct children only; deeper descendants need repeated calls.
            sbSql.Append($" {dgpid}={Helper.ParameterToken}{dgpid} ");

            sbSql.Append(" order by ").Append(DataAreaGroupDBField.Order);

            IDao dao = Context.Dao;
            IDaParameter planIdParameter = dao.CreateParameter(
                "DG_PID", DbType.Int32, parentGroupId);
            List<DataAreaGroup> list = new List<DataAreaGroup>();
            using (IDataReader dataReader = dao.ExecuteReader(sbSql.ToString(), planIdParameter)) {
                while (dataReader.Read()) {
                    DataAreaGroup dataAreaGroup = new DataAreaGroup();
                    DataAreaGroupDaoHelper.DataReader2DataAreaGroup(dataReader, ref dataAreaGroup);
                    list.Add(dataAreaGroup);
                }
            }

            return list;
        }
        #endregion

        #region 辅助方法

        /// <summary>
        /// 取参数表的参数表名字
        /// </summary>
        /// <returns></returns>
        private string GetDataAreaGroupTableName() {
            // The group table name is resolved from ParamTableType.DataAreaGroup and the current
            // design-time or runtime parameter type.
            return ParamTableProvider.GetTableName(ParamTableType.DataAreaGroup, _ParamType);
        }
        #endregion
        /// <summary>
        /// 获取该字段引用的所有数据区域组
        /// </summary>
        /// <param name="fieldId"></param>
        /// <returns></returns>
        public List<DataAreaGroup> GetAllDataAreaGroupByFieldId(int fieldId) {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" select ");
            sbSql.Append(DataAreaGroupDaoHelper.GetSqlStrOfInsert(false, true, null));
            sbSql.Append(" from ").Append(GetDataAreaGroupTableName());
            sbSql.Append(" where ");
            string dgid = DataAreaGroupDBField.ID;
            // Selects the groups whose ID appears in any DataAreaRecord row for this field. The IN
            // collapses duplicate records, so each group appears once.
            sbSql.Append($" {dgid} in ");
            sbSql.Append("(");
            sbSql.Append(" select ");
            sbSql.Append(DataAreaGroupDBField.ID);
            sbSql.Append(" from ")
                 .Append(ParamTableProvider.GetTableName(ParamTableType.DataAreaRecord, _ParamType));
            sbSql.Append(" where ");
            string fdid = "FD_ID";
            sbSql.Append($" {fdid} = {Helper.ParameterToken}{fdid} ");
            sbSql.Append(")");
            sbSql.Append(" order by ")
                 .Append(DataAreaGroupDBField.Order);

            IDao dao = Context.Dao;
            IDaParameter planIdParameter = dao.CreateParameter(
                "FD_ID", DbType.Int32, fieldId);
            using (IDaReader daReader = dao.ExecuteReader(sbSql.ToString(), planIdParameter)) {
                List<DataAreaGroup> list = new List<DataAreaGroup>();
                while (daReader.Read()) {
                    DataAreaGroup dataAreaGroup = new DataAreaGroup();
                    DataAreaGroupDaoHelper.DataReader2DataAreaGroup(daReader, ref dataAreaGroup);
                    list.Add(dataAreaGroup);
                }
                // The list is returned from inside the using block; the reader is disposed after
                // the return value is taken.
                return list;
            }
        }
    }
}
