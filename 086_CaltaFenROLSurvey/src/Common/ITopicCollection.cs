using System.Collections.Generic;

namespace CaltaFen.ROL.Survey.Common
{
    /// <summary>
    /// 一组试题，按显示顺序排列
    /// </summary>
    public interface ITopicCollection
    {
        /// <summary>
        /// 试题数
        /// </summary>
        int Count { get; }

        /// <summary>
        /// 按显示顺序的全部试题
        /// </summary>
        List<ITopicBase> QueryAllTopic();

        /// <summary>
        /// 按Id查找试题，没有时返回null
        /// </summary>
        ITopicBase QueryTopicById(int id);

        /// <summary>
        /// 按题号查找试题（标签没有题号），没有时返回null
        /// </summary>
        ITopicBase QueryTopicByTopicNO(string topicNO);
    }
}
