using System;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 规则详情实体类
    /// </summary>
	[Serializable]
    public class CFSRuleDetail
    {
        /// <summary>
        /// 编号
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 规则编号
        /// </summary>
        public int RuleID { get; set; }
        /// <summary>
        /// 科目
        /// </summary>
        public string SubCode { get; set; }
        /// <summary>
        /// 借贷方向
        /// </summary>
        public DebitCreditDirection DebitCreditDirection { get; set; }
        /// <summary>
        /// 取数公式
        /// </summary>
        public string FetchDataFormula { get; set; }
        /// <summary>
        /// 取数范围
        /// </summary>
        public DataRange DataRange { get; set; }
        /// <summary>
        /// 单位类别
        /// </summary>
        public DebitCreditCompany CompanyCode { get; set; }
        /// <summary>
        /// 报表编号
        /// </summary>
        public int TD_ID { get; set; }
        /// <summary>
        /// 产品类别
        /// </summary>
        public string ProductCode { get; set; }
        /// <summary>
        /// 自定义排序
        /// </summary>
        public string Order { get; set; }
    }
}
