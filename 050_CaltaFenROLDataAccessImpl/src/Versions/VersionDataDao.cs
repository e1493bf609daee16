/*
 * Reads and writes version records in a per-task table whose name is the task's TaskFileFix
 * followed by "_VERSIONINFOS", using SQL through Context.Dao. Each master entity of a task is tied
 * to its table's single business key field (GetMasterDimensions). That map drives the
 * parameterized WHERE clauses for query and delete, the key columns of an insert, and the GROUP BY
 * query in GetMaxVersions that VersionIdManager uses to seed its counters. The definition
 * controllers and the simple-access object are created once per instance in the constructor.
 */
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess.Impl;
using CaltaFen.ROL.DataAccess.Versions;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using com.miletra.expression.common;
using DataColumn = System.Data.DataColumn;

namespace CaltaFen.ROL.DataAccess.Impl.Versions
{
    class VersionDataDao : IVersionDataDao
    {
        private IContext Context { get; set; }

        public VersionDataDao(IContext context)
        {
            Context = context;
            _viewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
            _dataCtrl = DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
            _entityCtrl = DataDefinitionsManagerFactory.NewInstance().GetEntityViewRuntimeController();
            _simpleAccess = DefaultDataAccessProvider.NewSimpleAccess(Context);
        }

        /// <summary>
        /// Suffix of the version table name, joined to the task's file prefix by GetTableName.
        /// </summary>
        private const string TableName = "VERSIONINFOS";

        private IRunTimeViewController _viewCtrl;
        private IDataDefinitionsRuntimeController _dataCtrl;
        private IEntityViewRuntimeController _entityCtrl;

        private ISimpleAccess _simpleAccess;

