namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 单位的基础参数：IParaCheck.CheckCfsParas 按单位逐个传入（内容由实现方定）
    /// </summary>
    [System.Serializable]
    public class BaseArgs
    {
    }
}
