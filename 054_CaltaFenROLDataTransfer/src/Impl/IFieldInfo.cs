namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// 代表一个字段信息
    /// </summary>
    public interface IFieldInfo
    {
        /// <summary>
        /// 字段代码
        /// </summary>
        string FieldCode { get; }

        /// <summary>
        /// 父表代码
        /// </summary>
        string ParentCode { get; }

        /// <summary>
        /// 字段全称
        /// </summary>
        string FieldFullName { get; }

        /// <summary>
        /// 父表字段全称
        /// </summary>
        string RelationFieldFullName { get; }

        /// <summary>
        /// 是否有关联
        /// </summary>
        bool HasRelation { get; set; }

        /// <summary>
        /// 过滤原因
        /// </summary>
        string FilterReason { get; set; } 
    } 
}
