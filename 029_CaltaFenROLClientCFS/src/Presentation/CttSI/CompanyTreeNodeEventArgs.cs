/*
 * Event data for a company tree selection, bundling the node with the version, period, task and
 * data area that ManualCttPresenter.ViewTreeNodeSelected passes to GetCalcStatus.
 */
using System;
using CaltaFen.ROL.CFS.Service.Company;

namespace CaltaFen.ROL.Client.CFS.Presentation.CttSI
{
    public class CompanyTreeNodeEventArgs : EventArgs
    {
        public CldCompanyModel CurrentNode { get; set; }
        public bool IsReported { get; set; }

        /// <summary>
        /// CurrentNode must be non-null, because that handler reads its IsCalculate and DWZDM
        /// without a check.
        /// </summary>
        public CompanyTreeNodeEventArgs(CldCompanyModel node, bool isreported,int companyVersionId,string period,int taskId,string dataArea)
        {
            CurrentNode = node;
            IsReported = isreported;
            CompanyVersionId = companyVersionId;
            Period = period;
            TaskId = taskId;
            DataAreaCode = dataArea;
        }

        public int CompanyVersionId { get; set; }
        public string Period { get; set; }
        public int TaskId { get; set; }
        public string DataAreaCode { get; set; }
    }
}
