namespace CaltaFen.ROL.CFS.Service.Common
{
    using System.ComponentModel;

    /// <summary>
    /// 数据产生类型
    /// </summary>
    public enum ProduceType
    {
        /// <summary>
        /// 自动
        /// </summary>
        [Description("自动")]
        auto,

        /// <summary>
        /// 手动
        /// </summary>
        [Description("手动")]
        manual,

        /// <summary>
        /// 输入
        /// </summary>
        [Description("输入")]
        input,

        /// <summary>
        /// 补录
        /// </summary>
        [Description("补录")]
        amended
    }
}
