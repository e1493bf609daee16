/*
 * Declares two storage contracts for per-user profile entries keyed by user ID and section.
 * IProfileDao works on typed ProfileDef<T> objects with a string-to-T converter, while
 * IProfileInfoProvider works on ProfileInfo rows whose content is already a string. ProfileManager
 * resolves an IProfileInfoProvider at run time, and ProfileInfoProviderDB implements it over the
 * SYS_PROFILE table.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Framework.Asm;

namespace CaltaFen.ROL.Profile
{
    interface IProfileDao
    {
        string Owner { get; set; }

        int Insert<T>(ProfileDef<T> profile);
        bool ExsitProfile<T>(ProfileDef<T> profile);
        int Delete(IProfileBase profileBase);
        ProfileDef<T> QueryProfile<T>(int userID, string section, Converter<string, T> typeConverDelegate);
        ProfileDef<T> QueryProfile<T>(ProfileDef<T> profile);
        List<ProfileDef<T>> QueryProfile<T>(int userID, Converter<string, T> typeConverDelegate);

        int Update<T>(ProfileDef<T> profile);
        int DeleteByuserID(int userID);
        int DeleteAll();
    }

    /// <summary>
    /// 用于动态加载ProfileInfo的Provider的基类
    /// </summary>
    public interface IProfileInfoProvider
    {
        /// <summary>
        /// Names the database schema that qualifies the profile table in every statement;
        /// ProfileInfoProviderDB falls back to the connection's user ID when it is null or empty.
        /// </summary>
        string Owner { get; set; }
        
        int Insert(ProfileInfo profile);
        
        bool ExsitProfile(ProfileInfo profile);
        
        int Delete(IProfileBase profileBase);
        
        ProfileInfo QueryProfile(int userID, string section);

        ProfileInfo QueryProfile(ProfileInfo profile);

        IEnumerable<ProfileInfo> QueryProfile(int userID);

        int Update(ProfileInfo profile);
        
        int DeleteByuserID(int userID);
        
        int DeleteAll();

        Dictionary<string, object> QueryProfiles(int userid, IList<string> sections);
    }

  
}
