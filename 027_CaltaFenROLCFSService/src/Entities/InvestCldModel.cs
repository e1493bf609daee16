using System;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 投资抵销模型
    /// </summary>
    public partial class InvestCldModel
    {
        /// <summary>
        /// 表名称
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 表ID
        /// </summary>
        public int TableID { get; set; }
        /// <summary>
        /// 单位代码
        /// </summary>
        public string DWZDM { get; set; }
        /// <summary>
        /// SQ has no description here and is carried as an opaque string; it also appears on
        /// InvestModel, so keep the two in step when mapping between them.
        /// </summary>
        public string SQ { get; set; }
        /// <summary>
		/// 抵销对象_被投资单位
		/// </summary>
		public string Cict_Dstcomp { get; set; }
        /// <summary>
        /// 抵销来源_投资单位
        /// </summary>
        public string Cict_Srccomp { get; set; }
        /// <summary>
        /// 编号
        /// </summary>
        public int Cict_Id { get; set; }
        /// <summary>
        /// 关联抵销科目“本部有,对方无”，对应CFS_Srdata.ccss_id
        /// </summary>
        public string Ccss_Id { get; set; }
        /// <summary>
        /// 关联投资抵销规则编号，对应CFS_Rules.ccr_id
        /// </summary>
        public string Ccr_Id { get; set; }
        /// <summary>
        /// 抵销产品类型
        /// </summary>
        public string Cict_Producttype { get; set; }
        /// <summary>
        /// 在直接投资企业拥有的股权比例
        /// </summary>
        public float Cict_Equityratio { get; set; }
        /// <summary>
        /// 单位自身期初保证金金额“本部有,对方无”
        /// </summary>
        public decimal Cict_Fromprdmargin { get; set; }
        /// <summary>
        /// 单位自身期末保证金金额“本部有,对方无”
        /// </summary>
        public decimal Cict_Endprdmargin { get; set; }
        /// <summary>
        /// 投资收益本期金额
        /// </summary>
        public decimal CictInvestincome { get; set; }
        /// <summary>
        /// 长期股权投资年初数
        /// </summary>
        public decimal Cict_Equityinvestmargin { get; set; }
        /// <summary>
        /// 抵销少数股东权益数据
        /// </summary>
        public decimal Cict_Minorityinterest { get; set; }
        /// <summary>
        /// 抵销少数股东损益数据
        /// </summary>
        public decimal CictMinprofitandloss { get; set; }
        /// <summary>
        /// 采用的会计核算方法
        /// </summary>
        public AccountMethod Cict_Accountmethod { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Cict_Desc { get; set; }
        /// <summary>
        /// 生成时间
        /// </summary>
        public DateTime Cict_Createtime { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime Cict_Modifytime { get; set; }
        /// <summary>
        /// 数据提取时间“原始数据的导入时间”
        /// </summary>
        public DateTime Cict_Synctime { get; set; }
        /// <summary>
        /// 源记录号
        /// </summary>
        public string Cict_Srcguid { get; set; }
        /// <summary>
        /// 自定义排序
        /// </summary>
        public string Cict_Order { get; set; }
        /// <summary>
        /// The constructor sets nothing, so every string stays null, every amount is zero and every
        /// DateTime is DateTime.MinValue until a caller assigns them.
        /// </summary>
        public InvestCldModel()
        {

        }
    }
}
