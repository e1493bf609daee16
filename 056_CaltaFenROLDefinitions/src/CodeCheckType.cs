using System;
namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 编码公式检查类型枚举
    /// </summary>
    [Flags]
    public enum CodeCheckType
    {
        /// <summary>
        /// 允许包含字母
        /// </summary>
        cc_AllowLetter = 0x1,
        /// <summary>
        /// 允许包含数字
        /// </summary>
        cc_AllowNumber = 0x2,
        /// <summary>
        /// 允许包含下划线
        /// </summary>
        cc_AllowUnderLine = 0x4,
        /// <summary>
        /// 必须以字母开头
        /// </summary>
        cc_StarWithLetter = 0x08,
        /// <summary>
        /// 忽略大小写
        /// </summary>
        cc_IgnoreCase = 0x10,
        /// <summary>
        /// 建议是大写 
        /// </summary>
        cc_UpperCase = 0x20
    }
}
