/*
 * Runs one named action on the current user's stored profiles through ProfileInfoProviderDB,
 * reading its inputs from the Provider slots and writing its results back to them. Profiles and
 * section names are read first, and every incoming profile is stamped with the caller's user id.
 * The action then chooses insert, update, existence check, query or delete. Write and delete
 * actions put their affected-row total into ResultStr; existence checks and queries fill their own
 * slots and return without touching ResultStr.
 */
using System.Collections.Generic;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.ROL.CS.CacheModels.Common;
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.CS.CacheModels
{
    /// <summary>
    /// 个人配置缓存的服务端模型（028 ProfileCtrl 的 ModelNProfileCache）：当前用户的配置（表 SYS_PROFILE）的
    /// 增、查、改、删，经 080 ProfileInfoProviderDB。送来的配置都记在当前用户名下；
    /// 个数放入 ResultStr，存在与否放入 ResultProfileExists，查到的配置放入 Profiles。
    /// </summary>
    public class ProfileCacheModel : CaltaFen.ROL.UI.Core.Model
    {
        public override void Action(string name)
        {
            var provider = new ProfileInfoProviderDB();
            int userId = Context.GetRolContext().UserID;
            // A missing Profiles or SectionList slot becomes an empty array, so the loops and sums
            // below give 0 instead of failing.
            var profiles = (ProfileInfo[])Provider[ModelConst.ProfileCacheProviderConst.Profiles] ?? new ProfileInfo[0];
            var sections = (string[])Provider[ModelConst.ProfileCacheProviderConst.SectionList] ?? new string[0];
            foreach (ProfileInfo profile in profiles)
            {
                // Overwrites whatever user id the caller sent, so inserts and updates land under
                // the logged-in user.
                profile.UserID = userId;
            }
            int count = 0;
            switch (name)
            {
                case ModelConst.ProfileCacheModel.ActionInsertProfiles:
                    // Sums the per-profile counts the provider returns; three profiles that each
                    // report 1 give "3" in ResultStr.
                    count = profiles.Sum(p => provider.Insert(p));
                    break;
                case ModelConst.ProfileCacheModel.ActionUpdateProfiles:
                    count = profiles.Sum(p => provider.Update(p));
                    break;
                case ModelConst.ProfileCacheModel.ActionExsitProfiles:
                    // One bool per section, in SectionList order.
                    Provider[ModelConst.ProfileCacheProviderConst.ResultProfileExists] =
                        sections.Select(s => provider.ExsitProfile(new ProfileInfo { UserID = userId, Section = s })).ToArray();
                    return;
                case ModelConst.ProfileCacheModel.ActionQueryProfilesByUser:
                    Provider[ModelConst.ProfileCacheProviderConst.Profiles] = provider.QueryProfile(userId).ToArray();
                    return;
                case ModelConst.ProfileCacheModel.ActionQueryProfilesBySection:
                    // Sections with no stored profile are dropped, so the result can be shorter
                    // than SectionList and positions need not match.
                    Provider[ModelConst.ProfileCacheProviderConst.Profiles] =
                        sections.Select(s => provider.QueryProfile(userId, s)).Where(p => p != null).ToArray();
                    return;
                case ModelConst.ProfileCacheModel.ActionDeleteProfilesBySection:
                    count = sections.Sum(s => provider.Delete(new ProfileInfo { UserID = userId, Section = s }));
                    break;
                case ModelConst.ProfileCacheModel.ActionDeleteByUser:
                    count = provider.DeleteByuserID(userId);
                    break;
                case ModelConst.ProfileCacheModel.ActionDeleteAll:
                    count = provider.DeleteAll();
                    break;
                // An unknown action name changes no slot.
                default:
                    return;
            }
            Provider[ModelConst.ProfileCacheProviderConst.ResultStr] = count.ToString();
        }
    }
}
