using CaltaFen.ROL.Survey.Common;
using System.Collections.Generic;
using CaltaFen.ROL.Survey.Definition;

namespace CaltaFen.ROL.Survey.Topic
{
    /// <summary>
    /// 交叉分析
    /// </summary>
    public interface IAnalysisTopic : ITopicBase,ICtrlGroup,IXmlSerialize,ICtrl
    {
        /// <summary>
        /// Unlike IChoice, the options here are the extended TopicOptionBaseEx type. The cross
        /// direction is given by OptionType.
        /// </summary>
        List<TopicOptionBaseEx>  OptionsX { get; set; }
    }
    /// <summary>
    /// 操作类型
    /// </summary>
    public enum OptionType
    {
        /// <summary>
        /// 列交叉
        /// </summary>
        XOption,
        /// <summary>
        /// 行交叉
        /// </summary>
        YOption,
    }
}
