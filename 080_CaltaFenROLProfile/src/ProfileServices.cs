/*
 * Validates profile requests and forwards them to a ProfileManager created with the service,
 * choosing between update and insert when saving. In the save and delete methods, a null profile,
 * an empty section or a UserID below 1 returns 0 before the manager is called. Integer profiles
 * get a built-in string-to-int converter and default to 0 when no row exists.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.Profile
{
    public class ProfileServices : IProfileServices
    {
        /// <summary>
        /// ProfileManager
        /// </summary>
        private IProfileManager _profileManager = new ProfileManager();
        /// <summary>
        /// 保存int
        /// </summary>
        /// <returns>已保存表中数量</returns>
        public int SaveIntProfile(ProfileDef<Int32> profileDef)
        {


            if (profileDef == null || string.IsNullOrEmpty(profileDef.Section)
                || profileDef.UserID < 1)
            {
                return 0;
            }
            // Integer saves check for the row first and then update or insert it, so each save
            // makes two calls to the manager.
            if (_profileManager.ExsitProfile(profileDef))
            {
                return _profileManager.Update<Int32>(profileDef);
            }
            else
            {
                return _profileManager.Insert(profileDef);
            }


        }
        /// <summary>
        /// 保存其他类型的函数
        /// </summary>
        public int SaveProfile<T>(ProfileDef<T> profileDef)
        {
            if (profileDef == null || string.IsNullOrEmpty(profileDef.Section)
                || profileDef.UserID < 1)
            {
                return 0;
            }
            // Other types try an update first; if it reports fewer than 1 affected row, the
            // profile is inserted and the insert count is returned instead.
            int updateResult = _profileManager.Update<T>(profileDef);
            if (updateResult < 1)
            {
                return _profileManager.Insert<T>(profileDef);
            }
            else
            {
                return updateResult;
            }
        }
        public int DeleteProfile(IProfileBase profileBase)
        {
            if (profileBase == null || string.IsNullOrEmpty(profileBase.Section)
                || profileBase.UserID < 1)
            {
                return 0;
            }
            return _profileManager.Delete(profileBase);
        }

        public ProfileDef<Int32> QueryIntProfile(ProfileDef<int> profileDef)
        {
            // When no row exists, the caller's own object is returned with its Contents set to 0,
            // which modifies the argument.
            var resuls = _profileManager.QueryProfile<Int32>(profileDef.UserID, profileDef.Section, IntProfileConvert);
            if (resuls == null)
            {
                resuls = profileDef;
                resuls.Contents = 0;
            }
            return resuls;
        }
        public ProfileDef<T> QueryProfile<T>(ProfileDef<T> profileDef)
        {
            var result = _profileManager.QueryProfile<T>(profileDef.UserID, profileDef.Section, profileDef.TypeConverDelegate);
            if (result != null)
            {
                return result;
            }
            else
            {
                return null;
            }

        }
        /// <summary>
        /// Convert.ToInt32 returns 0 for a null string and throws FormatException for non-numeric
        /// text.
        /// </summary>
        Int32 IntProfileConvert(string data)
        {
            return Convert.ToInt32(data);
        }

        /// <summary>
        /// Passes straight through to the manager, which decides what the dictionary contains.
        /// </summary>
        public Dictionary<string, object> QueryProfiles(int userid, IList<string> sections)
        {
            return _profileManager.QueryProfiles(userid, sections);
        }


    }

    public class ExceptionConst
    {
    }
}
