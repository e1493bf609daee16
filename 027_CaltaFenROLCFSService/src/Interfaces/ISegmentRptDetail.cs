using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// CRUD and ordering for segment report detail items. The overload of
    /// GetAllSegmentRptDetailInOneSys that takes a subject list checks the details against those
    /// subjects for completeness. The overload without it only lists the details.
    /// </summary>
    public interface ISegmentRptDetail
    {
    
        /// <summary>
        /// 插入分部报告细目
        /// </summary>
        /// <param name="segmentRptDetail">SegmentRptDetail</param>
        /// <returns>插入行的编码</returns>
        int InsertSegmentRptDetail(SegmentRptDetail segmentRptDetail);

        /// <summary>
        /// 删除分部报告细目
        /// </summary>
        /// <param name="segmentRptDetailId">分部报告细目编码</param>
        void DeleteSegmentRptDetail(int segmentRptDetailId);

        /// <summary>
        /// 修改分部报告细目
        /// </summary>
        /// <param name="segmentRptDetail">SegmentRptDetail</param>
        void UpdateSegmentRptDetail(SegmentRptDetail segmentRptDetail);

        /// <summary>
        /// 交换执行顺序
        /// </summary>
        /// <param name="segmentRptDetailId1">SegmentRptDetail1</param>
        /// <param name="segmentRptDetailId2">SegmentRptDetail2</param>
        void ExchangeSegmentRptDetailOrder(int segmentRptDetailId1, int segmentRptDetailId2);

        /// <summary>
        /// 通过ID获取一个SegmentRptDetail
        /// </summary>
        /// <param name="segmentRptDetailId">segmentRptDetailId</param>
        /// <returns></returns>
        SegmentRptDetail GetSegmentRptDetailInfoById(int segmentRptDetailId);

        /// <summary>
        /// 检查是否已存在
        /// </summary>
        /// <param name="segmentRptDetail">SegmentRptDetail</param>
        /// <returns>如果存在返回True,否则返回False</returns>
        bool CheckSegmentRptDetailNameIsExist(SegmentRptDetail segmentRptDetail);

        /// <summary>
        /// 获取所有的SegmentRptDetail
        /// </summary>
        /// <returns>所有的SegmentRptDetail</returns>
        IList<SegmentRptDetail> GetAllSegmentRptDetailInOneSys(int segmentRptId);

        /// <summary>
        /// 通过科目校验完整性
        /// </summary>
        /// <param name="segmentRptId"></param>
        /// <param name="subjects"></param>
        /// <returns></returns>
        IList<SegmentRptDetail> GetAllSegmentRptDetailInOneSys(int segmentRptId, List<Subject> subjects);
    }
}
