namespace CaltaFen.ROL.CFS.Service.Entities
{
    using System.Collections.Generic;
    using CaltaFen.ROL.CFS.Service.Company;
    using CaltaFen.ROL.DataAccess;
    using CaltaFen.ROL.Definitions;
    /// <summary>
    /// 投资底稿实体类
    /// </summary>
    public class InvestWorkPaperList: ComMemberAuth
    {
        /// <summary>
        /// 任务实体
        /// </summary>
        public TaskDefine Task { get; set; }
        /// <summary>
        /// 监控主体,历史是投资企业，但是也可能是主体 5.0第一版主体还是投资企业
        /// </summary>
        public CldCompanyModel MotherComp { get; set; }

        /// <summary>
        ///根据CompList[i] 取投资比例、投资方式
        /// </summary>
        public List<InvestCldModel> CompList { get; set; }

        /// <summary>
        /// 一级子单位投资科目因该用错，2次分析:以前按照单体单位所以看到的是投资单位，合并一级，需要合并下的所有单体单位的。
        /// </summary>
        public IDataTable FirstLevelIvt { get; set; }
        /// <summary>
        /// 集团合并 [1:2 0，0，1]
        /// </summary>
        public long[,] InvRate { get; set; }

        /// <summary>
        /// 长期股权投资类型
        /// </summary>
        public Dictionary<int, string> ListInvestType = new Dictionary<int, string>();
        /// <summary>
        ///1中间的调整分录ScalingDT2，2 成本法分次投入
        /// </summary>
        public List<IDataTable> ListInvestScaling = null;

        /// <summary>
        /// 调整成本法后的数据表
        /// </summary>
        public IDataTable TabCost { get; set; }
        /// <summary>
        /// 合并一级底稿表
        /// </summary>
        public TableResultData TabLevel1 { get; set; }

        /// <summary>
        /// 权益法和追溯调整中的 处置股权的科目
        /// </summary>
        public IDataTable Dispose { get; set; }
        /// <summary>
        /// 成本法表
        /// </summary>
        public IDataTable CostDt { get; set; }
        /// <summary>
        /// 权益法表
        /// </summary>
        public IDataTable EquityDt { get; set; }
        /// <summary>
        /// 未分配利润调整
        /// </summary>
        public IDataTable UnDisReAdj { get; set; }
        /// <summary>
        /// 9个科目特征
        /// </summary>
        public Dictionary<string, TableKey> Ivt_Key { get; set; }

        /// <summary>
        /// 投资单位所对应的二三级被投资单位id,补充:追溯调整 更多的使用这个表格
        /// </summary>
        public Dictionary<string, List<CldCompanyModel>> TreeNod{ get; set; }
        /// <summary>
        /// 自身公司id和 间接持股比例 有可能存在多条
        /// </summary>
        public Dictionary<string, List<NodInfo>> TreeNod2{ get; set; }
        /// <summary>
        /// 是否开启分次投入
        /// </summary>
        public bool IsDividedInput = true;
        /// <summary>
        /// 被一级投资单位投资有子单位的二级企业,保存为后续个表创建的索引，关系为一对多
        /// </summary>
        public List<Second> ListSecond = new List<Second>();
        /// <summary>
        /// 修正系数表 借贷翻转 需要修正的
        /// </summary>
        public DWZH_MAP Tab_TCorrect { get; set; }
    }
}
