/*
 * Implements the typed profile facade over an IProfileInfoProvider. Each write turns a
 * ProfileDef<T> into a ProfileInfo with ToProfileInfo and hands it to the provider, and each typed
 * read converts the returned row back through ProfileInfo2ProfileDef. The provider sits in a
 * static field, so all ProfileManager instances share one provider, created lazily by
 * LateBindingManager or replaced by the provider constructor. Setting Owner pushes the schema name
 * into that shared provider, so it affects every manager that uses it.
 */
using System;
using System.Collections.Generic;

using CaltaFen.Framework.Asm;
using CaltaFen.Library.Cache;
using CaltaFen.Nep;
using CaltaFen.Nep.DA;
using CaltaFen.Library.Json;

namespace CaltaFen.ROL.Profile
{
    /// <summary>
    /// 
    /// 处理缓存方案
    ///1、      由外部程序控制缓存，ProfileManager不控制缓存。
    ///优点：程序简单,ProfileManager本身就是中间管理，不提供缓存集合。
    ///缺点：用户选型技术成本高。
    ///2、      由ProfileManager提供缓存，但外部决定是否使用缓存。
    ///优点：
    ///1）             当用户业务对profile请求有缓存需求再使用缓存。
    ///2）             针对不同的用户业务场景最大程度发挥缓存效力
    ///缺点：
    ///         程序设计复杂，有性能问题
    ///3、      由ProfileManager提供可配置的缓存
    ///优点：
    ///用户业务对profile请求有缓存需求再使用缓存，应用简单。
    ///缺点：
    ///1）性能问题
    ///2）缓存机制等于固化，如：队列算法，过期算法等无法提供。
    ///  </summary>
    internal class ProfileManager : IProfileManager
    {
        #region Common

        /// <summary>
        /// ProfileDao
        /// </summary>
        static IProfileInfoProvider _profileDao = null;
        /// <summary>
        /// Guards the one-time creation of the shared provider.
        /// </summary>
        static readonly object lockHelp = new object();
        private string _owner;
        public IProfileInfoProvider ProfileDao
        {
            get
            {
                // Double-checked: the outer test skips locking once a provider exists, and the
                // inner test stops two threads that both saw null from each creating one.
                if (_profileDao == null)
                {
                    lock (lockHelp)
                    {
                        if (_profileDao == null)
                        {
                            _profileDao = LateBindingManager.NewBindingInstance<IProfileInfoProvider>();
                        }
                    }
                }

                return _profileDao;
            }
        }

        /// <summary>
        /// 拥有者
        /// </summary>
        public string Owner
        {
            get
            {
                return _owner;
            }
            private set
            {
                _owner = value;
                // Reading ProfileDao here may trigger late binding, so the owner constructor
                // creates the provider if none exists yet.
                this.ProfileDao.Owner = _owner;
            }
        }

        /// <summary>
        /// 重载构造方法
        /// </summary>
        /// <param name="provider">Profile提供者ProfileInfoProviderBase</param>
        public ProfileManager(IProfileInfoProvider provider)
        {
            // Overwrites the static field, so the given provider also becomes the one used by
            // managers created earlier.
            _profileDao = provider;
        }

        /// <summary>
        /// Does not touch the provider's Owner, so whatever value it already holds stays in effect.
        /// </summary>
        public ProfileManager()
        { }

        /// <summary>
        /// 用拥有者的信息初始化ProfileManager
        /// </summary>
        /// <param name="owner"></param>
        public ProfileManager(string owner)
        {
            this.Owner = owner;
        }


        #endregion

        #region Insert,ExsitProfile,Delete,QueryProfile,Update,DeleteByuserID,DeleteAll
        public int MaxSize { get; set; }

        /// <summary>
        /// 入库
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public int Insert<T>(ProfileDef<T> profile)
        {
            // Serializes Contents at this point, so a ProfileDef with IsSerialize set stores JSON,
            // and one without it stores Contents.ToString().
            int n = this.ProfileDao.Insert(profile.ToProfileInfo());
            return n;
        }

        /// <summary>
        /// 是否存在
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public bool ExsitProfile<T>(ProfileDef<T> profile)
        {
            // ToProfileInfo also serializes Contents, although the DB provider's lookup uses only
            // UserID and Section.
            return this.ProfileDao.ExsitProfile(profile.ToProfileInfo());
        }

        /// <summary>
        /// 删除Profile
        /// </summary>
        /// <param name="profileBase"></param>
        /// <returns></returns>
        public int Delete(IProfileBase profileBase)
        {
            int n = this.ProfileDao.Delete(profileBase);
            return n;
        }

        /// <summary>
        /// 强类型查询
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="section"></param>
        /// <param name="typeConverDelegate"></param>
        /// <returns></returns>
        public ProfileDef<T> QueryProfile<T>(int userID, string section, Converter<string, T> typeConverDelegate)
        {
            // A missing row yields null from the provider and therefore null here, not an empty
            // ProfileDef.
            return ProfileInfo2ProfileDef<T>(this.ProfileDao.QueryProfile(userID, section), typeConverDelegate);
        }



        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public int Update<T>(ProfileDef<T> profile)
        {
            int n = this.ProfileDao.Update(profile.ToProfileInfo());
            return n;
        }

        /// <summary>
        /// 按USERID删除
        /// </summary>
        /// <param name="userID"></param>
        /// <returns></returns>
        public int DeleteByuserID(int userID)
        {
            int n = this.ProfileDao.DeleteByuserID(userID);
            return n;
        }

        /// <summary>
        /// 删除全部
        /// </summary>
        /// <returns></returns>
        public int DeleteAll()
        {
            int n = this.ProfileDao.DeleteAll();
            return n;
        }

        #endregion
        #region ProfileInfo2ProfileDef

        private ProfileDef<T> ProfileInfo2ProfileDef<T>(ProfileInfo profileInfo, Converter<string, T> typeConverDelegate)
        {
            if (profileInfo == null)
            {
                return null;
            }

            ProfileDef<T> pfdf = new ProfileDef<T>();
            // The converter, IsSerialize and SerializeMode must be assigned before Deserialize
            // runs, because Deserialize reads IsSerialize and TypeConverDelegate from this
            // instance. For example, IsSerialize false, Value "42" and converter int.Parse give
            // Contents 42.
            pfdf.TypeConverDelegate = typeConverDelegate;
            pfdf.UserID = profileInfo.UserID;
            pfdf.Section = profileInfo.Section;
            pfdf.IsSerialize = profileInfo.IsSerialize;
            pfdf.SerializeMode = profileInfo.SerializeMode;
            pfdf.Contents = pfdf.Deserialize(profileInfo.Value, pfdf.SerializeMode);
            return pfdf;
        }

        #endregion

        #region 补充增强
        public Dictionary<string, object> QueryProfiles(int userid, IList<string> sections)
        {
            // Passes the call straight through; the values are the raw stored column values, not
            // deserialized by section type.
            return this.ProfileDao.QueryProfiles(userid, sections);
        }
        #endregion
    }
}
