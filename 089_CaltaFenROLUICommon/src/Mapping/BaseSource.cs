/*
 * Keeps a paged list of key/value mappings for a three-column editing grid, with two dictionaries
 * that index the list in both directions, and serves cell values one page at a time. SetInitParams
 * must run first. It stores the EntityInitParam, loads the initial mappings that the definition
 * data set recognises, fills the per-column edit flags and resets paging. Grid edits go through
 * SetValue, which updates rows on the current page or appends new ones, and DelValues and
 * DelAllValues remove rows; all three keep the list, both dictionaries and _baseTitle in step. Row
 * failures during SetValue are collected as text in LogInfo and are not thrown to the caller.
 */
namespace CaltaFen.ROL.UI.Common.Mapping
{
    using CaltaFen.ROL.UI.Controls.Grid;
    using CaltaFen.Nep;
    using CaltaFen.ROL.UI.Common.Mapping.MappingSource;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using com.miletra.grid;

    /// <summary>
    /// Type and BaseMappingConst throw NotImplementedException here, and Init reads
    /// BaseMappingConst, so only a subclass that overrides both (such as EntitySource) can be
    /// initialised.
    /// </summary>
    public class BaseSource:IMappingDataGeneral,IMappingData
    {
        #region 字段

        /// <summary>
        /// Rows in display order, which paging indexes into; the list stays null until Init,
        /// SetValue or DelAllValues creates it.
        /// </summary>
        protected List<KeyValue> _mappingKeyValues;
        /// <summary>
        /// Maps each key in _mappingKeyValues to its value; the value may be empty or null.
        /// </summary>
        protected Dictionary<string, string> _roToNb;
        /// <summary>
        /// Inverse of _roToNb for non-empty values only, so a non-empty value belongs to one key
        /// while any number of keys can share an empty value. Example: {A→x, B→"", C→""} gives
        /// {x→A}.
        /// </summary>
        protected Dictionary<string, string> _nbToRo;
        /// <summary>
        /// Titles per key, shown in grid column 0; entries are added and removed along with their
        /// rows.
        /// </summary>
        protected Tool.BaseKeyTitle _baseTitle;
        private int _currentPage;
        /// <summary>
        /// Converts between page number, row on the page and list index; it is rebuilt whenever the
        /// page size changes.
        /// </summary>
        private Tool.Page _page;

        protected EntityInitParam _entityInitParam;

        #endregion

        #region 构造

        public BaseSource(int pageCount,int currentPage)
        {
            _page = new Tool.Page(pageCount);
            _currentPage = currentPage;
        }

        public void SetPageCount(int pageCount)
        {
            _page = new Tool.Page(pageCount);
        }

        #endregion

        #region 属性

        /// <summary>
        /// Warnings from the most recent SetValue call; it is empty when every row succeeded, so
        /// callers test it for emptiness to detect a failed save.
        /// </summary>
        public string LogInfo
        {
            get { return strBuilder.ToString(); }
        }

        protected virtual string Type
        {
            get { throw new NotImplementedException(); }
        }

        #endregion

        #region IMappingGeneralData 成员

        public virtual int CurrentPage
        {
            get
            {
                return _currentPage;
            }
            set
            {
                _currentPage = value;
            }
        }

        public virtual int TotalPage
        {
            get
            {
                return this._page.GetTotalPage(_mappingKeyValues);
            }
        }

        public virtual int ColNum
        {
            get
            {
                // This is 0 before Init and 3 after, because the count comes from the edit-flag
                // dictionary filled by InitCanEdit and not from the data.
                return _canEditDic.Count;
            }
        }

        public virtual int RowNum
        {
            get
            {

                // Number of rows on the current page as computed by _page, so the grid only ever
                // sees one page.
                return _page.GetPageCount(_mappingKeyValues, _currentPage);
            }
        }

        public virtual int[] GetPlaceByValue(string value, int[] currentPlace)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region IMappingData 成员

        private StringBuilder strBuilder = new StringBuilder(255);

        public void SetInitParams(object initParams, IContext rolContext)
        {
            this.Init(initParams, rolContext);
        }

        public object GetInitParams()
        {
            return this._entityInitParam;
        }

