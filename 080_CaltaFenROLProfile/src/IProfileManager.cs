/*
 * Contract of the typed profile facade: callers pass ProfileDef<T> objects, and the implementation
 * turns them into string rows for an IProfileInfoProvider and back, using the converter given to
 * QueryProfile for non-serialized values.
 */
using System;
using System.Collections.Generic;

using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Profile
{
    interface IProfileManager
    {
        string Owner
        {
            get;
        }

        int MaxSize
        {
            get;
            set;
        }

        int Insert<T>(ProfileDef<T> profile);

        bool ExsitProfile<T>(ProfileDef<T> profile);

        int Delete(IProfileBase profileBase);

        ProfileDef<T> QueryProfile<T>(int userID, string section, Converter<string, T> typeConverDelegate);

        int Update<T>(ProfileDef<T> profile);

        int DeleteByuserID(int userID);

        int DeleteAll();

        Dictionary<string, object> QueryProfiles(int userid, IList<string> sections);
    }
}
