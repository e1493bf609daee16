namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 合并参数导入的一条消息：IParaHandler.GetImportMessage 在导入进行中返回已得的消息
    /// </summary>
    [System.Serializable]
    public class CfsParaHandlerResultInfo
    {
    }
}
