namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 带所在表信息的指标定义
    /// </summary>
    public class FieldDefineEX : FieldDefine
    {
        /// <summary>
        /// 所在表的代码
        /// </summary>
        public string OwnerFormCode { get; set; }

        /// <summary>
        /// 所在表的标识
        /// </summary>
        public int OwnerFormID { get; set; }
    }
}
