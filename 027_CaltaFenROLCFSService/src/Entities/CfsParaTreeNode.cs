namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 合并参数树的一个节点：IParaCheck.CheckCfsParas 校验、IParaHandler.ImportCfsParaToDataBase 导入的就是这些节点（两接口的调用方尚未随首个提交到来，节点的内容由它们定）
    /// </summary>
    [System.Serializable]
    public class CfsParaTreeNode
    {
    }
}
