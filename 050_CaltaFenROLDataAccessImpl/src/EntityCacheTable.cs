/*
 * Serves a read-only, fully loaded table of entity rows, and builds lookup structures over it the
 * first time each is needed: a list of all rows, a caption dictionary, a code search list for
 * nearest-code lookup, and a parent–child tree. BuildFullTree builds the tree once, from each
 * row's parent key and the entity-key search table. GetRootRows and GetChildRows read what that
 * build stored, while GetAllChildRows builds the tree itself before walking it. Every member that
 * would change rows, clear them or switch the load mode throws NotSupportedException.
 */
using com.miletra.expression.common;
using com.miletra.lists;
using CaltaFen.ROL.DataAccess.Impl.Data;
using CaltaFen.ROL.Definitions;
using System;
using System.Collections.Generic;
using System.Data;

namespace CaltaFen.ROL.DataAccess.Impl
{
    /// <summary>
    /// 实体缓存表
    /// </summary>
    public class EntityCacheTable : EntityTableBase, IEntityTable
    {
        /// <summary>
        /// These are the tree's root rows; the field is null until BuildFullTree runs.
        /// </summary>
        private IList<IDataRow> _rootRows;
        /// <summary>
        /// Children per parent key, as built by BuildFullTree; this stays null when the table has
        /// no parent field.
        /// </summary>
        private Dictionary<object, IList<IDataRow>> _childrenRows;
        /// <summary>
        /// Maps a caption string to the first row with that caption; BuildCaptionSearch fills it.
        /// </summary>
        protected Dictionary<string, DataRowImpl> _captionSearch;
        /// <summary>
        /// Code-to-row search list for FindNearly, created on the first call.
        /// </summary>
        private KeyValueSearchList<string, IDataRow> _codeSortSearch;
        /// <summary>
        /// Set at the end of a tree build that had a parent field.
        /// </summary>
        private bool _isBuilder;
        private IList<IDataRow> _allRows;

        protected internal EntityCacheTable( CaltaFen.Nep.IContext context , INameValueProvider masterKeys , int columnCount )
            : base(context, masterKeys, columnCount)
        {
        }

        #region #########   IEntityTable成员   ###########

