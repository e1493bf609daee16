/*
 * Gives rows of an entity table a lookup by entity key, on top of the DataTableImpl row storage,
 * and reads the key column, the key field definition and the table definitions from the
 * EntityTableWrapper held in TableWrapper. FindByEntityKey fills _entityKeySearch on first use
 * with a map from each row's key value to the row, then answers lookups from it. The string
 * overloads first turn text into a key through DecodeEntityKeyData. FindByHeadEntityKey retries a
 * string key with trailing zeros appended. AdjustDifferNodePos reorders a caller's list of child
 * rows in place so that rows with two derived keys come first.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Impl
{
    /// <summary>
    /// 实体表的数据集。
    /// </summary>
    public abstract class EntityTableBase : DataTableImpl
    {
        // 提高批量 FindByEntityKey 方法调用的效率
        protected Dictionary<object, DataRowImpl> _entityKeySearch;


        /// <summary>
        /// 取得或设置实体表的数据加载模式。
        /// </summary>
        public abstract CaltaFen.ROL.DataAccess.EntityLoadMode LoadMode
        {
            get;
            set;
        }

        #region 构造函数
        /// <summary>
        /// 创建实体表的数据集。
        /// </summary>
        /// <param name="context">上下文。</param>
        /// <param name="masterKeys">表所属的数据集合的主键。</param>
        /// <param name="columnCount">数据表中列的数量。</param>
        protected internal EntityTableBase(CaltaFen.Nep.IContext context, com.miletra.expression.common.INameValueProvider masterKeys, int columnCount)
            : base(context, masterKeys, columnCount)
        {
        }
        #endregion

        #region 公共属性
        /// <summary>
        /// 取得定义当前表的实体视图。
        /// </summary>
        public EntityViewDefine EntityView
        {
            get
            {
                // The properties here cast TableWrapper to EntityTableWrapper, so they throw
                // InvalidCastException if the wrapper is of any other type.
                return ((CaltaFen.ROL.DataAccess.Impl.Data.EntityTableWrapper)this.TableWrapper).EntityView;
            }
        }

        /// <summary>
        /// 取得当前表对应的 <see cref="CaltaFen.ROL.DataAccess.Impl.Definitions.TableRunInfo">运行时表信息</see> 对象。
        /// </summary>
        internal Definitions.TableRunInfo EntityTableInfo
        {
            get
            {
                return ((CaltaFen.ROL.DataAccess.Impl.Data.EntityTableWrapper)this.TableWrapper).EntityTable;
            }
        }

        /// <summary>
        /// 取得当前实体表的表定义。
        /// </summary>
        public TableDefine EntityTableDefine
        {
            get
            {
                return ((CaltaFen.ROL.DataAccess.Impl.Data.EntityTableWrapper)this.TableWrapper).EntityTable.TableDefine;
            }
        }

        /// <summary>
        /// 取得当前实体表的业务类型（年初年末）字段的序号。
        /// </summary>
        protected int BblxFieldIndex
        {
            get
            {
                return ((CaltaFen.ROL.DataAccess.Impl.Data.EntityTableWrapper)this.TableWrapper)._bblxFieldIndex;
            }
        }

        /// <summary>
        /// 获得或设置一个值，此值表示是否对于 GetArrayProperty*/SetArrayProperty*/SumArrayProperty 方法调用是否进行权限过滤。
        /// </summary>
        public bool FilterRowByAuthority { get; set; }
        #endregion

        protected void BuildEntityKeySearch()
        {
            // Returns at once when the map already exists; setting _entityKeySearch to null makes
            // the next call fill it again from the current rows.
            if (this._entityKeySearch != null)
            {
                return;
            }
            // 创建高速搜索用表。
            int entityKeyFieldIndex = ((CaltaFen.ROL.DataAccess.Impl.Data.EntityTableWrapper)this.TableWrapper)._entityKeyFieldIndex;
            this._entityKeySearch = new Dictionary<object, DataRowImpl>(this._dataRows.Count);
            foreach (DataRowImpl row in this._dataRows) {
                // The indexer overwrites, so when two rows share a key value the later row in
                // _dataRows is the one found.
                this._entityKeySearch[row.InternalGet(entityKeyFieldIndex)] = row;
            }
        }

        #region 公共方法
        /// <summary>
        /// 根据子行行数据的实体键，查询此行数据。
        /// </summary>
        /// <param name="entityKey">实体键。</param>
        /// <returns>行数据。返回 null 表示未找在会计科目表中找到数据。</returns>
        public IDataRow FindByEntityKey(object entityKey)
        {
            int entityKeyFieldIndex = ((CaltaFen.ROL.DataAccess.Impl.Data.EntityTableWrapper)this.TableWrapper)._entityKeyFieldIndex;
            // A negative key column index means the table has no entity key field, so the key must
            // be a DimValueSet and is matched through FindRow; a key of any other non-null type
            // fails the cast.
            if (entityKeyFieldIndex < 0)
            {
                // 没有定义实体键字段，则把实体键作为行的区分键使用。
                return this.FindRow((com.miletra.expression.common.DimValueSet)entityKey);
            }

            // Dictionary.TryGetValue throws on a null key, so null is answered here.
            if (entityKey == null)
            {
                return null;
            }

            // 防止因类型不同的问题导致查询结果为 null.
            if (this._dataRows.Count > 0 && entityKey is int)
            {
                object keyValue = this._dataRows[0].EntityKey;
                if (keyValue is long)
                {
                    entityKey = Convert.ToInt64(entityKey);
                }
            }
            // The map is filled only once these checks pass, so tables looked up only through
            // FindRow never allocate it.
            this.BuildEntityKeySearch();
            DataRowImpl dataRow;
            this._entityKeySearch.TryGetValue(entityKey, out dataRow);
            return dataRow;
        }

        /// <summary>
        /// 根据子行行数据的实体键，查询此行数据。
        /// </summary>
        /// <param name="entityKeyData">实体键的字符串表示形式。</param>
        /// <returns>行数据。返回 null 表示未找在会计科目表中找到数据。</returns>
        public IDataRow FindByEntityKey(string entityKeyData)
        {
            return this.FindByEntityKey(this.DecodeEntityKeyData(entityKeyData));
        }

        /// <summary>
        /// 根据总账(末级)科目或总账(末级)科目的实体键，查询此行数据。
        /// </summary>
        /// <param name="headEntityKey">总账(末级)科目的实体键。如果为 null, 表示计算合计。</param>
        /// <returns>行数据。返回 null 表示未找在会计科目表中找到数据。</returns>
        public IDataRow FindByHeadEntityKey(string headEntityKey)
        {
            // A null head key is searched as the empty string, which the documented parameter
            // describes as the total.
            if (headEntityKey == null)
            {
                headEntityKey = string.Empty;
            }

            IDataRow result = this.FindByEntityKey(headEntityKey);
            if (result != null)
            {
                return result;
            }

            // 以总账(末级)科目为第 1 级数据进行查询。
            FieldDefine entityKeyField = ((CaltaFen.ROL.DataAccess.Impl.Data.EntityTableWrapper)this.TableWrapper).EntityKeyField;
            // Zero padding only makes sense for string keys, so other key types stop after the
            // direct lookup.
            if (entityKeyField == null || entityKeyField.Type != FieldType.String)
            {
                return null;
            }

            // 因为会计科目实体键采用“编码”进行存储，故此采用补零的方法找到数据。
            this.LoadAllRows(true);
            if (this.Count == 0)
            {
                return null;
            }
            IDataRow firstRow = this[0];
            int entityKeyLength = ((string)firstRow.EntityKey).Length;

            // Pads the head key with zeros to the first row's key length, e.g. head "1001" with a
            // first key "10010000" gives "10010000".
            string fixedKey = headEntityKey + com.miletra.text.StringHelper.stringOfChar('0', entityKeyLength - headEntityKey.Length);
            result = this.FindByEntityKey(fixedKey);
            if (result != null)
            {
                return result;
            }
            // If that misses, zeros are added one at a time up to the field's Size; with Size 10
            // the code then tries "100100000" and "1001000000" and returns the first row found.
            while (fixedKey.Length < entityKeyField.Size)
            {
                fixedKey += '0';
                result = this.FindByEntityKey(fixedKey);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
        #endregion

        internal object DecodeEntityKeyData(string entityKeyData)
        {
            FieldDefine entityKeyField = ((CaltaFen.ROL.DataAccess.Impl.Data.EntityTableWrapper)this.TableWrapper).EntityKeyField;
            // Uses this table's data format and row dimensions, so text is decoded into the same
            // kind of key that FindByEntityKey compares.
            return DecodeEntityKeyData(entityKeyData, this._dataFormat, entityKeyField, this.RowDimensions);
        }

        internal static object DecodeEntityKeyData(string entityKeyData, CaltaFen.ROL.DataAccess.DataFormat dataFormat,
            CaltaFen.ROL.Definitions.FieldDefine entityKeyField, com.miletra.expression.common.DimensionSet rowDiemension)
        {
            // A key field parses the text into that field's value type; without one, the text is
            // parsed as a DimValueSet over the row dimensions, which matches the FindRow branch in
            // FindByEntityKey.
            if (entityKeyField != null)
            {
                return dataFormat.ParseData(entityKeyField, entityKeyData);
            }
            else
            {
                com.miletra.expression.common.DimValueSet result = new com.miletra.expression.common.DimValueSet(rowDiemension);
                result.ParseString(entityKeyData);
                return result;
            }
        }

        /// <summary>
        /// 对返回行集合的顺序进行调整。由于上年没有期初余额，因此导致当前节点的下一个“非末级科目”节点位置与上年相同科目的位置不同导致，相减时不匹配。
        /// </summary>
        /// <param name="entityKey">当前“非末级科目”节点字符串。</param>
        /// <param name="childrenRows">childrenRows。</param>
        /// <param name="bblxFieldIndex">表示报表类型的字段位置。</param>
        internal static void AdjustDifferNodePos(object entityKey, IList<IDataRow> childrenRows, int bblxFieldIndex)
        {
            if (entityKey == null)
            {
                throw new ArgumentNullException("entityKey");
            }
            if (childrenRows == null)
            {
                throw new ArgumentNullException("childrenRows");
            }
            // A negative index returns before anything in the list changes.
            if (bblxFieldIndex < 0)
            {
                return;
            }

            string prevNodeKey = null;
            string nextNodeKey = null;
            // The two keys replace the last character of the given key with '0' and with '1', e.g.
            // "100105" gives "100100" and "100101". Non-string keys leave both null, and no row
            // then matches. An empty string key makes Substring throw.
            if (entityKey is string)
            {
                string nodeKey = (string)entityKey;
                nodeKey = nodeKey.Substring(0, nodeKey.Length - 1);

                prevNodeKey = nodeKey + '0';
                nextNodeKey = nodeKey + '1';
            }

            int count = childrenRows.Count;
            // With fewer than two rows no reordering can be needed.
            if (count < 2)
            {
                // 1 行毋需调整。
                return;
            }

            int prevNodeIndex = -1;
            bool hasNextNode = false;
            for (int i = 0; i < count; i++)
            {
                IDataRow row = childrenRows[i];
                object keyValue = row.EntityKey;
                // 找到上年相同科目，记录其位置。
                if (prevNodeKey != null && prevNodeKey.Equals(keyValue))
                {
                    prevNodeIndex = i;
                    if (hasNextNode) break;
                }

                // 找到下一行数据。
                if (nextNodeKey != null && nextNodeKey.Equals(keyValue))
                {
                    // 将该行移到第 1 行，其余行依次后移。
                    for (int j = i; j > 0; j--)
                    {
                        childrenRows[j] = childrenRows[j - 1];
                    }
                    childrenRows[0] = row;
                    if (prevNodeIndex >= 0) prevNodeIndex++;
                    hasNextNode = true;
                    // The scan stops once the '1' row is placed and the '0' row is already known;
                    // if the '0' row comes later, the loop continues until it is found.
                    if (prevNodeKey == null || prevNodeIndex >= 0) break;
                }
            }
            // 调整头两个的位置。
            int cmpIndex = hasNextNode ? 1 : 0;
            if (prevNodeIndex > cmpIndex)
            {
                // 调整位置。
                IDataRow tmpRow = childrenRows[prevNodeIndex];
                // Rows between the target slot and the '0' row shift down by one, so the order of
                // the other rows is kept.
                for (int j = prevNodeIndex; j > cmpIndex; j--)
                {
                    childrenRows[j] = childrenRows[j - 1];
                }
                childrenRows[cmpIndex] = tmpRow;
            }
        }
    }
}
