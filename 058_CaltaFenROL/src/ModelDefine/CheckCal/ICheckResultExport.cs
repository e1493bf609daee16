/*
 * Declares HTML export of check results, each keyed by a check id. There are versions for the
 * whole check, its statistics, one or many entities, one form and one formula. The statistics and
 * entity versions also return base info or an error manager through out parameters. Two helpers
 * take HTML strings: one picks the currently shown page, the other sets the width of the error or
 * warning divs.
 */
using System;
using CaltaFen.ROL.FmlCheck;

namespace CaltaFen.ROL.ModelDefine.CheckCal
{
    public interface ICheckResultExport
    {
        /// <summary>
        /// 获取导出结果的HTML代码
        /// </summary>
        string GetDivHtmlByCheckId(Guid checkId,bool isShowStatistic);

        /// <summary>
        /// 获取导出概览结果的HTML代码
        /// </summary>
        string GetDivHtmlStatisticInfoByCheckId(Guid checkId,out ICheckBaseInfo checkBaseInfo);

        /// <summary>
        /// 获取导出单个实体的结果集
        /// </summary>
        string GetDivHtmlEntityInfo(Guid checkId, string entityKey,out IEntityErrorManager entityErrorManager);

        /// <summary>
        /// 获取导出多个实体的结果集
        /// </summary>
        string GetDivHtmlEntityInfo(Guid checkId, string[] entityKey, out IEntityErrorManager entityErrorManager);
        /// <summary>
        /// 获取导出单张报表的结果集
        /// </summary>
        string GetDivHtmlFormInfo(Guid checkId,int formId);
        /// <summary>
        /// 获取导出单条公式的结果集
        /// </summary>
        string GetDivHtmlFormulaInfo(Guid checkId, int formulaId);

        /// <summary>
        /// 获取当前页面的Div
        /// </summary>
        string GetDivHtmlByCurrentShowPage(string html);

        /// <summary>
        /// 设置错误信息或警告信息的Div的宽度
        /// </summary>
        string SetDivWidth(int width,string html);
    }
}
