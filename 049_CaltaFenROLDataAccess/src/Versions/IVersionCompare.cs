/*
 * Declares the contract for comparing stored values across versions, with two overloads for each
 * of four comparison scopes: one form, several forms, a list of field definitions, or a list of
 * data links. In the first group, a single period is compared across a list of version ids. In the
 * second group, one version id is compared across a list of periods. Every method also takes a
 * task id, an entity key, a data area and an IContext.
 */
using System.Collections.Generic;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess.Versions
{
    /// <summary>
    /// Form and data-link comparisons return DataLinkVersionValues, field comparisons return
    /// FieldVersionValues, and the several-forms overloads wrap the results in a dictionary with
    /// int keys.
    /// </summary>
    public interface IVersionCompare
    {
        /// <summary>
        /// 单表单比较
        /// </summary>
        List<DataLinkVersionValues> CompareVersionByForm(int taskId, string entityKey, string period, string dataArea, int formId, List<int> versionIds, IContext context);

        /// <summary>
        /// 多表单比较
        /// </summary>
        Dictionary<int, List<DataLinkVersionValues>> CompareVersionByForms(int taskId, string entityKey, string period, string dataArea, List<int> formIds, List<int> versionIds, IContext context);

        /// <summary>
        /// 按指标比较
        /// </summary>
        List<FieldVersionValues> CompareVersionByField(int taskId, string entityKey, string period, string dataArea, List<FieldDefine> fieldDefines, List<int> versionIds, IContext context);

        /// <summary>
        /// 按数据链接比较
        /// </summary>
        List<DataLinkVersionValues> CompareVersionByDataLink(int taskId, string entityKey, string period, string dataArea, List<DataLinkDefine> dataLinks, List<int> versionIds, IContext context);




        /// <summary>
        /// 单表单比较
        /// </summary>
        List<DataLinkVersionValues> CompareVersionByForm(int taskId, string entityKey, List<string> periodList, string dataArea, int formId, int versionId, IContext context);

        /// <summary>
        /// 多表单比较
        /// </summary>
        Dictionary<int, List<DataLinkVersionValues>> CompareVersionByForms(int taskId, string entityKey, List<string> periodList, string dataArea, List<int> formIds, int versionId, IContext context);

        /// <summary>
        /// 按指标比较
        /// </summary>
        List<FieldVersionValues> CompareVersionByField(int taskId, string entityKey, List<string> periodList, string dataArea, List<FieldDefine> fieldDefines, int versionId, IContext context);

        /// <summary>
        /// 按数据链接比较
        /// </summary>
        List<DataLinkVersionValues> CompareVersionByDataLink(int taskId, string entityKey, List<string> periodList, string dataArea, List<DataLinkDefine> dataLinks, int versionId, IContext context);
    }
}
