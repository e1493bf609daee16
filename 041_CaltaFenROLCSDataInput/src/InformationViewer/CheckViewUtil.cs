/*
 * Maps a CheckViewEnum value to the window title and the grid column headers for an audit-result
 * view or a formula view. Both lookups are static. Any value outside the three handled cases gets
 * an empty title or an empty list.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.CS.DataInput.InformationViewer
{
    /// <summary>
    /// 公式审核工具类
    /// </summary>
    public class CheckViewUtil
    {
        /// <summary>
        /// 列标题
        /// </summary>
        private static readonly List<string> CheckColTitles = new List<string>()
            { "序号", "审核结果", "出错说明", "出错说明概览" };

        /// <summary>
        /// 公式查看列
        /// </summary>
        private static readonly List<string> FmlViewColTitles = new List<string>()
            { "序号", "公式说明" };

        /// <summary>
        /// 任务公式查看表单标题
        /// </summary>
        private const string TaskCheckFormTitle = "所有表单审核结果";

        /// <summary>
        /// 公式查看表单标题
        /// </summary>
        private const string FormCheckFormTitle = "当前表单审核结果";

        /// <summary>
        /// 公式查看表单标题
        /// </summary>
        private const string FmlViewFormTitle = "当前单元格相关公式";

        /// <summary>
        /// 获取表单标题
        /// </summary>
        /// <param name="viewEnum">查看枚举</param>
        /// <returns>表单标题</returns>
        public static string GetFormTitle(CheckViewEnum viewEnum)
        {
            switch (viewEnum)
            {
                case CheckViewEnum.TaskCheck:
                    return TaskCheckFormTitle;
                case CheckViewEnum.FormCheck:
                    return FormCheckFormTitle;
                case CheckViewEnum.FmlView:
                    return FmlViewFormTitle;
            }
            // Reached by any enum value without a case, so callers get an empty title rather than
            // an exception.
            return string.Empty;
        }

        /// <summary>
        /// 获取列标题
        /// </summary>
        /// <param name="viewEnum">查看枚举</param>
        /// <returns>列标题</returns>
        public static List<string> GetColTitles(CheckViewEnum viewEnum)
        {
            switch (viewEnum)
            {
                case CheckViewEnum.TaskCheck:
                // TaskCheck falls through to FormCheck, so both views get the same four columns.
                case CheckViewEnum.FormCheck:
                    // The shared static list itself is returned, so a caller that modifies it
                    // changes the columns that every later call returns.
                    return CheckColTitles;
                case CheckViewEnum.FmlView:
                    return FmlViewColTitles;
            }
            // A new empty list is made on each call, so changes to it affect nothing else.
            return new List<string>();
        }
    }
}
