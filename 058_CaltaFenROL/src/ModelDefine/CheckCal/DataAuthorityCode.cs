namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    /// <summary>
    /// CheckCalInfo.FilterEntitys 给实体标的权限值（AuthorityOfDataDic 的分组键）。
    /// </summary>
    public static class DataAuthorityCode
    {
        /// <summary>有权限</summary>
        public const int CanWrite = 1;

        /// <summary>没权限</summary>
        public const int None = -1;
    }
}
