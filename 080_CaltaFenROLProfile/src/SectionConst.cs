/*
 * Holds the SYS_PROFILE table and column names that ProfileInfoProviderDB writes into SQL text and
 * also uses as parameter names, plus section-name strings.
 */
namespace CaltaFen.ROL.Profile
{
    public class SectionConst
    {
        /// <summary>
        /// Changing any of these renames both the SQL identifier and the matching parameter name,
        /// so table, column and parameter must change together.
        /// </summary>
        public const string PROFILE = "SYS_PROFILE";
        public const string PROFILE_USERID = "USERID";
        public const string PROFILE_SECTION = "SECTION";
        public const string PROFILE_ISSERIALIZE = "ISSERIALIZE";
        public const string PROFILE_ISBASE64 = "ISBASE64";
        public const string PROFILE_SERIALIZEMODE = "SERIALIZEMODE";
        public const string PROFILE_CONTENT = "CONTENT";

        public const string DataInupt = "DataInupt";
        /// <summary>
        /// 分页分组
        /// </summary>
        public const string DataInupt_PagingSetting = "PageSet";
       
        /// <summary>
        /// 排序分组
        /// </summary>
        public const string DataInupt_SortSetting = "SortSet";

        /// <summary>
        /// 过滤分组
        /// </summary>
        public const string DataInupt_FilterSetting = "FilterSet";
        /// <summary>
        /// 总设置分组
        /// </summary>
        public const string DataInupt_TotalSetting = "TotalSet";
    }
}
