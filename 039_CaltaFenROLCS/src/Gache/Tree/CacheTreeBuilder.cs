/*
 * Assembles a CacheTree from groups of child nodes given per parent key, in any order. A group
 * whose parent has not arrived is hung on a placeholder node; when a node with that key arrives
 * later, the placeholder's children are moved onto it. SetTree must come first: it gives the tree
 * fresh dictionaries, or none when QuickSearch is false, and nodes should be created after it so
 * they share those dictionaries.
 */
using System.Collections.Generic;
using CaltaFen.ROL.CS.Cache.Common;

namespace CaltaFen.ROL.CS.Gache.Tree
{
    public class CacheTreeBuilder
    {
        private CacheTree _cacheTree;
        /// <summary>
        /// Every node passed to SetNodes, by key, so later groups can find their parent.
        /// </summary>
        private Dictionary<string, CacheTreeItemBase> _parentFinder = new Dictionary<string, CacheTreeItemBase>();
        /// <summary>
        /// Placeholders for parent keys not yet seen, each holding the children that arrived for
        /// it.
        /// </summary>
        private Dictionary<string, CacheTreeItemBase> _notFountParentFinder = new Dictionary<string, CacheTreeItemBase>();

        private Dictionary<string, CacheTreeItemBase> _keyFinder;
        private Dictionary<string, CacheTreeItemBase> _valueFinder;

        public void SetTree(CacheTree tree)
        {
            _cacheTree = tree;
            if (_cacheTree.QuickSearch)
            {
                _keyFinder = new Dictionary<string, CacheTreeItemBase>();
                _valueFinder = new Dictionary<string, CacheTreeItemBase>();
            }
            else
            {
                _keyFinder = null;
                _valueFinder = null;
            }

            _cacheTree.InternalSetFinder(_keyFinder,_valueFinder);
        }

        public void SetNodes(string parentKey, List<CacheTreeItemBase> childItems,bool fixParent)
        {
            CacheTreeItemBase parent;
            // A null or empty parent key makes the group roots, indexed in the tree's
            // dictionaries.
            if (string.IsNullOrEmpty(parentKey))
            {
                foreach (CacheTreeItemBase childItem in childItems)
                {
                    _cacheTree.AddRootItem(childItem);
                }
            }
            else
            {
                if (!_parentFinder.TryGetValue(parentKey , out  parent)
                    && !_notFountParentFinder.TryGetValue(parentKey, out parent))
                {
                    // Placeholder for a parent not yet seen; a second group for the same missing
                    // parent reuses it.
                    parent = new CacheTreeItemBase(_cacheTree, parentKey, null);
                    // The placeholder shares the tree's dictionaries, so its children are indexed
                    // as soon as they are added, even though the placeholder is attached nowhere.
                    _notFountParentFinder.Add(parentKey, parent);
                }

                foreach (CacheTreeItemBase childItem in childItems)
                {
                    parent.AddChildItem(childItem);
                }

                if (fixParent)
                {
                    parent.FixParent();
                }
            }

            //查找子孙中是否有之前Parent节点还没有挂接的，如果发现，直接其挂接到子孙，并清除_notFountParentFinder中相同key对应项
            foreach (CacheTreeItemBase childItem in childItems)
            {
                // Each key may be passed once across all calls; a repeat makes Add throw
                // ArgumentException.
                _parentFinder.Add(childItem.Key, childItem);
                if (_notFountParentFinder.TryGetValue(childItem.Key, out parent))
                {
                    _notFountParentFinder.Remove(childItem.Key);
                    // Moves the waiting children without indexing them again, since they were
                    // indexed when added to the placeholder. Their ParentKey already matches:
                    // SetNodes("P",[C]) gives C the ParentKey "P", and a later SetNodes(null,[P])
                    // hands C to the real root P.
                    childItem.InternalAddRange(parent.GetChildItems());
                }
            }
        }
    }
}
