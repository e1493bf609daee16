using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// Checks consolidation parameters against a related task. Results are not returned by
    /// CheckCfsParas itself; they are read afterwards through GetParaCheckInfo, and CancelCheck
    /// stops the running check. checkType is a plain int, so the meaning of each value is decided
    /// by the implementation.
    /// </summary>
    public interface IParaCheck
    {
        /// <summary>
        /// 校验
        /// </summary>
        /// <param name="treeNodes"></param>
        /// <param name="relativeTask"></param>
        /// <param name="checkItems"></param>
        /// <param name="companyCheckItems"></param>
        /// <param name="compBaseArgs"></param>
        /// <param name="checkType"></param>
        void CheckCfsParas(List<CfsParaTreeNode> treeNodes, RelativeTask relativeTask,
            List<CfsParaCheckItem> checkItems,
            List<CfsCompanyCheckItem> companyCheckItems, List<BaseArgs> compBaseArgs, int checkType);

        /// <summary>
        /// 获取合并参数校验信息
        /// </summary>
        /// <returns></returns>
        CfsParaCheckResultInfo[] GetParaCheckInfo();

        /// <summary>
        ///  取消校验线程
        /// </summary>
        void CancelCheck();

        /// <summary>
        /// 获取授权覆盖期间
        /// </summary>
        /// <returns></returns>
        List<DataAreaDefine> GetDataAreas();


    }
}
