/*
 * Plain record of a key, a string value and a free-form tag, held by CacheList and extended by
 * tree nodes.
 */
using System;

namespace CaltaFen.ROL.CS.Gache.Tree
{
    public class CacheItemBase
    {
        public string Key { get; set; }

        public string Value { get; set; }

        public Object Tag { get; set; }
    }
}
