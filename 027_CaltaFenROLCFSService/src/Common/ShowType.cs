namespace CaltaFen.ROL.CFS.Service.Common
{
    using System.ComponentModel;

    /// <summary>
    /// 规则描述类型
    /// </summary>
    public enum ShowType
    {
        /// <summary>
        /// 期末数
        /// </summary>
        [Description("期末数")]
        EndMoney,

        /// <summary>
        /// 抵销数（本级用：展示项）
        /// </summary>
        [Description("抵销数（含二级单位内）")]
        CttMoneyIn,

        /// <summary>
        /// 抵销数（本级用：分部项）
        /// </summary>
        [Description("抵销数（二级单位间）")]
        CttMoneyOut,

        /// <summary>
        /// 合并数（本级用：展示项）
        /// </summary>
        [Description("合并数")]
        CldMoney,

        /// <summary>
        /// 抵销数（上级用：展示项）
        /// </summary>
        [Description("抵销数")]
        CttMoney
    }
}