        protected virtual void Init(object initParam, IContext rolContext)
        {
            // Anything other than an EntityInitParam, including null, is rejected before any state
            // changes.
            EntityInitParam param = initParam as EntityInitParam;
            if (param == null)
                throw new BaseSourceException("初始化参数为空，无法初始化Grid");
            this._entityInitParam = param;

            // This must come after storing the parameter, because loading reads its MapKeyValues.
            this.InitMapKeyValues(rolContext);//初始化硬映射
            this.InitCanEdit();
            _currentPage = 0;

            // The page size comes from the subclass's mapping constants and replaces the one
            // passed to the constructor.
            this.SetPageCount(this.BaseMappingConst.GetPageCount());
        }



        protected virtual CaltaFen.ROL.UI.Common.Mapping.EntityMapping.BaseMappingConst BaseMappingConst
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// 初始化硬映射列表
        /// </summary>
        protected virtual void InitMapKeyValues(IContext rolContext)
        {
            _mappingKeyValues = new List<KeyValue>();
            // Titles are built in a local object and assigned to _baseTitle only at the end, so a
            // duplicate-mapping exception leaves the previous titles in place.
            Tool.BaseKeyTitle baseTitle = new Tool.BaseKeyTitle();
            _roToNb = new Dictionary<string, string>();
            _nbToRo = new Dictionary<string, string>();


            // With no initial mappings the list is empty and _baseTitle starts empty, so
            // InsertKeyValue and DelAllValues can still use it.
            if (_entityInitParam.MapKeyValues == null)
            {
                this._baseTitle = baseTitle;
                return;
            }

            // The data set is disposed when the block ends; it is used only to check keys and look
            // up titles.
            using (MappingKeyDataSet keyDataSet = new MappingKeyDataSet(this.Type))
            {
                keyDataSet.Init(this.BaseMappingConst, _entityInitParam, rolContext);

                foreach (KeyValue value in _entityInitParam.MapKeyValues)
                {
                    // Keys unknown to the definition data are skipped silently here, whereas
                    // InsertKeyValue throws for them.
                    if (keyDataSet.IsKeyExist(this.BaseMappingConst, value.Key))
                    {
                        // A repeated key or a reused non-empty value aborts the whole load with an
                        // exception.
                        if (_roToNb.ContainsKey(value.Key))
                            throw new BaseSourceException("映射关系有重复，网报值" + value.Key + "已经映射了平台值" + _roToNb[value.Key]);
                        if (!string.IsNullOrEmpty(value.Value) && _nbToRo.ContainsKey(value.Value))
                            throw new BaseSourceException("映射关系有重复，平台值" + value.Value + "已经被设置过，与其对应的值为" + _nbToRo[value.Value]);
                        _roToNb.Add(value.Key, value.Value);
                        if (!string.IsNullOrEmpty(value.Value))
                            _nbToRo.Add(value.Value, value.Key);
                        baseTitle.AddKeyTitle(value.Key, keyDataSet.GetTitle(this.BaseMappingConst, value.Key));
                        _mappingKeyValues.Add(value);
                    }
                }

                this._baseTitle = baseTitle;
            }
        }

        /// <summary>
        /// 插入新的映射
        /// </summary>
        /// <param name="newKeyValue"></param>
        private void InsertKeyValue(KeyValue newKeyValue, MappingKeyDataSet keyDataSet)
        {
            // Both uniqueness checks run before anything is added, so a rejected insert leaves the
            // list and both dictionaries unchanged.
            if (_roToNb.ContainsKey(newKeyValue.Key))
                throw new BaseSourceException("已存在值为" + newKeyValue.Key + "，不能新增");

            if (!string.IsNullOrEmpty(newKeyValue.Value))
            {
                if (_nbToRo.ContainsKey(newKeyValue.Value))
                    throw new BaseSourceException("映射值：" + newKeyValue.Value + "已经被设置过，不能重复设置");
            }

            if (keyDataSet.IsKeyExist(BaseMappingConst, newKeyValue.Key)) //只有在定义数据中出现的，才能新增，否则提示新增失败
            {
                _roToNb.Add(newKeyValue.Key, newKeyValue.Value);
                if (!string.IsNullOrEmpty(newKeyValue.Value))
                    _nbToRo.Add(newKeyValue.Value, newKeyValue.Key);
                _mappingKeyValues.Add(newKeyValue);
                _baseTitle.AddKeyTitle(newKeyValue.Key, keyDataSet.GetTitle(BaseMappingConst, newKeyValue.Key));
            }
            else
            {
                throw new ApplicationException("代码为" + newKeyValue.Key + "不存在，无法新增");
            }
        }

