/*
 * Keeps topic options in insertion order in one list, which AddOption appends to and both
 * enumerators walk.
 */
using System.Collections;
using System.Collections.Generic;

namespace CaltaFen.ROL.Survey.Topic
{
    /// <summary>
    /// Option集合
    /// </summary>
    public class OptionCollection : IEnumerable<TopicOptionBase>
    {
        /// <summary>
        /// 所有列表项
        /// </summary>
        private List<TopicOptionBase> _listItem = new List<TopicOptionBase>();

        #region 插入子项

        /// <summary>
        /// 添加Option
        /// </summary>
        /// <param name="topicOption"></param>
        public void AddOption(TopicOptionBase topicOption)
        {
            // Null and duplicate options are stored as given.
            _listItem.Add(topicOption);
        }

        /// <summary>
        /// 返回所有列表项
        /// </summary>
        /// <returns>当前选项的所有列表项</returns>
        public List<TopicOptionBase> GetAllItems()
        {
            // Returns the internal list itself, not a copy, so changes made through it change this
            // collection; changing it while enumerating makes List<T> throw.
            return this._listItem;
        }


        #endregion

        #region 迭代器

        /// <summary>
        /// 迭代器
        /// </summary>
        /// <returns></returns>
        public IEnumerator<TopicOptionBase> GetEnumerator()
        {
            return this._listItem.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }


        #endregion
    }
}
