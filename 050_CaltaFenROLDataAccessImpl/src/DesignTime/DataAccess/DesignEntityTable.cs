/*
 * Design-time entity table that adds entity-key lookup and a parent/child tree on top of the rows
 * its base class holds. The row add and remove hooks keep a key-to-row dictionary current and mark
 * the tree stale. GetRootRows and GetChildRows call BuildFullTree, which rebuilds the root and
 * child lists only when they are stale. Tree and key features depend on the query helper reporting
 * valid parent and entity-key column indexes. WholeTableCheck re-queries every field of the
 * storage table, checks the parents of inserted and updated rows against that result, and throws
 * if any parent is invalid.
 */
using System;
using System.Collections.Generic;
using com.miletra.expression.common;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.Design;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.Cache;
using CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl.DesignTime.DataAccess {
    /// <summary>
    /// DesignEntityTable的摘要说明。
    /// </summary>
    internal class DesignEntityTable : DesignEntityDataTable, IDesignEntityTable {

        /// <summary>
        /// Maps a parent entity key to its direct child rows. It is filled only by DoBuildFullTree
        /// and cleared at each rebuild, so it is valid only after BuildFullTree.
        /// </summary>
        private readonly Dictionary<object, IList<IDataRow>> _childrenRows;
        /// <summary>
        /// Maps each row's entity-key value to its row. DataRowAdded and DataRowRemoved keep it in
        /// step. It serves FindByEntityKey and decides whether a parent key names an existing row.
        /// </summary>
        private readonly Dictionary<object, DesignEntityRow> _entityKeySearch;

        /// <summary>
        /// Read-only root list from the last rebuild. It stays null while no tree has been built,
        /// for example when the table has no parent column.
        /// </summary>
        private IList<IDataRow> _rootRows;

        public DesignEntityTable(IContext context, DesignDefinitionsProvider cache, DesignEntityResultAfterQuery entityResult)
            : base(context, cache, entityResult) {

            _childrenRows = new Dictionary<object, IList<IDataRow>>();
            _entityKeySearch = new Dictionary<object, DesignEntityRow>();
        }
        /// <summary>
        /// 是否需要重新创建树结构
        /// </summary>
        protected bool _isReBuildTree = true;

        protected override void DataRowAdded(DesignEntityRow designEntityRow) {
            base.DataRowAdded(designEntityRow);

            // 更新“实体关键字段”索引表
            int entityKeyIdx = _entityQueryHelper.EntityKeyFieldColumnIndex;
            if (!_entityQueryHelper.IsColumnIndexInvalid(entityKeyIdx)) {
                object entityKey = designEntityRow.InternalGet(entityKeyIdx);
                // Dictionary.Add throws when two rows share an entity-key value or when the key
                // value is null, so duplicate or null keys fail here after the base hook has
                // already run.
                _entityKeySearch.Add(entityKey, designEntityRow);
            }

            // An added row can change parent-child links, so the cached tree is marked stale and
            // rebuilt on the next tree read.
            _isReBuildTree = true;
        }

        protected override void DataRowRemoved(DesignEntityRow designEntityRow) {
            base.DataRowRemoved(designEntityRow);

            // 更新“实体关键字段”索引表
            int entityKeyIdx = _entityQueryHelper.EntityKeyFieldColumnIndex;
            if (!_entityQueryHelper.IsColumnIndexInvalid(entityKeyIdx)) {
                object entityKey = designEntityRow.InternalGet(entityKeyIdx);
                // Remove on an absent key just returns false, so removing a row whose key was
                // never indexed does not throw.
                _entityKeySearch.Remove(entityKey);
            }

            _isReBuildTree = true;
        }
        protected override void WholeTableCheck(List<DesignEntityRow> insertRows, List<DesignEntityRow> deleteRows, List<DesignEntityRow> updateRows, List<INameValueProvider> updateRowsKey) {
            //1、查询的数据包括：领域、类型、前缀VER 、ID
            DesignEntityQuery query = new DesignEntityQuery(Cache);
            query.DataAreaCode = DataAreaCode;
            query.DefaultTaskId = _entityQueryHelper.TaskId;
            query.EntityView = _entityQueryHelper.EntityViewDefine;
            //查询某指标下的所有数据
            ICollection<FieldDefine> fds = Cache.DataDefinitionProvider.GetAllFieldInTable(_entityQueryHelper.EntityTableRunInfo.TableDefine.ID);
            // A storage table with no fields cannot be queried, so this fails early with
            // ROLDataException naming the table ID.
            if (fds.Count == 0) throw new ROLDataException(string.Format("存储表{0}下不存在指标", _entityQueryHelper.EntityTableRunInfo.TableDefine.ID));
            foreach (FieldDefine fd in fds) query.AddColumn(fd);

            // This result is the reference data that CheckOneRow uses for each checked row.
            IDesignEntityTable table = (IDesignEntityTable)query.ExecuteReader(Context);

            //父列索引
            int parentFieldIdx = _entityQueryHelper.ParentFieldColumnIndex;
            // Without a valid parent column there is nothing to check, so the method returns after
            // the query and reports no errors.
            if (_entityQueryHelper.IsColumnIndexInvalid(parentFieldIdx)) return;

            //父实体错误信息
            InvalidParentEntityValueErrorInfos infos = new InvalidParentEntityValueErrorInfos(insertRows.Count + updateRows.Count);
            //2、判断现有的数据中目标领域、实体、前缀VER、ID判断是否相等，判断父是否存在于现有的数据中，再对A列中所有数据处理
            foreach (DesignEntityRow entityRow in insertRows)
                EntityTableImpl.CheckOneRow(this, entityRow, table, parentFieldIdx, infos, CheckParentExists);

            //修改过来的数据，也要检查
            foreach (DesignEntityRow entityRow in updateRows)
                EntityTableImpl.CheckOneRow(this, entityRow, table, parentFieldIdx, infos, CheckParentExists);

            // Errors from all inserted and updated rows are collected first, so one
            // InvalidParentEntityValueException reports every bad parent at once.
            if (infos.Count != 0)
                throw new InvalidParentEntityValueException(infos);
        }

        #region IDesignEntityTable 成员

        public TableDefine EntityTableDefine
        {
            get { return _entityQueryHelper.EntityTableRunInfo.TableDefine; }
        }

        /// <summary>
        /// Passed to CheckOneRow for every checked row. As an auto-property it starts as false.
        /// </summary>
        public bool CheckParentExists { get; set; }

        /// <summary>
        /// 是否有“变更类型”字段对应的字段信息
        /// </summary>
        public bool HasBblxField
        {
            get { return _entityQueryHelper.BblxFieldDefine != null; }
        }

        public IList<IDataRow> GetAllRows() {
            IList<DesignEntityRow> rows = GetDesignEntityRow();

            // Builds a new list, so callers get IDataRow items and can change this list without
            // touching the base table's own list.
            List<IDataRow> result = new List<IDataRow>(rows.Count);
            foreach (DesignEntityRow row in rows) {
                result.Add((IDataRow)row);
            }

            return result;
        }

        /// <summary>
        /// Shared read-only empty result. Adding to it throws NotSupportedException.
        /// </summary>
        private static readonly IList<IDataRow> EmptyCollection = new List<IDataRow>(0).AsReadOnly();

        #region 构造完整实体树

        /// <summary>
        /// 查询树的根节点的所有行。
        /// 根节点：该行数据的父实体关键字为空值或不存在该行。
        /// </summary>
        public void BuildFullTree() {
            // Returns at once when no row was added or removed since the last rebuild. The flag
            // starts as true, so the first read always builds.
            if (!_isReBuildTree) return;
            DoBuildFullTree();
            // The flag is cleared even when DoBuildFullTree returned early for lack of a parent
            // column, so that check is not repeated on every read.
            _isReBuildTree = false;
        }

        private void DoBuildFullTree() {
            int parentIdx = _entityQueryHelper.ParentFieldColumnIndex;
            if (_entityQueryHelper.IsColumnIndexInvalid(parentIdx)) {
                return;     // 不需要创建树形
            }

            // Cleared before rebuilding so that parent keys of removed rows do not survive.
            _childrenRows.Clear();

            IList<DesignEntityRow> designRows = GetDesignEntityRow();

            List<IDataRow> rootRows = new List<IDataRow>();
            Dictionary<object, List<IDataRow>> children = new Dictionary<object, List<IDataRow>>(128);
            object parentEntityKey;
            List<IDataRow> childList;
            foreach (DesignEntityRow row in designRows) {
                parentEntityKey = row.InternalGet(parentIdx);
                // A row is a root when its parent key is null or names no row in this table. For
                // example, with rows whose parent keys are null, "A" (present) and "Z" (absent),
                // the first and third become roots and the second goes under "A".
                if (parentEntityKey == null || (!_entityKeySearch.ContainsKey(parentEntityKey))) {
                    rootRows.Add(row);
                } else {
                    if (!children.TryGetValue(parentEntityKey, out childList)) {
                        childList = new List<IDataRow>();
                        children.Add(parentEntityKey, childList);
                    }
                    childList.Add(row);
                }
            }

            rootRows.TrimExcess();
            // A read-only wrapper keeps callers from changing the cached roots, and GetRootRows
            // still hands out a copy.
            _rootRows = rootRows.AsReadOnly();

            int differIdx = _entityQueryHelper.BblxFieldColumnIndex;
            foreach (KeyValuePair<object, List<IDataRow>> pair in children) {
                // When the Bblx column index is valid, AdjustDifferNodePos reorders each sibling
                // list using that column before the list is cached.
                if (!_entityQueryHelper.IsColumnIndexInvalid(differIdx)) {
                    EntityTableBase.AdjustDifferNodePos(pair.Key, pair.Value, differIdx);
                }
                pair.Value.TrimExcess();
                _childrenRows.Add(pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// 获取“树”的根节点
        /// </summary>
        /// <returns></returns>
        public IList<IDataRow> GetRootRows() {
            BuildFullTree();
            // _rootRows is null when no tree was built. With no parent column every row counts as
            // a root; otherwise an ApplicationException is raised.
            if (_rootRows == null) {
                int parentIdx = _entityQueryHelper.ParentFieldColumnIndex;
                if (_entityQueryHelper.IsColumnIndexInvalid(parentIdx)) {
                    return GetAllRows();
                }

                throw new ApplicationException("树形创建失败");
            }
            // A fresh copy is made on each call, so callers may modify the result.
            return new List<IDataRow>(_rootRows);
        }

        /// <summary>
        /// 查询树节点的下级节点，若该节点为实体树的叶子节点，则返回空集合。
        /// </summary>
        /// <param name="entityKey">树节点的实体关键字</param>
        /// <exception cref="ArgumentNullException">entityKey 为空</exception>
        public IList<IDataRow> GetChildRows(object entityKey) {
            if (entityKey == null) {
                throw new ArgumentNullException("entityKey");
            }

            BuildFullTree();

            // Checked after BuildFullTree because _childrenRows is never filled when there is no
            // parent column.
            if (_entityQueryHelper.IsColumnIndexInvalid(_entityQueryHelper.ParentFieldColumnIndex)) {
                return EmptyCollection;     // 该表无树形信息
            }

            IList<IDataRow> rows;
            if (_childrenRows.TryGetValue(entityKey, out rows)) {
                // Returns the cached list itself, unlike GetRootRows, which copies.
                return rows;
            }

            // A key with no children and a key not in the table both yield the shared empty
            // collection.
            return EmptyCollection;
        }

        /// <summary>
        /// 查询树节点的下级节点，若该节点为实体树的叶子节点，则返回空集合。
        /// </summary>
        /// <param name="entityKeyData">树节点的实体关键字值</param>
        /// <exception cref="ArgumentException">entityKeyData 为空</exception>
        public IList<IDataRow> GetChildRows(string entityKeyData) {
            if (string.IsNullOrEmpty(entityKeyData)) {
                throw new ArgumentException("entityKeyData值为空字符串或NULL");
            }

            // Decodes the text using the table's data format, entity-key field and row dimensions,
            // then delegates to the object overload, so both overloads share one lookup.
            return GetChildRows(EntityTableBase.DecodeEntityKeyData(entityKeyData, _dataFormat, _entityQueryHelper.EntityKeyField, RowDimensions));
        }

        /// <summary>
        /// 获取树节点的所有下级节点（含多层），若该节点为实体树的叶子节点，则返回空集合。
        /// </summary>
        /// <param name="entityKey">树节点的主键值</param>
        /// <exception cref="ArgumentNullException">entityKey 为空</exception>
        public IList<IDataRow> GetAllChildRows(object entityKey) {
            if (entityKey == null) {
                throw new ArgumentNullException("entityKey");
            }

            // Walking down through the levels is left to EntityTableImpl.GetAllChildRows, which is
            // given this table's GetChildRows to fetch one level at a time.
            return EntityTableImpl.GetAllChildRows(entityKey, new EntityTableImpl.GetChildRowsDel(GetChildRows));
        }

        /// <summary>
        /// 获取树节点的所有下级节点（含多层），若该节点为实体树的叶子节点，则返回空集合。
        /// </summary>
        /// <param name="entityKeyData">树节点的主键值</param>
        /// <exception cref="ArgumentException">entityKeyData 为空</exception>
        public IList<IDataRow> GetAllChildRows(string entityKeyData) {
            if (string.IsNullOrEmpty(entityKeyData)) {
                throw new ArgumentException("entityKeyData值为空字符串或NULL");
            }

            return GetAllChildRows(EntityTableBase.DecodeEntityKeyData(entityKeyData, _dataFormat, _entityQueryHelper.EntityKeyField, RowDimensions));
        }

        /// <summary>
        /// 获取树节点的父节点关键值路径
        /// </summary>
        /// <param name="entityRow"></param>
        /// <returns></returns>
        public string[] GetParentsEntityKeyDataPath(IDataRow entityRow) {
            if (entityRow == null) {
                throw new ArgumentNullException("entityRow");
            }

            // Reads the path stored on the row itself; the tree cache is not consulted.
            return entityRow.ParentsEntityKeyDataPath;
        }

        #endregion

        #region 根据实体关键字查找行

        /// <summary>
        /// 使用实体关键字查找行
        /// </summary>
        /// <param name="entityKey">值*值不能为空*</param>
        public IDataRow FindByEntityKey(object entityKey) {
            // Unlike GetChildRows, a null key returns null instead of throwing.
            if (entityKey == null)
                return null;

            int entityKeyIdx = _entityQueryHelper.EntityKeyFieldColumnIndex;
            if (_entityQueryHelper.IsColumnIndexInvalid(entityKeyIdx)) {
                // Without an entity-key column the key is cast to DimValueSet and looked up
                // through FindRow, so a key of any other type throws InvalidCastException here.
                return FindRow((DimValueSet)entityKey);
            }

            DesignEntityRow findRow;
            // TryGetValue leaves findRow null when the key is absent, so a missing key returns
            // null.
            _entityKeySearch.TryGetValue(entityKey, out findRow);
            return findRow;
        }

        /// <summary>
        /// 实体编码
        /// </summary>
        /// <param name="entityKeyData">值</param>
        public IDataRow FindByEntityKey(string entityKeyData) {
            // Null or empty text returns null here, while the string overloads of GetChildRows and
            // GetAllChildRows throw for the same input.
            if (string.IsNullOrEmpty(entityKeyData)) {
                return null;
            }

            return FindByEntityKey(EntityTableBase.DecodeEntityKeyData(entityKeyData, _dataFormat, _entityQueryHelper.EntityKeyField, RowDimensions));
        }

        #endregion

        public IDataRow FindByHeadEntityKey(string headEntityKey) {
            throw new NotImplementedException("设计期实体表暂不支持FindByHeadEntityKey方法。");
        }

        #endregion

        public IList<IDataRow> SearchRows(string searchText) {
            throw new NotSupportedException();
        }

        public bool X_AdjustRowEndVerDateForSync(DimValueSet rowKeys) {
            throw new NotSupportedException();
        }

        public bool X_AdjustRowEndVerDateForSync(string rowKeyData) {
            throw new NotSupportedException();
        }

        public IDataRow X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod(DimValueSet rowKeys) {
            throw new NotSupportedException();
        }

        public bool CommitChanges(bool ignoreLogicCheck, bool abandonDataTable
            , string period, int taskId) {
            throw new NotSupportedException();
        }
    }
}
