namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    ///  符号常量类
    /// </summary>
    public class SignConst
    {
        /// <summary>
        /// ：
        /// </summary>
        public const string STR_COLON = ":";
        /// <summary>
        /// ,
        /// </summary>
        public const string STR_COMMA = ",";
        /// <summary>
        /// (
        /// </summary>
        public const string STR_LEFTBRACKET = "(";
        /// <summary>
        /// )
        /// </summary>
        public const string STR_RIGHTBRACKET = ")";
        /// <summary>
        /// =
        /// </summary>
        public const string STR_EQUAL = "=";
        /// <summary>
        /// !=
        /// </summary>
        public const string STR_NOTEQUAL = "!=";
        /// <summary>
        /// *
        /// </summary>
        public const string STR_STAR = "*";
        /// <summary>
        /// 1
        /// </summary>
        public const string STR_ONE = "1";
        /// <summary>
        /// 0
        /// </summary>
        public const string STR_ZERO = "0";
    }
}
