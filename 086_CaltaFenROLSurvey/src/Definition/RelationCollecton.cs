/*
 * Keeps relation items in two stores at once: a list in insertion order and a dictionary keyed by
 * Id for direct lookup. Every insert and delete updates both, so Count and the lookups stay in
 * step. Queries return the item for a key, the whole list, or a new list of items whose Source
 * equals a topic number. Bulk deletes drop every item whose Target or Source equals a given topic.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Survey.Common;

namespace CaltaFen.ROL.Survey.Definition
{
    /// <summary>
    /// 关系集
    /// </summary>
    public class RelationCollecton
    {
        /// <summary>
        /// Maps each Id to its item; Dictionary.Add throws on a duplicate Id, so Ids must be
        /// unique.
        /// </summary>
        private Dictionary<string, RelationItem> _itemFinder = new Dictionary<string, RelationItem>();
        private List<RelationItem> _itemList = new List<RelationItem>();
        #region IRelasDefine 成员

        public int Count
        {
            get
            {
                return this._itemList.Count;
            }
        }

        public RelationItem QueryRelationByKey(string key)
        {
            RelationItem item;
            // TryGetValue leaves item null when the key is absent, so an unknown key returns null.
            this._itemFinder.TryGetValue(key, out item);
            return item;
        }

        public List<RelationItem> QueryAllRelations()
        {
            // Returns the internal list itself, so adding or removing through it does not touch
            // the Id dictionary.
            return this._itemList;
        }

        public List<RelationItem> FilterRelationsByTopic(int topic)
        {
            List<RelationItem> retVal = new List<RelationItem>();
            foreach (RelationItem item in this._itemList)
            {
                if (item.Source == topic)
                {
                    retVal.Add(item);
                }
            }
            return retVal;
        }

        public RelationItem CreateRelationItem()
        {
            // The new item is not added; pass it to InsertRelationItem once its Id is set.
            return new RelationItem();
        }

        public void InsertRelationItem(RelationItem relationItem)
        {
            this._itemList.Add(relationItem);
            this._itemFinder.Add(relationItem.Id, relationItem);
        }

        public void DelRelationItem(string key)
        {
            RelationItem item;
            // An unknown key is ignored, so nothing is removed from either store.
            if (this._itemFinder.TryGetValue(key, out item))
            {
                this._itemList.Remove(item);
                this._itemFinder.Remove(key);
            }
        }

        /// <summary>
        /// 删除所有条件指向某题的规则
        /// </summary>
        /// <param name="topicId"></param>
        public void DelRelationItemByTargetTopic(int topicId)
        {
            // Walks backward so RemoveAt does not shift entries not yet checked; the dictionary
            // entry is removed first, while index i still points at the item.
            for (int i = this._itemList.Count - 1; i >= 0; i--)
            {
                if (this._itemList[i].Target == topicId)
                {
                    _itemFinder.Remove(_itemList[i].Id);
                    _itemList.RemoveAt(i);
                }
            }
        }
        /// <summary>
        /// 删除某题所有的规则（不包含条件）
        /// </summary>
        /// <param name="topicId"></param>
        public void DelRelationItemBySourceTopic(int topicId)
        {
            // Same backward walk as above, matching on Source instead of Target.
            for (int i = this._itemList.Count - 1; i >= 0; i--)
            {
                if (this._itemList[i].Source == topicId )
                {
                    _itemFinder.Remove(_itemList[i].Id);
                    _itemList.RemoveAt(i);
                }
            }
        }

        public void ClearAllRelation()
        {
            this._itemList.Clear();
            this._itemFinder.Clear();
        }
        #endregion
    }
}
