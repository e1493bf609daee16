namespace CaltaFen.ROL.Survey.Statistical
{
    /// <summary>
    /// 针对数字量统计接口
    /// </summary>
    public interface IDigtalBase
    {
        /// <summary>
        /// 题目内容名称
        /// </summary>
        string Title { get; set; }
    }
}
