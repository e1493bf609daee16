namespace CaltaFen.ROL.Client.CFS.View.Controls
{
    /// <summary>
    /// MSplitContainer 收起的方向：Left 收起左侧的 Panel1，Right 收起右侧的 Panel2
    /// </summary>
    public enum splitterFangXiang
    {
        Left,
        Right
    }
}
