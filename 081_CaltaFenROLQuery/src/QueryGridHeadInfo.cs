/*
 * QueryGridHeadInfo holds six counts: head rows and head columns, and rows and columns inserted
 * before and after. CellPropList writes it as its first record.
 */
using System;

namespace CaltaFen.ROL.Query
{
    [Serializable]
    public class QueryGridHeadInfo
    {
        public QueryGridHeadInfo()
        { }

        /// <summary>
        /// All six members are ints, so the copy shares no state with head.
        /// </summary>
        public void AssignFrom(QueryGridHeadInfo head)
        {
            this.HeadColCount = head.HeadColCount;
            this.HeadRowCount = head.HeadRowCount;
            this.InsertBeforeRowCount = head.InsertBeforeRowCount;
            this.InsertBeforeColCount = head.InsertBeforeColCount;
            this.InsertAfterRowCount = head.InsertAfterRowCount;
            this.InsertAfterColCount = head.InsertAfterColCount;
        }

        public int HeadRowCount { get; set; }
        public int HeadColCount { get; set; }
        public int InsertBeforeRowCount { get; set; }
        public int InsertBeforeColCount { get; set; }
        public int InsertAfterRowCount { get; set; }
        public int InsertAfterColCount { get; set; }
         
    }
}
