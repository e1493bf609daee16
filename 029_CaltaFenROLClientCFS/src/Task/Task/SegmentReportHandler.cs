/*
 * Static client-side facade for segment reports. Every method hands its arguments unchanged to one
 * ISegmentReportHandler proxy and returns the service's answer as is. The one exception is
 * GetFieldInfo, which copies the service's field descriptions into query-panel items. The proxy is
 * created through Proxy.GetInstance on the first call and then reused by all callers, since
 * nothing resets it. Argument order is not uniform: some methods take the report id before the
 * company code and others take it last, so each call must follow its own signature.
 */
using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.CFS.Service.Interfaces;
using CaltaFen.ROL.UI.QueryPanel.CS;
using CaltaFen.ROL.Communicate;

namespace CaltaFen.ROL.Client.CFS.Task.Task
{
    /// <summary>
    /// 分部报告的客户端入口：各方法转到服务 ISegmentReportHandler，报告按任务、时期、数据区、
    /// 单位、单位版本和分部报告编号定位
    /// </summary>
    public class SegmentReportHandler
    {
        /// <summary>
        /// Cached proxy, null until Provider first runs.
        /// </summary>
        static ISegmentReportHandler provider;

        private static ISegmentReportHandler Provider
        {
            get
            {
                if (provider == null)
                {
                    // Created on first access only; later reads return the same instance.
                    provider = Proxy.GetInstance<ISegmentReportHandler>();
                }
                return provider;
            }
        }

        /// <summary>
        /// 合并体系的分部报告
        /// </summary>
        public static IList<SegmentRpt> GetSegmentReportList(int systemId)
        {
            return Provider.GetSegmentReportList(systemId);
        }

        /// <summary>
        /// 分部报告限定的单位范围
        /// </summary>
        public static Dictionary<string, Dictionary<string, string>> GetSegmentCompany(int taskId, string period, string dataArea,
            int segmentReportId, string dwzdm, int companyVersionId)
        {
            return Provider.GetSegmentCompany(taskId, period, dataArea, segmentReportId, dwzdm, companyVersionId);
        }

        /// <summary>
        /// Forwards the locating arguments with the report id last, unlike GetSegmentCompany.
        /// </summary>
        public static bool IsExistSegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId)
        {
            return Provider.IsExistSegmentReport(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId);
        }

        /// <summary>
        /// 分部报告定义的网格（字符串形式），用于还原网格样式
        /// </summary>
        public static string GetGridStyle(int segmentReportId)
        {
            return Provider.GridDataConvertToStr(segmentReportId);
        }

        /// <summary>
        /// 清空服务端会话中该分部报告的缓存
        /// </summary>
        public static void ClearSession(int segmentReportId)
        {
            Provider.SessionClear(segmentReportId);
        }

        /// <summary>
        /// This getter and the next two share one signature and differ only in the service method
        /// they call.
        /// </summary>
        public static string[] GetNewSegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId)
        {
            return Provider.GetNewSegmentReport(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId);
        }

        public static string[] GetHistorySegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId)
        {
            return Provider.GetHistorySegmentReport(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId);
        }

        public static string[] GetCurrentSegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId)
        {
            return Provider.GetCurrentSegmentReport(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId);
        }

        /// <summary>
        /// gridStr, updateType and girdGuid pass through untouched; the client applies no checks
        /// before saving.
        /// </summary>
        public static bool SaveSegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId,
            int segmentReportId, string gridStr, int updateType, string girdGuid)
        {
            return Provider.SaveSegmentReport(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId, gridStr, updateType, girdGuid);
        }

        public static List<CttSubItems> GetSegmentReportDetail(int taskId, string period, string dataArea, string dwzdm,
            int companyVersionId, int segmentReportId, List<int> siIdList)
        {
            return Provider.GetSegmentReportDetail(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId, siIdList);
        }

        /// <summary>
        /// Like GetSegmentCompany, this takes the report id before dwzdm; caliber, caliberItem and
        /// type are forwarded as given.
        /// </summary>
        public static string[] GetShowCompaniesCode(int taskId, string period, string dataArea, int segmentReportId,
            string dwzdm, int companyVersionId, string caliber, string caliberItem, string type)
        {
            return Provider.GetShowCompaniesCode(taskId, period, dataArea, segmentReportId, dwzdm, companyVersionId, caliber, caliberItem, type);
        }

        /// <summary>
        /// 科目列表，转为查询面板的字段项
        /// </summary>
        public static List<QuerySelectFieldItem> GetFieldInfo(int taskId, string period, bool isCalcSub, string subjectCode)
        {
            var fields = Provider.GetFieldInfo(taskId, period, isCalcSub, subjectCode);
            var res = new List<QuerySelectFieldItem>();
            // One item is built per service field, in the service's order, so an empty service
            // list gives an empty result.
            foreach (var queryField in fields)
            {
                var f = new QuerySelectFieldItem();
                f.Code = queryField.Code;
                // This is an explicit cast, so the service's field-type values must match
                // QuerySelectFieldType's numeric values.
                f.FieldType = (QuerySelectFieldType)queryField.FieldType;
                f.Id = queryField.Id;
                f.Title = queryField.Title;
                res.Add(f);
            }
            return res;
        }
    }
}
