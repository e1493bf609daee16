/*
 * Declares a cache contract for typed profile entries addressed by user ID and section, with
 * MaxSize as its capacity setting, and an internal class implementing it. Every ProfileCache
 * operation returns 0, false or null and keeps no entries; only MaxSize holds a value.
 */
using CaltaFen.Framework.Asm;
using CaltaFen.Library.Cache;

namespace CaltaFen.ROL.Profile
{
    /// <summary>
    /// Mirrors IProfileManager's operations, except that lookup is QuerySingleProfile without a
    /// converter and deletion is named DeleteProfile.
    /// </summary>
    interface IProfileCache
    {
        int MaxSize
        {
            get;
            set;
        }

        int Insert<T>(ProfileDef<T> profile);

        bool ExsitProfile<T>(ProfileDef<T> profile);

        int DeleteProfile(IProfileBase profileBase);

        ProfileDef<T> QuerySingleProfile<T>(int userID, string section);

     

        int Update<T>(ProfileDef<T> profile);

        int DeleteByuserID(int userID);

        int DeleteAll();
    }

    internal class ProfileCache : IProfileCache
    {
        public int MaxSize
        {
            get;
            set;
        }

        public int Insert<T>(ProfileDef<T> profile)
        {
            return 0;
        }

        public bool ExsitProfile<T>(ProfileDef<T> profile)
        {
            return false;
        }

        public int DeleteProfile(IProfileBase profileBase)
        {
            return 0;
        }

        public ProfileDef<T> QuerySingleProfile<T>(int userID, string section)
        {
            return null;
        }

        public int Update<T>(ProfileDef<T> profile)
        {
            return 0;
        }

        public int DeleteByuserID(int userID)
        {
            return 0;
        }

        public int DeleteAll()
        {
            return 0;
        }
    }
}
