namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// 实体视图查找（GatherParamsGetter.FindEntityView）的实体类别。
    /// </summary>
    public static class OperFormRight
    {
        /// <summary>
        /// 现实（非期间）实体：FindEntityView 中 1 以外的值，GatherMgr 查找任务实体视图时用的 0。
        /// </summary>
        public const int 現實 = 0;
    }
}
