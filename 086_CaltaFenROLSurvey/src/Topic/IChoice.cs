/*
 * Contract for choice topics: the option list plus, for each option, a dimension name and a data
 * link id.
 */
using System.Collections.Generic;
using CaltaFen.ROL.Survey.Definition;

namespace CaltaFen.ROL.Survey.Topic
{
    /// <summary>
    /// 主要用来统计OLAP实体
    /// </summary>
    public interface IChoice
    {
        /// <summary>
        /// 取得所有选项
        /// </summary>
        List<MultiChoiceDefine> OptionsX { get; set; }

        #region 实时点
        string GetDimensionName(MultiChoiceDefine optionBase);

        /// <summary>
        /// This overload also returns a second dimension name through otherDim.
        /// </summary>
        string GetDimensionName(MultiChoiceDefine optionBase, out string otherDim);
 
        int GetDataLinkId(MultiChoiceDefine optionBase);

        /// <summary>
        /// This overload also returns a second data link id through otherDataLink.
        /// </summary>
        int GetDataLinkId(MultiChoiceDefine optionBase, out int otherDataLink);
        #endregion
    }
}
