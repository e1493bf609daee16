namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务的拓展信息
    /// </summary>
    public class TaskExtensionDetail
    {
        /// <summary>
        /// 实体校验类
        /// </summary>
        public const string EntityCheckNodeName = "EntityCheck";

        /// <summary>
        /// 决算任务类
        /// </summary>
        public const string FinalAccountNodeName = "FinalAccount";

        /// <summary>
        /// 实体检查报告结构
        /// </summary>
        public EntityCheckDefine EntityCheck { get; set; }

        /// <summary>
        /// 决算审核流程任务
        /// </summary>
        public FinalAccountFlow FinalAccount { get; set; }
    }
}
