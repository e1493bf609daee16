/*
 * KeyedCollectionSet keeps DataRecord items in insertion order and also indexes them by each
 * record's Key, so items can be fetched by position or by key. DataRecord pairs a key with a list
 * of strings.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CaltaFen.ROL.MultiStageDeploy.DataDefine
{
    public class KeyedCollectionSet<T, DataRecord> : KeyedCollection<T, DataRecord<T>>
    {
        /// <summary>
        /// KeyedCollection calls this when an item is added, so adding two records with equal keys
        /// throws ArgumentException. Changing Key after adding needs ChangeItemKey to keep lookups
        /// correct.
        /// </summary>
        protected override T GetKeyForItem(DataRecord<T> item)
        {
            return item.Key;
        }
    }
    public class DataRecord<T>
    {
        public T Key { get; set; }
        public List<string> Values { get; set; }

        public DataRecord(T key, List<string> values)
        {
            Key = key;
            Values = values;
        }
    }
}
