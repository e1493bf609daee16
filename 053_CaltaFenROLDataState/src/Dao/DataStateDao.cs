/*
 * Reads and deletes rows of the data-state table, where each row is identified by task, period,
 * data area, entity key and form ID. The constructor takes only the parameter token from the given
 * IDao. Every query and delete then runs on AppUtils.CurrentContext.Dao. The SQL text is built on
 * first use, cached per instance, and refers to values through that token plus the PNFIX-prefixed
 * parameter names. Read overloads that take lists switch to temporary tables once a list holds
 * more than SqlItemMax items. They fill each temporary table, join it into the select, and
 * register it to be dropped after the transaction completes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using CaltaFen.Library.DAO;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;

namespace CaltaFen.ROL.DataState.Dao
{
    /// <summary>
    /// 数据状态数据访问类
    /// </summary>
    class DataStateDao
    {
        /// <summary>
        /// Prefix the database expects in front of a parameter name. It is combined with names such
        /// as PNFIX + TASKID in every cached SQL string, so it must match the dao that later
        /// executes the commands.
        /// </summary>
        private readonly string _databaseParameterToken;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dao"></param>
        public DataStateDao(IDao dao)
        {
            // Fail at construction so the token read below is never taken from a null dao.
            if (dao == null)
            {
                throw new ArgumentNullException("dao");
            }
            // Only the token is kept. The dao itself is not stored; each operation fetches
            // AppUtils.CurrentContext.Dao when it runs.
            _databaseParameterToken = dao.DatabaseParameterToken;
        }

        #region Delete

        /// <summary>
        /// 删除指定数据范围的数据状态
        /// </summary>
        /// <param name="entityKey">一组实体键</param>
        internal void Delete(List<string> entityKey)
        {
            // 验证范围数据
            if (entityKey.Count == 0)
            {
                // An empty key list deletes nothing and sends no statement. This skips building a
                // where clause from zero keys.
                return;
            }

            // The key condition comes from DaoUtil.GenerateAreaWhereSql. No task filter is added,
            // so matching rows of every task, period, area and form are removed.
            string sql = "delete from " + DaoConst.TN_DATASTATE + " where " + DaoUtil.GenerateAreaWhereSql(entityKey, DaoConst.FN_DS_ENTITYKEY);
            // Runs on the current context's dao, not on the one passed to the constructor, so it
            // takes part in whatever that context has open.
            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = dao.CreateCommand(sql))
            {
                dao.ExecuteNonQuery(cmd);
            }
        }
        /// <summary>
        /// Cache for SqlToDelete. It is built once per instance because the parameter token does
        /// not change after construction.
        /// </summary>
        private string _sqlToDelete;
        /// <summary>
        /// 删除数据状态SQL语句
        /// </summary>
        private string SqlToDelete
        {
            get
            {
                // Lazy build. The first call composes the text and later calls reuse it; the
                // result holds only a placeholder, not the task value.
                if (_sqlToDelete == null)
                {
                    _sqlToDelete = "delete from " + DaoConst.TN_DATASTATE +
                        " where " +
                        DaoConst.FN_DS_TASKID + " = " + _databaseParameterToken + DaoConst.PN_TASKID;
                }
                return _sqlToDelete;
            }
        }

        /// <summary>
        /// 删除指定数据范围的数据状态
        /// </summary>
        /// <param name="taskId">任务节点ID</param>
        /// <param name="entityKey">一组实体键</param>
        internal void Delete(int taskId, List<string> entityKey)
        {
            // 验证范围数据
            if (entityKey.Count == 0)
            {
                return;
            }

            // The cached task filter is extended with the entity-key condition, so only rows of
            // this task whose key is in the list are deleted.
            string sql = SqlToDelete + 
                " and " + DaoUtil.GenerateAreaWhereSql(entityKey, DaoConst.FN_DS_ENTITYKEY);
            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = dao.CreateCommand(sql))
            {
                // Binds the single placeholder in SqlToDelete; the entity-key part carries no
                // parameters of its own here.
                cmd.Parameters.Add(dao.CreateParameter(DaoConst.PN_TASKID, DbType.Int32, taskId));
                dao.ExecuteNonQuery(cmd);
            }
        }

        #endregion

        #region Read

        #region 一个实体一个表单

        /// <summary>
        /// 读取一个实体（或一个领域）的指定表单的数据状态
        /// </summary>
        /// <param name="taskId">任务节点ID</param>
        /// <param name="period">时间段编码</param>
        /// <param name="dataAreaCode">数据领域编码</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="formId">表单ID</param>
        /// <returns></returns>
        internal RolDataState Read(int taskId, string period, string dataAreaCode, string entityKey, int formId)
        {
            // Exactly five parameters are bound, matching the five placeholders of
            // SqlToReadOneEntityOneForm in the same order.
            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = dao.CreateCommand(SqlToReadOneEntityOneForm))
            {
                IDaParameterCollection parameters = cmd.Parameters;
                parameters.Add(dao.CreateParameter(DaoConst.PN_TASKID, DbType.Int32, taskId));
                // Period and area code pass through the DaoUtil transfer helpers before binding,
                // so the stored form of these codes decides what matches, not the raw argument.
                parameters.Add(dao.CreateParameter(DaoConst.PN_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                parameters.Add(dao.CreateParameter(DaoConst.PN_DATAAREACODE, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                parameters.Add(dao.CreateParameter(DaoConst.PN_ENTITYKEY, DbType.String, entityKey));
                parameters.Add(dao.CreateParameter(DaoConst.PN_FORMID, DbType.Int32, formId));

                using (IDataReader reader = dao.ExecuteReader(cmd))
                {
                    if (reader.Read())
                    {
                        // Only the first row is read. A database null maps to Original, and any
                        // other value is converted to an int and cast to RolDataState. For
                        // example, a stored 2 becomes (RolDataState)2.
                        return reader[0] is DBNull ? RolDataState.Original : (RolDataState)Convert.ToInt32(reader[0]);
                    }

                    // A missing row is treated the same as a null state, so callers get Original
                    // rather than an error when nothing has been recorded.
                    return RolDataState.Original;
                }
            }
        }

        /// <summary>
        /// Cache for the single-form select. It is filled by the property below on first access.
        /// </summary>
        private string _sqlToReadOneEntityOneForm;
        private string SqlToReadOneEntityOneForm
        {
            get
            {
                if (_sqlToReadOneEntityOneForm == null)
                {
                    // One-column select with an equality test on all five key fields; its
                    // placeholders line up with the parameters bound in Read.
                    _sqlToReadOneEntityOneForm = "select " + DaoConst.FN_DS_DATASTATE + " from " + DaoConst.TN_DATASTATE +
                        " where " + DaoConst.FN_DS_TASKID + " = " + _databaseParameterToken + DaoConst.PN_TASKID +
                        " and " + DaoConst.FN_DS_PERIOD + " = " + _databaseParameterToken + DaoConst.PN_PERIOD +
                        " and " + DaoConst.FN_DS_DATAAREACODE + " = " + _databaseParameterToken + DaoConst.PN_DATAAREACODE +
                        " and " + DaoConst.FN_DS_ENTITYKEY + " = " + _databaseParameterToken + DaoConst.PN_ENTITYKEY +
                        " and " + DaoConst.FN_DS_FORMID + " = " + _databaseParameterToken + DaoConst.PN_FORMID;
                }
                return _sqlToReadOneEntityOneForm;
            }
        }
        #endregion

        #region 一个实体所有表单
        /// <summary>
        /// 读取一个实体（或一个领域）所有表单的数据状态
        /// </summary>
        /// <param name="taskId">任务节点ID</param>
        /// <param name="period">时间段编码</param>
        /// <param name="dataAreaCode">数据领域编码</param>
        /// <param name="entityKey">实体键</param>
        /// <returns></returns>
        internal Dictionary<int, RolDataState> Read(int taskId, string period, string dataAreaCode, string entityKey)
        {
            // The result is a plain form-ID-to-state map seeded with capacity 100. Forms without a
            // row are simply absent here, unlike the list overloads, which pre-fill Original.
            Dictionary<int, RolDataState> dataStates = new Dictionary<int, RolDataState>(100);

            IDao dao = AppUtils.CurrentContext.Dao;
            using (IDaCommand cmd = dao.CreateCommand(SqlToReadOneEntityAllForm))
            {
                IDaParameterCollection parameters = cmd.Parameters;
                parameters.Add(dao.CreateParameter(DaoConst.PN_TASKID, DbType.Int32, taskId));
                parameters.Add(dao.CreateParameter(DaoConst.PN_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                parameters.Add(dao.CreateParameter(DaoConst.PN_DATAAREACODE, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                parameters.Add(dao.CreateParameter(DaoConst.PN_ENTITYKEY, DbType.String, entityKey));

                using (IDataReader reader = dao.ExecuteReader(cmd))
                {
                    // Each row adds one form. If two rows share a form ID, the later one
                    // overwrites the earlier one in the map.
                    while (reader.Read())
                    {
                        if (reader[0] is DBNull)
                        {
                            // A null form ID cannot become a dictionary key, so reading stops with
                            // DataStateDataBaseExeception instead of skipping the row.
                            throw new DataStateDataBaseExeception("表单ID不能为空数据。");
                        }
                        int formId = Convert.ToInt32(reader[0]);
                        RolDataState dataState = reader[1] is DBNull ? RolDataState.Original : (RolDataState)Convert.ToInt32(reader[1]);
                        dataStates[formId] = dataState;
                    }
                }
                return dataStates;
            }
        }

        /// <summary>
        /// Cache for the all-forms select, which returns form ID and state for one entity.
        /// </summary>
        private string _sqlToReadOneEntityAllForm;
        private string SqlToReadOneEntityAllForm
        {
            get
            {
                if (_sqlToReadOneEntityAllForm == null)
                {
                    // Same filter as the single-form query minus the form condition. Column 0 is
                    // the form ID and column 1 is the state, which is the order the reader loop
                    // relies on.
                    _sqlToReadOneEntityAllForm = "select " + DaoConst.FN_DS_FORMID + ", " + DaoConst.FN_DS_DATASTATE +
                        " from " + DaoConst.TN_DATASTATE +
                        " where " + DaoConst.FN_DS_TASKID + " = " + _databaseParameterToken + DaoConst.PN_TASKID +
                        " and " + DaoConst.FN_DS_PERIOD + " = " + _databaseParameterToken + DaoConst.PN_PERIOD +
                        " and " + DaoConst.FN_DS_DATAAREACODE + " = " + _databaseParameterToken + DaoConst.PN_DATAAREACODE +
                        " and " + DaoConst.FN_DS_ENTITYKEY + " = " + _databaseParameterToken + DaoConst.PN_ENTITYKEY;
                }
                return _sqlToReadOneEntityAllForm;
            }
        }
        #endregion

        #region 一个实体多个表单

        /// <summary>
        /// 读取一个实体（或一个领域）的一组表单中指定表单的数据状态
        /// </summary>
        /// <param name="taskId">任务节点ID</param>
        /// <param name="period">时间段编码</param>
        /// <param name="dataAreaCode">数据领域编码</param>
        /// <param name="entityKey">实体键</param>
        /// <param name="formIds">一组表单ID</param>
        /// <returns></returns>
        internal Dictionary<int, RolDataState> Read(int taskId, string period, string dataAreaCode, string entityKey, List<int> formIds)
        {
            // Every requested form ends up in the result. It is first seeded with Original and
            // later overwritten by rows found, so absent rows read as Original.
            var dataStates = new Dictionary<int, RolDataState>(formIds.Count);
            // 验证输入数据列表
            if (formIds.Count == 0)
            {
                return dataStates;
            }

            // With SqlItemMax at 1, two or more form IDs already use a temporary table. Only a
            // single ID is inlined into an in() list.
            bool isTempTable = formIds.Count > DaoConst.SqlItemMax;

            // Comma list of distinct form IDs, built only for the inline case. For the IDs 7 then
            // 7 it stays "7", because the duplicate fails the ContainsKey test.
            var allFormIds = string.Empty;
            IContext context = AppUtils.CurrentContext;
            IDao dao = context.Dao;

            string sql = "";
            string[] fromTables = null;
            // One pass both removes duplicates through the dictionary and builds the inline list.
            // Integers are inlined directly because they need no quoting.
            foreach (int formId in formIds)
            {
                if (!dataStates.ContainsKey(formId))
                {
                    dataStates.Add(formId, RolDataState.Original);
                    if (!isTempTable)
                    {
                        if (String.IsNullOrEmpty(allFormIds))
                        {
                            allFormIds = formId.ToString();
                        }
                        else
                        {
                            allFormIds = String.Format("{0},{1}", allFormIds, formId);
                        }
                    }
                }
            }

            // The try/finally makes sure that a temporary table created here is queued for
            // dropping even if the query or the reader throws.
            try
            {
                if (isTempTable)
                {
                    // Passing null entities creates only a form table, so its name is at index 0.
                    // The full list goes in, duplicates included, and repeated rows just overwrite
                    // the same key.
                    CreateEntityTemp(context, null, formIds.ToArray(), out fromTables);
                    // Fills the two placeholders of SqlToReadOneEntityMoreForm: the join target
                    // after "ds", and the form condition, giving "DS_FORMID= temptb.FORMID".
                    sql = String.Format(SqlToReadOneEntityMoreForm, "," + fromTables[0] + " temptb",
                        "= temptb.FORMID");
                }
                else
                {
                    // Inline variant. No extra table is joined and the form condition becomes
                    // "DS_FORMID in(7)".
                    sql = String.Format(SqlToReadOneEntityMoreForm, "",
                        " in(" + allFormIds + ")");
                }

                using (IDaCommand cmd = dao.CreateCommand(sql))
                {
                    IDaParameterCollection parameters = cmd.Parameters;
                    parameters.Add(dao.CreateParameter(DaoConst.PN_TASKID, DbType.Int32, taskId));
                    parameters.Add(dao.CreateParameter(DaoConst.PN_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                    parameters.Add(dao.CreateParameter(DaoConst.PN_DATAAREACODE, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                    parameters.Add(dao.CreateParameter(DaoConst.PN_ENTITYKEY, DbType.String, entityKey));

                    using (IDataReader reader = dao.ExecuteReader(cmd))
                    {
                        while (reader.Read())
                        {
                            if (reader[0] is DBNull)
                            {
                                throw new DataStateDataBaseExeception("表单ID不能为空数据。");
                            }
                            int formId = Convert.ToInt32(reader[0]);
                            // Only forms that were asked for are updated. With the in() list or
                            // the join every returned form should be among them, and the check
                            // keeps the map limited to the request.
                            if (dataStates.ContainsKey(formId))
                            {
                                dataStates[formId] = reader[1] is DBNull
                                    ? RolDataState.Original
                                    : (RolDataState)Convert.ToInt32(reader[1]);
                            }
                        }
                    }
                }
            }
            finally
            {
                // Same flag as the create step, so a drop is registered only when a temporary
                // table was used.
                if (isTempTable)
                {
                    DropTempTables(dao, fromTables);
                }
            }
            return dataStates;
        }

        /// <summary>
        /// Cache for the template shared by both branches. Its {0} and {1} holes are filled per
        /// call with String.Format.
        /// </summary>
        private string _sqlToReadOneEntityMoreForm;
        private string SqlToReadOneEntityMoreForm
        {
            get
            {
                if (_sqlToReadOneEntityMoreForm == null)
                {
                    // Template with the table alias "ds" and two holes: {0} appends an extra
                    // from-table and {1} finishes the form-ID condition. Four key placeholders are
                    // bound by the caller.
                    _sqlToReadOneEntityMoreForm = "select " + DaoConst.FN_DS_FORMID + ", " + DaoConst.FN_DS_DATASTATE +
                        " from " + DaoConst.TN_DATASTATE + " ds{0}" +
                        " where " + DaoConst.FN_DS_TASKID + " = " + _databaseParameterToken + DaoConst.PN_TASKID +
                        " and " + DaoConst.FN_DS_PERIOD + " = " + _databaseParameterToken + DaoConst.PN_PERIOD +
                        " and " + DaoConst.FN_DS_DATAAREACODE + " = " + _databaseParameterToken + DaoConst.PN_DATAAREACODE +
                        " and " + DaoConst.FN_DS_ENTITYKEY + " = " + _databaseParameterToken + DaoConst.PN_ENTITYKEY +
                        " and " + DaoConst.FN_DS_FORMID + "{1}";
                }
                return _sqlToReadOneEntityMoreForm;
            }
        }
        #endregion

        #region 多个实体一个表单
        /// <summary>
        /// 读取一组实体（或一组领域）的指定表单的数据状态
        /// </summary>
        /// <param name="taskId">任务节点ID</param>
        /// <param name="period">时间段编码</param>
        /// <param name="dataAreaCode">数据领域编码</param>
        /// <param name="entityKeys">一组实体键</param>
        /// <param name="formId">表单ID</param>
        /// <returns></returns>
        internal Dictionary<string, RolDataState> Read(int taskId, string period, string dataAreaCode, List<string> entityKeys, int formId)
        {
            // Keyed by entity key. Every distinct requested key starts at Original, so keys with
            // no row come back as Original.
            var dataStates = new Dictionary<string, RolDataState>(entityKeys.Count);
            // 验证输入数据列表
            if (entityKeys.Count == 0)
            {
                return dataStates;
            }

            string allEntityKey = "";
            string sql = "";
            // Two or more keys switch to a temporary table, because SqlItemMax is 1.
            bool isTempTable = entityKeys.Count > DaoConst.SqlItemMax;
            foreach (string entityKey in entityKeys)
            {
                if (!dataStates.ContainsKey(entityKey))
                {
                    dataStates.Add(entityKey, RolDataState.Original);
                    if (!isTempTable)
                    {
                        if (String.IsNullOrEmpty(allEntityKey))
                        {
                            // Keys are strings, so each is quoted and its single quotes are
                            // doubled. For example, O'K becomes 'O''K'. Further keys are appended
                            // as ,'k2'.
                            allEntityKey = String.Format("'{0}'", EscapeSqlString(entityKey));
                        }
                        else
                        {
                            allEntityKey = String.Format("{0},'{1}'", allEntityKey, EscapeSqlString(entityKey));
                        }
                    }
                }
            }

            IContext context = AppUtils.CurrentContext;
            IDao dao = context.Dao;
            string[] fromTables = null;
            try
            {
                if (isTempTable)
                {
                    // Only an entity table is created, with its column DWZDM. The query joins it
                    // by DS_ENTITYKEY = temptb.DWZDM.
                    CreateEntityTemp(context, entityKeys.ToArray(), null, out fromTables);
                    sql = String.Format(SqlToReadMoreEntityOneForm, "," + fromTables[0] + " temptb", "= temptb.DWZDM");
                }
                else
                {
                    sql = String.Format(SqlToReadMoreEntityOneForm, "",
                        " in(" + allEntityKey + ")");
                }

                using (IDaCommand cmd = dao.CreateCommand(sql))
                {
                    IDaParameterCollection parameters = cmd.Parameters;
                    parameters.Add(dao.CreateParameter(DaoConst.PN_TASKID, DbType.Int32, taskId));
                    parameters.Add(dao.CreateParameter(DaoConst.PN_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                    parameters.Add(dao.CreateParameter(DaoConst.PN_DATAAREACODE, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));
                    parameters.Add(dao.CreateParameter(DaoConst.PN_FORMID, DbType.Int32, formId));

                    using (IDataReader reader = dao.ExecuteReader(cmd))
                    {
                        while (reader.Read())
                        {
                            if (reader[0] is DBNull)
                            {
                                // A null key cannot be a dictionary key, so the read is aborted
                                // with an exception.
                                throw new DataStateDataBaseExeception("单位主代码不能为空数据。");
                            }
                            // The key is taken from the row text. Rows are written even if their
                            // key was not pre-seeded, so the map can gain keys whose stored form
                            // differs from the request.
                            string entityKey = reader[0].ToString();
                            RolDataState dataState = reader[1] is DBNull ? RolDataState.Original : (RolDataState)Convert.ToInt32(reader[1]);
                            dataStates[entityKey] = dataState;
                        }
                    }
                }
            }
            finally
            {
                if (isTempTable)
                {
                    DropTempTables(dao, fromTables);
                }
            }
            return dataStates;
        }

        /// <summary>
        /// Cache for the many-entities single-form template.
        /// </summary>
        private string _sqlToReadMoreEntityOneForm;
        private string SqlToReadMoreEntityOneForm
        {
            get
            {
                if (_sqlToReadMoreEntityOneForm == null)
                {
                    // The form ID is bound as a parameter here, while the entity condition is
                    // filled into {1} as either an in() list or a join equality.
                    _sqlToReadMoreEntityOneForm = "select " + DaoConst.FN_DS_ENTITYKEY + ", " + DaoConst.FN_DS_DATASTATE +
                        " from " + DaoConst.TN_DATASTATE + " ds{0}" +
                        " where " + DaoConst.FN_DS_TASKID + " = " + _databaseParameterToken + DaoConst.PN_TASKID +
                        " and " + DaoConst.FN_DS_PERIOD + " = " + _databaseParameterToken + DaoConst.PN_PERIOD +
                        " and " + DaoConst.FN_DS_DATAAREACODE + " = " + _databaseParameterToken + DaoConst.PN_DATAAREACODE +
                        " and " + DaoConst.FN_DS_FORMID + " = " + _databaseParameterToken + DaoConst.PN_FORMID +
                        " and " + DaoConst.FN_DS_ENTITYKEY + " {1}";
                }
                return _sqlToReadMoreEntityOneForm;
            }
        }
        #endregion

        #region 多个实体所有表单
        /// <summary>
        /// 读取一组实体（或一组领域）所有表单的数据状态
        /// </summary>
        /// <param name="taskId">任务节点ID</param>
        /// <param name="period">时间段编码</param>
        /// <param name="dataAreaCode">数据领域编码</param>
        /// <param name="entityKeys">一组实体键</param>
        /// <returns></returns>
        internal Dictionary<string, Dictionary<int, RolDataState>> Read(int taskId, string period, string dataAreaCode, List<string> entityKeys)
        {
            // Nested map of entity key to form ID to state. Nothing is pre-seeded, so an entity
            // without rows is absent from the result.
            var dataStates = new Dictionary<string, Dictionary<int, RolDataState>>(entityKeys.Count);
            // 验证输入数据列表
            if (entityKeys.Count == 0)
            {
                return dataStates;
            }

            IContext context = AppUtils.CurrentContext;
            // The temporary-table choice depends only on the key count.
            bool isTempTable = entityKeys.Count > DaoConst.SqlItemMax;
            string sql = "";
            string allEntityKey = "";

            IDao dao = context.Dao;
            string[] fromTables = null;
            try
            {
                if (isTempTable)
                {
                    CreateEntityTemp(context, entityKeys.ToArray(), null, out fromTables);
                    sql = String.Format(SqlToReadMoreEntityAllForm, "," + fromTables[0] + " temptb",
                        "= temptb.DWZDM");
                }
                else
                {
                    // The inline list is built without removing duplicates, unlike the other
                    // overloads. A repeated key only repeats a value inside in().
                    foreach (string entityKey in entityKeys)
                    {
                        if (String.IsNullOrEmpty(allEntityKey))
                        {
                            allEntityKey = String.Format("'{0}'", EscapeSqlString(entityKey));
                        }
                        else
                        {
                            allEntityKey = String.Format("{0},'{1}'", allEntityKey, EscapeSqlString(entityKey));
                        }
                    }
                    sql = String.Format(SqlToReadMoreEntityAllForm, "", " in(" + allEntityKey + ")");
                }

                using (IDaCommand cmd = dao.CreateCommand(sql))
                {
                    IDaParameterCollection parameters = cmd.Parameters;
                    parameters.Add(dao.CreateParameter(DaoConst.PN_TASKID, DbType.Int32, taskId));
                    parameters.Add(dao.CreateParameter(DaoConst.PN_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                    parameters.Add(dao.CreateParameter(DaoConst.PN_DATAAREACODE, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));

                    using (IDataReader reader = dao.ExecuteReader(cmd))
                    {
                        while (reader.Read())
                        {
                            if (reader[0] is DBNull)
                            {
                                throw new DataStateDataBaseExeception("单位主代码不能为空数据。");
                            }
                            if (reader[1] is DBNull)
                            {
                                throw new DataStateDataBaseExeception("表单ID不能为空数据。");
                            }
                            string entityKey = reader[0].ToString();
                            // The inner map is created the first time a row for an entity appears,
                            // so entities are added only when they have at least one state row.
                            if (!dataStates.ContainsKey(entityKey))
                            {
                                dataStates.Add(entityKey, new Dictionary<int, RolDataState>());
                            }
                            int formId = Convert.ToInt32(reader[1]);
                            // Column 2 is the state. Null maps to Original, and a later row for
                            // the same entity and form replaces the earlier one.
                            RolDataState dataState = reader[2] is DBNull ? RolDataState.Original : (RolDataState)Convert.ToInt32(reader[2]);
                            dataStates[entityKey][formId] = dataState;
                        }
                    }
                }
            }
            finally
            {
                if (isTempTable)
                {
                    DropTempTables(dao, fromTables);
                }
            }

            return dataStates;
        }
        /// <summary>
        /// Cache for the three-column select of entity, form and state.
        /// </summary>
        private string _sqlToReadMoreEntityAllForm;
        private string SqlToReadMoreEntityAllForm
        {
            get
            {
                if (_sqlToReadMoreEntityAllForm == null)
                {
                    // The filter omits the form ID, so every form of each listed entity is
                    // returned for the given task, period and area.
                    _sqlToReadMoreEntityAllForm = "select " + DaoConst.FN_DS_ENTITYKEY + ", " + DaoConst.FN_DS_FORMID + ", " + DaoConst.FN_DS_DATASTATE +
                        " from " + DaoConst.TN_DATASTATE + " ds{0}" +
                        " where " + DaoConst.FN_DS_TASKID + " = " + _databaseParameterToken + DaoConst.PN_TASKID +
                        " and " + DaoConst.FN_DS_PERIOD + " = " + _databaseParameterToken + DaoConst.PN_PERIOD +
                        " and " + DaoConst.FN_DS_DATAAREACODE + " = " + _databaseParameterToken + DaoConst.PN_DATAAREACODE +
                        " and " + DaoConst.FN_DS_ENTITYKEY + " {1}";
                }
                return _sqlToReadMoreEntityAllForm;
            }
        }
        #endregion

        #region 多个实体多个表单
        /// <summary>
        /// 读取一组实体（或一组领域）所有表单的数据状态
        /// </summary>
        /// <param name="taskId">任务节点ID</param>
        /// <param name="period">时间段编码</param>
        /// <param name="dataAreaCode">数据领域编码</param>
        /// <param name="entityKeys">一组实体键</param>
        /// <param name="formIds">一组表单ID</param>
        /// <returns></returns>
        internal Dictionary<string, Dictionary<int, RolDataState>> Read(int taskId, string period, string dataAreaCode, List<string> entityKeys, List<int> formIds)
        {
            // Every distinct requested entity gets an inner map holding every requested form set
            // to Original, so the full grid is returned even where no row exists.
            var dataStates = new Dictionary<string, Dictionary<int, RolDataState>>(entityKeys.Count);
            // 验证输入数据列表
            if (entityKeys.Count == 0 || formIds.Count == 0)
            {
                return dataStates;
            }

            // A temporary table is used if either list exceeds SqlItemMax. In that case both
            // tables are created, because both lists are non-empty at this point.
            bool isTempTable = formIds.Count > DaoConst.SqlItemMax || entityKeys.Count > DaoConst.SqlItemMax;

            string allFormIds = string.Empty;
            string allEntityKey = string.Empty;
            IContext context = AppUtils.CurrentContext;
            IDao dao = context.Dao;

            string sql = "";
            string[] fromTables = null;

            foreach (string entityKey in entityKeys)
            {
                if (!dataStates.ContainsKey(entityKey))
                {
                    dataStates.Add(entityKey, new Dictionary<int, RolDataState>(formIds.Count));
                    if (!isTempTable)
                    {
                        if (String.IsNullOrEmpty(allEntityKey))
                        {
                            allEntityKey = String.Format("'{0}'", EscapeSqlString(entityKey));
                        }
                        else
                        {
                            allEntityKey = String.Format("{0},'{1}'", allEntityKey, EscapeSqlString(entityKey));
                        }
                    }
                }

                // True only while the form list is still empty, which means on the first entity
                // pass. The form IDs are therefore written into allFormIds once and not repeated
                // for every entity.
                bool isFirstFormId = allFormIds == string.Empty;
                foreach (int formId in formIds)
                {
                    // Runs for duplicate entity keys too, but only resets the same cells to
                    // Original, which the dictionary absorbs.
                    dataStates[entityKey][formId] = RolDataState.Original;
                    if (!isTempTable)
                    {
                        if (isFirstFormId)
                        {
                            if (String.IsNullOrEmpty(allFormIds))
                            {
                                allFormIds = String.Format("{0}", formId);
                            }
                            else
                            {
                                allFormIds = String.Format("{0},{1}", allFormIds, formId);
                            }
                        }
                    }
                }
            }
            try
            {
                if (isTempTable)
                {
                    // With both arrays given, CreateEntityTemp returns the entity table at index 0
                    // and the form table at index 1. The four format arguments rely on that order.
                    CreateEntityTemp(context, entityKeys.ToArray(), formIds.ToArray(), out fromTables);
                    // Joins both temporary tables as temptb1 and temptb2 and matches DS_ENTITYKEY
                    // to DWZDM and DS_FORMID to FORMID, which yields the cross product of the two
                    // lists.
                    sql = String.Format(SqlToReadMoreEntityMoreForm,
                        new object[]
                        {
                            "," + fromTables[0] + " temptb1",
                            "," + fromTables[1] + " temptb2",
                            " = temptb1.DWZDM",
                            " = temptb2.FORMID"
                        });
                }
                else
                {
                    // Inline variant. Both join holes stay empty and both conditions become in()
                    // lists. For one key 'A' and one form 3 this gives "DS_ENTITYKEY  in('A')" and
                    // "DS_FORMID  in(3)".
                    sql = String.Format(SqlToReadMoreEntityMoreForm,
                        new object[]
                            {
                                "",
                                "",
                                " in(" + allEntityKey + ")",
                                " in(" + allFormIds + ")"
                            });
                }

                using (IDaCommand cmd = dao.CreateCommand(sql))
                {
                    IDaParameterCollection parameters = cmd.Parameters;
                    parameters.Add(dao.CreateParameter(DaoConst.PN_TASKID, DbType.Int32, taskId));
                    parameters.Add(dao.CreateParameter(DaoConst.PN_PERIOD, DbType.String, DaoUtil.TransferNullPeriodCode(period)));
                    parameters.Add(dao.CreateParameter(DaoConst.PN_DATAAREACODE, DbType.String, DaoUtil.TransferDefaultAreaCode(dataAreaCode)));

                    using (IDataReader reader = dao.ExecuteReader(cmd))
                    {
                        while (reader.Read())
                        {
                            if (reader[0] is DBNull)
                            {
                                throw new DataStateDataBaseExeception("单位主代码不能为空数据。");
                            }
                            if (reader[1] is DBNull)
                            {
                                throw new DataStateDataBaseExeception("表单ID不能为空数据。");
                            }
                            string entityKey = reader[0].ToString();
                            int formId = Convert.ToInt32(reader[1]);
                            RolDataState dataState = reader[2] is DBNull ? RolDataState.Original : (RolDataState)Convert.ToInt32(reader[2]);
                            // Only cells of the pre-filled grid are updated, so rows for pairs
                            // that were not requested are ignored.
                            if (dataStates.ContainsKey(entityKey) && dataStates[entityKey].ContainsKey(formId))
                            {
                                dataStates[entityKey][formId] = dataState;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (isTempTable)
                {
                    DropTempTables(dao, fromTables);
                }
            }
            return dataStates;
        }

        /// <summary>
        /// Cache for the four-hole template used by the many-by-many read.
        /// </summary>
        private string _sqlToReadMoreEntityMoreForm;
        private string SqlToReadMoreEntityMoreForm
        {
            get
            {
                if (_sqlToReadMoreEntityMoreForm == null)
                {
                    // Holes {0} and {1} add the two temporary tables to the from list; {2} and {3}
                    // complete the entity and form conditions.
                    _sqlToReadMoreEntityMoreForm = 
                        "select " + DaoConst.FN_DS_ENTITYKEY + ", " + DaoConst.FN_DS_FORMID + ", " + DaoConst.FN_DS_DATASTATE +
                        " from " + DaoConst.TN_DATASTATE + " ds{0}" + " {1}" +
                        " where " + DaoConst.FN_DS_TASKID + " = " + _databaseParameterToken + DaoConst.PN_TASKID +
                        " and " + DaoConst.FN_DS_PERIOD + " = " + _databaseParameterToken + DaoConst.PN_PERIOD +
                        " and " + DaoConst.FN_DS_DATAAREACODE + " = " + _databaseParameterToken + DaoConst.PN_DATAAREACODE +
                        " and " + DaoConst.FN_DS_ENTITYKEY + " {2}" +
                        " and " + DaoConst.FN_DS_FORMID + " {3}";
                }
                return _sqlToReadMoreEntityMoreForm;
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlString(string value)
        {
            // Doubles each single quote so a key can sit inside a quoted SQL literal. A null value
            // is returned as null, and String.Format then renders it as ''.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="context"></param>
        /// <param name="entitys"></param>
        /// <param name="forms"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private bool CreateEntityTemp(IContext context, string[] entitys, int[] forms, out string[] tableName)
        {
            // Used only for its ParameterToken, which is passed on as the placeholder prefix in
            // the bulk insert.
            var db = new DatabaseHelper(context);
            bool createTableFlag = false;

            int entityCount = 0;
            int formsCount = 0;
            if (entitys != null)
            {
                entityCount = entitys.Length;
            }
            if (forms != null)
            {
                formsCount = forms.Length;
            }

            // One name slot per non-empty list. The slots are entity table first and form table
            // second when both are present.
            int tableNameCount = 1;
            if (entityCount > 0 && formsCount > 0)
            {
                tableNameCount = 2;
            }

            tableName = new string[tableNameCount];

            try
            {
                bool createFirstTable = false;
                string tblName = null;
                #region 创建实体表
                if (entityCount > 0)
                {
                    // Entity keys go into a table with a single VARCHAR(50) column named DWZDM,
                    // the column the read queries join on.
                    createTableFlag = CreateTempTable(entitys, db.ParameterToken,
                        "DWZDM", "VARCHAR(50)", context, out tblName);

                    tableName[0] = tblName;
                    createFirstTable = true;
                }
                #endregion

                #region 创建表单ID表
                if (formsCount > 0)
                {
                    // The ints are boxed into an object array because CreateTempTable takes its
                    // bulk values as object[].
                    object[] obj = new object[formsCount];
                    for (int i = 0; i < formsCount; i++)
                    {
                        obj[i] = forms[i];
                    }

                    // The column type depends on the database: DECIMAL(10) for MySQL and
                    // NUMBER(10) for every other type.
                    string colType = context.Dao.DatabaseType == DatabaseType.MySql ? "DECIMAL(10)" : "NUMBER(10)";

                    // Overall success requires the form table and, if an entity table was
                    // attempted, that one too. For example, if the entity table succeeded but the
                    // form table failed, the flag becomes false.
                    createTableFlag = CreateTempTable(obj, db.ParameterToken, "FORMID",
                                                colType, context, out tblName) &&
                                      (createTableFlag || !createFirstTable);

                    // Puts the form table after the entity table when both exist, otherwise into
                    // the only slot.
                    int tblIndex = 0;
                    if (entityCount > 0)
                    {
                        tblIndex = 1;
                    }
                    tableName[tblIndex] = tblName;
                }
                #endregion
            }
            catch (Exception)
            {
                // Any exception during creation is turned into a false result rather than
                // rethrown. Cleanup below then handles whatever was created.
                createTableFlag = false;
            }

            // On failure the drop of any names already recorded is registered straight away; on
            // success the callers register it after their query.
            if (!createTableFlag)
            {
                DropTempTables(context.Dao, tableName);
            }
            return createTableFlag;
        }

        /// <summary>
        /// 参数化批量插入
        /// </summary>
        /// <param name="pVal">参数值</param>
        /// <param name="paramFix">批量操作参数前缀</param>
        /// <param name="colName">列名</param>
        /// <param name="colType">列类型</param>
        /// <param name="context"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        private bool CreateTempTable(object[] pVal, string paramFix, String colName, String colType, 
            IContext context, out String tableName)
        {
            try
            {
                IDao dao = context.Dao;

                // Each table gets a fresh name made of the TMP__ prefix and a generated string.
                // DropTempTables later checks for this prefix before dropping.
                tableName = DaoConst.TMP_TABLE_PREFIX + com.miletra.util.OrderGenerator.NewStringOrder();

                IDdlOps ddlOps = dao.ForDdlOps();
                // One-column table whose column name and type come from the caller, for example
                // "CREATE  TABLE TMP__x (DWZDM VARCHAR(50))".
                String sql = String.Format("CREATE  TABLE {0} ({1} {2})", tableName, colName, colType);

                ddlOps.DoCreate(sql);

                IBulkOps ops = dao.ForBulkOps();
                // One parameterized insert statement is run through bulk ops with the whole value
                // array bound to P1, which puts one row into the table for each value.
                sql = String.Format("INSERT INTO {0}  VALUES ({1}P1)", tableName, paramFix);
                // The values are bound as DbType.String even when they are form IDs; the column
                // type of the table decides how they are stored.
                var parameter = new BulkValuesParameter("P1", DbType.String, pVal);
                ops.ExecuteNonQuery(sql, parameter);
                return true;
            }
            catch (Exception)
            {
                // On any failure the name is cleared and false is returned. The caller then sees
                // an empty slot that DropTempTables will not try to drop.
                tableName = "";
                return false;
            }
        }

        /// <summary>
        /// 删除临时表
        /// </summary>
        /// <param name="dao"></param>
        /// <param name="tableNames"></param>
        private void DropTempTables(IDao dao, String[] tableNames)
        {
            // Registers a handler instead of dropping now. Every call adds another handler, which
            // captures this particular array of names.
            dao.OnTransactionCompleted += delegate
              {
                  // 临时表如果被有事务的数据状态操作用到，在事务未完成之前删除该临时表，
                  // 会产生权限问题，因此交由事务完成之后进行删除。
                  try
                  {
                      // Walks the names in slot order. Any error, including one on a null slot,
                      // falls into the catch below and ends the loop quietly.
                      for (int k = 0; k < tableNames.Length; k++)
                      {
                          string tempDropTable = tableNames[k];
                          // The first name without the TMP__ prefix ends the whole handler, so the
                          // remaining names are not dropped. An empty name from a failed create
                          // also stops here.
                          if (tempDropTable.IndexOf(DaoConst.TMP_TABLE_PREFIX, StringComparison.Ordinal) < 0)
                              return;
                          // Drops the table through DDL ops on the same dao that raised the
                          // completion event.
                          if (!String.IsNullOrEmpty(tempDropTable))
                              dao.ForDdlOps().DoDrop("DROP TABLE " + tempDropTable);
                      }
                  }
                  catch
                  {
                      // 临时表可能不会被删除，但不影响业务，不进行异常处理。
                  }
              };
        }
        #endregion

        #endregion
    }
}
