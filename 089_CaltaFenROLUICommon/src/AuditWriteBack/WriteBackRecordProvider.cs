/*
 * State of the write-back record list. WriteBackRecordModel fills the task settings, kept entity
 * keys, entity-to-keys map, captions, paging values and the filtered-entity count and text.
 * RejectReasonModel reads TaskId, Period, DataArea, SchemeId, HasErrorFormulas and DicEntityKeys
 * through IWriteBackRecordProvider.
 */
using System.Collections.Generic;
using CaltaFen.ROL.BLL.FinalAccountsAudit;

namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    public class WriteBackRecordProvider : Controls.WebFromProvider, IWriteBackRecordProvider
    {
        public int TaskId { get; set; }

        public string Period { get; set; }

        public string DataArea { get; set; }

        public int SchemeId { get; set; }

        public bool HasErrorFormulas { get; set; }

        public List<string> WriteBackEntityKeys { get; set; }

        public List<AuditResultInfo> AuditResultInfos { get; set; }

        public Dictionary<string, List<string>> DicEntityKeys { get; set; }

        public Dictionary<string, string> WriteBackEntityInfo { get; set; }

        public string InvokeModel { get; set; }

        public bool IsDataChanged { get; set; }

        public int PageSize { get; set; }

        public int PageIndex { get; set; }

        public int SetFilterCount { get; set; }

        public string SetFilterInfo { get; set; }
    }
}
