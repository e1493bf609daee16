using CaltaFen.ROL.Profile;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 数据录入汇总配置的个性化策略：按用户、区域存取 TotalSet 分组下的汇总配置，
    /// 与过滤、排序配置的策略同样存取。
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

        /// <summary>本区域汇总配置所在的分组；参数不全时抛出 ProfileException。</summary>
        private string CurrentSection(string emptyParamMessage)
        {
            if (UserId < 1)
            {
                throw new ProfileException(emptyParamMessage);
            }
            string curSection = this.SectionInfo.GetRegSectionInfo(SectionConst.DataInupt_TotalSetting);
            if (string.IsNullOrEmpty(curSection))
            {
                throw new ProfileException("获取个性化信息模块失败。");
            }
            return curSection;
        }

        public override int SaveProfile(ProfileDef<TotalSetDef> profileDef)
        {
            profileDef.UserID = UserId;
            profileDef.Section = CurrentSection("保存个性化信息参数不能为空（userID,sectionInfo）。");
            profileDef.IsSerialize = true;
            return _profileServices.SaveProfile<TotalSetDef>(profileDef);
        }

        public override TotalSetDef QueryProfile()
        {
            ProfileDef<TotalSetDef> profiDef = new ProfileDef<TotalSetDef>();
            profiDef.Section = CurrentSection("查询个性化信息参数不能为空（userID,sectionInfo）。");
            profiDef.UserID = UserId;
            profiDef.IsSerialize = true;
            var retVal = _profileServices.QueryProfile<TotalSetDef>(profiDef);
            return retVal != null ? retVal.Contents : null;
        }

        public override int DeleteProfile()
        {
            IProfileBase iProfileBase = new ProfileDef<TotalSetDef>();
            iProfileBase.Section = CurrentSection("查询个性化信息参数不能为空（userID,sectionInfo）。");
            iProfileBase.UserID = UserId;
            return _profileServices.DeleteProfile(iProfileBase);
        }
    }
}
