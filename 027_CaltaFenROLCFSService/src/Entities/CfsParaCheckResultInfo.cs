namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 合并参数校验的一条结果：IParaCheck.GetParaCheckInfo 在校验进行中返回已得的结果
    /// </summary>
    [System.Serializable]
    public class CfsParaCheckResultInfo
    {
    }
}