        /// <summary>
        /// 根据任务ID获取任务定义
        /// </summary>
        public TaskDefine GetTaskDefine(int taskId)
        {
            TaskDefine taskDefine = _viewCtrl.QueryTaskDefine(taskId);
            return taskDefine;
        }
        /// <summary>
        /// 获得版本表名
        /// </summary>
        public string GetTableName(int taskId)
        {
            TaskDefine taskDefine = GetTaskDefine(taskId);
            // For example, a task whose TaskFileFix is "T1" yields the table name
            // "T1_VERSIONINFOS".
            return string.Format("{0}_{1}", taskDefine.TaskFileFix, TableName);
        }
        /// <summary>
        /// 获得下一个版本ID
        /// </summary>
        public int GetNextVersionId(VersionInfoCondition versionBase)
        {


            // QueryVersions orders by Version ascending, so the last element holds the highest id.
            // For example, versions 1, 2 and 5 give 6, and an empty result gives 1.
            IList<VersionInfo> listVersions = QueryVersions(versionBase);
            if (listVersions.Count > 0)
            {
                return listVersions[listVersions.Count - 1].VersionId + 1;
            }
            return 1;
        }
        /// <summary>
        /// 查询版本集合
        /// </summary>
        public IList<VersionInfo> QueryVersions(VersionInfoCondition versionBase)
        {
            IDao dao = Context.Dao;
            List<VersionInfo> versions = new List<VersionInfo>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT ");
            // The column list comes from the same helper that InsertVersion uses, so the columns
            // read here line up with the columns written there.
            strSql.Append(VersionDataDaoHelper.GetSqlStrOfInsert(false, true, null, false, null));
            strSql.Append(" FROM ");
            strSql.Append(GetTableName(versionBase.TaskId));
            IList<IDaParameter> dbParameters = new BindingList<IDaParameter>();
            // With includeId false, the versionId argument 0 is ignored. If no master key in the
            // condition is a master dimension, there is no WHERE clause and every record in the
            // task's table is read.
            string strWhere = GetWhereCondition(versionBase, dbParameters, dao, 0, false);
            if (!string.IsNullOrEmpty(strWhere))
            {
                strSql.Append(" WHERE ");
                strSql.Append(strWhere);
            }
            strSql.Append(" order by ");
            strSql.Append("Version");
            using (IDaReader dataReader = dao.ExecuteReader(strSql.ToString(), dbParameters.ToArray()))
            {
                while (dataReader.Read())
                {
                    // The helper builds each VersionInfo from the reader row and the condition
                    // passed in.
                    VersionInfo versionInfo = VersionDataDaoHelper.DataReader2Field(dataReader, versionBase);
                    versions.Add(versionInfo);
                }
            }
            return versions;
        }
        /// <summary>
        /// 根据任务ID查询各主维度组合的当前版本
        /// </summary>
        public Dictionary<VersionInfoCondition, int> GetMaxVersions(int taskId, string dataArea)
        {
            // Returns, for each combination of master-key values in the task's version table, the
            // highest version stored. The dataArea argument is only placed in the result keys; it
            // is not part of the SQL.
            IDao dao = Context.Dao;
            var dicPriKeys = GetPrimaryKeysByTask(taskId);
            var dic = new Dictionary<VersionInfoCondition, int>();
            StringBuilder strSql = new StringBuilder();
            strSql.Append(" SELECT ");
            // The helper builds the select list from the primary-key map; the reader is then read
            // with the max version at index 0 and one key value per map entry from index 1 on, in
            // the map's enumeration order.
            strSql.Append(VersionDataDaoHelper.GetMaxVersionsSql(dicPriKeys));
            strSql.Append(" FROM ");
            strSql.Append(GetTableName(taskId));
            strSql.Append(" group by ");
            strSql.Append(VersionDataDaoHelper.GetGroupBySql(dicPriKeys));
            using (IDaReader dataReader = dao.ExecuteReader(strSql.ToString()))
            {
                while (dataReader.Read())
                {
                    // A null max leaves cur at -1, and the row is then skipped below.
                    int cur = -1;
                    if (!dataReader.IsDBNull(0))
                    {
                        cur = Convert.ToInt32(dataReader.GetDecimal(0));
                    }
                    NameSet allDims = new NameSet();
                    // Maps a field code to the dimension name the simple-access object gives its
                    // field. Entries without a FieldDefine get no name here.
                    Dictionary<string, string> dicExist = new Dictionary<string, string>(); // 真正存在的字段名称
                    foreach (KeyValuePair<string, PrimaryKeyItem> keyValuePair in dicPriKeys)
                    {
                        FieldDefine fieldDefine = keyValuePair.Value.FieldDefine;
                        if (fieldDefine != null)
                        {
                            string name = _simpleAccess.GetFieldDimensionName(fieldDefine);
                            allDims.Add(name);
                            if (!dicExist.ContainsKey(keyValuePair.Key))
                            {
                                dicExist.Add(keyValuePair.Key, name);
                            }
                        }
                    }
                    NameValueSet masterNameValue = new NameValueSet(new DimValueSet(DimensionSet.ValueOf(allDims)));
                    int i = 1;
                    foreach (KeyValuePair<string, PrimaryKeyItem> keyValuePair in dicPriKeys)
                    {
                        // Any key column that is null, empty, or has no dimension name makes the
                        // whole call throw NotSupportedException, not just skip that row.
                        if (!dataReader.IsDBNull(i))
                        {
                            string s = dataReader.GetString(i);
                            if (!string.IsNullOrEmpty(s) && dicExist.ContainsKey(keyValuePair.Key))
                            {
                                masterNameValue[dicExist[keyValuePair.Key]] = s;
                                i++;
                                continue;
                            }
                        }
                        throw new NotSupportedException("不支持主键内容为空的情况。");
                    }
                    // A row is kept only when it has a max and the number of filled names equals
                    // the number of primary keys. When two rows produce equal conditions, the
                    // first one wins.
                    if (cur != -1 && masterNameValue.Count == dicPriKeys.Count)
                    {
                        var keyOfDic = new VersionInfoCondition(taskId, dataArea, masterNameValue);
                        if (!dic.ContainsKey(keyOfDic))
                        {
                            dic.Add(keyOfDic, cur);
                        }
                    }
                }
            }
            return dic;
        }
        /// <summary>
        /// 获取主键集合
        /// </summary>
        private Dictionary<string, PrimaryKeyItem> GetPrimaryKeysByTask(int taskId)
        {
            Dictionary<string, PrimaryKeyItem> dic = new Dictionary<string, PrimaryKeyItem>();
            Dictionary<string, FieldDefine> fieldDefineDic = GetMasterDimensions(taskId);
            foreach (KeyValuePair<string, FieldDefine> keyValuePair in fieldDefineDic)
            {
                PrimaryKeyItem priKeyItem = new PrimaryKeyItem
                {
                    PrimaryValue = string.Empty,
                    DbType = ROLConvert.ToDbType(keyValuePair.Value.Type),
                    FieldDefine = keyValuePair.Value
                };
                if (!dic.ContainsKey(keyValuePair.Value.Code))
                {
                    dic.Add(keyValuePair.Value.Code, priKeyItem);
                }
            }
            return dic;
        }

