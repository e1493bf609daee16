using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// 合并报告操作类接口 
    /// </summary>
    public interface ISegmentRptQCItem
    {
        /// <summary>
        /// 新增报告质量控制项
        /// </summary>
        /// <param name="segmentRptQCItem"></param>
        /// <returns></returns>
        int InsertSegmentRptQC(SegmentRptQCItem segmentRptQCItem);

        /// <summary>
        /// 删除报告质量控制项
        /// </summary>
        /// <param name="segmentRptQCItemId"></param>
        void DeleteSegmentRptQCItem(int segmentRptQCItemId);

        /// <summary>
        /// 更新合并报告
        /// </summary>
        /// <param name="segmentRptQCItem"></param>
        /// <returns></returns>
        bool UpdateSegmentRpt(SegmentRptQCItem segmentRptQCItem);

        /// <summary>
        /// 交换两个报告项目的次序号
        /// </summary>
        /// <param name="segmentRptQCItemId1"></param>
        /// <param name="segmentRptQCItemId2"></param>
        void ExchangeSegmentRptQCItemOrder(int segmentRptQCItemId1, int segmentRptQCItemId2);

        /// <summary>
        /// 根据报告质量控制项ID获取报告质量控制项信息
        /// </summary>
        /// <param name="segmentRptQCItemId"></param>
        /// <returns></returns>
        SegmentRptQCItem GetSegmentRptItemInfoById(int segmentRptQCItemId);

        /// <summary>
        /// 根据主体ID，报告ID和报告质量控制项名称检查报告质量控制项是否存在
        /// </summary>
        /// <param name="segmentRptQCItem"></param>
        /// <returns></returns>
        bool CheckSegmentRptQCItemNameIsExist(SegmentRptQCItem segmentRptQCItem);

        /// <summary>
        /// 根据报告ID获取给个报告中的质控项
        /// </summary>
        /// <param name="segmentRptQCId"></param>
        /// <returns></returns>
        IList<SegmentRptQCItem> GetAllSegmentRptQCItemInSRQC(int segmentRptQCId);

        /// <summary>
        /// 根据主体分组报告ID获取所有质控项
        /// </summary>
        /// <param name="segmentRptId"></param>
        /// <returns></returns>
        IList<SegmentRptQCItem> GetAllSegmentRptQCItemInSR(int segmentRptId);
    }
}
