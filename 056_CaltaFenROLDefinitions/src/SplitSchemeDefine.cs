namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 分发方案定义
    /// </summary>
    public class SplitSchemeDefine : ISplitSchemeDefine
    {
        /// <summary>
        /// 方案标识
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 分发方案编码
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 分发方案选项
        /// </summary>
        public byte[] Options { get; set; }

        /// <summary>
        /// 任务标识
        /// </summary>
        public int TaskId { get; set; }
    }
}
