/*
 * Exposes the three formula check result kinds as read-only static properties. Each getter reads
 * its title from CheckSysOption on every call, so callers get whatever that option currently
 * holds.
 */
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.StaticNames.FormulaCheck
{
    /// <summary>
    /// 公式校核结果类型的静态属性
    /// </summary>
    public static class FormulaCheckKindName
    {
        /// <summary>
        /// 错误类型
        /// </summary>
        public static string Error
        {
            get
            {
                return CheckSysOption.ErrorTitle;
            }
        }

        /// <summary>
        /// 警告类型
        /// </summary>
        public static string Warning
        {
            get
            {
                return CheckSysOption.WarningTitle;
            }
        }

        /// <summary>
        /// 提示类型
        /// </summary>
        public static string Hint
        {
            get
            {
                // The hint kind returns PromptTitle, so hint and prompt name the same kind here.
                return CheckSysOption.PromptTitle;
            }
        }
    }
}
