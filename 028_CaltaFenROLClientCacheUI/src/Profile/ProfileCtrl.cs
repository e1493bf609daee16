/*
 * Runs profile cache operations through the data-binding model that InitializeComponent registers
 * on this control. Each public method first clears the bound array properties, then puts its
 * argument in Profiles or SectionList. It then calls Action with a name of the form
 * ModelNProfileCache.<operation> and reads the result back from Profiles, ResultProfileExists or
 * ResultStr. Inputs and outputs travel through these shared properties on the one instance.
 */
using System;
using System.Windows.Forms;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.UI.Window;
using CaltaFen.ROL.UI.Window.Core;
using CaltaFen.ROL.UI.Window.DataBind;

namespace CaltaFen.ROL.Client.Cache.UI.Profile
{
    public partial class ProfileCtrl : UIControl
    {
        public ProfileCtrl()
        {
            // Registers the four property bindings and the ModelNProfileCache model that every
            // Action call below names.
            InitializeComponent();
        }

        #region Proerty

        /// <summary>
        /// Carries input for inserts and updates and output for the query methods, so its value
        /// after a call depends on which method ran last.
        /// </summary>
        public ProfileInfo[] Profiles { get; set; }
        public string[] SectionList { get; set; }
        public bool[] ResultProfileExists { get; set; }
        /// <summary>
        /// Holds the text that the int-returning methods parse; int.Parse throws if it is null or
        /// not an integer.
        /// </summary>
        public string ResultStr { get; set; }

        #endregion

        /// <summary>
        /// Clears the arrays left by the previous call so they do not leak into the next one;
        /// ResultStr is not cleared here.
        /// </summary>
        private void Reset()
        {
            Profiles = null;
            SectionList = null;
            ResultProfileExists = null;
        }

        /// <summary>
        /// 插入配置信息
        /// </summary>
        /// <param name="profileInfos"></param>
        /// <returns></returns>
        public int InsertProfiles(ProfileInfo[] profileInfos)
        {
            Reset();

            // Null or empty input returns 0 without running the model.
            if (profileInfos == null || profileInfos.Length == 0)
            {
                return 0;
            }
            this.Profiles = profileInfos;

            this.Action("ModelNProfileCache.InsertProfiles");

            // If the model leaves ResultStr as "3", this returns 3.
            return int.Parse(this.ResultStr);
        }

        /// <summary>
        /// 判断配置是否存在
        /// </summary>
        /// <param name="sections"></param>
        /// <returns></returns>
        public bool[] ExsitProfiles(string[] sections)
        {
            Reset();

            if (sections == null || sections.Length == 0)
            {
                // Returns an empty array rather than null, and no model call is made.
                return new bool[0];
            }

            this.SectionList = sections;

            this.Action("ModelNProfileCache.ExsitProfiles");

            // Returns null if the model leaves this property unset, since Reset cleared it.
            return this.ResultProfileExists;
        }

        /// <summary>
        /// 查询当前用户的配置
        /// </summary>
        /// <returns></returns>
        public ProfileInfo[] QueryProfilesByUser()
        {
            Reset();


            // No input property is set, so what comes back is decided by the model alone.
            this.Action("ModelNProfileCache.QueryProfilesByUser");

            return this.Profiles;
        }

        /// <summary>
        /// 按section名称查询配置
        /// </summary>
        /// <param name="sections">sections为null或长度为"0"时返回空数组</param>
        /// <returns></returns>
        public ProfileInfo[] QueryProfilesBySection(string[] sections)
        {
            Reset();

            if (sections == null || sections.Length == 0)
            {
                // Matches the documented behavior: no model call, and an empty array is returned.
                return new ProfileInfo[0];
            }

            this.SectionList = sections;

            this.Action("ModelNProfileCache.QueryProfilesBySection");

            return this.Profiles;
        }

        /// <summary>
        /// 更新配置
        /// </summary>
        /// <param name="profiles"></param>
        /// <returns></returns>
        public int UpdateProfiles(ProfileInfo[] profiles)
        {
            Reset();

            if (profiles == null || profiles.Length == 0)
            {
                return 0;
            }
            this.Profiles = profiles;

            this.Action("ModelNProfileCache.UpdateProfiles");

            return int.Parse(this.ResultStr);
        }

        /// <summary>
        /// 按用户进行配置删除(主要用于用户注册删除操作)
        /// </summary>
        /// <returns></returns>
        public int DeleteByUser()
        {
            Reset();

            this.Action("ModelNProfileCache.DeleteByUser");

            return int.Parse(this.ResultStr);
        }

        /// <summary>
        /// 按section名删除配置
        /// </summary>
        /// <param name="sections">sections不可为null或长度为"0"</param>
        /// <returns></returns>
        public int DeleteProfilesBySection(string[] sections)
        {
            Reset();

            if (sections == null || sections.Length == 0)
            {
                // Null or empty input deletes nothing and returns 0.
                return 0;
            }
            this.SectionList = sections;

            this.Action("ModelNProfileCache.DeleteProfilesBySection");

            return int.Parse(this.ResultStr);
        }

        /// <summary>
        /// 删除全部配置(主要用于localcache清空)
        /// </summary>
        /// <returns></returns>
        public int DeleteAll()
        {
            Reset();

            // No input property is set before this call.
            this.Action("ModelNProfileCache.DeleteAll");

            return int.Parse(this.ResultStr);
        }
    }
}
