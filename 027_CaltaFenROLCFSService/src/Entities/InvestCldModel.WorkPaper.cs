using System;
using System.Xml.Serialization;
using System.Data;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// The values are implicit (ictMother 0, ictDirect 1, ictInDirect 2). Any stored or serialized
    /// number depends on this order, so add new members only at the end.
    /// </summary>
    [Serializable]
    public enum InvestCompanyType
    {
        /// <summary>
        /// 可以是主体 MotherID
        /// </summary>
        ictMother,
        /// <summary>
        /// 直接被投资单位 Direct
        /// </summary>
        ictDirect,
        /// <summary>
        /// 间接被投资单位 Indirect
        /// </summary>
        ictInDirect
    }
    /// <summary>
    /// 投资底稿的合并模型,用到了对象池
    /// </summary>
    public partial class InvestCldModel
    {
        /// <summary>
        ///投资公司
        /// </summary>
        public string ICompany;
        /// <summary>
        ///被投资公司
        /// </summary>
        public string BICompany;
        /// <summary>
        /// 投资单位 (被动) 可以完全的与 DWCompName 合并
        /// </summary>
        public string ICompName;
        /// <summary>
        ///  被投资单位(主动一)  
        /// </summary>
        public string BICompName;
        /// <summary>
        /// PID 此属性隐含的代表投资日期、二级被投资单位是没有的{12.21}
        /// </summary>
        public int IType;
        /// <summary>
        /// 投资比例 ，行内计算
        /// </summary>
        public decimal InvestRate;
        /// <summary>
        /// 直接持股比例
        /// </summary>
        public decimal DirectSi;
        /// <summary>
        /// 其中间接持股比例
        /// </summary>
        public decimal InDirectSi;
        /// <summary>
        /// 继承任务Id
        /// </summary>
        public int TaskId;
        /// <summary>
        /// 无用。因为投资类型移动到实时投入表格中处理
        /// </summary>
        public string IvtType;
        /// <summary>
        /// 投资底稿的 调整分录。一体公司 一条
        /// </summary>
        public DataTable TableDT;
        /// <summary>
        /// 取得当前 被投资单位的 期初余额，或者更多关联逻辑 资料区域应该通过整个程序的参数传递
        /// </summary>
        public DataTable AdjDt;
        /// <summary>
        /// 投资底稿发生额合计
        /// </summary>
        public DataTable[] IvtRecDT;
        /// <summary>
        /// 2次账合计查询用期初余额
        /// </summary>
        public DataTable[] IvtRecDT2;
        /// <summary>
        /// 被投资单位的模型
        /// </summary>
        public ParsModel ParsM { get; set; }

        /// <summary>
        /// 原值调差用到了 DtCA，现在不在有效//被投资单位的investCModel
        /// </summary>
        public  CommonRowsTable DtCA_CA { get; set; }
        /// <summary>
        /// 期初余额
        /// </summary>
        public CommonRowsTable DtLastCA_CA { get; set; }
        /// <summary>
        /// 本年数
        /// </summary>
        public CommonRowsTable DtNowCA_CA { get; set; }

    }
}
