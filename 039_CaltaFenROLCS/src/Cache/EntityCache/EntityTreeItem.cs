/*
 * Adds a settable ChildLoaded flag to a CacheTreeItemBase node built from a tree, a key string and
 * a value string.
 */
using CaltaFen.ROL.CS.Gache.Tree;

namespace CaltaFen.ROL.CS.Cache.EntityCache
{
    public class EntityTreeItem : CacheTreeItemBase
    {
        public EntityTreeItem(CacheTree cacheTree, string keyStr, string valueStr)
            : base(cacheTree, keyStr, valueStr)
        { 
        }
        public bool ChildLoaded { get; set; }
    }
}
