using System.Data;

namespace CaltaFen.ROL.Survey.DAO
{
    /// <summary>
    /// The returned table holds one period's samples for both the independent and the dependent
    /// topic. All three ids are passed as strings.
    /// </summary>
    interface ITopicCrossAnalysisDao
    {
        /// <summary>
        /// 查询当前主题自变量以及因变量内容。
        /// </summary>
        /// <param name="period">时期Id</param>
        /// <param name="topicIndependent">自变量资料Id</param>
        /// <param name="topicDependent">因变量资料Id</param>
        /// <returns></returns>
        DataTable QueryTopicSpecimen(string period, string topicIndependent, string topicDependent);
    }
}
