using System.Collections.Generic;
using CaltaFen.ROL.Survey.Definition;

namespace CaltaFen.ROL.Survey.Topic
{
    /// <summary>
    /// 主要用来统计Olap实体
    /// </summary>
    public interface IMatrixChoice
    {
        /// <summary>
        /// 获取选项
        /// </summary>
        List<TopicOptionBase> OptionsX { get; set; }

        /// <summary>
        /// 获取选项
        /// </summary>
        List<TopicOptionBase> OptionsY { get; set; }

        /// <summary>
        /// 转置矩阵开关
        /// </summary>
        bool Transposed { get; set; }

        #region 实时点
        /// <summary>
        /// 获取维及维成员名
        /// </summary>
        /// <param name="rowOption">行选项</param>
        /// <param name="colOption">列选项</param>
        /// <returns></returns>
        string GetDimensionName(TopicOptionBase rowOption, TopicOptionBase colOption);
        /// <summary>
        /// 获取DataLinkID
        /// </summary>
        /// <param name="rowOption">行选项</param>
        /// <param name="colOption">列选项</param>
        /// <returns></returns>
        int GetDataLinkId(TopicOptionBase rowOption, TopicOptionBase colOption);
        #endregion
    }
}
