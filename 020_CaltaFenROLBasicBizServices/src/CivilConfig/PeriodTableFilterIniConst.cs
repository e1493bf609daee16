/*
 * Holds the fixed strings PeriodTableFilterHelper uses to read its INI files: the section names,
 * the underscore that separates ident parts, the comma that separates form codes, and the two
 * allowed ident suffixes.
 */
namespace CaltaFen.ROL.BasicBizServices.CivilConfig
{
    public class PeriodTableFilterIniConst
    {
        public const string Const_Set="set";
        public const string Const_Filter = "filter";
        /// <summary>
        /// 分割运算符
        /// </summary>
        public const string Const_IdentSplit="_";
        /// <summary>
        /// 表单分割运算符
        /// </summary>
        public const string Const_FormSplit=",";
        /// <summary>
        /// 时期设置节点
        /// </summary>
        public const string Const_SectionSQCopy="SQCopy";
        /// <summary>
        /// 时期映射节点
        /// </summary>
        public const string Const_SectionSec = "Sec";
    }
}
