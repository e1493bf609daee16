/*
 * Stores entity keys with display titles and remembers the position at which each key was first
 * added, so IndexOf can report that order later. Both dictionaries receive a new key together, and
 * no member removes keys, so they stay in step.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataState.Type
{
    /// <summary>
    /// 单位Key跟单位标题名称有序对照组
    /// </summary>
    public class EntityKeyAndTitleOrderlyDic
    {
        private readonly Dictionary<string, string> _keyTitleDic = new Dictionary<string, string>();

        private readonly Dictionary<string, int> _keyOrderDic = new Dictionary<string, int>();

        /// <summary>
        /// Next position to hand out; it starts at 0 and rises by one for each new key.
        /// </summary>
        private int _order;

        /// <summary>
        /// 单位主代码.
        /// </summary>
        public ICollection<string> Keys
        {
            // Enumerates in the dictionary's own order, which is not promised to match the
            // positions from IndexOf.
            get { return _keyTitleDic.Keys; }
        }

        /// <summary>
        /// 元素的个数.
        /// </summary>
        public int Count
        {
            get { return _keyTitleDic.Count; }
        }

        /// <summary>
        /// 单位显示名称.
        /// </summary>
        public ICollection<string> Values
        {
            get { return _keyTitleDic.Values; }
        }

        /// <summary>
        /// 根据单位Key来取单位显示名称.
        /// </summary>
        /// <param name="entityKey">单位Key</param>
        /// <returns>单位显示名称</returns>
        public string this[string entityKey]
        {
            get
            {
                string tmpTitle;
                if (_keyTitleDic.TryGetValue(entityKey, out tmpTitle))
                {
                    return tmpTitle;
                }
                else
                {
                    // A missing key throws, as a plain Dictionary indexer would.
                    throw new KeyNotFoundException();
                }
            }

            set
            {
                // Replacing the title of an existing key keeps its original position, and only a
                // new key takes the next position.
                if (_keyTitleDic.ContainsKey(entityKey))
                {
                    _keyTitleDic[entityKey] = value;
                }
                else
                {
                    _keyTitleDic.Add(entityKey, value);
                    _keyOrderDic.Add(entityKey, _order++);
                }
            }
        }

        /// <summary>
        /// 增加单位Key及单位显示名称到队列中.
        /// </summary>
        /// <param name="entityKey">单位key</param>
        /// <param name="entityTitle">单位显示名称</param>
        public void Add(string entityKey, string entityTitle)
        {
            // Unlike the indexer setter, Add refuses a key that is already present.
            if (_keyTitleDic.ContainsKey(entityKey))
            {
                throw new ArgumentException("指定的键已经存在。");
            }
            _keyTitleDic.Add(entityKey, entityTitle);
            _keyOrderDic.Add(entityKey, _order++);
        }

        /// <summary>
        /// 根据单位Key来获取相应的顺序.
        /// </summary>
        /// <param name="entityKey">单位主代码</param>
        /// <returns>单位对应的顺序</returns>
        public int IndexOf(string entityKey)
        {
            int tmpOrder;
            if (_keyOrderDic.TryGetValue(entityKey, out tmpOrder))
            {
                return tmpOrder;
            }
            else
            {
                // -1 means the key was never added.
                return -1;
            }
        }
    }
}
