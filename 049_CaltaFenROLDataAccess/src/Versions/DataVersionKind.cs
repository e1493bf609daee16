namespace CaltaFen.ROL.DataAccess.Versions
{
    /// <summary>
    /// 版本类型；以整数值存入版本信息表，读取时按名称或数值解析。
    /// </summary>
    public enum DataVersionKind
    {
        /// <summary>
        /// 新建的版本
        /// </summary>
        NewVersion = 0
    }
}
