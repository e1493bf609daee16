using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{   /// <summary>
    /// 分部报告的接口
    /// </summary>
    public interface ISegmentRptQC
    {
        /// <summary>
        /// 插入分部报告信息
        /// </summary>
        /// <param name="segmentRptQC">SegmentRptQC</param>
        /// <returns>插入行的编码</returns>
        int InsertSegmentRptQC(SegmentRptQC segmentRptQC);

        /// <summary>
        /// 删除分部报告信息
        /// </summary>
        /// <param name="segmentRptQCId">分部报告编码</param>
        void DeleteSegmentRptQC(int segmentRptQCId);

        /// <summary>
        /// 修改分部报告信息
        /// </summary>
        /// <param name="segmentRptQC">SegmentRptQC</param>
        void UpdateSegmentRptQC(SegmentRptQC segmentRptQC);

        /// <summary>
        /// 交换执行顺序
        /// </summary>
        /// <param name="segmentRptQCId1">SegmentRptQC1</param>
        /// <param name="segmentRptQCId2">SegmentRptQC2</param>
        void ExchangeSegmentRptQCOrder(int segmentRptQCId1, int segmentRptQCId2);

        /// <summary>
        /// 通过ID获取一个SegmentRptQC
        /// </summary>
        /// <param name="segmentRptQCId"></param>
        /// <returns></returns>
        SegmentRptQC GetSegmentRptInfoById(int segmentRptQCId);

        /// <summary>
        /// 检查是否已存在
        /// </summary>
        /// <param name="segmentRptQC">SegmentRptQC</param>
        /// <returns>如果存在返回True,否则返回False</returns>
        bool CheckSegmentRptQCNameIsExist(SegmentRptQC segmentRptQC);

        /// <summary>
        /// 获取所有的SegmentRptQC
        /// </summary>
        /// <returns>所有的SegmentRptQC</returns>
        IList<SegmentRptQC> GetAllSegmentRptQCInSR(int segmentRptId);
    }
}