        /// <summary>
        /// 更新原来的映射
        /// </summary>
        /// <param name="newKeyValue"></param>
        private void UpdateKeyValue(KeyValue newKeyValue, int row)
        {
            if (!_roToNb.ContainsKey(newKeyValue.Key))
            {
                throw new BaseSourceException("原有映射中，不存在值为:" + newKeyValue.Key + "的映射，不能进行更新");
            }

            string oldValue = _roToNb[newKeyValue.Key];

            // The early return on an unchanged value also keeps the check below from firing,
            // because the old non-empty value is already in _nbToRo under this same key and would
            // be reported as a duplicate.
            if (oldValue == newKeyValue.Value)
                return;

            if (!string.IsNullOrEmpty(newKeyValue.Value) && _nbToRo.ContainsKey(newKeyValue.Value))
            {
                throw new BaseSourceException("代码为" + newKeyValue.Key + "对应的映射值：" + newKeyValue.Value + "已经被设置过，不能重复设置同一个值");
            }

            // Example: A maps to x and the new value is y, so _roToNb[A] becomes y, x is removed
            // from _nbToRo and y→A is added; changing x to empty only removes x.
            _roToNb[newKeyValue.Key] = newKeyValue.Value;

            if (!string.IsNullOrEmpty(oldValue))
                _nbToRo.Remove(oldValue);
            if (!string.IsNullOrEmpty(newKeyValue.Value))
                _nbToRo.Add(newKeyValue.Value, newKeyValue.Key);

            // The list entry is found by its position on the current page, not by key, so row must
            // be the page position that this key was read from.
            int index = GetIndex(row);
            _mappingKeyValues[index].Value = newKeyValue.Value;
        }

        /// <summary>
        /// 获得value对应的索引值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private int GetIndex(int row)
        {
            return _page.GetIndex(this._currentPage, row);
        }

        #endregion

        #region 重载ITvAdapter时，需要重写方法

        /// <summary>
        /// Maps a column index to its edit flag. Columns 0 (title) and 1 (key) are read-only and
        /// column 2 (value) is editable; CanEdit throws for any other column.
        /// </summary>
        private Dictionary<int, bool> _canEditDic = new Dictionary<int, bool>();

        /// <summary>
        /// 初始化列是否允许编辑
        /// </summary>
        private void InitCanEdit()
        {
            this._canEditDic[0] = false;
            this._canEditDic[1] = false;
            this._canEditDic[2] = true;
        }

        #endregion

        #region 供外部使用

        public List<KeyValue> MappingValues
        {
            // Returns the live list, so changes made through it do not reach the dictionaries or
            // titles.
            get { return _mappingKeyValues; }
        }

        public virtual bool CanEdit(int col)
        {
            bool edit = false;
            if (_canEditDic.TryGetValue(col, out edit))
            {
                return edit;
            }
            else
                throw new BaseSourceException("表格列超过3列！");
        }

        public virtual string GetCellValue(int row, int col)
        {
            // Before Init the list is null and every cell reads as null.
            if (_mappingKeyValues == null)
                return null;
            // The row is relative to the current page; a row past the end of the data throws
            // instead of returning null.
            if (_page.IsOutOfBound(this._currentPage, row, this._mappingKeyValues))
                throw new BaseSourceException("由于映射只有" + _mappingKeyValues.Count + "条，无法取得" + row + "的值！");

            KeyValue keyvalue = _page.GetValue(_currentPage, row, _mappingKeyValues);

            // Column 0 gives the key's title, 1 the key and 2 the mapped value; any other column
            // falls through to the exception.
            switch (col)
            {
                case 0:
                    if (_baseTitle == null)
                        return null;
                    return this._baseTitle.GetTitleByKey(keyvalue.Key);
                case 1:
                    return keyvalue.Key;
                case 2:
                    return keyvalue.Value;
            }

            throw new BaseSourceException("只有3行数据，传入的列值有误！");
        }

        public virtual bool AddValues(List<KeyValue> keyValues, IContext rolContext)
        {
            bool result = SetValue(keyValues, rolContext, true);
            return result;
        }

