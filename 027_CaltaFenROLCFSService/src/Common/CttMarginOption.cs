using System.ComponentModel;

namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 往来抵销差额方式
    /// </summary>
    public enum CttMarginOption
    {
        /// <summary>
        /// 等额抵销
        /// </summary>
        [Description("相等抵销")]
        Equal = 0, 
        /// <summary>
        /// 抵销大值
        /// </summary>
        [Description("抵销大值")]
        LargeNum = 1, 
        /// <summary>
        /// 抵销小值
        /// </summary>
        [Description("抵销小值")]
        SmallNum = 2
    }
}
