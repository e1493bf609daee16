namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 科目特征：InvestWorkPaperItems.Ivt_Key 按科目保存
    /// </summary>
    [System.Serializable]
    public class TableKey
    {
    }
}
