/*
 * Keeps a per-database table recording which entities and forms have been gathered for a task,
 * period and area code, and answers queries against it. WriteLog marks entity/form pairs as
 * gathered by deleting matching rows and then bulk-inserting fresh ones stamped with the current
 * time. The SetUnGathered overloads delete marks for an entity together with its ancestors.
 * HasGathered, HasGatheredOfPublishByTask and QueryLeatestGather read the marks back. Every
 * statement that touches the table is preceded by CreaTable, which creates it on first use and
 * remembers that in a static flag. All statements filter on task, period, area code (an empty or
 * null code becomes "default") and gather type 1, so these four values must match between writes
 * and reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using CaltaFen.JavaLib.src.util;
using ArrayUtil = CaltaFen.JavaLib.src.util.ArrayUtil;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.Gather.Sql;

namespace CaltaFen.ROL.Gather.Log
{
    /// <summary>
    /// Static-only class: its only state is the table-created flag plus the fixed table and column
    /// names, which are shared by every method.
    /// </summary>
    public class GatherLog
    {
        #region public static method

        /// <summary>
        /// Clears gather marks for the given forms on the entity and on every ancestor in its
        /// ParentsEntityKeyDataPath, so a later HasGathered on any of those nodes no longer reports
        /// these forms. It returns without touching the database when no forms or no entity key are
        /// given. The entity is resolved through the task's first entity view for this period and
        /// area code, and an empty view list throws.
        /// </summary>
        public static void SetUnGathered(IContext context, int taskId, string period, string areaCode, string entityKey, int[] formIds)
        {
            if (formIds == null || formIds.Length == 0 || string.IsNullOrEmpty(entityKey))
            {
                return;
            }
            CreaTable(context);
            TaskDefine task = GatherParamsGetter.AuthFormCtrl(context).QueryTaskDefine(taskId);
            List<EntityViewDefine> entityViewes = GatherParamsGetter.FindEntityView(task, 0, context);
            if (entityViewes == null || entityViewes.Count == 0)
            {
                throw new Exception("没有找到当前任务的实体视图");
            }
            // The query is built for the same period and area code the marks are keyed on, so the
            // entity tree matches the one that was gathered.
            IEntityQuery query = GatherParamsGetter.InitEntityQuery(context, entityViewes[0], period, areaCode, false, null, null, task.ID);
            using (IEntityTable table = query.ExecuteReader(context))
            {
                IDataRow row = table.FindByEntityKey(entityKey);
                // Example: entity "C" with parent path ["A","B"] yields entKeys ["A","B","C"], and
                // the delete removes the selected forms' rows for all three keys.
                List<string> entKeys = new List<string>();
                string[] parentPath = row.ParentsEntityKeyDataPath;
                if (parentPath != null) { entKeys.AddRange(parentPath); }
                entKeys.Add(entityKey);
                string parPre = SqlHelper.GetParamPre(context);
                StringBuilder deleteSql = new StringBuilder();
                deleteSql.Append(" delete from ");
                deleteSql.Append(_tableName);
                deleteSql.Append(" where ");
                // With parameter token p, each line appends "GR_X=pGR_X and", naming the
                // placeholder after its column so it matches the parameters created below.
                deleteSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldTaskId);
                deleteSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldPeriod);
                deleteSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldAreaCode);
                deleteSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldGatherType);
                // Entity keys and form ids are inlined as literal IN lists by SqlStrJoinForIn
                // rather than bound, so the statement text varies with the list lengths.
                deleteSql.Append(SqlStrJoinForIn(_fieldEntity, entKeys)).Append(" and ");
                deleteSql.Append(SqlStrJoinForIn(_fieldFormId, formIds));
                IDao dao = context.Dao;
                // Only the four scalar filters are bound. Gather type is fixed at 1, as in every
                // statement in this class.
                SqlExecute.CommitSql(context, deleteSql.ToString(), new[]
                                                                        {
                                                                        dao.CreateParameter(_fieldTaskId,DbType.Int32,taskId),
                                                                        dao.CreateParameter(_fieldPeriod,DbType.String,period),
                                                                        dao.CreateParameter(_fieldAreaCode,DbType.String,string.IsNullOrEmpty(areaCode)?"default":areaCode),
                                                                        dao.CreateParameter(_fieldGatherType,DbType.Int32,1)
                                                                        });
            }

        }
        /// <summary>
        /// Same lookup and ancestor expansion as the other overload but with no form filter, so
        /// every logged form is cleared for the entity and all of its ancestors.
        /// </summary>
        public static void SetUnGathered(IContext context, int taskId, string period, string areaCode, string entityKey)
        {
            if (string.IsNullOrEmpty(entityKey))
            {
                return;
            }
            CreaTable(context);
            TaskDefine task = GatherParamsGetter.AuthFormCtrl(context).QueryTaskDefine(taskId);
            List<EntityViewDefine> entityViewes = GatherParamsGetter.FindEntityView(task, 0, context);
            if (entityViewes == null || entityViewes.Count == 0)
            {
                throw new Exception("没有找到当前任务的实体视图");
            }
            IEntityQuery query = GatherParamsGetter.InitEntityQuery(context, entityViewes[0], period, areaCode, false, null, null, taskId);
            using (IEntityTable table = query.ExecuteReader(context))
            {
                IDataRow row = table.FindByEntityKey(entityKey);
                List<string> entKeys = new List<string>();
                string[] parentPath = row.ParentsEntityKeyDataPath;
                if (parentPath != null) { entKeys.AddRange(parentPath); }
                entKeys.Add(entityKey);
                string parPre = SqlHelper.GetParamPre(context);
                StringBuilder deleteSql = new StringBuilder();
                deleteSql.Append(" delete from ");
                deleteSql.Append(_tableName);
                deleteSql.Append(" where ");
                deleteSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldTaskId);
                deleteSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldPeriod);
                deleteSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldAreaCode);
                deleteSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldGatherType);
                deleteSql.Append(SqlStrJoinForIn(_fieldEntity, entKeys));
                IDao dao = context.Dao;
                SqlExecute.CommitSql(context, deleteSql.ToString(), new[]
                                                                        {
                                                                        dao.CreateParameter(_fieldTaskId,DbType.Int32,taskId),
                                                                        dao.CreateParameter(_fieldPeriod,DbType.String,period),
                                                                        dao.CreateParameter(_fieldAreaCode,DbType.String,string.IsNullOrEmpty(areaCode)?"default":areaCode),
                                                                        dao.CreateParameter(_fieldGatherType,DbType.Int32,1)
                                                                        });
            }
        }
        /// <summary>
        /// Returns the subset of formIds that have a gather mark for exactly this entity key. A
        /// leaf entity (no child rows) is answered without touching the log: the requested formIds
        /// come back unchanged, including null. IsLeafNode throws if the task, its entity view or
        /// the entity cannot be found.
        /// </summary>
        public static int[] HasGathered(IContext context, int taskId, string period, string areaCode, string entityKey, int[] formIds)
        {
            if (IsLeafNode(context, taskId, period, areaCode, entityKey))
            {
                return formIds;
            }
            var exsits = new List<int>();
            // Reached only for non-leaf entities, where null or empty formIds give an empty array.
            if (formIds == null || formIds.Length == 0) { return exsits.ToArray(); }

            CreaTable(context);
            string parPre = SqlHelper.GetParamPre(context);
            StringBuilder selectSql = new StringBuilder();
            selectSql.Append(" select " + _fieldFormId + " from ");
            selectSql.Append(_tableName);
            selectSql.Append(" where ");
            selectSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldTaskId);
            selectSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldPeriod);
            selectSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldAreaCode);
            selectSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldGatherType);
            // Unlike SetUnGathered, only the exact entity key is matched; ancestors are not
            // consulted.
            selectSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldEntity);
            selectSql.Append(SqlStrJoinForIn(_fieldFormId, formIds));
            IDao dao = context.Dao;
            using (IDaReader reader = dao.ExecuteReader(selectSql.ToString(), new[]
                                                                    {
                                                                    dao.CreateParameter(_fieldTaskId,DbType.Int32,taskId),
                                                                    dao.CreateParameter(_fieldPeriod,DbType.String,period),
                                                                    dao.CreateParameter(_fieldAreaCode,DbType.String,string.IsNullOrEmpty(areaCode)?"default":areaCode),
                                                                    dao.CreateParameter(_fieldGatherType,DbType.Int32,1),
                                                                    dao.CreateParameter(_fieldEntity,DbType.String,entityKey)
                                                                    }))
            {
                while (reader.Read())
                {
                    // The form id column is created as NUMBER/Decimal, so it is read as decimal
                    // and converted to int.
                    exsits.Add(Convert.ToInt32(reader.GetDecimal(0)));
                }

            }
            return exsits.ToArray();
        }
        /// <summary>
        /// Returns the latest GR_DATE over all of this entity's gather marks, regardless of form.
        /// When no row matches, max yields SQL NULL, which arrives as null or DBNull. DBNull's
        /// ToString is empty and fails TryParse, so DateTime.MinValue serves as the "never
        /// gathered" result.
        /// </summary>
        public static DateTime QueryLeatestGather(IContext context, int taskId, string period, string areaCode, string entityKey)
        {
            CreaTable(context);
            string parPre = SqlHelper.GetParamPre(context);
            StringBuilder selectSql = new StringBuilder();
            selectSql.Append(" select max(" + _fieldDateTime + ") from ");
            selectSql.Append(_tableName);
            selectSql.Append(" where ");
            selectSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldTaskId);
            selectSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldPeriod);
            selectSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldAreaCode);
            selectSql.AppendFormat(" {1}={0}{1} and ", parPre, _fieldGatherType);
            selectSql.AppendFormat(" {1}={0}{1} ", parPre, _fieldEntity);
            IDao dao = context.Dao;
            object val = dao.ExecuteScalar(selectSql.ToString(), new[]
                                                                    {
                                                                    dao.CreateParameter(_fieldTaskId,DbType.Int32,taskId),
                                                                    dao.CreateParameter(_fieldPeriod,DbType.String,period),
                                                                    dao.CreateParameter(_fieldAreaCode,DbType.String,string.IsNullOrEmpty(areaCode)?"default":areaCode),
                                                                    dao.CreateParameter(_fieldGatherType,DbType.Int32,1),
                                                                    dao.CreateParameter(_fieldEntity,DbType.String,entityKey)
                                                                    });
            DateTime re;
            // The value goes through ToString and TryParse instead of a cast, so any returned
            // object whose text parses as a date is accepted.
            if (val != null && DateTime.TryParse(val.ToString(), out re))
            {
                return re;
            }
            else
            {
                return DateTime.MinValue;
            }
        }
        /// <summary>
        /// Returns true when every form relevant to the entity has a gather mark, and leaf entities
        /// count as gathered. With an authority helper and an entity key, the relevant forms are
        /// those the entity may write. Otherwise they are the forms visible under read-write
        /// authority in the current context. Having no relevant forms also gives true.
        /// </summary>
        public static bool HasGatheredOfPublishByTask(IContext context, int taskId, string period, string arecCode, string entityKey)
        {
            if (IsLeafNode(context, taskId, period, arecCode, entityKey)) { return true; }
            IFormAuthorityHelper helper = BaseServiceFactory.AuthorityService().CreateFormAuthorityHelper(taskId, period, arecCode, context);

            // Starts from all of the task's forms, since GetForms receives null for both filter
            // arguments.
            IList<FormDefine> allForms = GatherParamsGetter.GetForms(GatherParamsGetter.AuthFormCtrl(context).QueryTaskDefine(taskId), null, null);
            List<FormDefine> filtedForms = new List<FormDefine>();
            if (helper != null && !string.IsNullOrEmpty(entityKey))
            {
                foreach (FormDefine fd in allForms)
                {
                    if (helper.IsFormCanWrite(entityKey, fd.ID))
                    {
                        filtedForms.Add(fd);
                    }
                }
            }
            else
            {
                IRunTimeViewCtlWithAuthority formCtrl = DefaultDataAccessProvider.NewRunTimeViewCtlWithAuthority(context);
                formCtrl.Authority = AuthorityOptions.ReadWrite;
                foreach (FormDefine fd in allForms)
                {
                    if (formCtrl.FormCanVisible(fd)) { filtedForms.Add(fd); }
                }


            }

            if (filtedForms == null || filtedForms.Count == 0) { return true; }



            List<int> allFormIds = new List<int>(filtedForms.Count);
            foreach (FormDefine fd in filtedForms) { allFormIds.Add(fd.ID); }
            // Example: 5 relevant forms with 5 ids returned gives true, 4 gives false. The count
            // comparison holds because, with the primary key CreaTable sets up, a form id appears
            // at most once for a fixed task, period, area, type and entity.
            int[] exists = HasGathered(context, taskId, period, arecCode, entityKey, allFormIds.ToArray());
            return exists.Length == allFormIds.Count;
        }
        #endregion

        #region private method
        /// <summary>
        /// Looks up the entity in the task's first entity view for this period and area code and
        /// reports whether it has no child rows. It throws when the task, the view list or the
        /// entity row is missing, so callers get an exception rather than a false answer.
        /// </summary>
        private static bool IsLeafNode(IContext context, int taskId, string period, string areaCode, string entityKey)
        {
            TaskDefine task = GatherParamsGetter.AuthFormCtrl(context).QueryTaskDefine(taskId);
            if (task == null) { throw new Exception("找不到任务" + taskId); }
            List<EntityViewDefine> entityViewes = GatherParamsGetter.FindEntityView(task, 0, context);
            if (entityViewes == null || entityViewes.Count == 0)
            {
                throw new Exception("没有找到当前任务的实体视图");
            }
            IEntityQuery query = GatherParamsGetter.InitEntityQuery(context, entityViewes[0], period, areaCode, false, null, null, taskId);
            using (IEntityTable table = query.ExecuteReader(context))
            {
                IDataRow row = table.FindByEntityKey(entityKey);
                if (row == null) { throw new Exception("找不到实体" + entityKey); }
                return table.GetChildRows(entityKey).Count == 0;
            }


        }

        /// <summary>
        /// Marks every entity listed in the assistant table as gathered for each of formIds. The
        /// entity keys are the distinct values of assTable.FieldPid. Existing marks for those
        /// entity/form combinations are deleted first, so the insert does not collide with the
        /// primary key. Nothing happens when formIds is null or empty.
        /// </summary>
        internal static void WriteLog(IContext context, int taskId, string period, string areaCode, GatherAssistantTable assTable, bool allChild, int[] formIds)
        {
            if (formIds == null || formIds.Length == 0) { return; }
            CreaTable(context);
            IDao dao = context.Dao;
            string parPre = SqlHelper.GetParamPre(context);
            // The lock serialises WriteLog calls that share this dao object, so one call's read,
            // delete and insert are not interleaved with another's.
            lock (dao)
            {
                StringBuilder sb = new StringBuilder();
                //写之前先查出需要填写这些表的所有实体键
                {
                    sb.Length = 0;
                    sb.Append(" select distinct ");
                    sb.Append(assTable.FieldPid);
                    sb.Append(" from ");
                    sb.Append(assTable.Table);
                }
                List<string> entKeys = new List<string>();

                // The select has no parameters; it reads every distinct key column value from the
                // assistant table as strings.
                using (IDaReader reader = dao.ExecuteReader(sb.ToString()))
                {
                    while (reader.Read())
                    {
                        entKeys.Add(reader.GetString(0));
                    }
                }

                string[] entKeyArray = entKeys.ToArray();
                //先删后插
                sb.Length = 0;
                // The delete covers every entKeys by formIds combination under the same task,
                // period, area and type. These are exactly the primary key columns of the rows
                // about to be inserted.
                sb.Append(" delete from ").Append(_tableName);
                sb.Append(" where ");
                sb.AppendFormat(" {1}={0}{1} and ", parPre, _fieldTaskId);
                sb.AppendFormat(" {1}={0}{1} and ", parPre, _fieldPeriod);
                sb.AppendFormat(" {1}={0}{1} and ", parPre, _fieldAreaCode);
                sb.AppendFormat(" {1}={0}{1} and ", parPre, _fieldGatherType);
                sb.Append(SqlStrJoinForIn(_fieldEntity, entKeyArray)).Append(" and ");
                sb.Append(SqlStrJoinForIn(_fieldFormId, formIds));
                IDaParameter[] paras =
                    {
                    dao.CreateParameter(_fieldTaskId,DbType.Int32,taskId),
                    dao.CreateParameter(_fieldPeriod,DbType.String,period),
                    dao.CreateParameter(_fieldAreaCode,DbType.String,string.IsNullOrEmpty(areaCode)?"default":areaCode),
                    dao.CreateParameter(_fieldGatherType,DbType.Int32,1)
                    };
                // The delete is committed before the insert statement is built and run.
                SqlExecute.CommitSql(context, sb.ToString(), paras);

                sb.Length = 0;
                sb.Append(" insert into ");
                sb.Append(_tableName).Append(" (");
                sb.Append(_fieldTaskId).Append(",");
                sb.Append(_fieldPeriod).Append(",");
                sb.Append(_fieldAreaCode).Append(",");
                sb.Append(_fieldGatherType).Append(",");
                sb.Append(_fieldEntity).Append(",");
                sb.Append(_fieldFormId).Append(",");
                sb.Append(_fieldDateTime);
                sb.Append(") values (");

                // Placeholders are again named after their columns. The bulk parameters below use
                // the same names and follow the same seven-column order.
                sb.Append(parPre).Append(_fieldTaskId).Append(",");
                sb.Append(parPre).Append(_fieldPeriod).Append(",");
                sb.Append(parPre).Append(_fieldAreaCode).Append(",");
                sb.Append(parPre).Append(_fieldGatherType).Append(",");
                sb.Append(parPre).Append(_fieldEntity).Append(",");
                sb.Append(parPre).Append(_fieldFormId).Append(",");
                sb.Append(parPre).Append(_fieldDateTime);

                sb.Append(")");
                {
                    BulkValuesParameter[] bParams = new BulkValuesParameter[7];
                    // Every column array has formIds.Length × entKeys.Count slots, one per
                    // inserted row; for example, 3 forms and 4 entities produce 12 rows. Task,
                    // period, area code, type and date are constant across the rows.
                    int[] taskIdValues = new int[formIds.Length * entKeys.Count]; ArrayUtil.FillArray(taskIdValues, taskId);
                    bParams[0] = new BulkValuesParameter(_fieldTaskId, DbType.Int32, taskIdValues);

                    string[] periods = new string[formIds.Length * entKeys.Count]; ArrayUtil.FillArray(periods, period);
                    bParams[1] = new BulkValuesParameter(_fieldPeriod, DbType.String, periods);

                    string[] areaCodes = new string[formIds.Length * entKeys.Count];
                    ArrayUtil.FillArray(areaCodes, string.IsNullOrEmpty(areaCode) ? "default" : areaCode);
                    bParams[2] = new BulkValuesParameter(_fieldAreaCode, DbType.String, areaCodes);

                    int[] gatherTypes = new int[formIds.Length * entKeys.Count]; ArrayUtil.FillArray(gatherTypes, 1);
                    bParams[3] = new BulkValuesParameter(_fieldGatherType, DbType.Int32, gatherTypes);

                    string[] entsArr = new string[formIds.Length * entKeys.Count];
                    // The entity and form columns are filled by ArrayUtil helpers given the repeat
                    // counts formIds.Length and entKeyArray.Length. Those helpers decide how
                    // entity keys and form ids pair up row by row.
                    ArrayUtil.FillArrayByElement(entsArr, entKeyArray, formIds.Length);
                    bParams[4] = new BulkValuesParameter(_fieldEntity, DbType.String, entsArr);

                    int[] fidArray = new int[formIds.Length * entKeys.Count];
                    ArrayUtil.FillArrayByGroup(fidArray, formIds, entKeyArray.Length);
                    bParams[5] = new BulkValuesParameter(_fieldFormId, DbType.Int32, fidArray);

                    // DateTime.Now is evaluated once, so every row written by one call shares a
                    // single timestamp, which QueryLeatestGather later takes the maximum of.
                    DateTime[] dates = new DateTime[formIds.Length * entKeys.Count]; ArrayUtil.FillArray(dates, DateTime.Now);
                    bParams[6] = new BulkValuesParameter(_fieldDateTime, DbType.DateTime, dates);
                    SqlExecute.CommitBulkInsert(context, sb.ToString(), bParams);
                }
            }
        }



        #endregion

        #region create auto table for log
        /// <summary>
        /// Set by the first completed CreaTable call. Once it is true, later calls skip the
        /// existence check entirely.
        /// </summary>
        private static bool _tableCreated = false;
        /// <summary>
        /// Table and column names used by every statement. Parameter names reuse the column names.
        /// </summary>
        private static string _tableName = "SYS_GATHERRECORD";
        private static string _fieldTaskId = "GR_TASKID";
        private static string _fieldPeriod = "GR_PERIOD";
        private static string _fieldAreaCode = "GR_AREACODE";
        private static string _fieldGatherType = "GR_GATHERTYPE";
        private static string _fieldEntity = "GR_ENTITYKEY";
        private static string _fieldFormId = "GR_FORMID";
        private static string _fieldDateTime = "GR_DATE";
        /// <summary>
        /// Creates the log table if it is missing. Oracle needs a separate ALTER to add the primary
        /// key, while MySql declares it inline. The key spans every column except the date,
        /// allowing at most one row per task, period, area code, type, entity and form. Only Oracle
        /// and MySql get DDL here, and the flag is set afterwards in every case.
        /// </summary>
        private static void CreaTable(IContext context)
        {
            if (_tableCreated) { return; }
            IDdlOps op = context.Dao.ForDdlOps();
            if (!context.Dao.ExistsTable(_tableName))
            {
                if (context.Dao.DatabaseType == DatabaseType.Oracle)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("create table ").Append(_tableName).Append(" (");
                    sb.Append(_fieldTaskId).Append(" NUMBER(10) not null,");
                    // Column widths bound the stored values: period up to 9 characters, area code
                    // up to 10 (the "default" fallback fits), entity key up to 50.
                    sb.Append(_fieldPeriod).Append(" VARCHAR2(9) not null,");
                    sb.Append(_fieldAreaCode).Append(" VARCHAR2(10) not null,");
                    sb.Append(_fieldGatherType).Append(" NUMBER(1) not null,");
                    sb.Append(_fieldEntity).Append(" VARCHAR2(50) not null,");
                    sb.Append(_fieldFormId).Append(" NUMBER(10) not null,");
                    sb.Append(_fieldDateTime).Append(" DATE)");
                    string sql = sb.ToString();
                    op.DoCreate(sql);
                    sb.Length = 0;
                    sb.Append("alter table ").Append(_tableName);
                    sb.Append(" add constraint PK_").Append(_tableName);
                    sb.Append(" primary key (").Append(_fieldTaskId).Append(",")
                        .Append(_fieldPeriod).Append(",")
                        .Append(_fieldAreaCode).Append(",")
                        .Append(_fieldGatherType).Append(",")
                        .Append(_fieldEntity).Append(",")
                        .Append(_fieldFormId).Append(")");
                    op.DoAlter(sb.ToString());
                }
                else if (context.Dao.DatabaseType == DatabaseType.MySql)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("create table ").Append(_tableName).Append(" (");
                    sb.Append(_fieldTaskId).Append(" Decimal(10) not null,");
                    sb.Append(_fieldPeriod).Append(" VARCHAR(9) not null,");
                    sb.Append(_fieldAreaCode).Append(" VARCHAR(10) not null,");
                    sb.Append(_fieldGatherType).Append(" Decimal(1) not null,");
                    sb.Append(_fieldEntity).Append(" VARCHAR(50) not null,");
                    sb.Append(_fieldFormId).Append(" Decimal(10) not null,");
                    sb.Append(_fieldDateTime).Append(" DATE, ");
                    sb.Append(" primary key (").Append(_fieldTaskId).Append(",")
                        .Append(_fieldPeriod).Append(",")
                        .Append(_fieldAreaCode).Append(",")
                        .Append(_fieldGatherType).Append(",")
                        .Append(_fieldEntity).Append(",")
                        .Append(_fieldFormId).Append(")");
                    sb.Append(")");
                    string sql = sb.ToString();
                    op.DoCreate(sql);
                }

            }
            _tableCreated = true;
        }
        #endregion


        #region sql values format
        /// <summary>
        /// Builds a parenthesised OR of IN lists with at most 900 quoted values each. Example: 1900
        /// keys give "(F in ('k1',...,'k900') or F in ('k901',...,'k1800') or F in
        /// ('k1801',...,'k1900'))". The outer parentheses keep the OR group intact when callers AND
        /// it with other conditions.
        /// </summary>
        private static string SqlStrJoinForIn(string fieldName, IEnumerable<string> filedValues)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("(");
            int i = 0;

            foreach (string v in filedValues)
            {
                if (i % 900 == 0)
                {
                    if (i != 0)
                    {
                        // Removes the previous list's trailing comma before closing that list and
                        // opening the next one.
                        sb.Length -= 1;
                        sb.Append(") or ");
                    }
                    sb.AppendFormat("{0} in (", fieldName);
                }
                // Values are inlined as literals, with null written as an empty string and each
                // single quote doubled, so a'b becomes 'a''b'.
                sb.Append("'")
                  .Append((v ?? string.Empty).Replace("'", "''"))
                  .Append("'")
                  .Append(",");
                i++;
            }
            // Drops the final comma. The two closing parentheses end the current IN list and the
            // outer group.
            sb.Length -= 1;
            sb.Append("))");
            return sb.ToString();
        }
        /// <summary>
        /// Integer overload with the same 900-per-list grouping, writing the values unquoted.
        /// </summary>
        private static string SqlStrJoinForIn(string fieldName, IEnumerable<int> filedValues)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("(");
            int i = 0;
            foreach (int v in filedValues)
            {
                if (i % 900 == 0)
                {
                    if (i != 0)
                    {
                        sb.Length -= 1;
                        sb.Append(") or ");
                    }
                    sb.AppendFormat("{0} in (", fieldName);
                }
                sb.Append(v)
                    .Append(",");
                i++;
            }
            sb.Length -= 1;
            sb.Append("))");
            return sb.ToString();
        }
        #endregion
    }
}
