namespace CaltaFen.ROL.BasicBizServices.FieldFilter
{
    /// <summary>
    /// 指标过滤表的常量信息。
    /// </summary>
    internal sealed class DaoConst
    {
        /// <summary>
        /// 指标过滤表。
        /// </summary>
        internal const string TN_SYS_FILTERFIELD = "SYS_FILTERFIELD";

        /// <summary>
        /// 指标过滤表的 FF_TASKID 字段。
        /// </summary>
        internal const string FN_FF_TASKID = "FF_TASKID";

        /// <summary>
        /// 指标过滤表的 FF_PERIOD 字段。
        /// </summary>
        internal const string FN_FF_PERIOD = "FF_PERIOD";

        /// <summary>
        /// 指标过滤表的 FF_DATAAREA 字段。
        /// </summary>
        internal const string FN_FF_DATAAREA = "FF_DATAAREA";

        /// <summary>
        /// 指标过滤表的 FF_FIELDS 字段。
        /// </summary>
        internal const string FN_FF_FIELDS = "FF_FIELDS";

        /// <summary>
        /// 参数前缀。
        /// </summary>
        private const string PN_PREFIX = "PREFIX";

        /// <summary>
        /// 指标过滤表的 FF_TASKID 字段的参数名称。
        /// </summary>
        internal const string PN_FF_TASKID = PN_PREFIX + "TASKID";

        /// <summary>
        /// 指标过滤表的 FF_PERIOD 字段的参数名称。
        /// </summary>
        internal const string PN_FF_PERIOD = PN_PREFIX + "PERIOD";

        /// <summary>
        /// 指标过滤表的 FF_DATAAREA 字段的参数名称。
        /// </summary>
        internal const string PN_FF_DATAAREA = PN_PREFIX + "DATAAREA";

        /// <summary>
        /// 指标过滤表的 FF_FIELDS 字段的参数名称。
        /// </summary>
        internal const string PN_FF_FIELDS = PN_PREFIX + "FIELDS";
    }
}
