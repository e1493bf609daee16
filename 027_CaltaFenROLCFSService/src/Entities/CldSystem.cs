/*
 * Gathers everything that defines one consolidation system: its id, name and description, the
 * option set, the owning report and task, and a period window. It also holds the subjects, rule
 * groups, rules, segment reports and work-paper styles that belong to the system; these lists
 * start null and are filled by callers. IsInPeriodRange is the only logic, deciding whether a
 * period code falls inside the window given by FromPeriod and ToPeriod. TaskPeriod pairs a period
 * code with its title.
 */
using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 合并实体类
    /// </summary>
	[Serializable]
    public class CldSystem
    {
        private int _cldSysId;
        /// <summary>
        /// 合并体系ID
        /// </summary>
        public int CldSysId
        {
            get { return _cldSysId; }
            set { _cldSysId = value; }
        }

        private string _cldSysName;
        /// <summary>
        /// 合并体系名称
        /// </summary>
        public string CldSysName
        {
            get { return _cldSysName; }
            set { _cldSysName = value; }
        }

        private string _cldSysDesc;
        /// <summary>
        /// 合并体系描述
        /// </summary>
        public string CldSysDesc
        {
            get { return _cldSysDesc; }
            set { _cldSysDesc = value; }
        }

        private string _order;
        /// <summary>
        /// 排序
        /// </summary>
        public string Order
        {
            get { return _order; }
            set { _order = value; }
        }

        /// <summary>
        /// Holds one Options object per system; it is null on a new instance until assigned.
        /// </summary>
        private Options _option;
        /// <summary>
        /// 抵销公式方案
        /// </summary>
        public Options Option
        {
            get { return _option; }
            set { _option = value; }
        }

        private int _tdId;
        /// <summary>
        /// 所属报表
        /// </summary>
        public int TdId
        {
            get { return _tdId; }
            set { _tdId = value; }
        }

        private int _taskId;
        /// <summary>
        /// 所属任务
        /// </summary>
        public int TaskId
        {
            get { return _taskId; }
            set { _taskId = value; }
        }

        private string _FromPeriod;
        /// <summary>
        /// 起始期间
        /// </summary>
        public string FromPeriod
        {
            get { return _FromPeriod; }
            set { _FromPeriod = value; }
        }


        private string _ToPeriod;
        /// <summary>
        /// 结束期间
        /// </summary>
        public string ToPeriod
        {
            get { return _ToPeriod; }
            set { _ToPeriod = value; }
        }

        private List<Subject> _subjects;
        /// <summary>
        /// 合并体系的科目数据
        /// </summary>
        public List<Subject> Subjects
        {
            get { return _subjects; }
            set { _subjects = value; }
        }

        private List<CFSRuleGroup> _ruleGroups;
        /// <summary>
        /// 规则组列表
        /// </summary>
        public List<CFSRuleGroup> RuleGroups
        {
            get { return _ruleGroups; }
            set { _ruleGroups = value; }
        }

        private List<CFSRule> _rules;
        /// <summary>
        /// 规则列表
        /// </summary>
        public List<CFSRule> Rules
        {
            get { return _rules; }
            set { _rules = value; }
        }

        private List<SegmentRpt> _segmentRpts;
        /// <summary>
        /// 分部报告列表
        /// </summary>
        public List<SegmentRpt> SegmentRpts
        {
            get { return _segmentRpts; }
            set { _segmentRpts = value; }
        }

        private List<ManuscriptStyle> _manuscriptStyles;
        /// <summary>
        /// 底稿表样列表
        /// </summary>
        public List<ManuscriptStyle> ManuscriptStyles
        {
            get { return _manuscriptStyles; }
            set { _manuscriptStyles = value; }
        }

        /// <summary>
        /// 将是否在本合并体系抵消期间内
        /// </summary>
        /// <param name="period">期间</param>
        /// <returns>若有上限和下限且在期间内则返回true,如果有上下限任一且符合限制则返回true,如果无上限也无下限则返回false</returns>
        public bool IsInPeriodRange(string period)
        {
            // An empty or null period is treated as no restriction and always passes, even when
            // the system has no window set.
            if (string.IsNullOrEmpty(period))
                return true;
            // Checked before the single-bound cases below, so a system with neither bound rejects
            // every non-empty period.
            if (string.IsNullOrEmpty(FromPeriod) && string.IsNullOrEmpty(ToPeriod))
                return false; // 如果合并体系未设置期间，则不能选择任一个期间。合并体系期间之前的任务更新文件中，也都没有该合并体系。
            // With only an upper bound, the period passes when it is not after ToPeriod; e.g.
            // ToPeriod "P05" accepts "P03" and "P05" but not "P06".
            if (string.IsNullOrEmpty(FromPeriod))
                return period.CompareTo(ToPeriod) <= 0;
            if (string.IsNullOrEmpty(ToPeriod))
                return period.CompareTo(FromPeriod) >= 0;
            // Both bounds are inclusive. string.CompareTo uses the current culture's comparison,
            // so this ordering matches period order only when all codes share one fixed-width
            // format; e.g. "P2" sorts after "P10".
            return period.CompareTo(FromPeriod) >= 0 && period.CompareTo(ToPeriod) <= 0;
            
        }



        /// <summary>
        /// 任务标题
        /// </summary>
        public string TaskTitle { get; set; }
        /// <summary>
        /// 开始期间标题
        /// </summary>
        public string FromPeriodTitle { get; set; }
        /// <summary>
        /// 结束期间标题
        /// </summary>
        public string ToPeriodTitle { get; set; }
    }

	/// <summary>
	/// Holds the code and title of one task period; both strings start null.
	/// </summary>
	[Serializable]
	public class TaskPeriod
	{
		public string code { get; set; }
		public string title { get; set; }
	}
}
