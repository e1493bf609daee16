/*
 * Declares the service-level side of data area merge, detach and comparison, working with task
 * ids, periods and data area codes or titles instead of field lists and table names.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 数据复制合并与剥离模块业务接口
    /// </summary>
    public interface IDataMergeNDetachService
    {
        /// <summary>
        /// 获取所有数据区域
        /// </summary>
        /// <returns></returns>
        List<DataAreaDefine> GetAllDataAreaDefines();

        /// <summary>
        /// Returns a bool for a title, while QueryDataAreaDefineByTitle returns the definition
        /// itself.
        /// </summary>
        bool CheckIsExistedDataAreaDefines(String dataAreaTitle);

        void DeactiveDataArea(DataAreaDefine mDataAreaDefine);

        DataAreaDefine QueryDataAreaDefineByTitle(String dataAreaTitle);

        DataAreaDefine QueryDataAreaDefineByCode(String dataAreaCode);

        IList<DetachedFormDefine> GetAllFormsWithRegions(int taskId);

        List<DuplicateDataDefine> GetAllFormDefineByType(int taskId, bool isFileType);

        IList<CodeNameSet> QueryFMDMDetailByDataAreaCode(Nep.IContext rolContext, int taskId, string dataAreaCode, string period);

        List<DuplicateDataDefine> DataAreaMerge(int taskId, string period, string originalDataArea, string targetDataArea, bool targetAreaIsNew);
        /// <summary>
        /// This overload takes the target as both a code and a title string.
        /// </summary>
        List<DuplicateDataDefine> DataAreaMerge(int taskId, string period, string originalDataArea, string targetDataAreaCode, string targetDataAreaString, bool targetAreaIsNew);
        void DuplicateDataMerge(int taskId, IList<IList<DuplicateDataDefine>> mDataRedundantDefines, string originalAreaCode, string targetAreaCode, string period, bool keepTreeStruct);
        /// <summary>
        /// This overload adds a list of DetachedFormDefine.
        /// </summary>
        void DuplicateDataMerge(int taskId, IList<IList<DuplicateDataDefine>> mDataRedundantDefines, IList<DetachedFormDefine> detachedFormDefines, string originalAreaCode, string targetAreaCode, string period, bool keepTreeStruct);
        List<DuplicateDataDefine> DataAreaDetach(int taskId, string period, IList<string> DWCODEList, string originalDataArea, string targetDataArea, IList<DetachedFormDefine> detachFormList, bool targetAreaIsNew);
        /// <summary>
        /// Both overloads take a code list and the forms to detach; this one adds a separate target
        /// title.
        /// </summary>
        List<DuplicateDataDefine> DataAreaDetach(int taskId, string period, IList<string> DWCODEList, string originalDataAreaCode, string targetDataAreaCode, string targetDataAreaTitle, IList<DetachedFormDefine> detachFormList, bool targetAreaIsNew);

        /// <summary>
        /// 数据复制合并与剥离 -- 数据比较
        /// </summary>
        List<DataAreaDiffDefine> DataAreaCompare(int taskId, string period, string DWCode, int formId, string originalDataAreaCode, string targetDataAreaCode);
        /// <summary>
        /// This overload takes a context and returns nothing, while the one above returns the
        /// differences for one unit code and one form.
        /// </summary>
        void DataAreaCompare(int taskId, Nep.IContext rolContext, string originalDataAreaCode, string targetDataAreaCode);
        /// <summary>
        /// Neither result getter takes comparison inputs, so what they return comes from state kept
        /// by the implementation. ClearCompareResult reports its outcome as a Boolean.
        /// </summary>
        List<DuplicateDataDefine> GetCompareResultsByType(DuplicateType dataType);
        List<DuplicateDataDefine> GetCompareResult();
        Boolean ClearCompareResult();
    }
}
