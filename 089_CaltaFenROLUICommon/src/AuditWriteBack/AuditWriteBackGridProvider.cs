/*
 * Holds the settable inputs for an audit write-back grid: a task id, a period, a data area, an
 * invoke mode, the entity keys, results and entity info to write back, and paging values. It
 * declares only these properties on top of GridProvider.
 */
using CaltaFen.ROL.BLL.FinalAccountsAudit;
using CaltaFen.ROL.UI.Controls.Grid;
using System;
using System.Collections.Generic;
namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    /// <summary>
    /// 审计回写状态
    /// </summary>
    public class AuditWriteBackGridProvider : GridProvider, IAuditWriteBackGridProvider
    {
        public int TaskId { get; set; }

        public String Period { get; set; }

        public String DataArea { get; set; }

        public String InvokeModel { get; set; }

        public List<String> WriteBackEntityKeys { get; set; }

        public List<AuditResultInfo> AuditResultInfos { get; set; }

        public Dictionary<string, string> WriteBackEntityInfo { get; set; }

        public int PageSize { get; set; }

        public int PageIndex { get; set; }
    }
}
