/*
 * Tracks the side effects of data writes in one data area: which entity and collection tables need
 * their entity cache reset, which master keys have been deleted, and which resource categories
 * must hear of entity inserts, updates and deletes. Nested BeginUpdates/EndUpdates calls form a
 * batch. While a batch is open, category notifications are queued as UpdateAction objects and
 * tables are collected for reset. The outermost EndUpdates resets those caches, runs the queued
 * actions (logging failures), and informs the data change listener. Deleted master keys are
 * remembered so CheckMasterKeyExists can reject later writes against them until an insert of the
 * same key clears them. With cascadeDeletion, deletes follow field references and recursively
 * delete and notify dependent tables.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Nep.DA;
using CaltaFen.ROL.DataAccess.Impl.Authority;
using CaltaFen.ROL.DataAccess.Impl.Definitions;
using CaltaFen.ROL.Definitions;
using com.miletra.expression.common;
using CaltaFen.Nep;

namespace CaltaFen.ROL.DataAccess.Impl.Data
{
    /// <summary>
    /// All state belongs to one instance and covers the single DataAreaCode passed in, which is
    /// also the area used for every cache reset, cascaded delete and log entry.
    /// </summary>
    public class ROLDatabase : IDisposable
    {
        #region Fields
        /// <summary>
        /// Nesting depth of BeginUpdates. Zero means no batch is open, and notifications go to
        /// categories at once. For example, Begin and Begin give 2; the first End sees 2, skips the
        /// flush and drops to 1; the second End sees 1, flushes and drops to 0.
        /// </summary>
        private int _updateCount;

        /// <summary>
        /// Resource categories keyed by table ID. AddEntityResource does not check for duplicates,
        /// so a category added twice for a table is notified twice.
        /// </summary>
        private readonly Dictionary<int, List<EntityResourceCategory>> _entityResources =
            new Dictionary<int, List<EntityResourceCategory>>();

        /// <summary>
        /// Keyed by table ID, so a table touched many times in one batch is reset only once at
        /// flush.
        /// </summary>
        private readonly Dictionary<int, TableDefine> _updateEntities = new Dictionary<int, TableDefine>();
        /// <summary>
        /// Deleted master keys, grouped by dimension name. BeginUpdates does not clear this, so a
        /// key stays recorded across batches until NotifyRecordInsert removes it.
        /// </summary>
        private readonly Dictionary<string, HashSet<Object>> _deleteEntities = new Dictionary<string, HashSet<object>>();
        /// <summary>
        /// Deferred category notifications, kept in the order they arrived and run in that order by
        /// EndUpdates.
        /// </summary>
        private readonly List<UpdateAction> _updateActions = new List<UpdateAction>();
        #endregion

        #region ctor

        public ROLDatabase(DefinitionsCache definitions, String dataAreaCode)
        {
            Definitions = definitions;
            DataAreaCode = dataAreaCode;
        }


        #endregion

        #region Properties

        public DefinitionsCache Definitions { get; private set; }

        public String DataAreaCode { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Creates the list the first time a category is added for a table, then appends to it.
        /// </summary>
        public void AddEntityResource(int entityTableId, EntityResourceCategory category)
        {
            lock (this)
            {
                List<EntityResourceCategory> list;
                if (!_entityResources.TryGetValue(entityTableId, out list))
                {
                    list = new List<EntityResourceCategory>();
                    _entityResources.Add(entityTableId, list);
                }
                list.Add(category);
            }
        }

        /// <summary>
        /// Only the outermost call clears the collected tables and queued actions. Nested calls
        /// just raise the depth, so an inner batch joins the outer one.
        /// </summary>
        public void BeginUpdates()
        {
            if (_updateCount == 0)
            {
                _updateEntities.Clear();
                _updateActions.Clear();
            }
            _updateCount++;
        }

        /// <summary>
        /// The flush happens only when the depth is 1, that is, at the call that matches the
        /// outermost BeginUpdates. Inner calls only decrement.
        /// </summary>
        public void EndUpdates(IContext context)
        {
            if (_updateCount == 1)
            {
                // The entity cache is cast to EntityCacheManager, so any other implementation
                // throws InvalidCastException here.
                EntityCacheManager manager = (EntityCacheManager)Context.GetRolContext(context).Instance.EntityCache;
                foreach (TableDefine define in _updateEntities.Values)
                {
                    // Cache resets for every collected table run before any queued category
                    // action.
                    manager.ResetCache(define, DataAreaCode);
                }

                // Each action has its own try block. A failing action is logged through
                // LogOutsideTransaction, and the loop goes on with the next one, so one failure
                // does not stop the others.
                for (int i = 0; i < _updateActions.Count; i++)
                {
                    UpdateAction action = _updateActions[i];
                    try
                    {
                        action.DoUpdate();
                    }
                    catch (Exception ex)
                    {
                        LogInfo log = LogUtils.NewLogInfo(LogKind.Error, "数据更新关联处理发生异常", ex.ToString(), Context.GetRolContext(context).UserID, "数据管理", 0, DataAreaCode);
                        context.LogOutsideTransaction(log);
                    }
                }
                // The queue is emptied after replay. _updateEntities is left as is and is cleared
                // by the next outermost BeginUpdates.
                _updateActions.Clear();
                //--数据变更侦听器
                DataChangeTracerList listener = Context.GetRolContext(context).Get<DataChangeTracerList>();
                // The listener is optional. A failure in OnDataCommit is logged the same way as a
                // failed action and is not rethrown.
                if (listener != null)
                {
                    try
                    {
                        listener.OnDataCommit();
                    }
                    catch (Exception ex)
                    {
                        LogInfo log = LogUtils.NewLogInfo(LogKind.Error, "数据数据变更侦听器事务提交处理发生异常", ex.ToString(), Context.GetRolContext(context).UserID, "数据管理", 0, DataAreaCode);
                        context.LogOutsideTransaction(log);
                    }
                }
            }
            // The depth drops on every call, whether or not a flush happened.
            _updateCount--;
        }

        /// <summary>
        /// When the depth reaches 0, queued actions are discarded without running. No cache reset
        /// and no listener call happen. Collected table IDs stay until the next outermost
        /// BeginUpdates clears them.
        /// </summary>
        public void CancelUpdates()
        {
            _updateCount--;
            if (_updateCount == 0)
            {
                _updateActions.Clear();
            }
        }

        /// <exception cref="ROLDataException">主体已删除</exception>
        public void CheckMasterKeyExists(INameValueProvider rowKeys)
        {
            // Checks each dimension of the row that has a non-null value against the deleted-key
            // set for that dimension name. For example, if a delete recorded key 42 under a
            // dimension, a row carrying 42 in that dimension throws, while a row with null there
            // passes.
            lock (_deleteEntities)
            {
                DimensionSet dims = rowKeys.Dimensions;
                // The count is read once into j before the loop.
                for (int i = 0, j = dims.Count; i < j; i++)
                {
                    String dim = dims[i];
                    Object key = rowKeys[dim];
                    if (key == null)
                    {
                        continue;
                    }
                    HashSet<Object> set;
                    if (_deleteEntities.TryGetValue(dim, out set))
                    {
                        if (set.Contains(key))
                        {
                            throw new ROLDataException(String.Format("主体“{0}”已经被删除，请联系管理员", key));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any updated table is an entity or collection table, has
        /// registered categories, or has a dimension field that other fields reference. Any
        /// non-null reference list counts, even an empty one. The result is false only when no
        /// table matches, including when the list is empty.
        /// </summary>
        internal bool NeedSyncLock(List<TableUpdateInfo> tableUpdateInfos)
        {
            int i, j;
            for (i = tableUpdateInfos.Count, j = 0; j < i; j++)
            {
                TableUpdateInfo updateInfo = tableUpdateInfos[j];
                TableRunInfo runInfo = this.Definitions.DataDefinitions.GetTableInfo(updateInfo.QueryTable.TableName);
                TableDefine define = runInfo.TableDefine;
                if (define.Kind == TableKind.Entity || define.Kind == TableKind.Collection)
                {
                    return true;
                }
                if (this._entityResources.ContainsKey(define.ID))
                {
                    return true;
                }
                foreach (FieldDefine fieldDefine in runInfo.DimFields)
                {
                    List<FieldDefine> references = this.Definitions.DataDefinitions.GetFieldReferences(fieldDefine.ID);
                    if (references != null)
                    {

                        return true;

                    }
                }
            }
            return false;
        }

        /// <exception cref="ROLDataException">主体已删除</exception>
        public void NotifyRecordInsert(IDao dao, TableDefine tableDefine, INameValueProvider masterKeys, INameValueProvider rowKeys)
        {
            // Entity and collection inserts mark the table for cache reset and validate the master
            // key. The key is taken from rowKeys first and then from masterKeys. If both are null,
            // ROLDataException is thrown before any category is notified.
            if (tableDefine.Kind == TableKind.Entity || tableDefine.Kind == TableKind.Collection)
            {
                _updateEntities[tableDefine.ID] = tableDefine;

                //--检查主体有效性
                String dimName = this.Definitions.DataDefinitions.GetTableDimension(tableDefine.ID);
                Object mKey = rowKeys[dimName];
                if (mKey == null)
                {
                    mKey = masterKeys[dimName];
                }
                if (mKey == null)
                {
                    throw new ROLDataException("插入记录主键无效");
                }
                // Removing the key from the deleted set lets CheckMasterKeyExists accept rows for
                // a master that has been inserted again.
                lock (this._deleteEntities)
                {
                    if (_deleteEntities.TryGetValue(dimName, out HashSet<Object> set))
                    {
                        set.Remove(mKey);
                    }
                }
            }

            // Category lookup is separate from the kind check, so any table kind with registered
            // categories is notified. The entity key comes from the dimension of the table's
            // single key field, again rowKeys before masterKeys. It is passed on even if both are
            // null.
            if (_entityResources.TryGetValue(tableDefine.ID, out List<EntityResourceCategory> cates))
            {
                TableRunInfo tableInfo = this.Definitions.DataDefinitions.GetTableInfo(tableDefine.TableName);
                String dim = tableInfo.GetDimensionName(tableInfo.SingleKeyField.FieldName);
                Object entityKey = rowKeys[dim];
                if (entityKey == null)
                {
                    entityKey = masterKeys[dim];
                }
                foreach (EntityResourceCategory category in cates)
                {
                    // With no batch open, the category is called now. Otherwise an
                    // EntityCreateAction holding the same key is queued for the outermost
                    // EndUpdates.
                    if (_updateCount == 0)
                    {
                        category.OnEntityInsert(entityKey);
                    }
                    else
                    {
                        _updateActions.Add(new EntityCreateAction(category, entityKey));
                    }
                }
            }
        }

        /// <summary>
        /// Unlike insert, an update does no deleted-key check. It marks the table itself and every
        /// entity or collection table that references its dimension fields for cache reset, then
        /// notifies categories now or queues EntityUpdateAction in the same way as insert.
        /// </summary>
        public void NotifyRecordUpdate(IDao dao, TableDefine tableDefine, INameValueProvider masterKeys, INameValueProvider rowKeys)
        {
            if (tableDefine.Kind == TableKind.Entity || tableDefine.Kind == TableKind.Collection)
            {
                IEnumerable<TableDefine> referTables = FindReferdTable(tableDefine);
                foreach (TableDefine t in referTables)
                {
                    _updateEntities[t.ID] = t;
                }

                _updateEntities[tableDefine.ID] = tableDefine;
            }
            if (_entityResources.TryGetValue(tableDefine.ID, out List<EntityResourceCategory> cates))
            {
                TableRunInfo tableInfo = this.Definitions.DataDefinitions.GetTableInfo(tableDefine.TableName);
                String dim = tableInfo.GetDimensionName(tableInfo.SingleKeyField.FieldName);
                Object entityKey = rowKeys[dim];
                if (entityKey == null)
                {
                    entityKey = masterKeys[dim];
                }
                foreach (EntityResourceCategory category in cates)
                {
                    if (_updateCount == 0)
                    {
                        category.OnEntityUpdate(entityKey);
                    }
                    else
                    {
                        _updateActions.Add(new EntityUpdateAction(category, entityKey));
                    }
                }
            }
        }

        /// <summary>
        /// Records the master key as deleted so later writes against it fail in
        /// CheckMasterKeyExists. A delete with no master key in either key set throws before
        /// anything is recorded.
        /// </summary>
        public void NotifyRecordDelete(IDao dao, TableDefine tableDefine, INameValueProvider masterKeys, INameValueProvider rowKeys, bool cascadeDeletion)
        {
            if (tableDefine.Kind == TableKind.Entity || tableDefine.Kind == TableKind.Collection)
            {
                _updateEntities[tableDefine.ID] = tableDefine;
                //--登记删除的主体
                String dimName = this.Definitions.DataDefinitions.GetTableDimension(tableDefine.ID);
                Object mKey = rowKeys[dimName];
                if (mKey == null)
                {
                    mKey = masterKeys[dimName];
                }
                if (mKey == null)
                {
                    throw new ROLDataException("不允许全部删除");
                }

                lock (this._deleteEntities)
                {
                    if (!_deleteEntities.TryGetValue(dimName, out HashSet<Object> set))
                    {
                        set = new HashSet<Object>();
                        _deleteEntities.Add(dimName, set);
                    }
                    set.Add(mKey);
                }

            }
            // Looked up for every table kind, because both the category branch and the cascade
            // branch below use it.
            TableRunInfo tableInfo = this.Definitions.DataDefinitions.GetTableInfo(tableDefine.TableName);
            if (_entityResources.TryGetValue(tableDefine.ID, out List<EntityResourceCategory> cates))
            {
                String dim = tableInfo.GetDimensionName(tableInfo.SingleKeyField.FieldName);
                Object entityKey = rowKeys[dim];
                if (entityKey == null)
                {
                    entityKey = masterKeys[dim];
                }
                foreach (EntityResourceCategory category in cates)
                {
                    if (_updateCount == 0)
                    {
                        category.OnEntityDelete(entityKey);
                    }
                    else
                    {
                        _updateActions.Add(new EntityDeleteAction(category, entityKey));
                    }
                }
            }

            // For each dimension field of this table that other fields reference, takes the
            // deleted row's value for that dimension and throws if it is null. Then, for each
            // referencing field that its own table maps to a dimension, deletes the matching rows
            // there and recurses with a one-entry key set. For example, deleting key 7 in table A,
            // whose key is referenced by field F in table B, deletes B's rows where F is 7. It
            // then calls NotifyRecordDelete for B with F's dimension set to 7, so B's own deleted
            // keys, categories and references are handled in turn.
            if (cascadeDeletion)
            {
                foreach (FieldDefine fieldDefine in tableInfo.DimFields)
                {
                    List<FieldDefine> fields = this.Definitions.DataDefinitions.GetFieldReferences(fieldDefine.ID);
                    if (fields != null)
                    {
                        String dim = tableInfo.GetDimensionName(fieldDefine.FieldName);
                        Object dimKey = rowKeys[dim];
                        if (dimKey == null)
                        {
                            dimKey = masterKeys[dim];
                        }

                        if (dimKey == null)
                        {
                            throw new ROLDataException("不允许全部删除");
                        }

                        foreach (FieldDefine f in fields)
                        {
                            //--自动删除
                            TableRunInfo table = this.Definitions.DataDefinitions.GetTableInfo(f.TableName);
                            String dName = table.GetDimensionName(f.FieldName);
                            if (dName != null)
                            {
                                TableChangesCommitter.DeleteRecords(dao, table.TableDefine, DataAreaCode, f, dimKey);
                                NameValueSet set2 = new NameValueSet();
                                set2[dName] = dimKey;
                                // masterKeys is DimValueSet.Empty, so the recursive call finds
                                // keys only in set2.
                                NotifyRecordDelete(dao, table.TableDefine, DimValueSet.Empty, set2, cascadeDeletion);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A batch variant that reads every key from deleteKeys alone. A missing master key or
        /// cascade key throws ROLDataException.
        /// </summary>
        public void NotifyBatchDelete(IDao dao, TableDefine tableDefine, INameValueProvider deleteKeys, bool cascadeDeletion)
        {
            if (tableDefine.Kind == TableKind.Entity || tableDefine.Kind == TableKind.Collection)
            {
                _updateEntities[tableDefine.ID] = tableDefine;
                //--登记删除的主体
                String dimName = this.Definitions.DataDefinitions.GetTableDimension(tableDefine.ID);
                Object mKey = deleteKeys[dimName];
                if (mKey == null)
                {
                    throw new ROLDataException("不允许全部删除");
                }
                lock (this._deleteEntities)
                {
                    if (!_deleteEntities.TryGetValue(dimName, out HashSet<Object> set))
                    {
                        set = new HashSet<Object>();
                        _deleteEntities.Add(dimName, set);
                    }
                    set.Add(mKey);
                }
            }

            // This check runs after the master key has already been recorded as deleted, so that
            // entry remains when NotImplementedException is thrown.
            if (_entityResources.TryGetValue(tableDefine.ID, out List<EntityResourceCategory> cates))
            {
                throw new NotImplementedException("实体不支持批量删除");
            }


            // The cascade mirrors NotifyRecordDelete, but each dependent table is handled by
            // NotifyRecordDelete, which also notifies that table's categories and recurses
            // further.
            if (cascadeDeletion)
            {
                TableRunInfo tableInfo = this.Definitions.DataDefinitions.GetTableInfo(tableDefine.TableName);

                foreach (FieldDefine fieldDefine in tableInfo.DimFields)
                {
                    List<FieldDefine> fields = this.Definitions.DataDefinitions.GetFieldReferences(fieldDefine.ID);
                    if (fields != null)
                    {
                        String dim = tableInfo.GetDimensionName(fieldDefine.FieldName);
                        Object dimKey = deleteKeys[dim];

                        if (dimKey == null)
                        {
                            throw new ROLDataException("不允许全部删除");
                        }

                        foreach (FieldDefine f in fields)
                        {
                            //--自动删除
                            TableRunInfo table = this.Definitions.DataDefinitions.GetTableInfo(f.TableName);
                            String dName = table.GetDimensionName(f.FieldName);
                            if (dName != null)
                            {
                                TableChangesCommitter.DeleteRecords(dao, table.TableDefine, DataAreaCode, f, dimKey);
                                NameValueSet set2 = new NameValueSet();
                                set2[dName] = dimKey;
                                NotifyRecordDelete(dao, table.TableDefine, DimValueSet.Empty, set2, cascadeDeletion);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inside a batch, only entity and collection tables are collected, together with the
        /// tables that refer to them. Outside a batch, this table's cache is reset at once,
        /// whatever its kind.
        /// </summary>
        public void NotifyDataChanged(IContext context, TableDefine tableDefine)
        {
            if (_updateCount > 0)
            {

                if (tableDefine.Kind == TableKind.Entity || tableDefine.Kind == TableKind.Collection)
                {
                    IEnumerable<TableDefine> referTables = FindReferdTable(tableDefine);
                    foreach (TableDefine t in referTables)
                    {
                        _updateEntities[t.ID] = t;
                    }

                    _updateEntities[tableDefine.ID] = tableDefine;
                }
            }
            else
            {
                EntityCacheManager manage = (EntityCacheManager)Context.GetRolContext(context).Instance.EntityCache;
                manage.ResetCache(tableDefine, DataAreaCode);
            }

            // The table is rejected only after the cache work above has been collected or done.
            if (_entityResources.TryGetValue(tableDefine.ID, out List<EntityResourceCategory> cates))
            {
                throw new NotSupportedException("有权限管理的实体表不支持直接更新");
            }
        }

        /// <summary>
        /// Collects the entity and collection tables that own a field referencing one of this
        /// table's dimension fields, where that owning table maps the field to a dimension. The
        /// list may hold the same table more than once, and callers index it by ID, which collapses
        /// duplicates.
        /// </summary>
        private IEnumerable<TableDefine> FindReferdTable(TableDefine tableDefine)
        {
            List<TableDefine> list = new List<TableDefine>();
            TableRunInfo tableInfo = this.Definitions.DataDefinitions.GetTableInfo(tableDefine.TableName);
            foreach (FieldDefine fieldDefine in tableInfo.DimFields)
            {
                List<FieldDefine> fields = this.Definitions.DataDefinitions.GetFieldReferences(fieldDefine.ID);
                if (fields != null && fields.Count != 0)
                {
                    foreach (FieldDefine f in fields)
                    {
                        TableRunInfo table = this.Definitions.DataDefinitions.GetTableInfo(f.TableName);
                        String dName = table.GetDimensionName(f.FieldName);
                        if (dName != null)
                        {
                            TableDefine define = table.TableDefine;
                            if (define.Kind == TableKind.Entity || define.Kind == TableKind.Collection)
                            {
                                list.Add(define);
                            }
                        }
                    }

                }
            }
            return list;
        }


        #endregion

        #region Implementation of IDisposable

        /// <summary>
        /// Only the category registrations are cleared. Pending tables, queued actions, deleted
        /// keys and the depth are left as they are.
        /// </summary>
        public void Dispose()
        {
            _entityResources.Clear();
        }

        #endregion
    }

    /// <summary>
    /// A category notification captured during a batch and replayed by the outermost EndUpdates,
    /// which catches and logs any exception it throws.
    /// </summary>
    internal abstract class UpdateAction
    {
        /// <exception cref="Exception">更新处理出错</exception>
        public abstract void DoUpdate();
    }

    /// <summary>
    /// Holds the category and entity key captured at insert time and replays OnEntityInsert with
    /// them.
    /// </summary>
    internal class EntityCreateAction : UpdateAction
    {
        private readonly EntityResourceCategory _resCategory;
        private readonly object _entityKey;

        public EntityCreateAction(EntityResourceCategory category, object entityKey)
        {
            _resCategory = category;
            _entityKey = entityKey;
        }

        public override void DoUpdate()
        {
            _resCategory.OnEntityInsert(_entityKey);
        }
    }

    /// <summary>
    /// Holds the category and entity key captured at update time and replays OnEntityUpdate with
    /// them.
    /// </summary>
    internal class EntityUpdateAction : UpdateAction
    {
        private readonly EntityResourceCategory _resCategory;
        private readonly object _entityKey;

        public EntityUpdateAction(EntityResourceCategory category, object entityKey)
        {
            _resCategory = category;
            _entityKey = entityKey;
        }

        public override void DoUpdate()
        {
            _resCategory.OnEntityUpdate(_entityKey);
        }
    }

    /// <summary>
    /// Holds the category and entity key captured at delete time and replays OnEntityDelete with
    /// them.
    /// </summary>
    internal class EntityDeleteAction : UpdateAction
    {
        private readonly EntityResourceCategory _resCategory;
        private readonly object _entityKey;

        public EntityDeleteAction(EntityResourceCategory category, object entityKey)
        {
            _resCategory = category;
            _entityKey = entityKey;
        }

        public override void DoUpdate()
        {
            _resCategory.OnEntityDelete(_entityKey);
        }
    }
}
