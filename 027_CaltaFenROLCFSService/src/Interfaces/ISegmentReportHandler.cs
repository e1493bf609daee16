using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.CFS.Service.Interfaces
{
    /// <summary>
    /// Segment report handler. It inherits IRecordsDao, so the session, IsMoneyReverse and the
    /// record readers are shared with it. Report calls are keyed by task id, period, data area,
    /// dwzdm, company version id and segment report id. Save, exists and the three getters must all
    /// be passed the same key, or they will address different stored reports. The new, history and
    /// current getters each return string arrays. GridDataToBase64 encodes a report's grid as
    /// Base64, and GridDataConvertToStr gives a plain string form. Keep the two apart when reading
    /// stored grids. SessionClear(int) clears session data for one segment, while the inherited
    /// parameterless SessionClear clears the whole session. GetSegmentCompany returns a nested
    /// dictionary of company codes limiting which companies a report covers.
    /// </summary>
    public interface ISegmentReportHandler : IRecordsDao
    {
        /// <summary>
        /// 保存分部报表
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="dwzdm"></param>
        /// <param name="companyVersionId"></param>
        /// <param name="segmentReportId"></param>
        /// <param name="gridStr"></param>
        /// <param name="updateType"></param>
        /// <param name="girdGuid"></param>
        /// <returns></returns>
        bool SaveSegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId,
            int segmentReportId, string gridStr, int updateType, string girdGuid);

        /// <summary>
        /// 检查是否
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="dwzdm"></param>
        /// <param name="companyVersionId"></param>
        /// <param name="segmentReportId"></param>
        /// <returns></returns>
        bool IsExistSegmentReport(int taskId, string period, string dataArea, string dwzdm,
            int companyVersionId, int segmentReportId);


        /// <summary>
        /// 
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="dwzdm"></param>
        /// <param name="companyVersionId"></param>
        /// <param name="segmentReportId"></param>
        /// <returns></returns>
        string[] GetNewSegmentReport(int taskId, string period, string dataArea, string dwzdm,
            int companyVersionId, int segmentReportId);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="dwzdm"></param>
        /// <param name="companyVersionId"></param>
        /// <param name="segmentReportId"></param>
        /// <returns></returns>
        string[] GetHistorySegmentReport(int taskId, string period, string dataArea,
            string dwzdm, int companyVersionId, int segmentReportId);

        /// <summary>
        /// 
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="dwzdm"></param>
        /// <param name="companyVersionId"></param>
        /// <param name="segmentReportId"></param>
        /// <returns></returns>
        string[] GetCurrentSegmentReport(int taskId, string period, string dataArea,
            string dwzdm, int companyVersionId, int segmentReportId);

        /// <summary>
        /// 获取合并参数分部报表信息
        /// </summary>
        /// <param name="systemId"></param>
        /// <returns></returns>
        IList<SegmentRpt> GetSegmentReportList(int systemId);

        /// <summary>
        /// 获取分部报表的明细
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="dwzdm"></param>
        /// <param name="companyVersionId"></param>
        /// <param name="segmentReportId"></param>
        /// <param name="siIdList"></param>
        /// <returns></returns>
        List<CttSubItems> GetSegmentReportDetail(int taskId, string period, string dataArea,
            string dwzdm, int companyVersionId, int segmentReportId, List<int> siIdList);

        /// <summary>
        /// 将分部报表中的网格转为Base64字符串
        /// </summary>
        /// <param name="segmentRpt"></param>
        string GridDataToBase64(SegmentRpt segmentRpt);

        /// <summary>
        /// 获取科目列表
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="isCalcSub"></param>
        /// <param name="subjectCode"></param>
        /// <returns></returns>
        List<QueryField> GetFieldInfo(int taskId, string period, bool isCalcSub, string subjectCode);


        /// <summary>
        /// 分部报表取数公式
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="segmentReportId"></param>
        /// <param name="dwzdm"></param>
        /// <param name="companyVersionId"></param>
        /// <param name="caliber"></param>
        /// <param name="caliberItem"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        string[] GetShowCompaniesCode(int taskId, string period, string dataArea, int segmentReportId,
            string dwzdm, int companyVersionId, string caliber, string caliberItem, string type);

        /// <summary>
        /// Session清理
        /// </summary>
        /// <param name="segmentId"></param>
        void SessionClear(int segmentId);

        /// <summary>
        /// 取得公司限制的范围
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="period"></param>
        /// <param name="dataArea"></param>
        /// <param name="segmentReportId"></param>
        /// <param name="dwzdm"></param>
        /// <param name="companyVersionId"></param>
        /// <returns></returns>
        Dictionary<string, Dictionary<string, string>> GetSegmentCompany(int taskId, string period,
            string dataArea, int segmentReportId, string dwzdm, int companyVersionId);

        /// <summary>
        /// 将分部报表中的网格转为字符串
        /// </summary>
        /// <param name="segmentReportId"></param>
        /// <returns></returns>
        string GridDataConvertToStr(int segmentReportId);
    }
}
