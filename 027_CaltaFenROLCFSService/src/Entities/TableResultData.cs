namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 合并一级底稿表：InvestWorkPaperItems.TabLevel1
    /// </summary>
    [System.Serializable]
    public class TableResultData
    {
    }
}
