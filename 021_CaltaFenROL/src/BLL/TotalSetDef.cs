namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 数据录入浮动区域的汇总设置，按用户、表单、区域存入个人配置（序列化保存）。
    /// </summary>
    public class TotalSetDef
    {
        /// <summary>
        /// 汇总字段代码，以 ';' 分隔
        /// </summary>
        public string FloadTotalCode { get; set; }

        /// <summary>
        /// 汇总级次，以 ',' 分隔
        /// </summary>
        public string FloadGrade { get; set; }

        /// <summary>
        /// 是否只显示汇总数
        /// </summary>
        public bool IsOnlySum { get; set; }

        /// <summary>
        /// 是否汇总
        /// </summary>
        public bool IsTotal { get; set; }
    }
}
