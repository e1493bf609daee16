/*
 * Serializable paging message of an identifier, page size and page index; WriteBackRecordModel
 * sends it with "WriteBackRecord" and 20 on each page change.
 */
using System;

namespace CaltaFen.ROL.UI.Common.AuditWriteBack
{
    [Serializable]
    public class PageMsg
    {
        public PageMsg() { }

        public PageMsg(string identify, int pageSize, int pageIndex)
        {
            Identify = identify;
            PageSize = pageSize;
            PageIndex = pageIndex;
        }

        public string Identify { get; set; }

        public int PageSize { get; set; }

        public int PageIndex { get; set; }
    }
}
