/*
 * Holds the decimal amounts of one work-paper entry (AmountMoney, MarginMoney, OffsetMoney, and
 * the Jf/Df money and margin pairs) plus a DebitCreditDirection, with no logic of its own.
 */
using System;

using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 工作底稿分录类
    /// </summary>
    [System.Serializable]
    public class WorkPaperMoney
    {
        public decimal AmountMoney { get; set; }        
        public decimal MarginMoney { get; set; }    
        public decimal OffsetMoney { get; set; }        
        public decimal JfMoney { get; set; }        
        public decimal DfMoney { get; set; }        
        public decimal JfMargin { get; set; }        
        public decimal DfMargin { get; set; }        
        public DebitCreditDirection Direct { get; set; }

    }
}
