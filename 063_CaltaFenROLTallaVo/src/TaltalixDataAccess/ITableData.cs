namespace CaltaFen.ROL.TallaVo.TaltalixDataAccess
{
    /// <summary>
    /// 从表中读出的一条记录（方案、任务等）；ITableDataFactory 据读取器创建，使用方转换为具体类型
    /// </summary>
    public interface ITableData
    {
    }
}
