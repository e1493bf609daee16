namespace CaltaFen.Library.UIClient.TreeControlEx
{
    /// <summary>
    /// 取主键为 nodeKey 的节点从根起的主键路径（不含它自己）
    /// </summary>
    public delegate string[] DelegateOnGetFilterNodePath(string nodeKey);
}