        /// <summary>
        /// Resets all mapping state to empty and returns to page 0, so a later SetValue appends
        /// from an empty list.
        /// </summary>
        public bool DelAllValues()
        {
            if (_mappingKeyValues == null)
            {
                _mappingKeyValues = new List<KeyValue>();
            }
            _baseTitle.RemoveAll();
            _mappingKeyValues.Clear();
            _roToNb.Clear();
            _nbToRo.Clear();
            this._currentPage = 0;
            return true;
        }

        public virtual bool DelValues(List<int> rows)
        {
            if (_mappingKeyValues == null)
                throw new ApplicationException("映射中没有任何数据，不能删除！");

            // This sorts the caller's list in place. Removing from the highest row down keeps the
            // indexes of the rows still to be removed valid: removing rows 1 and 3 takes index 3
            // first, so index 1 still names the same row.
            rows.Sort();

            for (int i = rows.Count - 1; i >= 0; i--)
            {
                int index = GetIndex(rows[i]);
                string key = _mappingKeyValues[index].Key;
                // A reverse entry exists only for a non-empty value, so it is removed only in that
                // case.
                if (!string.IsNullOrEmpty(_roToNb[key]))
                    this._nbToRo.Remove(_roToNb[key]);
                this._roToNb.Remove(key);
                _baseTitle.RemoveByKey(key);
                this._mappingKeyValues.RemoveAt(index);
            }

            // If the current page is now past the end, move back to the last page; with an empty
            // list this gives 0.
            if (_page.IsOutOfBound<KeyValue>(_currentPage, 0, this._mappingKeyValues))
                _currentPage = Math.Max(TotalPage - 1, 0);

            return true;
        }

        /// <summary>
        /// 在grid整页编辑时，需要使用这个方法
        /// </summary>
        /// <param name="keyValues"></param>
        /// <param name="isNew">false：整页编辑  true：制定了从某行开始插入</param>
        /// <returns></returns>
        public virtual bool SetValue(List<KeyValue> keyValues, IContext rolContext, bool isNew)
        {
            if (_mappingKeyValues == null)
            {
                _mappingKeyValues = new List<KeyValue>();
            }
            // row counts through keyValues in order, so the nth pair is matched with the nth row
            // of the current page.
            int row = 0;
            // Clears the warnings from the previous call so that LogInfo reflects only this one.
            strBuilder.Length = 0;

            using (MappingKeyDataSet keyDataSet = new MappingKeyDataSet(this.Type))
            {
                keyDataSet.Init(this.BaseMappingConst, _entityInitParam, rolContext);
                foreach (KeyValue kv in keyValues)
                {
                    // With isNew false, pairs that fall within the current page update that row
                    // and any extra pairs are appended; with isNew true every pair is inserted.
                    // Example: if the page shows 2 rows and 3 pairs arrive, rows 0 and 1 are
                    // updated and the third pair is inserted.
                    if (!isNew && !_page.IsOutOfBound<KeyValue>(this._currentPage, row, this._mappingKeyValues))//非新插入，且不是越界，更新
                    {
                        // Each pair is handled on its own. An exception becomes a line in LogInfo
                        // and the loop continues, so changes already made stay in place.
                        try
                        {
                            UpdateKeyValue(kv, row);//整页编辑情况下，是编辑行数据
                        }
                        catch (Exception ex)
                        {
                            strBuilder.Append("更新值").Append(kv.Key).Append("时，有如下警告：").AppendLine(ex.Message);
                        }
                    }
                    else//新增全部
                    {
                        try
                        {
                            InsertKeyValue(kv, keyDataSet);
                        }
                        catch (Exception ex)
                        {
                            strBuilder.Append("插入值").Append(kv.Key).Append("时，有如下警告：").AppendLine(ex.Message);
                        }
                    }

                    row++;
                }
            }

            // Returns true even when rows failed; callers read LogInfo to find out.
            return true;
        }

        #endregion

        /// <summary>
        /// Exception type for the mapping rules broken in this class; because it is an
        /// ApplicationException, the catch blocks in SetValue record it like any other error.
        /// </summary>
        private class BaseSourceException : ApplicationException
        {
            public BaseSourceException(string msg)
                : base(msg)
            {

            }

            public BaseSourceException(string msg, Exception innerException)
                : base(msg, innerException)
            {

            }
        }
    }
}
