namespace CaltaFen.ROL.DataAccess.Design
{
    /// <summary>
    /// 设计时实体表中新建的空行（尚未写入数据库）
    /// </summary>
    public interface IDesignEntityEmptyRow : IDesignDataRow
    {
    }
}
