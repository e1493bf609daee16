namespace CaltaFen.ROL.DataAccess.Design
{
    /// <summary>
    /// 设计时的数据辅助工具：在设计时的定义上提供与运行时相同的数据辅助功能
    /// </summary>
    public interface IDesignDataAssist : IDataAssist
    {
    }
}
