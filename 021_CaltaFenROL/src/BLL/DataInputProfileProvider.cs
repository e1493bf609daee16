/*
 * Stores and reads per-user preferences for a data-input page, using one strategy per kind of
 * setting, and each strategy is scoped to a user, a form and a region. The abstract generic base
 * holds that scope and a lazily built section descriptor. The page-size, sort and filter
 * strategies each get their own section name from that descriptor, then call a profile service to
 * save, query or delete the entry for that user and section. The context class forwards every call
 * to the strategy it was given. The static page-size provider builds a new strategy and context on
 * each call; it deletes the entry when the contents are empty, and otherwise saves an integer and
 * keeps a session cache in step.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.Definitions;
using System.Web;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 录入页面个性策略--抽象类
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public abstract class DataInputProfileStrategy<T> : IDataInputProfileStrategy<T>
    {

        /// <summary>
        /// Every derived operation rejects a value below 1 with a ProfileException before it calls
        /// the profile service.
        /// </summary>
        public int UserId
        {
            get;
            set;
        }

        public int FormId
        {
            get;
            set;
        }

        public int RegId
        {
            get;
            set;
        }

        private DataInputSectionInfo _dataInputSectionInfo;
        public DataInputSectionInfo SectionInfo
        {
            get
            {
                // The descriptor is built once per instance, and FormId and RegId are copied in at
                // that first read. Changing either id later does not change the descriptor that is
                // already cached.
                if (_dataInputSectionInfo == null)
                {
                    _dataInputSectionInfo = new DataInputSectionInfo("DataInupt");
                    _dataInputSectionInfo.FormID = FormId;
                    _dataInputSectionInfo.RegionID = RegId;
                    return _dataInputSectionInfo;
                }
                return _dataInputSectionInfo;
            }
        }

        /// <summary>
        /// These defaults are not virtual stubs with logic; each returns zero or default(T) without
        /// touching storage.
        /// </summary>
        public virtual int SaveProfile(ProfileDef<T> profileDef)
        {
            return 0;
        }
        public virtual T QueryProfile()
        {
            return default(T);
        }
        public virtual int DeleteProfile()
        {
            return 0;
        }


        /// <summary>
        /// Builds a new descriptor on every call from the current FormId and RegId, unlike
        /// SectionInfo, which keeps the first one it built.
        /// </summary>
        private DataInputSectionInfo GetDataInputSection()
        {
            DataInputSectionInfo sectionInfo = new DataInputSectionInfo("DataInupt");
            sectionInfo.FormID = FormId;
            sectionInfo.RegionID = RegId;
            return sectionInfo;
        }
    }

    /// <summary>
    /// 页面大小个性化策略
    /// </summary>
    public class DataInputPageSetProfileStrategy : DataInputProfileStrategy<int>
    {
        /// <summary>
        /// Each strategy instance creates and keeps its own service object.
        /// </summary>
        IProfileServices _profileServices = new ProfileServices();


        /// <summary>
        /// Leaves every id at 0, so UserId must be set to at least 1 before any operation, or that
        /// operation throws.
        /// </summary>
        public DataInputPageSetProfileStrategy()
        { }
        /// <summary>
        /// The ids must be right here because SectionInfo takes the form and region values the
        /// first time any operation runs.
        /// </summary>
        public DataInputPageSetProfileStrategy(int userId,  int formId,  int regId)
        {
            this.UserId = userId;
            this.FormId = formId;
            this.RegId = regId;

        }

        public override int SaveProfile(ProfileDef<int> profileDef)
        {
            // Zero or negative user ids are rejected before any lookup; for example, UserId 0
            // throws at this point.
            if (UserId < 1)
            {
                throw new ProfileException("保存个性化信息参数不能为空（userID,sectionInfo）。");
            }
            // The page-size section name comes from the form and region scope. A null or empty
            // name means the scope could not be mapped, and nothing is written.
            string curSection = this.SectionInfo.GetRegSectionInfo("PageSet");
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            // The caller's definition gets this strategy's user, section and no-serialize flag
            // before it is saved, so any UserID or Section it already carried is replaced.
            ProfileDef<int> profiDef = profileDef;
            profiDef.UserID = UserId;
            profiDef.Section = curSection;
            profiDef.IsSerialize = false;
            profiDef.Contents = profileDef.Contents;
            return _profileServices.SaveIntProfile(profiDef);
        }

        /// <summary>
        /// A missing entry and a stored value of 0 both come back as 0, so a caller cannot tell
        /// them apart.
        /// </summary>
        public override int QueryProfile()
        {
            if (UserId < 1)
            {
                throw new ProfileException("查询个性化信息参数不能为空（userID,sectionInfo）。");
            }
            string curSection = this.SectionInfo.GetRegSectionInfo("PageSet");
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            ProfileDef<int> profiDef = new ProfileDef<int>();
            profiDef.UserID = UserId;
            profiDef.Section = curSection;
            var retVal = _profileServices.QueryIntProfile(profiDef);

            if (retVal != null)
            {
                return _profileServices.QueryIntProfile(profiDef).Contents;
            }
            return 0;
        }


        /// <summary>
        /// Deleting needs only the user and the section; the definition's Contents stay at their
        /// default.
        /// </summary>
        public override int DeleteProfile()
        {
            if (UserId < 1)
            {
                throw new ProfileException("查询个性化信息参数不能为空（userID,sectionInfo）。");
            }
            string curSection = this.SectionInfo.GetRegSectionInfo("PageSet");
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            IProfileBase iProfileBase = new ProfileDef<int>();
            iProfileBase.UserID = UserId;
            iProfileBase.Section = curSection;
            return _profileServices.DeleteProfile(iProfileBase);
        }
    }

    /// <summary>
    /// 个性策略环境
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class DataInputProfileContext<T>
    {
        IDataInputProfileStrategy<T> _iDataInputProfileStrategy;

        /// <summary>
        /// The strategy is fixed when the context is built. A null strategy fails only when an
        /// operation is called on it.
        /// </summary>
        public DataInputProfileContext(IDataInputProfileStrategy<T> iDataInputProfileStrategy)
        {
            _iDataInputProfileStrategy = iDataInputProfileStrategy;
        }

        public int SaveProfile(ProfileDef<T> profileDef)
        {
            return _iDataInputProfileStrategy.SaveProfile(profileDef);
        }

        public T QueryProfile()
        {
            return _iDataInputProfileStrategy.QueryProfile();
        }

        public int DeleteProfile()
        {
            return _iDataInputProfileStrategy.DeleteProfile();
        }
    }

    /// <summary>
    /// Static entry points that build a new strategy and context on every call, so nothing carries
    /// over between calls.
    /// </summary>
    public class PageSetProfileProvider
    {
        public static int SaveProfile(int userId, int formId, int regId, string contents)
        {
            DataInputPageSetProfileStrategy strategy = new DataInputPageSetProfileStrategy(userId, formId, regId);
            DataInputProfileContext<int> iProfielContext = new DataInputProfileContext<int>(strategy);
            // Null or empty contents mean the page-size setting is removed instead of saved, and
            // the delete result is returned.
            if (string.IsNullOrEmpty(contents))
            {
                return iProfielContext.DeleteProfile();
            }

            // Contents must be an integer string such as "50". Otherwise Convert.ToInt32 throws
            // before the cache or the store changes. Outside a request or session, only the store
            // is written.
            if (HttpContext.Current != null && HttpContext.Current.Session != null)
            {
                var pageSet = HttpContext.Current.Session["PageSetProfile"] as Dictionary<string, object>;
                // The cache key is the form id, an underscore, then the region id; form 12 and
                // region 3 give "12_3". Only a key that already exists is overwritten, and a
                // missing key is not added.
                if (pageSet != null && pageSet.ContainsKey(formId + "_" + regId))
                {
                    //更新session中的值
                    pageSet[formId + "_" + regId] = Convert.ToInt32(contents);
                }
            }
            // The session value is updated before the store write. Only UserID and Contents are
            // set here; the strategy adds the section and the serialize flag.
            ProfileDef<int> profileDef = new ProfileDef<int>();
            profileDef.UserID = userId;
            profileDef.Contents = Convert.ToInt32(contents);
            return iProfielContext.SaveProfile(profileDef);
        }

        /// <summary>
        /// Returns 0 when nothing is stored, and throws for a user id below 1.
        /// </summary>
        public static int QueryProfile(int userId, int formId, int regId)
        {
            DataInputPageSetProfileStrategy strategy = new DataInputPageSetProfileStrategy(userId, formId, regId);
            DataInputProfileContext<int> iProfielContext = new DataInputProfileContext<int>(strategy);
            return iProfielContext.QueryProfile();
        }
        public static int DeleteProfile(int userId, int formId, int regId)
        {
            DataInputPageSetProfileStrategy strategy = new DataInputPageSetProfileStrategy(userId, formId, regId);
            DataInputProfileContext<int> iProfielContext = new DataInputProfileContext<int>(strategy);
            return iProfielContext.DeleteProfile();
        }
    }

    /// <summary>
    /// 个性化策略
    /// </summary>
    public class DataInputSortSetProfileStrategy : DataInputProfileStrategy<string>
    {
        /// <summary>
        /// Follows the same flow as the page-size strategy, but holds a string value under the
        /// SortSet section with serialization turned off.
        /// </summary>
        IProfileServices _profileServices = new ProfileServices();

        public DataInputSortSetProfileStrategy()
        { }
        public DataInputSortSetProfileStrategy(int userId, int formId, int regId)
        {
            this.UserId = userId;
            this.FormId = formId;
            this.RegId = regId;

        }

        public override int SaveProfile(ProfileDef<string> profileDef)
        {
            if (UserId < 1)
            {
                throw new ProfileException("保存个性化信息参数不能为空（userID,sectionInfo）。");
            }
            string curSection = this.SectionInfo.GetRegSectionInfo("SortSet");
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            ProfileDef<string> profiDef = profileDef;
            profiDef.UserID = UserId;
            profiDef.Section = curSection;
            profiDef.IsSerialize = false;
            profiDef.Contents = profileDef.Contents;
            return _profileServices.SaveProfile<string>(profiDef);
        }

        /// <summary>
        /// Returns null when no entry is stored, so callers must handle a missing sort setting.
        /// </summary>
        public override string QueryProfile()
        {
            if (UserId < 1)
            {
                throw new ProfileException("查询个性化信息参数不能为空（userID,sectionInfo）。");
            }
            string curSection = this.SectionInfo.GetRegSectionInfo("SortSet");
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            ProfileDef<string> profiDef = new ProfileDef<string>();
            profiDef.UserID = UserId;
            profiDef.Section = curSection;
            profiDef.IsSerialize = false;
            var retVal = _profileServices.QueryProfile<string>(profiDef);
            if (retVal != null)
            {
                return _profileServices.QueryProfile<string>(profiDef).Contents;
            }
            return null;
        }

        public override int DeleteProfile()
        {
            if (UserId < 1)
            {
                throw new ProfileException("查询个性化信息参数不能为空（userID,sectionInfo）。");
            }
            string curSection = this.SectionInfo.GetRegSectionInfo("SortSet");
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            IProfileBase iProfileBase = new ProfileDef<string>();
            iProfileBase.UserID = UserId;
            iProfileBase.Section = curSection;
            return _profileServices.DeleteProfile(iProfileBase);
        }
    }

    /// <summary>
    /// 个性化策略
    /// </summary>
    public class DataInputFilterSetProfileStrategy : DataInputProfileStrategy<FilterSetDef>
    {
        /// <summary>
        /// This strategy holds a FilterSetDef object, so both save and query set IsSerialize to
        /// true, unlike the page-size and sort strategies.
        /// </summary>
        IProfileServices _profileServices = new ProfileServices();


        public DataInputFilterSetProfileStrategy()
        { }
        public DataInputFilterSetProfileStrategy(int userId, int formId, int regId)
        {
            this.UserId = userId;
            this.FormId = formId;
            this.RegId = regId;

        }

        public override int SaveProfile(ProfileDef<FilterSetDef> profileDef)
        {
            if (UserId < 1)
            {
                throw new ProfileException("保存个性化信息参数不能为空（userID,sectionInfo）。");
            }
            string curSection = this.SectionInfo.GetRegSectionInfo("FilterSet");
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            ProfileDef<FilterSetDef> profiDef = profileDef;
            profiDef.UserID = UserId;
            profiDef.Section = curSection;
            // The contents here are an object rather than an int or a string, which is why the
            // serialize flag is set before saving.
            profiDef.IsSerialize = true;
            profiDef.Contents = profileDef.Contents;
            return _profileServices.SaveProfile<FilterSetDef>(profiDef);
        }

        public override FilterSetDef QueryProfile()
        {
            if (UserId < 1)
            {
                throw new ProfileException("查询个性化信息参数不能为空（userID,sectionInfo）。");
            }
            string curSection = this.SectionInfo.GetRegSectionInfo("FilterSet");
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            ProfileDef<FilterSetDef> profiDef = new ProfileDef<FilterSetDef>();
            profiDef.UserID = UserId;
            profiDef.Section = curSection;
            // Reads with the same serialize flag that the save used.
            profiDef.IsSerialize = true;
            var retVal = _profileServices.QueryProfile<FilterSetDef>(profiDef);
            if (retVal != null)
            {
                return _profileServices.QueryProfile<FilterSetDef>(profiDef).Contents;
            }
            // Returns null when no filter set is stored.
            return null;
        }

        public override int DeleteProfile()
        {
            if (UserId < 1)
            {
                throw new ProfileException("查询个性化信息参数不能为空（userID,sectionInfo）。");
            }
            string curSection = this.SectionInfo.GetRegSectionInfo("FilterSet");
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            IProfileBase iProfileBase = new ProfileDef<FilterSetDef>();
            iProfileBase.UserID = UserId;
            iProfileBase.Section = curSection;
            return _profileServices.DeleteProfile(iProfileBase);
        }

    }
}
