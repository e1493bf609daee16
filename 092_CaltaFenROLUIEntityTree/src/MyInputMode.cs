namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 实体维护的录入方式，以 int 存入 IEntityManageProvider.InputMode；未设置（0）时为单例录入
    /// </summary>
    public enum MyInputMode
    {
        Single = 0,
        Grid = 1
    }
}
