using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 汇总设置个性化策略：汇总配置序列化后存于用户在该报表区域下的 "TotalSet" 段。
    /// </summary>
    public class DataInputTotalSetProfileStrategy : DataInputProfileStrategy<TotalSetDef>
    {
        IProfileServices _profileServices = new ProfileServices();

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
            string curSection = this.SectionInfo.GetRegSectionInfo("TotalSet");
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            profileDef.UserID = UserId;
            profileDef.Section = curSection;
            profileDef.IsSerialize = true;
            return _profileServices.SaveProfile<TotalSetDef>(profileDef);
        }

        public override TotalSetDef QueryProfile()
        {
            if (UserId < 1)
            {
                throw new ProfileException("查询个性化信息参数不能为空（userID,sectionInfo）。");
            }
            string curSection = this.SectionInfo.GetRegSectionInfo("TotalSet");
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            ProfileDef<TotalSetDef> profiDef = new ProfileDef<TotalSetDef>();
            profiDef.UserID = UserId;
            profiDef.Section = curSection;
            profiDef.IsSerialize = true;
            var retVal = _profileServices.QueryProfile<TotalSetDef>(profiDef);
            return retVal != null ? retVal.Contents : null;
        }

        public override int DeleteProfile()
        {
            if (UserId < 1)
            {
                throw new ProfileException("查询个性化信息参数不能为空（userID,sectionInfo）。");
            }
            string curSection = this.SectionInfo.GetRegSectionInfo("TotalSet");
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            IProfileBase iProfileBase = new ProfileDef<TotalSetDef>();
            iProfileBase.UserID = UserId;
            iProfileBase.Section = curSection;
            return _profileServices.DeleteProfile(iProfileBase);
        }
    }
}
