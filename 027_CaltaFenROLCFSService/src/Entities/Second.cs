namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 被一级投资单位投资、且自身有子单位的二级企业：InvestWorkPaperItems.ListSecond 以之为后续各表创建的索引
    /// </summary>
    [System.Serializable]
    public class Second
    {
    }
}
