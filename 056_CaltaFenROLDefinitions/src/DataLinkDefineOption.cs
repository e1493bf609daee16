namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 按字段查数据链接（IRunTimeViewController.GetDataLinkByField）时的任务范围。
    /// </summary>
    public static class DataLinkDefineOption
    {
        /// <summary>
        /// 所有任务的数据链接：任务ID为 0 时按全部任务的表单查找。
        /// </summary>
        public const int All = 0;
    }
}
