namespace CaltaFen.ROL.DataAccess.Design
{
    /// <summary>
    /// 设计时数据表中的行
    /// </summary>
    public interface IDesignDataRow : IDataRow
    {
    }
}
