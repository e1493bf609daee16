namespace CaltaFen.Definitions
{
    /// <summary>
    /// 同步控制数据（CFSCtrlData.DataDeal）的数据处理方式；第一次提交没有给出它的成员。
    /// </summary>
    public enum DataDeal
    {
    }
}
