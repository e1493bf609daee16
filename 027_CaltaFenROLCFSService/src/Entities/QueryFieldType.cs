namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 查询字段类型
    /// </summary>
    public enum QueryFieldType : byte
    {
        /// <summary>
        /// 字段
        /// </summary>
        Field = 0,
        /// <summary>
        /// 自定义字段
        /// </summary>
        CustomField = 1,
    }
}
