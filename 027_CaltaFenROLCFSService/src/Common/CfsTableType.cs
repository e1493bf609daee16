namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// CFS数据表名称
    /// </summary>
    public enum CfsTableType
    {
        /// <summary>
        /// 合并体系数据表单位表
        /// </summary>
        CldCompanies ,
        /// <summary>
        /// 合并单位树
        /// </summary>
        CldCompSolution ,
        /// <summary>
        /// 合并规则明细表
        /// </summary>
        CldRuleDetail ,
        /// <summary>
        /// 合并规则组表
        /// </summary>
        CldRuleGroup ,
        /// <summary>
        /// 合并规则表
        /// </summary>
        CldRules ,
        /// <summary>
        /// 合并信息表
        /// </summary>
        CldSysInfo ,
        /// <summary>
        /// 报表列表
        /// </summary>
        CldTableList ,
        /// <summary>
        /// 常规类抵销数据表
        /// </summary>
        CommonSiDetail ,
        /// <summary>
        /// 常规类抵销数据表子表
        /// </summary>
        CommonSubItem ,
        /// <summary>
        /// 合并报表前置条件表
        /// </summary>
        CompCldStatus ,
        /// <summary>
        /// 往来抵销记录表
        /// </summary>
        CttSubItems ,
        /// <summary>
        /// 投资类抵销调整辅助表
        /// </summary>
        InderEctComp ,
        /// <summary>
        /// 底稿连接表
        /// </summary>
        LinkTaskInfo ,
        /// <summary>
        /// 分部报告表
        /// </summary>
        SegmentReport ,
        /// <summary>
        /// 科目详情
        /// </summary>
        StDetail,
		/// <summary>
		/// 分部报告
		/// </summary>
		SegmentRpt,
        /// <summary>
        /// 分部报告明细
        /// </summary>
        SegmentRptDetail,
		/// <summary>
		/// 查询口径
		/// </summary>
		QueryCaliber,
		/// <summary>
		/// 查询口径科目
		/// </summary>
		QueryCaliberItem,
		/// <summary>
		/// 底稿
		/// </summary>
		WorkPaperTable,
		/// <summary>
		/// 底稿明细
		/// </summary>
		WptDetail,
		/// <summary>
		/// These two names keep their lower-case spelling, which may matter if the name is used as
		/// a table name.
		/// </summary>
		Cfs_srdata,
		Cfs_srcontent
    }
}
