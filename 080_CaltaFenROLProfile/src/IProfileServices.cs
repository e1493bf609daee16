/*
 * Service-level contract for saving, deleting and reading typed profile entries, with int-specific
 * shortcuts and a batch read that returns raw stored values keyed by section.
 */
using System.Collections.Generic;

using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Profile
{
    public interface IProfileServices
    {
        int SaveIntProfile(ProfileDef<int> profileDef);
        int SaveProfile<T>(ProfileDef<T> profileDef);
        int DeleteProfile(IProfileBase profileBase);
        ProfileDef<int> QueryIntProfile(ProfileDef<int> profileDef);
        ProfileDef<T> QueryProfile<T>(ProfileDef<T> profileDef);
        Dictionary<string, object> QueryProfiles(int userid, IList<string> sections);
    }
}
