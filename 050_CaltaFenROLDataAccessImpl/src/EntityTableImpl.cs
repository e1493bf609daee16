/*
 * Keeps an in-memory entity table that fills lazily from the database through an
 * EntityTableWrapper and arranges its rows into a parent/child tree. Rows arrive all at once
 * (LoadAllRows), as roots only (GetRootRows) or per parent (GetChildRows), and each path pulls
 * them through LoadRowFromTableWrapper. _allRowsLoaded decides whether later lookups work from
 * memory or query the database. _rootRows, _childrenRows and _entityKeySearch are caches over
 * _dataRows, kept in step by DataRowAdded, DataRowRemoved, ClearAllRows and AfterDataCommit.
 * Before saving, WholeTableCheck walks the ancestor chain of every inserted or updated row to
 * reject missing parents, self-parents and cycles. The period commit needs
 * X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod to be called first.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Impl.Data;

namespace CaltaFen.ROL.DataAccess.Impl
{
    /// <summary>
    /// ROL.DataAccess.EntityTable的具体实现类
    /// </summary>
    public class EntityTableImpl : EntityTableBase, IEntityTable
    {
        /// <summary>
        /// Fixed at construction and returned unchanged by IsReadOnly.
        /// </summary>
        private readonly bool _isReadOnly;

        //标记: 是否已加载“所有行”的数据 
        /// <summary>
        /// 标记:是否已经加载了所有记录
        /// </summary>
        private bool _allRowsLoaded;

        //数据加载方式
        /// <summary>
        /// 获取该表内部的数据加载方式.
        /// 并且建议外部第一次访问此表对象时(创建之后)手动设置好此属性的值!
        /// </summary>
        private EntityLoadMode _loadMode;

        //根记录
        private IList<IDataRow> _rootRows;

        //加载完整的子记录集
        private bool _allChildrenLoaded;

        //子记录集缓存
        private Dictionary<object, IList<IDataRow>> _childrenRows;

        //已构建完整树
        private bool _isBuilder;

        /// <summary>
        /// 创建对象
        /// </summary>
        /// <param name="context">引用的上下文环境</param>
        /// <param name="masterKeys">主体实体键值</param>
        /// <param name="columnCount">列数</param>
        /// <param name="isReadOnly"></param>
        protected internal EntityTableImpl(IContext context, INameValueProvider masterKeys, int columnCount, bool isReadOnly)
            : base(context, masterKeys, columnCount)
        {
            _isReadOnly = isReadOnly;
            // Parent existence is checked by default; WholeTableCheck passes this flag on to
            // CheckOneRow, which then also consults the cached full table before reporting a
            // missing parent.
            CheckParentExists = true;
            // Created here and never replaced, so GetChildRows and BuildFullTree use it without
            // null checks.
            _childrenRows = new Dictionary<object, IList<IDataRow>>();
        }

        /// <summary>
        /// 获取一个值,此值指示实体数据表是否包含“比较类型”(SyncBblx)字段
        /// </summary>
        public bool HasBblxField
        {
            get
            {
                return this.BblxFieldIndex > 0;
            }
        }

        /// <summary>
        /// ROL.DataAccess.EntityTable的具体实现类重载实现
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return this._isReadOnly;
            }
        }

        /// <summary>
        /// 表的加载方式
        /// </summary>
        public override EntityLoadMode LoadMode
        {
            get
            {
                return this._loadMode;
            }
            set
            {
                this._loadMode = value;
                // Load mode None counts as fully loaded, so LoadAllRows returns at once and the
                // root, child and search methods work from whatever rows are already in memory.
                if (this._loadMode == EntityLoadMode.None)
                {
                    this._allRowsLoaded = true;
                }
            }
        }

        /// <summary>
        /// 检测记录是否指向一个有效的上级
        /// </summary>
        public bool CheckParentExists { get; set; }

        /// <summary>
        /// 从记录集中加载实体记录到表对象中
        /// </summary>
        private List<IDataRow> LoadRowFromTableWrapper(bool returnLoadedRows)
        {
            // The list exists only when the caller wants the new rows back; LoadAllRows passes
            // false and gets null, while GetRootRows and GetChildRows keep the returned list as
            // their cache.
            List<IDataRow> result = null;
            if (returnLoadedRows)
            {
                result = new List<IDataRow>();
            }
            // Reads whatever query the caller last opened on the wrapper until FetchNextRow
            // returns null, so an Open*Query call must come first.
            for (INameValueProvider row = TableWrapper.FetchNextRow(); row != null; row = TableWrapper.FetchNextRow())
            {
                DataRowImpl dataRowCreated = this.SaveTableRow(row);
                // Only rows that SaveTableRow hands back are registered through DataRowAdded and
                // returned.
                if (dataRowCreated != null)
                {
                    this.DataRowAdded(dataRowCreated);
                    if (result != null)
                    {
                        result.Add(dataRowCreated);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 把所有数据加载进来
        /// </summary>
        protected override void LoadAllRows(bool forceAll)
        {
            // Once everything is loaded, repeat calls do nothing, even forced ones.
            if (this._allRowsLoaded)
            {
                return;
            }
            //避免重复执行
            if (!forceAll)
            {
                // An unforced call loads only in AllRow mode; GetMatchRows, GetAllRows and
                // BuildFullTree pass true to load regardless of mode.
                if (this._loadMode != EntityLoadMode.AllRow)
                {
                    return;
                }
            }
            // Rows that root or child queries loaded earlier are cleared, together with the
            // caches, so the full query becomes the only source of _dataRows.
            this.ClearAllRows();
            ((EntityTableWrapper)this.TableWrapper).OpenAllQuery(this.Context.Dao, this.MasterKeys);
            this.LoadRowFromTableWrapper(false);
            this._allRowsLoaded = true;
        }

        /// <summary>
        /// 重载以更新实体键搜索字典
        /// </summary>
        /// <param name="dataRow"></param>
        protected override void DataRowAdded(DataRowImpl dataRow)
        {
            // Dictionary.Add throws on a key already present, so two rows with the same entity key
            // cannot both be indexed.
            base.DataRowAdded(dataRow);
            if (this._entityKeySearch != null)
            {
                int entityKeyFldIndex = ((EntityTableWrapper)this.TableWrapper)._entityKeyFieldIndex;
                this._entityKeySearch.Add(dataRow.InternalGet(entityKeyFldIndex), dataRow);
            }
        }

        /// <summary>
        /// 重载以更新根记录的缓存记录集(如果已经构造)
        /// </summary>
        protected override void DataRowRemoved(DataRowImpl dataRow)
        {
            base.DataRowRemoved(dataRow);
            if (this._rootRows != null)
            {
                // Keeps the cached root list from returning a removed row.
                this._rootRows.Remove(dataRow);
            }
            if (this._entityKeySearch != null)
            {
                int entityKeyFldIndex = ((EntityTableWrapper)this.TableWrapper)._entityKeyFieldIndex;
                // The key is read from the row's Original version, so an entity key edited after
                // loading still removes the entry stored under the earlier value.
                int colIndex = this._fieldsValueIndex[entityKeyFldIndex];
                FieldKeyInfos fieldInfos = new FieldKeyInfos(dataRow, this, entityKeyFldIndex);
                object oldKeys = DataRowWrapper.ReadFieldValue(dataRow._dataRow, colIndex, 
                    System.Data.DataRowVersion.Original, fieldInfos);
                this._entityKeySearch.Remove(oldKeys);
            }
        }

        /// <summary>
        /// 重载以增加一些功能
        /// </summary>
        protected internal override void BeforeDataCommit()
        {
            base.BeforeDataCommit();
        }

        /// <summary>
        /// 重载以增加一些功能
        /// </summary>
        protected internal override void AfterDataCommit(bool abandonDataTable)
        {
            base.AfterDataCommit(abandonDataTable);
            //放弃当前缓存
            this._rootRows = null;
            this._entityKeySearch = null;
        }

        /// <summary>
        /// 清空数据行
        /// </summary>
        protected override void ClearAllRows()
        {
            base.ClearAllRows();
            // Cached roots and the key index describe the old rows, so both are released and
            // rebuilt on next use.
            this._rootRows = null;
            if (this._entityKeySearch != null)
            {
                this._entityKeySearch.Clear();
                this._entityKeySearch = null;
            }
        }

        /// <summary>
        /// 返回具有指定行键的行，如果找不到该行则返回null
        /// </summary>
        public override IDataRow FindRow(DimValueSet rowKeys)
        {
            IDataRow dataRow = base.FindRow(rowKeys);
            // A hit is returned as is; a miss yields null whether or not every row is loaded.
            if (dataRow != null || this._allRowsLoaded)
            {
                return dataRow;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 采用附加字段搜索数据集合
        /// </summary>
        /// <param name="fieldAsStringValue">依附字段值</param>
        public override IDataRow ExtraSearch(string fieldAsStringValue)
        {
            IDataRow dataRow = base.ExtraSearch(fieldAsStringValue);
            if (dataRow != null || this._allRowsLoaded)
            {
                return dataRow;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 根据行ID返回行
        /// </summary>
        /// <param name="rowRecID"></param>
        public override IDataRow FindByRowRecID(object rowRecID)
        {
            IDataRow result = base.FindByRowRecID(rowRecID);
            if (result != null || this._allRowsLoaded)
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// 获取满足指定条件的行
        /// </summary>
        public override IList<IDataRow> GetMatchRows(string condition)
        {
            // The table is fully loaded first so the condition is evaluated over every row, not
            // only roots or children loaded so far.
            if (!this._allRowsLoaded)
            {
                LoadAllRows(true);
            }
            IList<IDataRow> matchRows = base.GetMatchRows(condition);
            if (this._allRowsLoaded)
            {
                return matchRows;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取全部的行
        /// </summary>
        public IList<IDataRow> GetAllRows()
        {
            if (!this._allRowsLoaded)
            {
                LoadAllRows(true);
            }
            // Returns a fresh list, so callers can change it without touching _dataRows.
            List<IDataRow> result = new List<IDataRow>(_dataRows.Count);
            foreach (DataRowImpl item in _dataRows)
            {
                result.Add(item);
            }
            return result;
        }

        /// <summary>
        /// 搜索符合条件的根行
        /// </summary>
        private IList<IDataRow> FindRootRows()
        {
            int parentFieldIndex = ((EntityTableWrapper)this.TableWrapper)._parentFieldIndex;
            // Without a parent field there is no hierarchy and every row is a root.
            if (parentFieldIndex < 0)
            {
                return GetAllRows();
            }
            this.BuildEntityKeySearch();
            List<IDataRow> list = new List<IDataRow>();
            foreach (DataRowImpl item in _dataRows)
            {
                object parentKeys = item.InternalGet(parentFieldIndex);
                // A row is a root when its parent key is null or names no row in this table, so
                // rows whose parent lies outside the loaded data also count as roots.
                if (parentKeys == null || !_entityKeySearch.ContainsKey(parentKeys))
                {
                    list.Add(item);
                }
            }
            list.TrimExcess();
            return list;
        }

        /// <summary>
        /// 获取根节点行
        /// </summary>
        public IList<IDataRow> GetRootRows()
        {
            if (this._rootRows == null)
            {
                // With all rows in memory the roots are computed; otherwise only root rows are
                // queried, added to the table and kept as the cache.
                if (this._allRowsLoaded)
                {
                    //所有数据已经在内存里了，就直接计算
                    this._rootRows = this.FindRootRows();
                }
                else
                {
                    //在数据库级别限制读取数据，然后放入内存
                    ((EntityTableWrapper)this.TableWrapper).OpenRootQuery(this.Context.Dao, this.MasterKeys);
                    this._rootRows = this.LoadRowFromTableWrapper(true);
                }
            }
            // A copy is handed out so callers cannot change the cache.
            return new List<IDataRow>(this._rootRows);
        }

        /// <summary>
        /// 创建整棵树
        /// </summary>
        public void BuildFullTree()
        {
            // Runs once; _isBuilder is set only at the end of a full build, so a table without a
            // parent field repeats the early checks on each call.
            if (this._isBuilder)
            {
                return;
            }
            if (!this._allRowsLoaded)
            {
                LoadAllRows(true);
            }
            // Set before grouping so that afterwards GetChildRows returns the empty collection for
            // any key with no cached children instead of querying the database.
            this._allChildrenLoaded = true;
            int parentFieldIndex = ((EntityTableWrapper)this.TableWrapper)._parentFieldIndex;
            if (parentFieldIndex < 0)
            {
                return;
            }
            // Child lists cached by earlier GetChildRows calls are replaced by the grouped ones.
            this._childrenRows.Clear();
            this.BuildEntityKeySearch();
            List<IDataRow> rootRows = new List<IDataRow>();
            // Groups rows by parent key with the same root rule as FindRootRows; e.g. rows A
            // (parent null), B (parent A), C (parent A) and D (parent X, absent) give roots A and
            // D and one group A → [B, C].
            Dictionary<object, List<IDataRow>> list2 = new Dictionary<object, List<IDataRow>>(128);
            foreach (DataRowImpl item in _dataRows)
            {
                object parentKeys = item.InternalGet(parentFieldIndex);
                if (parentKeys == null || !_entityKeySearch.ContainsKey(parentKeys))
                {
                    rootRows.Add(item);
                }
                else
                {
                    List<IDataRow> list3;
                    if (!list2.TryGetValue(parentKeys, out list3))
                    {
                        list3 = new List<IDataRow>();
                        list2.Add(parentKeys, list3);
                    }
                    list3.Add(item);
                }
            }
            rootRows.TrimExcess();
            // Stored read-only; GetRootRows always hands out copies.
            this._rootRows = rootRows.AsReadOnly();

            //缓存子节点
            int bblxFldIndex = ((EntityTableWrapper)this.TableWrapper)._bblxFieldIndex;
            foreach (var pair in list2)
            {
                //排序
                if (bblxFldIndex >= 0)
                {
                    // Each child list is reordered by AdjustDifferNodePos only when the table has
                    // the Bblx field.
                    AdjustDifferNodePos(pair.Key, pair.Value, bblxFldIndex);
                }
                pair.Value.TrimExcess();
                this._childrenRows.Add(pair.Key, pair.Value);
            }
            this._isBuilder = true;
        }

        /// <summary>
        /// 搜索指定实体的子记录集
        /// </summary>
        private IList<IDataRow> FindChildrenRows(object entityKey)
        {
            int parentFieldIndex = ((EntityTableWrapper)this.TableWrapper)._parentFieldIndex;
            // Capacity is a fifth of the loaded rows but at least 200; e.g. 3000 rows reserve 600,
            // and TrimExcess trims the rest afterwards.
            List<IDataRow> result = new List<IDataRow>(Math.Max(_dataRows.Count / 5, 200));
            foreach (DataRowImpl item in _dataRows)
            {
                object parentKeys = item.InternalGet(parentFieldIndex);
                // Linear scan over all loaded rows; GetChildRows does not cache this result, so
                // each call scans again.
                if (parentKeys != null && parentKeys.Equals(entityKey))
                {
                    result.Add(item);
                }
            }
            // Unlike BuildFullTree, ordering runs here without first checking the Bblx field
            // index.
            AdjustDifferNodePos(entityKey, result, ((EntityTableWrapper)this.TableWrapper)._bblxFieldIndex);
            result.TrimExcess();
            return result;
        }

        /// <summary>
        /// Shared read-only empty result, returned wherever a key has no children.
        /// </summary>
        private static readonly IList<IDataRow> EmptyCollection = new List<IDataRow>(0).AsReadOnly();

        /// <summary>
        /// 获取指定实体的子记录集
        /// </summary>
        public IList<IDataRow> GetChildRows(object entityKey)
        {
            int parentFieldIndex = ((EntityTableWrapper)this.TableWrapper)._parentFieldIndex;
            if (parentFieldIndex < 0)
            {
                return EmptyCollection;
            }
            IList<IDataRow> childRows;
            // Sources in order: the cache, then empty once the full tree is built, then a memory
            // scan when every row is loaded, then a database child query whose sorted result is
            // cached.
            if (this._childrenRows.TryGetValue(entityKey, out childRows))
            {
                return childRows;
            }
            if (this._allChildrenLoaded)
            {
                return EmptyCollection;
            }
            if (this._allRowsLoaded)
            {
                return this.FindChildrenRows(entityKey);
            }
            ((EntityTableWrapper)this.TableWrapper).OpenChildQuery(this.Context.Dao, this.MasterKeys, entityKey);
            childRows = this.LoadRowFromTableWrapper(true);
            //排序
            AdjustDifferNodePos(entityKey, childRows, ((EntityTableWrapper)this.TableWrapper)._bblxFieldIndex);
            // The TryGetValue above has ruled out an existing entry, so Add cannot hit a duplicate
            // key here.
            this._childrenRows.Add(entityKey, childRows);
            return childRows;
        }

        /// <summary>
        /// 获取指定实体的子记录集
        /// </summary>
        public IList<IDataRow> GetChildRows(string entityKeyData)
        {
            // The string form is decoded into an entity key before the lookup.
            return this.GetChildRows(this.DecodeEntityKeyData(entityKeyData));
        }

        /// <summary>
        /// Lets the shared CheckOneRow walk search either a runtime table or a design table.
        /// </summary>
        private delegate IDataRow FindByEntityKeyDel(object parentKeys);

        /// <summary>
        /// 获取一个实体的所有直接子记录
        /// </summary>
        public delegate IList<IDataRow> GetChildRowsDel(object entityKey);

        /// <summary>
        /// 获取指定实体的后代记录集
        /// </summary>
        /// <param name="entityKey">被查询的实体键</param>
        /// <param name="getChildRowDel">用于获取子记录集的委托</param>
        public static IList<IDataRow> GetAllChildRows(object entityKey, GetChildRowsDel getChildRowDel)
        {
            // The delegate supplies each node's direct children, so this walk works for any source
            // of child lists.
            if (getChildRowDel == null)
            {
                throw new ArgumentNullException("getChildRowDel");
            }
            //要返回的子记录集
            IList<IDataRow> childRows = getChildRowDel(entityKey);
            //子记录为空，返回
            if (childRows == null || childRows.Count == 0)
            {
                // No children gives a new empty list rather than the shared EmptyCollection.
                return new List<IDataRow>();
            }
            //需要访问的节点栈
            Stack<IDataRow> rowsStack = new Stack<IDataRow>();
            //把子记录列表倒过来放进栈里
            for (int i = childRows.Count - 1; i >= 0; i--)
            {
                // Pushing in reverse makes the first child pop first, so output is depth-first
                // pre-order in child order: children [A, B] where A has [A1] yield A, A1, B.
                rowsStack.Push(childRows[i]);
            }
            //预先为返回列表分配空间，以减少扩容次数
            List<IDataRow> childRowsAll = new List<IDataRow>(Math.Max(childRows.Count * 2, 128));
            //以栈不空做循环条件
            while (rowsStack.Count > 0)
            {
                IDataRow parentRow = rowsStack.Pop();
                //父亲入列
                childRowsAll.Add(parentRow);
                //取下父亲的所有爷们
                childRows = getChildRowDel(parentRow.EntityKey);
                // A null child list marks a leaf; an empty list pushes nothing and has the same
                // effect.
                if (childRows == null)
                {
                    continue;
                }
                //爷们倒过来挨个入栈
                for (int i = childRows.Count - 1; i >= 0; i--)
                {
                    rowsStack.Push(childRows[i]);
                }
            }
            childRowsAll.TrimExcess();
            return childRowsAll;
        }

        /// <summary>
        /// 获取指定实体的后代记录集
        /// </summary>
        /// <param name="entityKey">被查询的实体键</param>
        public IList<IDataRow> GetAllChildRows(object entityKey)
        {
            //必须先将表格数据全部加载进来
            this.BuildFullTree();
            //递归查找
            return GetAllChildRows(entityKey, new GetChildRowsDel(GetChildRows));
        }

        /// <summary>
        /// 获取指定实体的后代记录集
        /// </summary>
        /// <param name="entityKeyData">被查询的实体键数据串</param>
        public IList<IDataRow> GetAllChildRows(string entityKeyData)
        {
            return this.GetAllChildRows(this.DecodeEntityKeyData(entityKeyData));
        }

        /// <summary>
        /// 获取一个实体的所有祖先节点的实体键数据。
        /// 此方法主要客户循环递归之类的检测。
        /// </summary>
        /// <param name="entityRow">一个实体记录行</param>
        /// <returns>所有祖先节点的实体键数据. 如果数目为空或不存在祖先节点，则返回空数组.</returns>
        public string[] GetParentsEntityKeyDataPath(IDataRow entityRow)
        {
            return entityRow.ParentsEntityKeyDataPath;
        }

        /// <summary>
        /// 根据资源的key找到记录
        /// </summary>
        public IDataRow FindByResKey(object resKey)
        {
            // Tries the entity key field first, then the row ID column, and only then the row-key
            // string; a wrapper that is not an EntityTableWrapper yields null.
            EntityTableWrapper entityTableWrapper = this.TableWrapper as EntityTableWrapper;
            if (entityTableWrapper == null)
            {
                return null;
            }
            if (entityTableWrapper._entityKeyFieldIndex >= 0)
            {
                return this.FindByEntityKey(resKey);
            }
            if (entityTableWrapper._rowIDColIndex >= 0)
            {
                return this.FindByRowRecID(resKey);
            }
            // The cast throws InvalidCastException when resKey is not a string.
            return this.FindRow((string)resKey);
        }

        /// <summary>
        /// 实现DataAccess.IEntityTable.SearchRows接口中声名的方法
        /// </summary>
        /// <param name="searchText"></param>
        public IList<IDataRow> SearchRows(string searchText)
        {
            // Searches only when every row is loaded; otherwise the result is null, not an empty
            // list.
            if (!this._allRowsLoaded)
            {
                return null;
            }
            int searchLength = searchText.Length;
            //完全匹配的行排在前面
            int exactCount = 0;
            List<IDataRow> result = new List<IDataRow>();
            int[] bizKeyFieldIndexes = ((EntityTableWrapper)this.TableWrapper)._bizKeyFieldIndexes;
            for (int i = 0, count = _dataRows.Count; i < count; i++)
            {
                DataRowImpl row = _dataRows[i];
                int pos;
                string caption = row.RowCaption;
                // The caption is checked first; a caption hit skips the business key fields.
                if (caption != null && (pos = caption.IndexOf(searchText)) >= 0)
                {
                    if (pos == 0 && searchLength == caption.Length)
                    {
                        // Exact matches are inserted at exactCount so they lead the result in
                        // table order and partial matches follow: searching AB over captions XAB,
                        // AB, AB gives [AB, AB, XAB].
                        result.Insert(exactCount++, row);
                    }
                    else
                    {
                        result.Add(row);
                    }
                    continue;
                }
                //按业务键字段搜索
                for (int j = 0; j < bizKeyFieldIndexes.Length; j++)
                {
                    // The first business key field containing the text decides where the row goes;
                    // later fields are not checked.
                    string keyText = row.InternalGetAsString(bizKeyFieldIndexes[j]);
                    if (keyText != null && (pos = keyText.IndexOf(searchText)) >= 0)
                    {
                        if (pos == 0 && searchLength == keyText.Length)
                        {
                            result.Insert(exactCount++, row);
                        }
                        else
                        {
                            result.Add(row);
                        }
                        break;
                    }
                }
            }
            return result;
        }

        #region 重载以实现检测父记录功能

        /// <summary>
        /// 进行整个表验证
        /// </summary>
        /// <param name="deleteAllExists">标识是否把删除行使用了带delete标志后存在</param>
        /// <param name="insertRows"></param>
        /// <param name="deleteRows"></param>
        /// <param name="updateRows"></param>
        /// <param name="updateRowsKey"></param>
        protected override void WholeTableCheck(bool deleteAllExists,
            List<DataRowImpl> insertRows, List<DataRowImpl> deleteRows,
            List<DataRowImpl> updateRows, List<INameValueProvider> updateRowsKey)
        {
            int entityKeyFldIndex = ((EntityTableWrapper)this.TableWrapper)._entityKeyFieldIndex;
            int parentFieldIndex = ((EntityTableWrapper)this.TableWrapper)._parentFieldIndex;
            // Tables without a parent field have no hierarchy to check.
            if (parentFieldIndex < 0)
            {
                //没有父字段
                return;
            }
            // Built only if no index exists yet; once built, DataRowAdded and DataRowRemoved keep
            // it current until a commit or clear drops it.
            if (this._entityKeySearch == null)
            {
                //内存里的所有行，用来检查上级是否有效。
                //在SaveAllChanges事先已经进行过一次验证了，
                //按理说这里可以直接用FindTableRow搜索，但是
                //为了效率起见还要入列一个所有行的字典。
                this._entityKeySearch = new Dictionary<object, DataRowImpl>(_dataRows.Count);
                foreach (DataRowImpl dr in this._dataRows)
                {
                    // Rows being deleted are left out of the index.
                    if (deleteRows.IndexOf(dr) >= 0)
                    {
                        continue;
                    }
                    // Add throws on a duplicate entity key among the remaining rows.
                    this._entityKeySearch.Add(dr.InternalGet(entityKeyFldIndex), dr);
                }
            }
            // The cached full entity table for the same view, area and version dates serves as the
            // fallback lookup when a parent is absent from this table.
            EntityCacheManager ecm = (EntityCacheManager)Nep.Context.GetRolContext(this.Context).Instance.EntityCache;
            EntityCache originalEntityTable = ecm.GetCache(this.Context, this.EntityView, this.EntityTableDefine,
                this.DataAreaCode, this.QueryVersionDate, this.QueryVersionStartDate);
            InvalidParentEntityValueErrorInfos errorEntityInfos
                = new InvalidParentEntityValueErrorInfos(insertRows.Count + updateRows.Count);
            foreach (DataRowImpl row in insertRows)
            {
                this.CheckOneRow(originalEntityTable, row, parentFieldIndex, errorEntityInfos);
            }
            foreach (DataRowImpl row in updateRows)
            {
                this.CheckOneRow(originalEntityTable, row, parentFieldIndex, errorEntityInfos);
            }
            if (errorEntityInfos.Count != 0)
            {
                throw new InvalidParentEntityValueException(errorEntityInfos);
            }
        }

        /// <summary>
        /// 检测记录是否指向一个有效的上级
        /// </summary>
        /// <param name="currentTable">要进行检测的表</param>
        /// <param name="dataRow">要检测的记录</param>
        /// <param name="entityTableWithAllData">包含所有记录的表</param>
        /// <param name="parentFieldIndex">父键值字段在表中的序号</param>
        /// <param name="errorEntityInfos">错误信息合集</param>
        /// <param name="isCheckParentExist">是否检测上级不存在这种情况</param>
        public static void CheckOneRow(IEntityTable currentTable, IDataRow dataRow, IEntityTable entityTableWithAllData, int parentFieldIndex, InvalidParentEntityValueErrorInfos errorEntityInfos, bool isCheckParentExist)
        {
            // Wraps each runtime table's FindByEntityKey in the delegate so the shared walk can
            // use it.
            EntityTableImpl.CheckOneRow(new EntityTableImpl.FindByEntityKeyDel(currentTable.FindByEntityKey), dataRow,
                new EntityTableImpl.FindByEntityKeyDel(entityTableWithAllData.FindByEntityKey), parentFieldIndex, 
                errorEntityInfos, isCheckParentExist);
        }

        /// <summary>
        /// 检测记录是否指向一个有效的上级
        /// </summary>
        /// <param name="currentTable">要进行检测的表</param>
        /// <param name="dataRow">要检测的记录</param>
        /// <param name="entityTableWithAllData">包含所有记录的表</param>
        /// <param name="parentFieldIndex">父键值字段在表中的序号</param>
        /// <param name="errorEntityInfos">错误信息合集</param>
        /// <param name="isCheckParentExist">是否检测上级不存在这种情况</param>
        public static void CheckOneRow(Design.IDesignEntityTable currentTable, IDataRow dataRow, Design.IDesignEntityTable entityTableWithAllData, int parentFieldIndex, InvalidParentEntityValueErrorInfos errorEntityInfos, bool isCheckParentExist)
        {
            // Same adaptation for design-time tables.
            EntityTableImpl.CheckOneRow(new EntityTableImpl.FindByEntityKeyDel(currentTable.FindByEntityKey), dataRow,
                new EntityTableImpl.FindByEntityKeyDel(entityTableWithAllData.FindByEntityKey), parentFieldIndex,
                errorEntityInfos, isCheckParentExist);
        }

        /// <summary>
        /// 检测记录是否指向一个有效的上级
        /// </summary>
        /// <param name="currentEntityTableFinKeyDel">要进行检测的主表的查找实体记录的委托</param>
        /// <param name="dataRow">要检测的记录</param>
        /// <param name="allDataEntityTableFindKeyDel">包含所有记录的表的查找实体记录的委托</param>
        /// <param name="parentFieldIndex">父键值字段在表中的序号</param>
        /// <param name="errorEntityInfos">错误信息合集</param>
        /// <param name="isCheckParentExist">是否检测上级不存在这种情况</param>
        private static void CheckOneRow(EntityTableImpl.FindByEntityKeyDel currentEntityTableFinKeyDel, IDataRow dataRow, EntityTableImpl.FindByEntityKeyDel allDataEntityTableFindKeyDel, int parentFieldIndex, InvalidParentEntityValueErrorInfos errorEntityInfos, bool isCheckParentExist)
        {
            object entityKey = dataRow.EntityKey;
            string entityKeyData = dataRow.EntityKeyData;
            object parentKeys = dataRow.GetValue(parentFieldIndex).AsObject;
            string parentKeyData = dataRow.GetAsString(parentFieldIndex);
            //没有父键
            if (parentKeys == null || parentKeys == (object)string.Empty)
            {
                // A row without a parent key is a root and passes.
                return;
            }
            string existsResult;
            string custMessage;
            // If the parent already has a recorded error, this row is reported against it and not
            // walked further.
            if (errorEntityInfos.TryGetErrorInfo(parentKeyData, out existsResult, out custMessage))
            {
                errorEntityInfos.AddInvalidErrorInfo(entityKeyData, parentKeyData, string.Format("“{0}”的上级{1}已经存在错误", entityKeyData, parentKeyData));
                return;
            }
            // A row naming itself as its parent is rejected before the walk starts.
            if (parentKeys.Equals(entityKey))
            {
                errorEntityInfos.AddInvalidErrorInfo(entityKeyData, parentKeyData, string.Format("“{0}”的上级不能设置为自身", entityKeyData));
                return;
            }
            // Only the direct parent is checked for existence: the flag clears once the first
            // ancestor is found, so a missing higher ancestor ends the walk without an error.
            bool checkAllNotExist = isCheckParentExist;
            // Holds the row's own key and every ancestor key visited, for cycle detection.
            List<object> cycleCheckParentKeys = new List<object>();
            cycleCheckParentKeys.Add(entityKey);
            while (parentKeys != null)
            {
                cycleCheckParentKeys.Add(parentKeys);
                IDataRow parentRow = currentEntityTableFinKeyDel(parentKeys);
                // A parent missing from this table is reported only while checking is on and the
                // full-data lookup also fails to find it.
                if (parentRow == null)
                {
                    //为空有两种可能：
                    //1、在当前表中找不到上级
                    //2、在保存目标中也没有上级，和上级节点应该不存在
                    if (checkAllNotExist && allDataEntityTableFindKeyDel(parentKeys) == null)
                    {
                        errorEntityInfos.AddInvalidErrorInfo(entityKeyData, parentKeyData, string.Format("“{0}”没有指向有效的上级", entityKeyData));
                    }
                    return;
                }
                checkAllNotExist = false;
                // Steps up one level; a null parent key ends the loop with no error.
                parentKeys = parentRow.ParentEntityKey;
                parentKeyData = parentRow.GetAsString(parentFieldIndex);
                //并不一定等于entityKeyData，因为上级记录可能存在错误，而此时并不报
                if (parentKeys != null)
                {
                    if (errorEntityInfos.TryGetErrorInfo(parentKeyData, out existsResult, out custMessage))
                    {
                        errorEntityInfos.AddInvalidErrorInfo(entityKeyData, parentKeyData, string.Format("“{0}”的上级{1}已经存在错误", entityKeyData, parentKeyData));
                        return;
                    }
                    //检测是否循环设置，形成环链
                    if (cycleCheckParentKeys.Contains(parentKeys))
                    {
                        //循环设置，要报
                        int index = cycleCheckParentKeys.IndexOf(parentKeys);
                        // The message lists the repeated key, then the visited keys from newest
                        // back to it; e.g. row K with parent P whose parent is K gives list [K, P]
                        // and text K;P;K.
                        string checkInfos = parentKeys.ToString();
                        for (int i = cycleCheckParentKeys.Count - 1; i >= index; i--)
                        {
                            checkInfos = checkInfos + ";" + cycleCheckParentKeys[i].ToString();
                        }
                        errorEntityInfos.AddInvalidErrorInfo(entityKeyData, parentKeyData, string.Format("“{0}”存在环链”{1}“", entityKeyData, checkInfos));
                        return;
                    }
                }
            }
            return;
        }

        /// <summary>
        /// 检测记录是否指向一个有效的上级
        /// </summary>
        /// <param name="entityCache">包含所有记录的实体缓存</param>
        /// <param name="dataRow">要检测的记录</param>
        /// <param name="parentFieldIndex">父键值字段在表中的序号</param>
        /// <param name="errorEntityInfos">错误信息合集</param>
        private void CheckOneRow(EntityCache entityCache, DataRowImpl dataRow, int parentFieldIndex, InvalidParentEntityValueErrorInfos errorEntityInfos)
        {
            // This table drives the walk and the cached table is the existence fallback, with
            // CheckParentExists deciding whether missing parents are reported.
            EntityTableImpl.CheckOneRow((IEntityTable)this, dataRow, (IEntityTable)entityCache.EntityTable, parentFieldIndex, 
                errorEntityInfos, this.CheckParentExists);
        }

        #endregion

        #region IEntityTable 成员

        /// <summary>
        /// 注销指定主体经营机构和记录实体键的记录.
        /// 因为SQL的实现上的限制，只能针对版本起始日期与查询版本日期相同的行执行此操作.
        /// </summary>
        bool IEntityTable.X_AdjustRowEndVerDateForSync(DimValueSet rowKeys)
        {
            // With no master keys, an all-null row key would address every record and is rejected.
            if (this.MasterKeys.Count == 0 && rowKeys.IsAllNull())
            {
                throw new IncorrectQueryException("不支持注销所有记录");
            }
            // Every part of the row key must be set; the found row is only marked with its change
            // action, and false means no such row.
            if (!rowKeys.HasAnyNull())
            {
                DataRowImpl row = (DataRowImpl)this.FindRow(rowKeys);
                if (row != null)
                {
                    row._changeAction = DataRowChangeAction.X_AdjustEndVerDateForSync;
                    return true;
                }
                return false;
            }
            else
            {
                throw new ArgumentException("给定的行标识中存在空（null）的部分");
            }
        }

        bool IEntityTable.X_AdjustRowEndVerDateForSync(string rowKeyData)
        {
            // The string is parsed against the table's row dimensions, then handled by the
            // DimValueSet overload.
            DimValueSet rowKeys = new DimValueSet(this.RowDimensions);
            rowKeys.ParseString(rowKeyData);
            return ((IEntityTable)this).X_AdjustRowEndVerDateForSync(rowKeys);
        }

        /// <summary>
        /// 注销指定主体经营机构和记录实体键的记录.
        /// 并在指定的时间范围(period)内出门截止行的虚增(或校正)
        /// </summary>
        public IDataRow X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod(DimValueSet rowKeys)
        {
            if (this.MasterKeys.Count == 0 && rowKeys.IsAllNull())
            {
                throw new IncorrectQueryException("不支持注销所有记录");
            }
            if (!rowKeys.HasAnyNull())
            {
                DataRowImpl row = (DataRowImpl)this.FindRow(rowKeys);
                if (row == null)
                {
                    // A missing row is appended so the change action has a row to carry it.
                    row = (DataRowImpl)this.AppendRow(rowKeys);
                }
                row._changeAction = DataRowChangeAction.X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod;
                // Sets the flag that CommitChanges requires; without this call that commit throws
                // InvalidOperationException.
                this._isX_AddEntityVersionAndModifyDeleteOldVersionsByPeriod = true;
                return row;
            }
            else
            {
                throw new ArgumentException("给定的行标识中存在空（null）的部分");
            }
        }

        /// <summary>
        /// 将修改的行提交到数据存储器.
        /// </summary>
        public bool CommitChanges(bool ignoreLogicCheck, bool abandonDataTable, string period, int taskId)
        {
            // Accepted only after X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod, with a
            // non-empty period and a positive task ID; e.g. taskId 0 throws ArgumentException.
            if (!this._isX_AddEntityVersionAndModifyDeleteOldVersionsByPeriod) 
            {
                throw new InvalidOperationException("使用了错误的提交方法。");
            }
            if (string.IsNullOrEmpty(period))
            {
                throw new ArgumentNullException("period");
            }
            if (taskId <= 0)
            {
                throw new ArgumentException(string.Format("任务ID：{0}不合法", taskId), "taskId");
            }
            return this.DoCommitChanges(ignoreLogicCheck, abandonDataTable, period, taskId, true);
        }

        #endregion
    }
}
