/*
 * Serves segment reports over SOAP by forwarding each operation to a new SegmentReportManager
 * inside Do. Most operations pass the task, period, data area, dwzdm, company version and report
 * id straight through; those that also need the call's state pass the Do context ctx as the first
 * argument. Results come back as the manager returns them, except GetSegmentCompany, which
 * reshapes nested key-value pairs into arrays for transport.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Services;
using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Entities;
using CaltaFen.ROL.Communicate;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 分部报告服务（webservice/SegmentReportHandler.asmx，客户端接口 ISegmentReportHandler），转到 027 的
    /// SegmentReportManager。算出的分部报告按会话暂存，这些调用带 ASP.NET 会话；单位范围（字典）以键值数组传输
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class SegmentReportHandler : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Static property without a field: each operation gets its own manager.
        /// </summary>
        private static SegmentReportManager Manager
        {
            get { return new SegmentReportManager(); }
        }

        [WebMethod]
        public List<SegmentRpt> GetSegmentReportList(int systemId)
        {
            return Do(ctx => Manager.GetSegmentReportList(systemId));
        }

        [WebMethod]
        public string GridDataConvertToStr(int segmentReportId)
        {
            return Do(ctx => Manager.GridDataConvertToStr(segmentReportId));
        }

        [WebMethod]
        public bool IsExistSegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId)
        {
            return Do(ctx => Manager.IsExistSegmentReport(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId));
        }

        [WebMethod]
        public string[] GetCurrentSegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId)
        {
            return Do(ctx => Manager.GetCurrentSegmentReport(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId));
        }

        [WebMethod]
        public string[] GetHistorySegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId)
        {
            return Do(ctx => Manager.GetHistorySegmentReport(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId));
        }

        [WebMethod]
        public bool SaveSegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId, string gridStr, int updateType, string girdGuid)
        {
            // gridStr, updateType and girdGuid are forwarded as given; the manager's bool is the
            // whole reply.
            return Do(ctx => Manager.SaveSegmentReport(taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId, gridStr, updateType, girdGuid));
        }

        /// <summary>
        /// EnableSession is set here and on SessionClear, the calls that hand ctx to the manager
        /// for the per-session report; without it ASP.NET gives the request no session.
        /// </summary>
        [WebMethod(EnableSession = true)]
        public string[] GetNewSegmentReport(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId)
        {
            return Do(ctx => Manager.GetNewSegmentReport(ctx, taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId));
        }

        [WebMethod(EnableSession = true)]
        public void SessionClear(int segmentId)
        {
            // segmentId and ctx go to the manager; the operation sends no value back.
            Do(ctx => Manager.SessionClear(ctx, segmentId));
        }

        [WebMethod]
        public KeyValue<string, KeyValue<string, string>[]>[] GetSegmentCompany(int taskId, string period, string dataArea, int segmentReportId, string dwzdm, int companyVersionId)
        {
            // Each outer pair becomes a KeyValue whose value is an array of inner KeyValue pairs,
            // in enumeration order: an outer entry "A" holding {"x": "1", "y": "2"} turns into
            // KeyValue("A", [KeyValue("x","1"), KeyValue("y","2")]). Both levels are copied to
            // arrays inside Do, so the conversion runs in the same context as the manager call.
            return Do(ctx => Manager.GetSegmentCompany(ctx, taskId, period, dataArea, segmentReportId, dwzdm, companyVersionId)
                .Select(p => new KeyValue<string, KeyValue<string, string>[]>(p.Key, p.Value.Select(c => new KeyValue<string, string>(c.Key, c.Value)).ToArray())).ToArray());
        }

        [WebMethod]
        public string[] GetShowCompaniesCode(int taskId, string period, string dataArea, int segmentReportId, string dwzdm, int companyVersionId, string caliber, string caliberItem, string type)
        {
            // caliber, caliberItem and type are passed through as strings with no checks here.
            return Do(ctx => Manager.GetShowCompaniesCode(taskId, period, dataArea, segmentReportId, dwzdm, companyVersionId, caliber, caliberItem, type));
        }

        [WebMethod]
        public List<CttSubItems> GetSegmentReportDetail(int taskId, string period, string dataArea, string dwzdm, int companyVersionId, int segmentReportId, List<int> siIdList)
        {
            return Do(ctx => Manager.GetSegmentReportDetail(ctx, taskId, period, dataArea, dwzdm, companyVersionId, segmentReportId, siIdList));
        }

        [WebMethod]
        public List<QueryField> GetFieldInfo(int taskId, string period, bool isCalcSub, string subjectCode)
        {
            return Do(ctx => Manager.GetFieldInfo(taskId, period, isCalcSub, subjectCode));
        }
    }
}
