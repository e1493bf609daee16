/*
 * A tree node that adds to CacheItemBase a ParentKey and an ordered list of children. Adding and
 * removing children keeps the tree-wide key and value lookups in step for the whole moved subtree.
 * Searches walk the subtree depth-first, case-insensitively, recording a match before searching
 * below it, and with foundExit set they stop at the first match.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.CS.Gache.Tree
{
    /// <summary>
    /// A tree node shares the key and value dictionaries of the tree it was created for, so adds
    /// and removals anywhere keep the tree-wide lookups up to date, for a node's descendants too.
    /// </summary>
    public class CacheTreeItemBase : CacheItemBase
    {
        /// <summary>
        /// Reassigning this field does not change the dictionaries the node captured in its
        /// constructor.
        /// </summary>
        public CacheTree _cacheTree;
        private Dictionary<string, CacheTreeItemBase> _treeKeyFinder;//当前节点所属树所维护的Key查找
        private Dictionary<string, CacheTreeItemBase> _treeValueFinder;//当前节点所属树所维护的Value查找

        /// <summary>
        /// Set to the parent's key when the node is added as a child; roots keep whatever was set
        /// before.
        /// </summary>
        public string ParentKey { get; set; }

        //针对树形结构，child为该节点ParentKey的树形结构
        private List<CacheTreeItemBase> _childs = new List<CacheTreeItemBase>();

        public CacheTreeItemBase(CacheTree cacheTree)
        {
            _cacheTree = cacheTree;
            // Captured once; later replacement of the tree's dictionaries through
            // InternalSetFinder or the setters does not reach this node.
            _treeKeyFinder = cacheTree.KeyFinder;
            _treeValueFinder = cacheTree.ValueFinder;
        }

        /// <summary>
        /// Used by AddChild and by CacheTreeBuilder for placeholder parents.
        /// </summary>
        internal CacheTreeItemBase(CacheTree cacheTree, string key,string value) : this(cacheTree)
        {
            Key = key;
            Value = value;
        }

        public int Count { get { return _childs.Count; } }

        public List<CacheTreeItemBase> GetChildItems()
        {
            return _childs;
        }

        public void AddChildItem(CacheTreeItemBase item)
        {
            // Any ParentKey the item had is overwritten with this node's key.
            item.ParentKey = Key;
            _childs.Add(item);
            // Indexes the item and its whole subtree; keys or values already indexed keep their
            // earlier node.
            OnAddChild(item.Key, item.Value, item);
        }

        /// <summary>
        /// Removes the node and its descendants from the lookups; the node keeps its own children.
        /// </summary>
        public void RemoveItem(CacheTreeItemBase item)
        {
            _childs.Remove(item);
            OnRemoveChild(item.Key, item.Value, item);
        }

        public void RemoveItemAt(int index)
        {
            // An out-of-range index throws ArgumentOutOfRangeException before anything changes.
            CacheTreeItemBase item = _childs[index];
            _childs.RemoveAt(index);
            OnRemoveChild(item.Key, item.Value, item);
        }

        public virtual CacheTreeItemBase AddChild(string key, string value)
        {
            // The child captures the dictionaries _cacheTree holds now, which can differ from this
            // node's own if they were replaced after this node was created.
            CacheTreeItemBase childItem = new CacheTreeItemBase(_cacheTree, key, value);
            childItem.ParentKey = Key;
            _childs.Add(childItem);
            OnAddChild(key, value, childItem);

            return childItem;
        }

        /// <summary>
        /// Neither indexes the children nor sets their ParentKey; CacheTreeBuilder uses it to move
        /// children already indexed under a placeholder with the same key.
        /// </summary>
        internal void InternalAddRange(List<CacheTreeItemBase> childs)
        {
            _childs.AddRange(childs);
        }

        /// <summary>
        /// Sets every direct child's ParentKey to the current Key, so after Key changes from "A" to
        /// "B" the children read "B"; grandchildren are not touched.
        /// </summary>
        public void FixParent()
        {
            foreach (CacheTreeItemBase item in _childs)
            {
                item.ParentKey = Key;
            }
        }

        /// <summary>
        /// Never uses the dictionaries, and compares only descendants, not this node itself.
        /// </summary>
        public virtual List<CacheTreeItemBase> FindChildByKey(string key,bool foundExit)
        {
            List<CacheTreeItemBase> resultChildItems = new List<CacheTreeItemBase>();
            InteralFindChildByKey(key, foundExit, ref resultChildItems);

            return resultChildItems;
        }

        internal bool InteralFindChildByKey(string key, bool foundExit, ref List<CacheTreeItemBase> resultItems)
        {
            if (_childs == null)
            {
                return false;
            }

            foreach (CacheTreeItemBase child in _childs)
            {
                // Children with a null key are skipped; both sides are lowercased before
                // comparing. With children A (holding a) and key "a", foundExit false gives [A, a]
                // and true gives [A].
                if (child.Key != null && child.Key.ToLower().Equals(key.ToLower()))
                {
                    resultItems.Add(child);

                    if (foundExit)
                    {
                        return true;
                    }
                }

                // A true result from deeper down is passed straight up, so every enclosing loop
                // stops too.
                if (child.InteralFindChildByKey(key,foundExit,ref resultItems))
                {
                    return true;
                }
            }

            return false;
        }

        public virtual List<CacheTreeItemBase> FindChildByValue(string value, bool foundExit)
        {
            List<CacheTreeItemBase> resultChildItems = new List<CacheTreeItemBase>();
            InteralFindChildByValue(value, foundExit, ref resultChildItems);

            return resultChildItems;
        }

        internal bool InteralFindChildByValue(string value, bool foundExit, ref List<CacheTreeItemBase> resultItems)
        {
            if (_childs == null)
            {
                return false;
            }

            foreach (CacheTreeItemBase child in _childs)
            {
                // Same pre-order, case-insensitive compare as the key search, applied to Value.
                if (child.Value.ToLower().Equals(value.ToLower()))
                {
                    resultItems.Add(child);

                    if (foundExit)
                    {
                        return true;
                    }
                }

                if (child.InteralFindChildByValue(value, foundExit, ref resultItems))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A format containing "{" gets Key, Value and ParentKey as {0}, {1} and {2}: "{0}={1}
        /// ({2})" with k, v and p gives "k=v (p)". "K" or "k" gives Key; null, empty or any other
        /// text gives Value.
        /// </summary>
        public virtual string ToString(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                return Value;
            }

            if (type.IndexOf("{") > -1)
            {
                return string.Format(type, Key, Value, ParentKey);
            }

            switch (type.ToUpper())
            {
                case "K":
                    return Key;
                default:
                    return Value;
            }
        }

        private void OnAddChild(string key,string value, CacheTreeItemBase itemBase)
        {
            //Attach finder 
            if (_treeKeyFinder != null)
            {
                // The first node indexed under a key keeps it; later duplicates are not entered.
                if (!_treeKeyFinder.ContainsKey(key))
                {
                    _treeKeyFinder.Add(key, itemBase);
                }
            }

            if (!string.IsNullOrEmpty(value))
            {
                if (_treeValueFinder != null)
                {
                    if (!_treeValueFinder.ContainsKey(value))
                    {
                        _treeValueFinder.Add(value, itemBase);
                    }
                }
            }

            // A node added with descendants, as a moved node is, brings them into the lookups too.
            foreach (CacheTreeItemBase child in itemBase._childs)
            {
                OnAddChild(child.Key, child.Value, child);
            }
        }

        private void OnRemoveChild(string key,string value, CacheTreeItemBase itemBase)
        {
            //Attach finder 
            if (_treeKeyFinder != null)
            {
                // Entries are removed by key and value text, whichever node they point at.
                _treeKeyFinder.Remove(key);
            }
            if (_treeValueFinder != null && !string.IsNullOrEmpty(value))
            {
                // Null or empty values are never indexed, so they are not removed.
                _treeValueFinder.Remove(value);
            }

            foreach (CacheTreeItemBase child in itemBase._childs)
            {
                OnRemoveChild(child.Key, child.Value, child);
            }
        }
    }
}
