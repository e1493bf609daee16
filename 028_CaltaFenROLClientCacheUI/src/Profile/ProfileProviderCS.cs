/*
 * Implements the profile-provider interface by forwarding each call, with its arguments and return
 * value unchanged, to the shared CacheMgr.ProfileCache. Callers therefore get that cache's
 * behaviour: reads served from memory once loaded, and inserts and updates held there until the
 * cache commits them.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.Client.Cache.UI.Profile
{
    public class ProfileProviderCS : IProfileInfoProvider
    {
        #region IProfileInfoProvider 成员

        //保存一个配置，如果该配置中这个字段已经存在，则更新这个字段
        //返回值：-1代表系统错误，1代表执行成功
        public int Insert(ProfileInfo profile)
        {
            // Returns 1 once the cache is changed; the store is not written until CommitChange
            // runs on the cache.
            return CacheMgr.ProfileCache.Insert(profile);
        }

        //判断配置中是否存在某个字段
        public bool ExsitProfile(ProfileInfo profile)
        {
            return CacheMgr.ProfileCache.ExsitProfile(profile);
        }

        //删除一个字段配置
        //返回值：-1代表系统错误，1代表执行成功
        public int Delete(IProfileBase profileBase)
        {
            // The cache answers 0 when, after its full load, the section is not cached.
            return CacheMgr.ProfileCache.Delete(profileBase);
        }

        //系统查询某用户配置信息中的某个字段
        public ProfileInfo QueryProfile(int userID, string section)
        {
            return CacheMgr.ProfileCache.QueryProfile(userID, section);
        }

        //查询用户的某个配置文件详细信息 两个重载
        public ProfileInfo QueryProfile(ProfileInfo profile)
        {
            return CacheMgr.ProfileCache.QueryProfile(profile);
        }

        //用户查询自己的所有词条的配置信息
        public IEnumerable<ProfileInfo> QueryProfile(int userID)
        {
            return CacheMgr.ProfileCache.QueryProfile(userID);
        }

        //更新一个字段配置
        //返回值：-1代表系统错误，1代表执行成功
        public int Update(ProfileInfo profile)
        {
            return CacheMgr.ProfileCache.Update(profile);
        }

        //根据UserID删除相关用户的Profile配置。System层
        public int DeleteByuserID(int userID)
        {
            return CacheMgr.ProfileCache.DeleteByuserID(userID);
        }

        public int DeleteAll()
        {
            return CacheMgr.ProfileCache.DeleteAll();
        }

        public Dictionary<string, object> QueryProfiles(int userid, IList<string> sections)
        {
            return CacheMgr.ProfileCache.QueryProfiles(userid, sections);
        }

        /// <summary>
        /// Kept on this object only; it is not passed to the cache, which has its own Owner.
        /// </summary>
        public string Owner { get; set; }
        #endregion
    }
}
