/*
 * A cache holding a forest of CacheTreeItemBase roots, with two optional tree-wide dictionaries
 * mapping a key or a value to the first node indexed with it. Nodes copy these dictionary
 * references when constructed, so their adds and removals update them. Lookups use a dictionary
 * when one is present, giving an exact, case-sensitive match and at most one result; without one
 * they walk below each root, compare case-insensitively and may return several nodes. Clearing
 * empties the dictionaries in place and drops the roots.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.CS.Cache.Common;

namespace CaltaFen.ROL.CS.Gache.Tree
{
    public class CacheTree : CacheBase
    {
        public enum TreeType
        {
            tt_Parent,
            tt_Structure
        }
        private List<CacheTreeItemBase> _root = new List<CacheTreeItemBase>();//由于计算用的Key可能会有重复，不能使用Dictionary，Chache]nkey---Value的进行查找，也可以在CacheKey中实现key---CacheItem的KeyValue查找
        private Dictionary<string, CacheTreeItemBase> _keyFinder;//缓存的Key---TreeItem的查找，当计算逻辑key确保不会重复的时候使用改字典
        private Dictionary<string, CacheTreeItemBase> _valueFinder;//缓存的Vlaue---TreeItem的查找，当计算逻辑key确保不会重复的时候使用改字典

        public string Title;
        public string ExtInfo;
        public Object Tag;
        public TreeType Type;
        public string StructInfo;//结构描述
        /// <summary>
        /// Read only by CacheTreeBuilder.SetTree to decide whether the tree gets dictionaries; the
        /// constructors do not consult it.
        /// </summary>
        public bool QuickSearch = true;

        public CacheTree()
        {
            _keyFinder = new Dictionary<string, CacheTreeItemBase>();
            _valueFinder = new Dictionary<string, CacheTreeItemBase>();
        }

        /// <summary>
        /// Passing false leaves both dictionaries null, so every lookup walks the tree.
        /// </summary>
        public CacheTree(bool withDicFinder)
        {
            if (withDicFinder)
            {
                _keyFinder = new Dictionary<string, CacheTreeItemBase>();
                _valueFinder = new Dictionary<string, CacheTreeItemBase>();
            }
        }

        public Dictionary<string, CacheTreeItemBase> KeyFinder
        {
            get { return _keyFinder; }
            // Replacing a dictionary does not reach nodes that already exist, which keep the one
            // they captured.
            set { _keyFinder = value; }
        }

        public Dictionary<string, CacheTreeItemBase> ValueFinder
        {
            get { return _valueFinder; }
            set { _valueFinder = value; }
        }

        public int RootCount { get { return _root.Count; } }

        public List<CacheTreeItemBase> GetRootItems()
        {
            return _root;
        }

        public void AddRootItem(CacheTreeItemBase item)
        {
            // Indexes the new root and all of its descendants.
            _root.Add(item);
            OnAddChild(item.Key, item.Value, item);
        }

        public void RemoveItem(CacheTreeItemBase item)
        {
            // Removes the first occurrence in the root list; the lookup entries are dropped by key
            // and value text whether or not the item was a root.
            _root.Remove(item);
            OnRemoveChild(item.Key, item.Value, item);
        }

        public void RemoveItemAt(int index)
        {
            // An out-of-range index throws ArgumentOutOfRangeException before anything changes.
            CacheTreeItemBase item = _root[index];
            _root.RemoveAt(index);
            OnRemoveChild(item.Key, item.Value, item);
        }

        private void OnAddChild(string key, string value, CacheTreeItemBase itemBase)
        {
            //Attach finder 
            if (_keyFinder != null)
            {
                // The first node with a key stays indexed; later nodes with the same key are still
                // in the tree but are only found by the walk.
                if (!_keyFinder.ContainsKey(key))
                {
                    _keyFinder.Add(key, itemBase);
                }
            }

            if (_valueFinder != null)
            {
                // Null or empty values are not indexed, since a dictionary cannot take a null key.
                if (!string.IsNullOrEmpty(value))
                {
                    if (!_valueFinder.ContainsKey(value))
                    {
                        _valueFinder.Add(value, itemBase);
                    }
                }
            }

            // A root added with descendants, as a promoted node is, brings them into the lookups too.
            foreach (CacheTreeItemBase child in itemBase.GetChildItems())
            {
                OnAddChild(child.Key, child.Value, child);
            }
        }

        private void OnRemoveChild(string key, string value, CacheTreeItemBase itemBase)
        {
            //Attach finder 
            if (_keyFinder != null)
            {
                // Entries are removed by key and value text, whichever node they point at.
                _keyFinder.Remove(key);
            }
            if (_valueFinder != null && !string.IsNullOrEmpty(value))
            {
                _valueFinder.Remove(value);
            }

            foreach (CacheTreeItemBase child in itemBase.GetChildItems())
            {
                OnRemoveChild(child.Key, child.Value, child);
            }
        }

        /// <summary>
        /// The new node is not attached; it captures this tree's current dictionaries, and is
        /// indexed only once added through AddRootItem or AddChildItem.
        /// </summary>
        public CacheTreeItemBase CreateChild()
        {
            CacheTreeItemBase item = new CacheTreeItemBase(this);
            return item;
        }

        /// <summary>
        /// With a dictionary foundExit has no effect and at most one exact match is returned.
        /// Without one, keys "A" and "a" in the tree and foundExit false return both; with
        /// foundExit true the walk stops at the first match.
        /// </summary>
        public virtual List<CacheTreeItemBase> FindChildByKey(string key, bool foundExit)
        {
            List<CacheTreeItemBase> resultChildItems = new List<CacheTreeItemBase>();

            if (_keyFinder != null)
            {
                CacheTreeItemBase item;
                if (_keyFinder.TryGetValue(key, out item))
                {
                    resultChildItems.Add(item);
                }
            }
            else
            {
                foreach (CacheTreeItemBase child in _root)
                {
                    if (child.InteralFindChildByKey(key, foundExit, ref resultChildItems))
                    {
                        // True comes back only when foundExit is set and a match was found, which
                        // ends the search across all later roots.
                        return resultChildItems;
                    }
                }
            }

            return resultChildItems;
        }

        /// <summary>
        /// Returns null when nothing matches.
        /// </summary>
        public virtual CacheTreeItemBase FindSingChildByKey(string key)
        {
            if (_keyFinder != null)
            {
                CacheTreeItemBase item;
                if (_keyFinder.TryGetValue(key, out item))
                {
                    return item;
                }
            }
            else
            {
                List<CacheTreeItemBase> resultChildItems = new List<CacheTreeItemBase>();

                foreach (CacheTreeItemBase child in _root)
                {
                    if (child.InteralFindChildByKey(key, true , ref resultChildItems))
                    {
                        // A true result with foundExit set means a node was just added, so the
                        // list has at least one item.
                        return resultChildItems[0];
                    }
                }
            }

            return null;
        }


        /// <summary>
        /// Works like FindChildByKey, using the value dictionary or a case-insensitive walk over
        /// values.
        /// </summary>
        public virtual List<CacheTreeItemBase> FindChildByValue(string value, bool foundExit)
        {
            List<CacheTreeItemBase> resultChildItems = new List<CacheTreeItemBase>();

            if (_valueFinder != null)
            {
                CacheTreeItemBase item;
                if (_valueFinder.TryGetValue(value, out item))
                {
                    resultChildItems.Add(item);
                }
            }
            else 
            {
                foreach (CacheTreeItemBase child in _root)
                {
                    if (child.InteralFindChildByValue(value, foundExit, ref resultChildItems))
                    {
                        return resultChildItems;
                    }
                }
            }

            return resultChildItems;
        }

        /// <summary>
        /// Used by CacheTreeBuilder; null for both turns lookups into walks. Nodes created before
        /// this call keep the dictionaries they captured.
        /// </summary>
        internal void InternalSetFinder(Dictionary<string,CacheTreeItemBase> keyFinder,Dictionary<string,CacheTreeItemBase> valueFinder)
        {
            _keyFinder = keyFinder;
            _valueFinder = valueFinder;
        }

        /// <summary>
        /// The dictionaries are cleared in place, so nodes sharing them see them empty; root nodes
        /// are dropped from the list but keep their own children.
        /// </summary>
        public override void ClearCache()
        {
            if (_keyFinder != null)
            {
                _keyFinder.Clear();
            }
            if (_valueFinder != null)
            {
                _valueFinder.Clear();
            }

            _root.Clear();
        }
    }
}
