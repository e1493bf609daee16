/*
 * Describes an analysis range: the unit list, the unit tree's data-area code and title, the period
 * and its title, and the task id, plus a printable unit text and CopyData to take values from
 * another range.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.UI.DataInput.Analysis
{
    public interface IAnalysisRange
    {
        /// <summary>
        /// 机构范围
        /// </summary>
        List<string> DwRange 
        { get; set; }

        /// <summary>
        /// 机构树的区域编码
        /// </summary>
        string DataAreaCode 
        { get; }

        /// <summary>
        /// 机构树的区域标题
        /// </summary>
        string DataAreaTitle 
        { get; }

        string GetDwPrint();

        string Period 
        { get; }

        string PeriodTitle 
        { get; }

        void CopyData(IAnalysisRange range);

        int TaskId 
        { get; }
    }
}
