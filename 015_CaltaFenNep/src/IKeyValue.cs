/*
 * Dictionary-like storage keyed by object: read/write indexer, key lookup and removal.
 */
namespace CaltaFen.Nep
{
    public interface IKeyValue
    {
        object this[object key] { get; set; }

        bool ContainsKey(object key);

        bool Remove(object key);
    }
}
