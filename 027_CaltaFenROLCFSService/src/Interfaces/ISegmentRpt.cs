using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;


namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// 分部报告的接口
    /// </summary>
    public interface ISegmentRpt
    {
        /// <summary>
        /// 插入分部报告信息
        /// </summary>
        /// <param name="segmentRpt">SegmentRpt</param>
        /// <returns>插入行的编码</returns>
        int InsertSegmentRpt(SegmentRpt segmentRpt);

        /// <summary>
        /// 删除分部报告信息
        /// </summary>
        /// <param name="segmentRptId">分部报告编码</param>
        void DeleteSegmentRpt(int segmentRptId);

        /// <summary>
        /// 修改分部报告信息
        /// </summary>
        /// <param name="segmentRpt">SegmentRpt</param>
        void UpdateSegmentRpt(SegmentRpt segmentRpt);

        /// <summary>
        /// 交换执行顺序
        /// </summary>
        /// <param name="segmentRptId1">SegmentRpt1</param>
        /// <param name="segmentRptId2">SegmentRpt2</param>
        void ExchangeSegmentRptOrder(int segmentRptId1, int segmentRptId2);

        /// <summary>
        /// 通过ID获取一个SegmentRpt
        /// </summary>
        /// <param name="segmentRptId"></param>
        /// <returns></returns>
        SegmentRpt GetSegmentRptInfoById(int segmentRptId);

        /// <summary>
        /// 检查是否已存在
        /// </summary>
        /// <param name="segmentRpt">SegmentRpt</param>
        /// <returns>如果存在返回True,否则返回False</returns>
        bool CheckSegmentRptNameIsExist(SegmentRpt segmentRpt);

        /// <summary>
        /// 获取所有的SegmentRpt
        /// </summary>
        /// <returns>所有的SegmentRpt包含细目</returns>
        IList<SegmentRpt> GetAllSegmentRptInOneSys(int sysId);


        /// <summary>
        /// 获取想见的SegmentRpt列表不包含细目
        /// </summary>
        /// <param name="sysId"></param>
        /// <returns></returns>
        IList<SegmentRpt> GetAllSegmentRptBySysIdNoDetail(int sysId);
    }
}
