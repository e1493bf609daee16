namespace CaltaFen.ROL.UI.EntityTree
{
    /// <summary>
    /// 实体维护的编辑状态，以 int 存入 IEntityManageProvider.Mode（MSGEntityManageState.ModeString：0 无、1 编辑、2 新建）
    /// </summary>
    public enum MyMode
    {
        Current = 0,
        Update = 1,
        Insert = 2
    }
}
