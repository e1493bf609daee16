/*
 * Supplies the design-time versions of the expression parser's lookup hooks by passing each
 * abstract member of NbCompatibleParserBase to a DesignDefinitionsProvider. Most calls go to the
 * provider's DataDefinitionProvider. Task lookups go to its ViewDefinitionProvider and query-field
 * allocation goes to its QueryAllocator. Most hooks are one-line delegations. The parser adds its
 * own logic in three places: a table-name list that is sorted lazily, resolution of linked-task
 * tags before a field search, and an entity query that collects key data for enumeration codes. A
 * small companion class passes form-cache requests to the same provider's ParseGetForm.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache;
using CaltaFen.ROL.DataAccess.Design;
using CaltaFen.ROL.DataAccess.Definitions;
using com.miletra.expression.query;
using com.miletra.expression.nodes;
using com.miletra.expression.common;
using com.miletra.expression;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions.DesignTime
{
    /// <summary>
    /// 解析“枚举代码”和根据系统任务解析ColumnHome时，需要用到的表达式分析器。
    /// </summary>
    internal class DesignNbCompatibleParser : NbCompatibleParserBase
    {
        private readonly DesignDefinitionsProvider _cache;
        private readonly DesignDataDefinitionProvider _dataCache;
        /// <summary>
        /// Built on the first read of TableNameAfterSort and reused after that, so this parser
        /// instance does not see table names added to the provider later.
        /// </summary>
        private List<string> _tableName;

        public DesignNbCompatibleParser(DesignDefinitionsProvider cache)
        {
            this._cache = cache;
            // The data provider is read once here, but TableNameAfterSort and FindField(string,
            // string) still reach it through _cache on every call.
            this._dataCache = cache.DataDefinitionProvider;
        }

        protected override List<string> TableNameAfterSort
        {
            get
            {
                if (this._tableName == null)
                {
                    this._tableName = new List<string>(this._cache.DataDefinitionProvider.TableNames);
                    // Sorts with the default string comparer, which is the same comparer
                    // List.BinarySearch uses in GetFloatTables, so the prefix search there stays
                    // valid.
                    this._tableName.Sort();
                }
                return this._tableName;
            }
        }

        protected override TableDefine GetTable(int tableId)
        {
            return this._dataCache.GetTable(tableId);
        }

        protected override FieldDefine GetField(int fieldId)
        {
            return this._dataCache.GetField(fieldId);
        }

        protected override TableRunInfo GetTableInfo(string tableName)
        {
            return this._dataCache.GetTableInfo(tableName);
        }

        protected override QueryField AllocField(string tableName, string fieldName, int dataType, DimensionSet tableDimensions)
        {
            return this._cache.QueryAllocator.AllocField(tableName, fieldName, dataType, tableDimensions);
        }

        protected override EntityViewDefine GetDefaultEntityViewByTable(int tableId)
        {
            return this._dataCache.GetDefaultEntityViewByTable(tableId);
        }

        protected override DynamicDataNode CreateFieldDefineNode(FieldDefine fieldDefine)
        {
            return this._cache.CreateFieldDefineNode(fieldDefine);
        }

        protected override string ParseSearchField(int taskId, int taskTag, string groupName, string itemName, string defaultGroupName, out FieldDefine fieldDefine)
        {
            // A tag of 0 means there is no linked task, and the lookup is skipped. A positive tag
            // with no matching link is an error. For a negative tag a missing link is not checked,
            // and the search falls back to the caller's task id.
            TaskLinkInfo taskLinkInfo = taskTag == 0 ? null : this._cache.GetLinkedTask(taskId, taskTag);
            if (taskTag > 0 && taskLinkInfo == null)
            {
                throw new ExpressionException("关联任务设置无效");
            }
            if (taskLinkInfo != null)
            {
                // With a valid link, the field is searched in the linked task instead. For
                // example, task 10 with tag 2 linked to task 25 searches task 25.
                taskId = taskLinkInfo.LinkTaskId;
            }
            return this._cache.ParseSearchField(taskId, groupName, itemName, defaultGroupName, out fieldDefine);
        }

        protected override string ParseSearchField(string tableSign, string fieldSign, string defaultTableName, out FieldDefine fieldDefine)
        {
            return this._dataCache.ParseSearchField(tableSign, fieldSign, defaultTableName, out fieldDefine);
        }

        protected override FieldDefine FindField(int fieldId)
        {
            return this._dataCache.FindField(fieldId);
        }

        protected override TableDefine FindTableByCode(string tableCode)
        {
            return this._dataCache.FindTableByCode(tableCode);
        }

        protected override IEnumerable<string> GetEntityKeyDatas(int tableId, IContext context)
        {
            // Runs a design-time query over the table's default entity view and copies each row's
            // EntityKeyData into a list sized to the row count. The list is filled before the
            // using block disposes the entity table, so the returned values do not depend on it.
            DesignEntityQuery entityQuery = new DesignEntityQuery(this._cache);
            entityQuery.EntityView = this._dataCache.GetDefaultEntityViewByTable(tableId);
            using (IDesignEntityTable entityTable = entityQuery.ExecuteReader(context))
            {
                IList<string> keyDatas = new List<string>(entityTable.Count);
                for (int i = 0, c = entityTable.Count; i < c; i++)
                {
                    IDataRow row = entityTable[i];
                    keyDatas.Add(row.EntityKeyData);
                }
                return keyDatas;
            }
        }

        protected override TaskDefine FindTask(int taskId)
        {
            return this._cache.ViewDefinitionProvider.QueryTaskDefine(taskId);
        }

        protected override FieldDefine FindField(string tableName, string fieldName)
        {
            TableDefine table = this._cache.DataDefinitionProvider.FindTableByCode(tableName);
            if (table != null)
            {
                // A table code that matches nothing returns null instead of throwing. Otherwise
                // the field code is looked up only within that table's ID.
                return this._cache.DataDefinitionProvider.DataController.QueryFieldDefineByCodeInTable(fieldName, table.ID);
            }
            return null;
        }

        protected override void AllocAllQueryFields(NodeContainer node)
        {
            // The node allocates its query fields through the provider's QueryAllocator, the same
            // allocator that AllocField uses.
            node.AllocAllQueryFields(this._cache.QueryAllocator);
        }

    }

    #region Implementation of IFormCacheGetter

    /// <summary>
    /// Adapter that exposes the provider's form-cache parsing through IFormCacheGetter.
    /// </summary>
    internal class DesignTimeFormCacheGetter : IFormCacheGetter
    {
        private readonly DesignDefinitionsProvider _definitionsCache;
        internal DesignTimeFormCacheGetter(DesignDefinitionsProvider designDefinitionsProvider)
        {
            _definitionsCache = designDefinitionsProvider;
        }
        public string GetFormCache(int taskId, string formCode, out CaltaFen.ROL.Definitions.Expression.FormCacheBase formCache)
        {
            // Returns ParseGetForm's string result unchanged, together with the form cache it
            // fills.
            string result = _definitionsCache.ViewDefinitionProvider.ParseGetForm(taskId, formCode, out formCache);
            return result;
        }
    }

    #endregion Implementation of
}
