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
        /// create entity (GenerateServerXmlForUp)
        /// </summary>
        CreateEntity = 4,
        /// <summary>
        /// write rol (GenerateServerXmlForUp)
        /// </summary>
        WriteRol = 5,
    }
}
