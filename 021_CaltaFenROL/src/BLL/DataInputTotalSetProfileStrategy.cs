/*
 * Saves, reads and deletes one user's total settings (TotalSetDef) through ProfileServices, under
 * the section that SectionInfo returns for SectionConst.DataInupt_TotalSetting. All three methods
 * first reject a UserId below 1, and then an empty section, with ProfileException. They then fill
 * UserID and Section on a profile object before handing it to the service. Save and query also
 * mark it for serialization.
 */
using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 个性化策略：数据录入区域的汇总设置（TotalSet），按用户、表单和数据区域保存
    /// </summary>
    public class DataInputTotalSetProfileStrategy : DataInputProfileStrategy<TotalSetDef>
    {
        IProfileServices _profileServices = new ProfileServices();

        /// <summary>
        /// Leaves UserId, FormId and RegId unset here, so they must be assigned before any method
        /// is called.
        /// </summary>
        public DataInputTotalSetProfileStrategy()
        { }
        public DataInputTotalSetProfileStrategy(int userId, int formId, int regId)
        {
            this.UserId = userId;
            this.FormId = formId;
            this.RegId = regId;
        }

        public override int SaveProfile(ProfileDef<TotalSetDef> profileDef)
        {
            if (UserId < 1)
            {
                throw new ProfileException("保存个性化信息参数不能为空（userID,sectionInfo）。");
            }
            string curSection = this.SectionInfo.GetRegSectionInfo(SectionConst.DataInupt_TotalSetting);
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            // profiDef is the caller's own object, not a copy, so its UserID, Section and
            // IsSerialize are overwritten on the caller's side too.
            ProfileDef<TotalSetDef> profiDef = profileDef;
            profiDef.UserID = UserId;
            profiDef.Section = curSection;
            profiDef.IsSerialize = true;
            return _profileServices.SaveProfile<TotalSetDef>(profiDef);
        }

        public override TotalSetDef QueryProfile()
        {
            if (UserId < 1)
            {
                throw new ProfileException("查询个性化信息参数不能为空（userID,sectionInfo）。");
            }
            string curSection = this.SectionInfo.GetRegSectionInfo(SectionConst.DataInupt_TotalSetting);
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            ProfileDef<TotalSetDef> profiDef = new ProfileDef<TotalSetDef>();
            profiDef.UserID = UserId;
            profiDef.Section = curSection;
            profiDef.IsSerialize = true;
            var retVal = _profileServices.QueryProfile<TotalSetDef>(profiDef);
            // A missing profile comes back as null rather than throwing.
            return retVal == null ? null : retVal.Contents;
        }

        public override int DeleteProfile()
        {
            if (UserId < 1)
            {
                throw new ProfileException("查询个性化信息参数不能为空（userID,sectionInfo）。");
            }
            string curSection = this.SectionInfo.GetRegSectionInfo(SectionConst.DataInupt_TotalSetting);
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            // Deletion sends only UserID and Section; IsSerialize is not set here.
            IProfileBase iProfileBase = new ProfileDef<TotalSetDef>();
            iProfileBase.UserID = UserId;
            iProfileBase.Section = curSection;
            return _profileServices.DeleteProfile(iProfileBase);
        }
    }
}