        /// <summary>
        /// 判断是否可以构建树
        /// </summary>
        public bool HasBblxField
        {
            get
            {
                return BblxFieldIndex > 0;
            }
        }

        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// 缓存只读表，不管何时返回false
        /// </summary>
        public bool CheckParentExists
        {
            get
            {
                return false;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public override EntityLoadMode LoadMode
        {
            get
            {
                return EntityLoadMode.AllDataLoad;
            }
            set
            {
                // Setting AllDataLoad again is accepted silently; any other mode throws.
                if ( value != EntityLoadMode.AllDataLoad )
                {
                    throw new NotSupportedException("缓冲只读");
                }
            }
        }

        protected override DataRowImpl CreateDataRowInstance( DimValueSet rowKeys , DataRow dataRow )
        {
            // Rows are created as cache rows, sized by the wrapper's count of eval nodes.
            return new DataRowInCache(this, rowKeys, dataRow, TableWrapper._evalNodes.Count);
        }

        protected override void ClearAllRows()
        {
            throw new NotSupportedException("缓冲只读");
        }

        /// <summary>
        /// 标题字段的索引，构建标题搜索表时使用
        /// </summary>
        public int CaptionFieldIndex { get; private set; }

        /// <summary>
        /// 构建返回标题的搜索表
        /// </summary>
        internal void BuildCaptionSearch()
        {
            // The dictionary is built once, and later calls return at once. It reads
            // CaptionFieldIndex, which BuildFullTree assigns; until then that index is 0.
            if ( _captionSearch != null ) return;

            _captionSearch = new Dictionary<string, DataRowImpl>(_dataRows.Count);
            string fieldAsStringValue;
            foreach ( DataRowImpl dri in _dataRows )
            {
                fieldAsStringValue = dri.InternalGetAsString(CaptionFieldIndex);
                // When several rows share a caption, the first row in _dataRows is kept.
                if ( !_captionSearch.ContainsKey(fieldAsStringValue) ) _captionSearch.Add(fieldAsStringValue, dri);
            }
        }

        /// <summary>
        /// 返回标题对应的实体行对象
        /// </summary>
        internal DataRowImpl CaptionSearch( string fieldAsStringValue )
        {
            DataRowImpl result;
            // Returns null when no row has the caption. BuildCaptionSearch must have run first,
            // because the dictionary is null until then.
            _captionSearch.TryGetValue(fieldAsStringValue, out result);
            return result;
        }

        /// <summary>
        /// 查找实体编码最相近的行：去掉编码末尾的0后，返回编码相同或以其开头的行
        /// </summary>
        public IDataRow FindNearly( string entityKey )
        {
            // Only a string code field can be shortened, so other field types return null.
            int codeFieldIndex = ((EntityTableWrapper)TableWrapper)._entityKeyFieldIndex;
            if ( FieldsInfo.GetDataType(codeFieldIndex) != FieldType.STRING ) // 非字符串类型
            {
                return null;
            }
            int lastNoZeroCharPos = entityKey.Length - 1; // 最后一个非0的字符位置
            for ( ; lastNoZeroCharPos >= 0; lastNoZeroCharPos-- )
            {
                if ( entityKey[lastNoZeroCharPos] != '0' ) break;
            }
            // Only keys that end in '0' are searched; any other key returns null. For example,
            // "110200" is cut to "1102", while "1102" itself returns null.
            if ( lastNoZeroCharPos == entityKey.Length - 1 )
            {
                return null;
            }
            entityKey = entityKey.Substring(0, lastNoZeroCharPos + 1);

            // All rows are loaded before the code list is filled from _dataRows.
            LoadAllRows(true);
            if ( _codeSortSearch == null ) // 第一次用到的时候才创建
            {
                _codeSortSearch = new KeyValueSearchList<string, IDataRow>(_dataRows.Count);
                foreach ( DataRowImpl dri in _dataRows )
                {
                    _codeSortSearch.AddLast(dri.GetAsString(codeFieldIndex), dri);
                }
            }
            int index1;
            // An exact match for the shortened code wins. Otherwise the entry at index1 is taken
            // only if its code starts with the shortened code; for example, "1102" accepts
            // "110201".
            if ( _codeSortSearch.FindFirst(entityKey, out index1) )
            {
                return _codeSortSearch.GetValue(index1);
            }
            if ( index1 < _codeSortSearch.Count && _codeSortSearch.GetKey(index1).StartsWith(entityKey) )
            {
                return _codeSortSearch.GetValue(index1);
            }
            return null;
        }

        /// <summary>
        /// 实体对象的父对象引用已经依照记录的父键值引用装配
        /// </summary>
        public void BuildFullTree()
        {
            // Either flag stops a second build.
            if ( _rootRows != null || _isBuilder ) return; // 只允许构建一次

            CaptionFieldIndex = ((EntityTableWrapper)TableWrapper)._captionFieldIndex;
            int parentFieldIndex = ((EntityTableWrapper)TableWrapper)._parentFieldIndex;

            // Without a parent field every row is a root, _childrenRows stays null and _isBuilder
            // stays false. The non-null _rootRows still stops a rebuild.
            if ( parentFieldIndex < 0 )
            {
                _rootRows = GetAllRows();
                return;
            }

            BuildEntityKeySearch(); // 构建实体代码的搜索表

            List<IDataRow> rootRows = new List<IDataRow>();
            Dictionary<object, List<IDataRow>> cr = new Dictionary<object, List<IDataRow>>(128);
            foreach ( DataRowImpl dri in _dataRows )
            {
                object parentKey = dri.InternalGet(parentFieldIndex);

                // A row whose parent key is null, or names no known entity, becomes a root, so
                // rows with a missing parent stay reachable.
                if ( parentKey == null || !_entityKeySearch.ContainsKey(parentKey) )
                {
                    rootRows.Add(dri);
                    continue;
                }
                List<IDataRow> children;
                if ( !cr.TryGetValue(parentKey, out children) )
                {
                    children = new List<IDataRow>();
                    cr.Add(parentKey, children);
                }
                children.Add(dri);
            }
            rootRows.TrimExcess();
            _rootRows = rootRows.AsReadOnly();
            _childrenRows = new Dictionary<object, IList<IDataRow>>(cr.Count);

            // When the wrapper has a bblx field, AdjustDifferNodePos reorders each child list
            // before it is stored. Otherwise, children keep their _dataRows order.
            int bblxFieldIndex = ((EntityTableWrapper)TableWrapper)._bblxFieldIndex;
            foreach ( KeyValuePair<object, List<IDataRow>> kv in cr )
            {
                if ( bblxFieldIndex >= 0 )
                {
                    AdjustDifferNodePos(kv.Key, kv.Value, bblxFieldIndex);
                }
                kv.Value.TrimExcess();
                _childrenRows.Add(kv.Key, kv.Value);
            }
            _isBuilder = true;
        }

        /// <summary>
        /// 只读空集合，避免重复创建
        /// </summary>
        private static readonly IList<IDataRow> EmptyCollection = new List<IDataRow>(0).AsReadOnly();

        public IList<IDataRow> GetAllRows()
        {
            if ( _allRows == null )
            {
                // Built once and cached as a read-only wrapper.
                List<IDataRow> allRows = new List<IDataRow>(_dataRows.Count);
                foreach ( DataRowImpl row in _dataRows )
                {
                    allRows.Add(row);
                }
                _allRows = allRows.AsReadOnly();
            }
            return _allRows;
        }

        public IList<IDataRow> GetRootRows()
        {
            return _rootRows;
        }

        public IList<IDataRow> GetChildRows( object entityKey )
        {
            int parentFieldIndex = ((EntityTableWrapper)TableWrapper)._parentFieldIndex;
            if ( parentFieldIndex < 0 ) return EmptyCollection;
            IList<IDataRow> children;
            // When the table has a parent field, _childrenRows is null until BuildFullTree has
            // run, so the tree must be built first; GetAllChildRows does this itself.
            if ( _childrenRows.TryGetValue(entityKey, out children) )
            {
                return children;
            }
            return EmptyCollection;
        }

        public IList<IDataRow> GetChildRows( string entityKeyData )
        {
            return GetChildRows(DecodeEntityKeyData(entityKeyData));
        }

        public IList<IDataRow> GetAllChildRows( object entityKey )
        {
            BuildFullTree();
            IList<IDataRow> directChildren = GetChildRows(entityKey);
            // With no children, the method returns the list it got (the static empty list when
            // there are none), not a new one.
            if ( directChildren == null || directChildren.Count == 0 )
            {
                return directChildren;
            }
            Stack<IDataRow> stackForSearch = new Stack<IDataRow>();
            // Children are pushed in reverse so they pop in their stored order, which gives a
            // depth-first pre-order. For example, if A has children B and C and B has child D, A's
            // result is B, D, C.
            for ( int i = directChildren.Count - 1 ; i >= 0 ; i-- ) stackForSearch.Push(directChildren[i]);
            List<IDataRow> allChildren = new List<IDataRow>(Math.Max(directChildren.Count * 2, 128));
            while ( stackForSearch.Count > 0 )
            {
                IDataRow dr = stackForSearch.Pop();
                allChildren.Add(dr);
                directChildren = GetChildRows((object)dr.EntityKey);
                if ( directChildren != null )
                {
                    for ( int i = directChildren.Count - 1 ; i >= 0 ; i-- ) stackForSearch.Push(directChildren[i]);
                }
            }
            allChildren.TrimExcess();
            return allChildren;
        }

        public IList<IDataRow> GetAllChildRows( string entityKeyData )
        {
            return GetAllChildRows(DecodeEntityKeyData(entityKeyData));
        }

        public string[] GetParentsEntityKeyDataPath( IDataRow entityRow )
        {
            return entityRow.ParentsEntityKeyDataPath;
        }

        public IDataRow FindByResKey( object resKey )
        {
            EntityTableWrapper tableWrapper = TableWrapper as EntityTableWrapper;
            if ( tableWrapper == null ) return null;
            // Lookup order: the entity key field if there is one, then the row id column,
            // otherwise the key is cast to string and passed to FindRow.
            if ( tableWrapper._entityKeyFieldIndex >= 0 )
            {
                return FindByEntityKey(resKey);
            }
            else if ( tableWrapper._rowIDColIndex >= 0 )
            {
                return FindByRowRecID(resKey);
            }
            else
            {
                return FindRow((string)resKey);
            }
        }
        #endregion ############     #########################

        public IList<IDataRow> SearchRows( string searchText )
        {
            int nSearchLength = searchText.Length;
            int iInsertAt = 0;
            int searchLocation;
            List<IDataRow> result = new List<IDataRow>();
            // Each row is added at most once: a caption hit skips the business key fields, and the
            // first matching business field ends the inner loop.
            for ( int i = 0 , n = _dataRows.Count ; i < n ; i++ )
            {
                DataRowImpl row = _dataRows[i];
                string s = row.RowCaption;
                if ( s != null )
                {
                    searchLocation = s.IndexOf(searchText);
                    if ( searchLocation >= 0 )
                    {
                        // Whole-string matches go to the front, in the order found, and partial
                        // matches go after them. For example, searching "Bank" puts a row
                        // captioned "Bank" before one captioned "Bank East".
                        if ( searchLocation == 0 && nSearchLength == s.Length ) // 放列表的头部
                        {
                            result.Insert(iInsertAt++, row);
                        }
                        else
                        {
                            result.Add(row);
                        }
                        continue;
                    }
                }
                int[] bizFieldIndexes = ((EntityTableWrapper)TableWrapper)._bizKeyFieldIndexes;
                for ( int j = 0 ; j < bizFieldIndexes.Length ; j++ )
                {
                    string s1 = row.InternalGetAsString(bizFieldIndexes[j]);
                    if ( s1 == null ) continue;
                    searchLocation = s1.IndexOf(searchText);
                    if ( searchLocation >= 0 )
                    {
                        if ( searchLocation == 0 && nSearchLength == s1.Length ) // 放列表的头部
                        {
                            result.Insert(iInsertAt++, row);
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

        bool IEntityTable.X_AdjustRowEndVerDateForSync( DimValueSet rowKeys )
        {
            throw new NotSupportedException();
        }

        bool IEntityTable.X_AdjustRowEndVerDateForSync( string rowKeyData )
        {
            throw new NotSupportedException();
        }

        public IDataRow X_AddEntityVersionAndModifyDeleteOldVersionsByPeriod( DimValueSet rowKeys )
        {
            throw new NotSupportedException();
        }

        public bool CommitChanges( bool ignoreLogicCheck , bool abandonDataTable , string period , int taskId )
        {
            throw new NotSupportedException();
        }
    }
}
