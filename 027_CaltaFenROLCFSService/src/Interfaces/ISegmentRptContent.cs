using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Entities;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// 分部报告稿纸的接口
    /// </summary>
    public interface ISegmentRptContent
    {
        
        /// <summary>
        /// 单个插入分部报告稿纸信息
        /// </summary>
        /// <param name="segmentRptContent">SegmentRptContent</param>
        /// <returns>插入行的编码</returns>
        int InsertSegmentRptContent(SegmentRptContent segmentRptContent);

        /// <summary>
        /// 批量插入分部报告稿纸信息
        /// </summary>
        /// <param name="segmentRptContents">SegmentRptContent</param>
        /// <returns>插入行的编码</returns>
        int InsertSegmentRptContents(IList<SegmentRptContent> segmentRptContents);

        /// <summary>
        /// 删除分部报告稿纸信息
        /// </summary>
        /// <param name="segmentRptContentId">分部报告稿纸编码</param>
        void DeleteSegmentRptContent(int segmentRptContentId);

        /// <summary>
        /// 修改分部报告稿纸信息
        /// </summary>
        /// <param name="segmentRptContent">SegmentRptContent</param>
        void UpdateSegmentRptContent(SegmentRptContent segmentRptContent);

        /// <summary>
        /// 通过Id获取信息
        /// </summary>
        /// <param name="segmentRptContentId">segmentRptContentId</param>
        /// <returns>SegmentRptContent</returns>
        SegmentRptContent GetSegmentRptContentInfoById(int segmentRptContentId);

        /// <summary>
        /// 获取所有的SegmentRptContent，
        /// </summary>
        /// <returns>所有的SegmentRptContent</returns>
        IList<SegmentRptContent> GetAllSegmentRptContentInOneSR(int segmentRptId);
    }

}
