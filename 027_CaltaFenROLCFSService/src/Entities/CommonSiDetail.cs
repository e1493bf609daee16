/*
 * Represents one line of a regular elimination entry: unit code and name, subject code and name,
 * direction, amount and a note.
 */
using System;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 常规类型抵销数据明细实体类
    /// </summary>
	[Serializable]
    public class CommonSiDetail
    {
        public int Ccsi_Id { get; set; }
        public string DWZDM { get; set; }
        public string DWName { get; set; }
        public string Ccsid_Sujectcode { get; set; }
        public string Ccsid_SujectName { get; set; }
        /// <summary>
        /// Several enum names share values here: 借方 and debit equal Debit (0), and 贷方 equals Credit
        /// (1).
        /// </summary>
        public DebitCreditDirection Ccsid_Direct { get; set; }
        public decimal Ccsid_Money { get; set; }
        public string Ccsid_Desc { get; set; }


    }
}
