using System.Collections.Generic;

using CaltaFen.ROL.CFS.Service.Company;
using CaltaFen.ROL.DataAccess;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 投资底稿滚动表项实体类
    /// </summary>
    public class InvestWorkPaperItems
    {
        /// <summary>
        /// 投资企业
        /// </summary>
        public CldCompanyModel MotherComp { get; set; }

        /// <summary>
        /// 合并模型列表
        /// </summary>
        public List<InvestCldModel> IvsList { get; set; }

        /// <summary>
        /// 一级子单位投资科目因该用错，2次分析:以前按照单体单位所以看到的是投资单位，合并一级，需要合并下的所有单体单位的
        /// </summary>
        public IDataTable FirstLevelIvt { get; set; }

        /// <summary>
        ///  [1:2 0，0，1]
        /// </summary>
        public long[,] InvRate { get; set; }

        /// <summary>
        /// 调整成本法后的数据表
        /// </summary>
        public IDataTable TabCost { set; get; }

        /// <summary>
        /// 调整权益法后的数据表
        /// </summary>
        public IDataTable TabEquity { set; get; }
        /// <summary>
        /// 权益法过程表
        /// </summary>
        public IDataTable TabEquityDump { set; get; }

        /// <summary>
        /// 合并一级底稿表
        /// </summary>
        public TableResultData TabLevel1 { set; get; }

        /// <summary>
        /// 处置股权表，调试用
        /// </summary>
        public IDataTable Dispose { set; get; }

        /// <summary>
        /// 成本法表
        /// </summary>
        public IDataTable CostDt { set; get; }

        /// <summary>
        /// 权益法表
        /// </summary>
        public IDataTable EquityDt { set; get; }

        /// <summary>
        /// 投资单位所对应的二三级被投资单位名字
        /// </summary>
        public Dictionary<string, List<CldCompanyModel>> TreeNod { get; set; }
        /// <summary>
        /// 被一级投资单位投资有子单位的二级企业,保存为后续个表创建的索引
        /// </summary>
        public List<Second> ListSecond { get; set; }
        /// <summary>
        /// 科目特征
        /// </summary>
        public Dictionary<string, TableKey> Ivt_Key { get; set; }

    }
}
