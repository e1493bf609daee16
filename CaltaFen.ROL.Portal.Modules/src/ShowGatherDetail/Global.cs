namespace CaltaFen.ROL.Portal.Modules.ShowGatherDetail
{
    /// <summary>
    /// 汇总明细的公共定义
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// 取数参照
        /// </summary>
        public enum RefType
        {
            /// <summary>
            /// 录入前（节点汇总）
            /// </summary>
            BeforeInputStep,

            /// <summary>
            /// 期初
            /// </summary>
            PeriodBegin
        }
    }
}
