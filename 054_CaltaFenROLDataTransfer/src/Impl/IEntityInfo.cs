namespace CaltaFen.ROL.DataTransfer.Impl
{
    /// <summary>
    /// 代表一个实体信息
    /// </summary>
    public interface IEntityInfo
    {
        /// <summary>
        /// 单位主键
        /// </summary>
        string DWZDM { get; } 
    }
}
