/*
 * Declares one operation that registers a group of keys for grouped lookup.
 */
namespace CaltaFen.ROL.Client.Cache.UI.Profile
{
    internal interface IProfileQuickQuery
    {
        void SetQuickQuery(string[] keys);
    }
}
