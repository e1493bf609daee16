namespace CaltaFen.ROL.Survey.Common
{
    /// <summary>
    /// 题目组
    /// </summary>
    public interface ITopicGroup : ICtrl
    {
        /// <summary>
        /// 题目组编号
        /// </summary>
        int Id { get; set; }

        /// <summary>
        /// 父节点键
        /// </summary>
        string ParentKey { get; set; }

        /// <summary>
        /// 根题目列表
        /// </summary>
        ITopicCollection Topics { get;  }
    }
}