        /// <summary>
        /// Maps each master dimension name to a business key field. Only master entities with a
        /// table whose business key is exactly one field are included; those without a table or
        /// with composite keys are left out. For a duplicate dimension name, the first entry is
        /// kept.
        /// </summary>
        private Dictionary<string, FieldDefine> GetMasterDimensions(int taskId)
        {
            var taskDefine = GetTaskDefine(taskId);
            var dic = new Dictionary<string, FieldDefine>();
            foreach (int masterId in taskDefine.MasterEntitiesID)
            {
                EntityViewDefine entityViewDefine = _entityCtrl.QueryEntityView(masterId);
                var dimName = _simpleAccess.GetMasterDimensionName(masterId);
                if (entityViewDefine.TableID > 0)
                {
                    TableDefine tableDefine = _dataCtrl.QueryTableDefine(entityViewDefine.TableID);
                    if (tableDefine.BizKeyFieldCount == 1)
                    {
                        FieldDefine fieldDefine = _dataCtrl.QueryFieldDefine(tableDefine.BizKeyFieldsID[0]);
                        if (!dic.ContainsKey(dimName))
                        {
                            dic.Add(dimName, fieldDefine);
                        }
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// Builds an AND-joined, parameterized filter from the condition's master keys that are
        /// master dimensions, and adds a Version filter when includeId is true. Parameters are
        /// appended to the caller's list in clause order.
        /// </summary>
        private string GetWhereCondition(VersionInfoCondition versionBase, IList<IDaParameter> parameters, IDao dao, int versionId, bool includeId)
        {
            Dictionary<string, FieldDefine> dic = GetMasterDimensions(versionBase.TaskId);
            StringBuilder sbWhere = new StringBuilder();
            NameValueSet masterNameValue = new NameValueSet(versionBase.MasterKeys);
            DimensionSet ds = masterNameValue.GetDimensions();
            bool flag = false;
            for (int i = 0; i < ds.Count; i++)
            {
                string s = ds[i];
                if (dic.ContainsKey(s))
                {
                    FieldDefine fieldDefine = dic[s];
                    if (flag)
                    {
                        sbWhere.Append(" and ");
                    }
                    // Each clause compares the field code to a parameter of the same name. For
                    // example, with token "@" and code UNITCODE it gives " UNITCODE=@UNITCODE ".
                    sbWhere.AppendFormat(" {1}={0}{1} ", dao.DatabaseParameterToken, fieldDefine.Code);
                    flag = true;
                    IDaParameter dbParameter = dao.CreateParameter(fieldDefine.Code, ROLConvert.ToDbType(fieldDefine.Type), masterNameValue[s]);
                    parameters.Add(dbParameter);
                }
            }
            if (includeId)
            {
                if (flag)
                {
                    sbWhere.Append(" and ");
                }
                // The Version clause always comes last and is bound as Int32.
                sbWhere.AppendFormat(" {1}={0}{1} ", dao.DatabaseParameterToken, "Version");
                IDaParameter dbParameter = dao.CreateParameter("Version", DbType.Int32, versionId);
                parameters.Add(dbParameter);
            }
            return sbWhere.ToString();
        }

        /// <summary>
        /// 根据条件删除版本数据
        /// </summary>
        public void DeleteVersion(VersionInfoCondition versionInfo, int versionId)
        {
            IDao dao = Context.Dao;
            StringBuilder sb = new StringBuilder();
            IList<IDaParameter> dbParameters = new List<IDaParameter>();
            sb.Append(" delete from ");
            sb.Append(GetTableName(versionInfo.TaskId));
            // Passing includeId true always adds the Version clause and its parameter to the list.
            string where = GetWhereCondition(versionInfo, dbParameters, dao, versionId, true);
            // The Version parameter is always present; any further parameter is a master-key filter.
            if (!string.IsNullOrEmpty(where) && dbParameters.Count > 1)
            {
                sb.Append(" WHERE ");
                sb.Append(where);
            }
            else
            {
                return;
            }
            dao.ExecuteNonQuery(sb.ToString(), dbParameters.ToArray());
        }

        public void InsertVersion(VersionInfo versionInfo)
        {
            IDao dao = Context.Dao;
            var dic = GetMasterDimensions(versionInfo.TaskId);
            Dictionary<string, PrimaryKeyItem> priDaoic = new Dictionary<string, PrimaryKeyItem>();
            // The helper decides whether the master keys satisfy the master dimensions and fills
            // priDaoic with the key columns. If it returns false, the method returns without
            // inserting and without an error.
            var kb = VersionDataDaoHelper.CheckPrimaryKey(dic, new NameValueSet(versionInfo.MasterKeys), priDaoic);
            if (!kb)
                return;
            StringBuilder sb = new StringBuilder();

            sb.Append(" insert into ");
            sb.Append(GetTableName(versionInfo.TaskId));
            sb.Append(" (");
            // The column list (first argument false) and the placeholder list (first argument
            // true) come from the same helper with the same key map, so they match column for
            // column.
            sb.Append(VersionDataDaoHelper.GetSqlStrOfInsert(false, true, null, true, priDaoic));
            sb.Append(" ) values (");
            sb.Append(VersionDataDaoHelper.GetSqlStrOfInsert(true, true, null, true, priDaoic));
            sb.Append(")");
            int i = dao.ExecuteNonQuery(sb.ToString(), VersionDataDaoHelper.GetFieldParas(dao, versionInfo,
                                                                             true, true, priDaoic));
            // Exactly one affected row is expected; any other count throws, and CreateVersion
            // catches it and marks it on the context.
            if (i != 1)
            {
                throw new Exception(string.Format("插入版本失败。"));
            }
        }
    }
}
