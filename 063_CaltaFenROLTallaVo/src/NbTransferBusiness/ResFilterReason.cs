/*
 * Holds the fixed log titles and reason texts written when server-xml generation drops forms,
 * entities or fields. Texts with placeholders must get their arguments in the order their comments
 * give; too few arguments make string.Format throw FormatException.
 */
namespace CaltaFen.ROL.TallaVo.NbTransferBusiness
{
    /// <summary>
    /// 生成服务端xml时过滤表单、单位、指标的日志标题与原因。带 {n} 的按各处 string.Format / FormatWith 的参数顺序填写。
    /// </summary>
    public static class ResFilterReason
    {
        public const string CheckParam = "检查参数";
        /// <summary>{0}：用时</summary>
        public const string CheckParamFinished = "检查参数完成，用时{0}。";
        /// <summary>
        /// Titles for the three filtering stages, used for forms, entities and fields in turn.
        /// </summary>
        public const string FilterForm = "过滤表单";
        public const string FilterEntity = "过滤单位";
        public const string FilterField = "过滤指标";
        /// <summary>
        /// These three describe the whole form set being dropped and take no arguments.
        /// </summary>
        public const string FilterAllNbForm = "jio中的表单全部被过滤。";
        public const string FilterAllFormWhenNoFormInNb = "jio中没有表单，所有表单都被过滤。";
        public const string FilterAllFormWhenNoChooseFormInNb = "jio中没有选择表单，所有表单都被过滤。";
        /// <summary>{0}：表单代码，{1}：表单标题</summary>
        public const string FilterFormWhenNotExistInNb = "表单【{0}】{1}在jio中不存在，已过滤。";
        /// <summary>{0}：表单代码，{1}：表单标题</summary>
        public const string FilterFormWhenNotChooseOrExistInNb = "表单【{0}】{1}没有选择或在jio中不存在，已过滤。";
        /// <summary>{0}：jio表单代码</summary>
        public const string FilterNbFormWhenNotInRo = "jio表单【{0}】在系统中不存在，已过滤。";
        /// <summary>
        /// Takes no argument; it covers the case where no entity is left after filtering.
        /// </summary>
        public const string FilterEntityWithNoValidEntity = "没有有效的单位。";
        /// <summary>{0}：单位代码</summary>
        public const string FilterEntityForNotExist = "单位【{0}】在系统中不存在，已过滤。";
        /// <summary>{0}：单位代码</summary>
        public const string FilterEntityForNewEntity = "单位【{0}】是新增单位，已过滤。";
        /// <summary>{0}：单位代码</summary>
        public const string FilterEntityForNotChoosed = "单位【{0}】没有被选择，已过滤。";
        /// <summary>{0}：单位代码，{1}：单位名称</summary>
        public const string FilterEntityForNoWriteAuthority = "单位【{0}】{1}没有写权限，已过滤。";
        /// <summary>{0}：单位代码，{1}：单位名称</summary>
        public const string FilterEntityForUploaded = "单位【{0}】{1}已上报，已过滤。";
        /// <summary>{0}：单位代码，{1}：单位名称</summary>
        public const string FilterEntityForPartialUploaded = "单位【{0}】{1}已部分上报，已过滤。";
        /// <summary>{0}：指标全名，{1}：异常信息</summary>
        public const string FilterFieldByEx = "指标【{0}】处理时发生异常，已过滤：{1}";
        /// <summary>
        /// Has no placeholder, so the field's name is not put into this text.
        /// </summary>
        public const string FilterFieldForFmdmSq = "封面代码表的SQ指标不上传，已过滤。";
        /// <summary>{0}：指标ID，{1}：所属表代码</summary>
        public const string TempFieldFilter = "指标（ID：{0}）是表【{1}】的临时指标，已过滤。";
    }
}
