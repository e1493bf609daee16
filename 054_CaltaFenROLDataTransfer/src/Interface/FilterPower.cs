namespace CaltaFen.ROL.DataTransfer.Interface
{
    /// <summary>
    /// 过滤权限
    /// </summary>
    public enum FilterPower : byte
    {
        /// <summary>
        /// 无权限
        /// </summary>
        None = 0,
        /// <summary>
        /// 读
        /// </summary>
        Read = 1,
        /// <summary>
        /// 写
        /// </summary>
        Write = 2,
        /// <summary>
        /// 新建
        /// </summary>
        New = 3,
        /// <summary>
        /// Create entity: the value GenerateServerXmlForUp.DealNotExistEntitys uses.
        /// </summary>
        CreateEntity = 4,
        /// <summary>
        /// Write rol: the value GenerateServerXmlForUp.FilterEntityByAuthority uses.
        /// </summary>
        WriteRol = 5,
    }
}
