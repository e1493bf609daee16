/*
 * Contract for a key-to-title store that can add an entry, look up a title by key, remove one key
 * or clear everything.
 */
namespace CaltaFen.ROL.UI.Common.Mapping.Tool
{
    public interface IKeyTitle
    {
        void AddKeyTitle(string key, string title);

        string GetTitleByKey(string key);

        void RemoveByKey(string key);

        void RemoveAll();
    }
}
