/*
 * An ordered string mapping. _fieldMapping holds key to value, _keys keeps insertion order for
 * access by row index, and _values tracks the non-empty values in use so the row setter can refuse
 * a value another key holds. A key may map to an empty string, which counts as no value and is
 * never kept in _values. The internal row methods edit values in place and leave the key order
 * unchanged, and Reverse builds the value-to-key map.
 */
#region

using System;
using System.Collections.Generic;
using CaltaFen.ROL.UI.Common.Mapping.MappingSource;

#endregion

namespace CaltaFen.ROL.UI.Common.Mapping.Tool
{
    public class KeyValueDic
    {
        public KeyValueDic()
        {
            this._fieldMapping = new Dictionary<string, string>();
            this._values = new HashSet<string>();
            this._keys = new List<string>();
        }

        #region 公共方法

        public string GetMappingValue(string key)
        {
            string value = string.Empty;
            // TryGetValue resets value to null on a miss, so an unknown key returns null, not an
            // empty string.
            _fieldMapping.TryGetValue(key, out value);
            return value;
        }

        public KeyValue GetMappingValue(int rowIndex) 
        {
            if (this._keys.Count < rowIndex)
            {
                throw new IndexOutOfRangeException(rowIndex + " > 映射的个数" + this._keys.Count);
            }
            var key = this._keys[rowIndex];
            var value = this._fieldMapping[key];
            return new KeyValue(key, value);         
        }

        public bool ContainsKey(string key) 
        {
            return this._fieldMapping.ContainsKey(key);
        }

        public bool TryGetValue(string key, out string result) 
        {
            return this._fieldMapping.TryGetValue(key, out result);
        }

        /// <summary>
        /// isRemoveNull decides what an empty value means. With true, a new key with an empty value
        /// is not added, and an existing key is removed from both the map and the order list. With
        /// false, the empty value is stored and the key keeps its row.
        /// </summary>
        public void SetMappingValue(string key, string mappingValue,bool isRemoveNull)
        {
            bool isNull = string.IsNullOrEmpty(mappingValue);
            // This setter does not check whether another key already holds the value; only the
            // row-index setter refuses values already in use.
            if (!_fieldMapping.ContainsKey(key))
            {
                if (isNull)//为空并且还要添加的话直接短路
                {
                    if (isRemoveNull)
                    {
                        return;
                    }
                }
                this._keys.Add(key);
                this._fieldMapping.Add(key, mappingValue);
                if (!isNull)//非空数据要进行值的录入处理
                {
                    this._values.Add(mappingValue);
                }
            }
            else
            {
                // The old value is released from _values before the new one is stored, so it can
                // be reused by other keys.
                string preValue = this._fieldMapping[key];
                if (!string.IsNullOrEmpty(preValue))
                {
                    this._values.Remove(preValue);
                }
                if (isNull)
                {
                    if (isRemoveNull)
                    {
                        this._fieldMapping.Remove(key);
                        _keys.Remove(key);
                        return;
                    }
                }
                this._fieldMapping[key] = mappingValue;
                if (!isNull) 
                {
                    this._values.Add(mappingValue);
                }
            }
        }

        /// <summary>
        /// 返回所有的Key
        /// </summary>
        /// <returns></returns>
        public IList<string> GetAllKeys() 
        {
            return this._keys;
        }
        #endregion

        #region 数目

        /// <summary>
        /// Counts every mapped key, including keys whose value is empty.
        /// </summary>
        public int Count 
        {
            get 
            {
                return this._fieldMapping.Count;
            }
        }

        #endregion

        /// <summary>
        /// 不直接暴露属性，为设置不必检查数据的正确性-------设置映射
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="keyValue"></param>
        internal string SetMappingValue(int rowIndex, KeyValue keyValue)
        {
            if (this._keys.Count < rowIndex)
            {
                throw new IndexOutOfRangeException(rowIndex + " > 映射的个数" + this._keys.Count);
            }
            // For example, with a→X and b→Y: setting row 1 to X throws, because X is in use;
            // setting row 1 to Y keeps it; setting row 1 to an empty value blanks b and frees Y.
            bool isNull = string.IsNullOrEmpty(keyValue.Value);
            var key = this._keys[rowIndex];
            // A row key missing from the map is ignored for an empty value, but a non-empty value
            // throws KeyNotFoundException.
            if (!this._fieldMapping.ContainsKey(key))
            {
                if (isNull)
                {
                    return key;
                }
                throw new KeyNotFoundException("无法设置" + key + "的值");
            }
            else
            {
                string preValue = this._fieldMapping[key];
                if (!string.IsNullOrEmpty(preValue))
                {
                    this._values.Remove(preValue);
                }
                if (isNull)
                {
                    if (!string.IsNullOrEmpty(preValue))
                    {
                        this._fieldMapping[key] = string.Empty;
                    }
                }
                else
                {
                    // When the value is unchanged, it was just removed above, so it is added back
                    // to _values.
                    if (this._fieldMapping[key] == keyValue.Value)
                    {
                        this._values.Add(keyValue.Value);
                        return key;
                    }
                    else 
                    {
                        // The key's own previous value was already released, so only a value held
                        // by another key triggers this.
                        if (this._values.Contains(keyValue.Value))
                        {
                            throw new System.ApplicationException("值" + keyValue.Value + "重复，不能进行设置");
                        }
                        this._values.Add(keyValue.Value);
                        this._fieldMapping[key] = keyValue.Value;
                        return key;
                    }
                }
            }
            return key;
        }

        /// <summary>
        /// Keeps every key and its row, but blanks all values and frees them all.
        /// </summary>
        internal void DelAllData()
        {
            foreach (string key in this._keys)
            {
                this._fieldMapping[key] = string.Empty;
            }
            this._values.Clear();
        }

        internal string SetRowValueNull(int rowIndex)
        {
            string key = this._keys[rowIndex];
            // Removing an empty previous value from _values finds nothing and does no harm; a row
            // index out of range throws from the list.
            this._values.Remove(this._fieldMapping[key]);
            this._fieldMapping[key] = string.Empty;
            return key;
        }

        #region Private
        /// <summary>
        /// 表示一个键下的所有值
        /// </summary>
        protected Dictionary<string, string> _fieldMapping;
        /// <summary>
        /// 表示对应这个键值下的映射值，及映射字段
        /// </summary>
        protected HashSet<string> _values;
        /// <summary>
        /// 保存一个所有的的Key值的变量
        /// </summary>
        protected IList<string> _keys;
        #endregion
        /// <summary>
        /// Only keys with non-empty values are inverted. If two keys share a value, the later one
        /// enumerated wins, because SetMappingValue overwrites existing keys. isRemoveNull only
        /// matters for an empty original key.
        /// </summary>
        public KeyValueDic Reverse(bool isRemoveNull) 
        {
            KeyValueDic dic = new KeyValueDic();
            foreach (var pair in this._fieldMapping)
            {
                if (!string.IsNullOrEmpty(pair.Value))
                {
                    dic.SetMappingValue(pair.Value, pair.Key,isRemoveNull);
                }
            }
            return dic;
        }

    }
}
