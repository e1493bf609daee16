namespace CaltaFen.ROL.Definitions
{
      /// <summary>
    /// 定义模块字符串常量
    /// </summary>
    public partial class DefinitionResConst
    {
        /// <summary>
        /// 不能为空
        /// </summary>
        public static string definitionsCheckCodeNotNull = "不能为空";

        /// <summary>
        /// 长度溢出检查
        /// </summary>
        public static string definitionsCheckLenOverFlow = "长度不能大于";

        /// <summary>
        /// 长度溢出检查
        /// </summary>
        public static string definitionsCheckLenUnderFlow = "长度不能小于";

        /// <summary>
        /// 长度固定检查
        /// </summary>
        public static string definitionsCheckLenIsFixed = "长度固定为";

        /// <summary>
        /// 取值范围溢出检查
        /// </summary>
        public static string definitionsCheckIntOverFlow = "值不能大于";

        /// <summary>
        /// 取值范围溢出检查
        /// </summary>
        public static string definitionsCheckIntUnderFlow = "值不能小于";

        /// <summary>
        /// 取值大小固定
        /// </summary>
        public static string definitionsCheckIntIsFixed = "值大小固定为";

        /// <summary>
        /// 不允须出现字母
        /// </summary>
        public static string definitionsCheckNotAllowLetter = "不允许出现字母";

        /// <summary>
        /// 不允许出现数字
        /// </summary>
        public static string definitionsCheckNotAllowNum = "不允许出现数字";

        /// <summary>
        /// 不允许出现下划线
        /// </summary>
        public static string definitionsCheckNotAllowUnderline = "不允许出现下划线";

        /// <summary>
        /// 必须以字母开头
        /// </summary>
        public static string definitionsCheckNotStartWithLetter = "必须以字母开头";

        /// <summary>
        /// 必须大写
        /// </summary>
        public static string definitionsCheckMustUpper = "必须大写";
    }
}
