namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 工具栏按消息中的 int 录入方式比较所用的值：Input 为单例录入，Multi 为表格（批量）录入
    /// </summary>
    public static class EntityInputMode
    {
        public const int Input = (int)MyInputMode.Single;
        public const int Multi = (int)MyInputMode.Grid;
    }
}
