using System;

namespace CaltaFen.ROL.Definitions.Formula.Variable
{
    /// <summary>
    /// Type of a formula variable. The codes are not contiguous; 0x01, 0x05 and 0x07 to 0x0D are
    /// unused, and Currency is 0x0E.
    /// </summary>
    public enum VariableType : byte
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        Void = 0x00,
       /// <summary>
       /// 字符串类型
       /// </summary>
        String = 0x02,
        /// <summary>
        /// 整数类型
        /// </summary>
        Int = 0x03,
        /// <summary>
        /// 布尔类型
        /// </summary>
        Bool = 0x04,
        /// <summary>
        /// 日期类型
        /// </summary>
        DateTime = 0x06,
        /// <summary>
        /// 金额类型
        /// </summary>
        Currency = 0x0E,
        /// <summary>
        /// 常量（新建公式变量的缺省类型）
        /// </summary>
        常量 = 0x01
    }
}
