/*
 * Adapts the shared compatible-parser base to one DefinitionsCache. Each table, field, task,
 * entity-view and query-field lookup the base asks for is forwarded to that cache, its
 * DataDefinitions or its QueryAllocator. The only state of its own is those cache references and a
 * sorted copy of the table names, built on first use. Two methods do more than forward.
 * ParseSearchField first switches to a linked task when a task tag is given. GetEntityKeyDatas
 * runs an entity query to list every key of a table's default view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.miletra.expression;
using com.miletra.expression.parsing;
using com.miletra.expression.nodes;
using com.miletra.expression.query;
using CaltaFen.Nep;
using com.miletra.expression.common;
using com.miletra.expression.function;
using CaltaFen.Framework;
using com.miletra.expression.token;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.DataAccess.Impl.Definitions
{
    public class NBCompatibleParser : NbCompatibleParserBase
    {
        private readonly DefinitionsCache _cache;
        private readonly DataDefinitionsCache _dataCache;
        public NBCompatibleParser(DefinitionsCache cache)
        {
            _cache = cache;
            _dataCache = cache.DataDefinitions;
        }

        /// <summary>
        /// Built on the first read of TableNameAfterSort and reused for the life of this parser.
        /// </summary>
        private List<string> _tableNames;

        protected override List<string> TableNameAfterSort
        {
            get
            {
                if (_tableNames == null)
                {
                    // Copied before sorting so the cache's own TableNames collection keeps its
                    // order.
                    _tableNames = new List<string>(_cache.DataDefinitions.TableNames);
                    _tableNames.Sort();
                }
                return _tableNames;
            }
        }

        protected override TableDefine GetTable(int tableId)
        {
            return _dataCache.GetTable(tableId);
        }

        protected override FieldDefine GetField(int fieldId)
        {
            return _dataCache.GetField(fieldId);
        }

        protected override TableRunInfo GetTableInfo(string tableName)
        {
            return _dataCache.GetTableInfo(tableName);
        }

        protected override QueryField AllocField(string tableName, string fieldName, int dataType, DimensionSet tableDimensions)
        {
            return _cache.QueryAllocator.AllocField(tableName, fieldName, dataType, tableDimensions);
        }

        protected override EntityViewDefine GetDefaultEntityViewByTable(int tableId)
        {
            return _dataCache.EntityViewController.GetDefaultEntityViewByTable(tableId);
        }

        protected override DynamicDataNode CreateFieldDefineNode(FieldDefine fieldDefine)
        {
            return _cache.CreateFieldDefineNode(fieldDefine);
        }

        protected override string ParseSearchField(int taskId, int taskTag, string groupName, string itemName, string defaultGroupName, out FieldDefine fieldDefine)
        {
            // A tag of 0 means no linked task; any other tag is looked up against the current
            // task.
            TaskLinkInfo linkInfo = (taskTag == 0) ? null : _cache.GetLinkedTask(taskId, taskTag);

            // Only positive tags must resolve. A negative tag with no link does not throw and
            // resolves against the original taskId.
            if (taskTag > 0 && linkInfo == null)
            {
                throw new ExpressionException("关联任务设置无效");
            }
            if (linkInfo != null)
            {
                // Search fields are then resolved in the linked task. For example, taskId 5 with a
                // tag linking to task 9 resolves against task 9.
                taskId = linkInfo.LinkTaskId;
            }

            return _cache.ParseSearchField(taskId, groupName, itemName, defaultGroupName, out fieldDefine);
        }

        protected override string ParseSearchField(string tableSign, string fieldSign, string defaultTableName,
                                                   out FieldDefine fieldDefine)
        {
            return _dataCache.ParseSearchField(tableSign, fieldSign, defaultTableName, out fieldDefine);
        }

        protected override FieldDefine FindField(int fieldId)
        {
            return _dataCache.FindField(fieldId);
        }
        
        protected override TableDefine FindTableByCode(string tableCode)
        {
            return _dataCache.FindTableByCode(tableCode);
        }

        protected override IEnumerable<string> GetEntityKeyDatas(int tableId, IContext context)
        {
            EntityQueryImpl query = new EntityQueryImpl(_cache);
            query.EntityView = _dataCache.EntityViewController.GetDefaultEntityViewByTable(tableId);
            // Loads all rows with authority filtering turned off, so every key of the default
            // entity view is returned whatever the current user's rights.
            query.LoadMode = EntityLoadMode.FULLLOAD;
            query.FilterRowByAuthority = false;
            // The keys are copied into a new list before the using block disposes the table, so
            // the returned list outlives it.
            using (IEntityTable table = query.ExecuteReader(context))
            {
                IList<string> result = new List<string>(table.Count);
                for (int i = 0, size = table.Count; i < size; ++i)
                {
                    IDataRow row = table[i];
                    result.Add(row.EntityKeyData);
                }
                return result;
            }
        }

        protected override TaskDefine FindTask(int taskId)
        {
            return _cache.ViewDefinitions.FindTask(taskId);
        }

        protected override FieldDefine FindField(string tableName, string fieldName)
        {
            // Returns null when no table has that code instead of throwing. Otherwise the field is
            // looked up by its code within that table's ID.
            TableDefine tableDefine = _cache.DataDefinitions.FindTableByCode(tableName);
            if (tableDefine != null)
            {
                return _cache.DataDefinitions.DataController.QueryFieldByCodeInTable(fieldName, tableDefine.ID);
            }

            return null;
        }

        protected override void AllocAllQueryFields(NodeContainer node)
        {
            node.AllocAllQueryFields(_cache.QueryAllocator);
        }
    }
}
