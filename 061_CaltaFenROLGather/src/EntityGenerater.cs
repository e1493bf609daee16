/*
 * Creates entity rows in a target data area from a list of generate rules and returns a map from
 * each rule's prefixed code to its new entity key. ExecGenerate runs the steps in order: it finds
 * the report-type field, stores the task, view and target area in fields, and clears the target
 * area's entity and special tables. It then builds the field list, opens an empty entity table,
 * turns the rules into a title/parent/code grid and writes one row per rule before a single
 * commit. The instance fields are state that ExecGenerate sets, so the private helpers work only
 * after it has assigned them. Publish is a separate static step that pushes parameters to a data
 * area and waits for the job.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.State;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Gather;
using System.Threading;

namespace CaltaFen.ROL.Gather
{
    public class EntityGenerater
    {
        IContext _context;
        /// <summary>
        /// Set by ExecGenerate and read by ResetDataArea, InitFieldList and GetUpdateEntityTable,
        /// so they must be assigned before those run.
        /// </summary>
        TaskDefine m_CurTask;
        EntityViewDefine m_EntityView;
        /// <summary>
        /// Ordered list where index 0 is the caption field, 1 the parent pointer, and 2 onward the
        /// business keys followed by other non-nullable fields; DoGenerateEntity relies on this
        /// order.
        /// </summary>
        IList<FieldDefine> m_FieldList;
        DataAreaDefine m_TargetDataArea;
        public EntityGenerater(IContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Empties the target area before generation. Input master tables are skipped and every
        /// entity table is cleared, with the one backing the task's first entity view also refilled
        /// from srcArea. A special table is cleared only when a table named area code, underscore,
        /// table name exists. Other kinds are left alone, and a null target does nothing.
        /// </summary>
        private void ResetDataArea(int taskId, DataAreaDefine srcArea, DataAreaDefine tarArea)
        {
            if (tarArea == null)
                return;
            IDataDefinitionsRuntimeController dataDefCtrl = GetDataCtrler();
            ICollection<TableDefine> tableDefines = dataDefCtrl.QueryAllTableDefineByTask(taskId);
            foreach (TableDefine tableDefine in tableDefines)
            {
                if (tableDefine.Kind == TableKind.tkMasterTableInput)
                    continue;
                if (tableDefine.Kind == TableKind.tkEntityTable)
                {
                    //如果当前的实体表是任务基础维度，则同步前先清空数据
                    List<EntityViewDefine> evs = GatherParamsGetter.FindEntityView(m_CurTask, 1, this._context);
                    // With no entity view for the task, entity tables are left untouched.
                    if (evs.Count == 0)
                        continue;
                    if (tableDefine.ID == evs[0].TableID)
                    {
                        ClearTable(GatherParamsGetter.GenerateTableName(tableDefine.TableName,tarArea));
                        CopyTable(srcArea, tarArea, tableDefine.TableName);
                    }
                    else
                    {
                        ClearTable(GatherParamsGetter.GenerateTableName(tableDefine.TableName, tarArea));
                    }
                    continue;
                }
                if (tableDefine.Kind == TableKind.tkSpecialTable)
                {
                    if (this._context.Dao.ExistsTable(tarArea.Code + "_" + tableDefine.TableName))
                    {
                        ClearTable(GatherParamsGetter.GenerateTableName(tableDefine.TableName, tarArea));
                    }
                    continue;
                }
            }
        }

        private void CopyTable(DataAreaDefine srcArea, DataAreaDefine tarArea, string tableName)
        {
            string srcTableName = GatherParamsGetter.GenerateTableName(tableName, srcArea);
            string tarTableName = GatherParamsGetter.GenerateTableName(tableName, tarArea);
            // Copies every row with select *, so both tables need the same column order and types.
            SqlExecute.CommitSql(_context, String.Format(" insert into {0} select * from {1}", tarTableName, srcTableName));
        }

        private void ClearTable(string tableName)
        {
            // Deletes all rows with no filter and commits at once.
            SqlExecute.CommitSql(_context, String.Format(" delete from {0}", tableName));
        }

        private Dictionary<String, String> DoGenerateEntity(IEntityTable entityTable,
            IList<FieldDefine> fieldDefines, String[,] fieldValues, FieldDefine bblxField, string bblxValue)
        {
            // fieldValues has one row per rule and three columns: title, parent code and code.
            // Null or empty input yields null, not an empty map.
            if (fieldValues == null || fieldValues.Length < 1)
                return null;
            Dictionary<string, string> oldKeyToNew = new Dictionary<string, string>();
            for (int i = 0; i < fieldValues.GetLength(0); i++)
            {
                IDataRow dataRow = entityTable.NewEmptyRow(false);

                //生成字段赋值
                for (int j = 0; j < m_FieldList.Count; j++)
                {
                    // The loop runs over m_FieldList rather than the fieldDefines argument, and
                    // fields the row cannot write are skipped.
                    int idx = dataRow.FieldsInfo.IndexOf(m_FieldList[j]);
                    if (!dataRow.FieldsInfo.GetCanWrite(idx, true))
                        continue;
                    // The report-type field, when found, takes bblxValue and overrides any value
                    // from the grid.
                    if (bblxField != null && bblxField.ID == m_FieldList[j].ID)
                    {
                        dataRow.SetValue(m_FieldList[j], bblxValue);
                        continue;
                    }
                    if (j > 2)//前三个字段分别是实体标题、实体父键、实体编码
                    {
                        String value = fieldValues[i, 1];
                        // A longer value is cut to the field's Size; for example, with Size 4,
                        // "ABCDEF" becomes "ABCD".
                        value = (value.Length > m_FieldList[j].Size ? value.Substring(0, m_FieldList[j].Size) : value);
                        dataRow.SetAsString(m_FieldList[j], value);
                        continue;
                    }
                    // The parent code is replaced by the new key of a row made earlier in this
                    // batch, so parents must come before children in the rules; a parent not seen
                    // yet keeps its raw code. For example, a root coded "H01" maps to key K1, and
                    // a later child whose parent is "H01" gets K1.
                    if (j == 1)
                    {
                        String realParentKey = String.Empty;
                        if (!oldKeyToNew.TryGetValue(fieldValues[i, j], out realParentKey))
                            realParentKey = fieldValues[i, j];
                        dataRow.SetAsString(m_FieldList[j], realParentKey);
                        continue;
                    }
                    dataRow.SetAsString(m_FieldList[j], fieldValues[i, j]);
                }
                dataRow.ValidateAll();
                // The code column is the map key, so two rules with the same prefixed code make
                // Add throw ArgumentException.
                oldKeyToNew.Add(fieldValues[i, 2], dataRow.EntityKeyData);
            }
            // Nothing is saved until this single commit; a failed commit throws and no map is
            // returned.
            if (!entityTable.CommitChanges(false))
                throw new Exception("");
            return oldKeyToNew;
        }

        //打开实体的普通表，用于生成单位
        private IEntityTable GetUpdateEntityTable(IContext context,EntityViewDefine entityView,
            IList<FieldDefine> fieldDefines, string period, int taskId)
        {
            // Load mode elGetNothing fetches no rows, so the table serves only to append new ones.
            // Rows are not filtered by authority, and the period master key is set only when a
            // period is given.
            IEntityQuery qryCmd = DefaultDataAccessProvider.NewEntityQuery(context);
            qryCmd.DataAreaCode = m_TargetDataArea.Code;
            foreach (FieldDefine field in fieldDefines)
            {
                qryCmd.AddColumn(field);
            }
            qryCmd.LoadMode = EntityLoadMode.elGetNothing;
            qryCmd.FilterRowByAuthority = false;
            qryCmd.DefaultTaskId = taskId;
            qryCmd.EntityView = entityView;
            if (!String.IsNullOrEmpty(period))
            {
                qryCmd.MasterKeys = new com.miletra.expression.common.NameValueSet();
                qryCmd.MasterKeys["时期"] = period;
            }
            return qryCmd.ExecuteQuery(_context);
        }

        private void InitFieldList(TaskDefine task, IList<FieldDefine> fieldDefines)
        {
            // A non-empty list passed in is used as is; ExecGenerate passes null, so there the
            // list is built from the entity view.
            if (fieldDefines != null && fieldDefines.Count > 0)
            {
                m_FieldList = fieldDefines;
                return;
            }
            m_FieldList = new List<FieldDefine>();
            Dictionary<String, FieldDefine> fieldDic = new Dictionary<string, FieldDefine>();
            FieldDefine  fieldDefine;
            fieldDefine = GetDataCtrler().QueryFieldDefine(m_EntityView.CaptionFieldsID[0]);
            m_FieldList.Add(fieldDefine);
            fieldDic.Add(fieldDefine.Code.ToUpper(), fieldDefine);
            
            fieldDefine = GetDataCtrler().QueryFieldDefine(m_EntityView.ParentPointerFieldID); 
            m_FieldList.Add(fieldDefine);
            fieldDic.Add(fieldDefine.Code.ToUpper(),fieldDefine);

            TableDefine tableDefine = GatherParamsGetter.DataCtrl.QueryTableDefine(m_EntityView.TableID);
            // Business key fields are appended even if their code is already in the list; only the
            // dictionary skips repeats.
            foreach (int fieldId in tableDefine.BizKeyFieldsID)
            {
                fieldDefine = GatherParamsGetter.DataCtrl.QueryFieldDefine(fieldId);
                m_FieldList.Add(fieldDefine);
                if (!fieldDic.ContainsKey(fieldDefine.Code.ToUpper()))
                    fieldDic.Add(fieldDefine.Code.ToUpper(), fieldDefine);
            }
            ICollection<FieldDefine> fDefines = GatherParamsGetter.DataCtrl.GetAllFieldsInTable(tableDefine.ID);
            // Any non-nullable field not yet present by upper-case code is added, so required
            // columns get a value in DoGenerateEntity.
            foreach (FieldDefine define in fDefines)
            {
                if (define.Nullable == true)
                    continue;
                if (fieldDic.ContainsKey(define.Code.ToUpper()))
                    continue;
                m_FieldList.Add(define);
                fieldDic.Add(define.Code.ToUpper(), define);

            }
        }

        //生成实体字段值，用于真正生成实体时用
        private String[,] GenerateEntityFieldValues(String codePre, List<EntityGenerateRule> rules)
        {
            // Builds the rules.Count by 3 grid that DoGenerateEntity reads, putting codePre in
            // front of both codes; an empty parent stays empty. For example, codePre "H" with a
            // root rule "01" gives {title, "", "H01"}, and a child "02" under "01" gives {title,
            // "H01", "H02"}.
            if (rules == null || rules.Count == 0)
                return null;
            String[,] result = new String[rules.Count, 3];
            for (int i = 0; i < rules.Count; i++)
            {
                result[i, 0] = rules[i].NodeTitle;
                result[i, 1] = String.IsNullOrEmpty(rules[i].ParentNodeCode) ? "" : codePre + rules[i].ParentNodeCode;
                result[i, 2] = (codePre + rules[i].NodeCode);
            }
            return result;
        }
        //获取数据控制接口
        private IDataDefinitionsRuntimeController GetDataCtrler()
        {
            // A new runtime controller is fetched from the factory on each call.
            return DataDefinitionsManagerFactory.NewInstance().GetRuntimeController();
        }

        //生成数据,结果字典中 key:老单位实体键 value:新单位实体键
        public Dictionary<String, String> ExecGenerate(String period, DataAreaDefine dataArea, int entityViewId, TaskDefine task, String codePre, List<EntityGenerateRule> rules, string bblxTableCode, string bblxValue)
        {
            //查找生成的单位数据的表枚举字典
            TableDefine bblxTableDefine = GatherParamsGetter.DataCtrl.QueryTableDefineByCode(bblxTableCode);
            // The report-type table must exist, otherwise generation stops with
            // GatherCheckException; its first business key is the field that the view's
            // report-type key must refer to.
            if (bblxTableDefine == null)
                throw new GatherCheckException("没有找到报表类型对应的枚举字典存储表");
            FieldDefine bblxKeyField = GatherParamsGetter.DataCtrl.QueryFieldDefine(bblxTableDefine.BizKeyFieldsID[0]);

            m_EntityView = GatherParamsGetter.ViewCtrl.QueryEntityView(entityViewId);
            TableDefine entityViewTable = GatherParamsGetter.DataCtrl.QueryTableDefine(m_EntityView.TableID);
            FieldDefine bblxField = null;
            // The first business key of the view's table that refers to that key field becomes
            // bblxField; if none does, it stays null and no field is overridden.
            foreach (int fieldId in entityViewTable.BizKeyFieldsID)
            {
                FieldDefine fieldDefine = GatherParamsGetter.DataCtrl.QueryFieldDefine(fieldId);
                if (fieldDefine.ReferField == bblxKeyField.ID)
                {
                    bblxField = fieldDefine;
                    break;
                }
            }
            m_CurTask = task;
            m_TargetDataArea = dataArea;
            // The target area is reset here, before the table is opened, so new rows go into
            // emptied tables; the source area argument is null.
            ResetDataArea(task.ID, null, dataArea);

            InitFieldList(m_CurTask, null);

            // The using block disposes the entity table after DoGenerateEntity commits or throws.
            using(IEntityTable entityTable = GetUpdateEntityTable(_context, m_EntityView, m_FieldList, period, m_CurTask.ID))
            {
                String[,] fieldValues = GenerateEntityFieldValues(codePre, rules);
                return DoGenerateEntity(entityTable, m_FieldList, fieldValues, bblxField, bblxValue);
            }
        }
        //发布任务
        public static void Publish(DataAreaDefine dataAreaDefine)
        {
            //发布
            IParameterPublish publish = DataDefinitionsManagerFactory.NewPublisher();
            // Publishes to the assigned area only and skips parameter sync. The job state is then
            // checked every five seconds until IsFinished. An ErrorException is turned into an
            // exception carrying the publisher's error and warning text.
            publish.PublisAssignedAreaOnly = true;
            publish.NoSyncParameter = true;
            Guid jobId = publish.PublishParameterToDataArea(dataAreaDefine);
            JobState state = JobStateManager.GetJobState(jobId);
            while (!state.IsFinished)
            {
                if (state.ErrorException != null)
                    throw new Exception(publish.GetPublishErrorAndWarningMessage());
                Thread.Sleep(5000);
            }

        }
        private static bool CheckEntityCycleLink(List<EntityGenerateRule> rules)
        {
            return true;
        }
    }
    //单元实体节点
    internal class UnitEntity
    {
        public String EntityName { get; set; }
        public String EntityUniqueCode { get; set; }
        public String ParentEntityCode { get; set; }
        public String Expression { get; set; }
    }
    //生成实体時的规则实体类
    public class EntityGenerateRule
    {
        //实体唯一编码
        public String NodeCode { get; set; }
        //实体父实体唯一编码
        public String ParentNodeCode { get; set; }
        //实体名
        public String NodeTitle { get; set; }
        //表达式
        public String NodeRuleExpression { get; set; }
    }
}
