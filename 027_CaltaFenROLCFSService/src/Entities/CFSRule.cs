/*
 * Holds one consolidation rule as plain settings: how elimination differences are treated, the
 * elimination mode, an applicability formula, several on/off switches, and the detail lines it
 * draws on. It only stores values, and nothing here checks that the settings agree with each other
 * or that RuleDetails is filled. A new instance has every bool false and DeltaNum 0. Both
 * CttMarginOption and CombineMode start at their zero members, Equal and Single. All strings and
 * RuleDetails start null.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 规则实体类
    /// </summary>
	[Serializable]
    public class CFSRule
    {
        private int _id;
        /// <summary>
        /// 编号
        /// </summary>
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }

        private int _ruleGroupId;
        /// <summary>
        /// 规则组编号
        /// </summary>
        public int RuleGroupId
        {
            get { return _ruleGroupId; }
            set { _ruleGroupId = value; }
        }

        private string _title;
        /// <summary>
        /// 规则标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set { _title = value; }
        }

        private string _desc;
        /// <summary>
        /// 说明
        /// </summary>
        public string Desc
        {
            get { return _desc; }
            set { _desc = value; }
        }

        private RuleType _ruleType;
        /// <summary>
        /// 规则类型
        /// </summary>
        public RuleType RuleType
        {
            get { return _ruleType; }
            set { _ruleType = value; }
        }

        private CttMarginOption _cttMarginOption;
        /// <summary>
        /// 处理方式
        /// </summary>
        public CttMarginOption CttMarginOption
        {
            get { return _cttMarginOption; }
            set { _cttMarginOption = value; }
        }

        private MaxCttMarginMethodType _deltaNumType;
        /// <summary>
        /// 差额处理方式
        /// </summary>
        public MaxCttMarginMethodType DeltaNumType
        {
            get { return _deltaNumType; }
            set { _deltaNumType = value; }
        }


        /// <summary>
        /// CldCttModeType gives two names to values 3 and 5 (复合型 and MultiLevel, 单条 and
        /// SingleLevel). A stored 复合型 therefore compares equal to MultiLevel, and its ToString may
        /// show either name.
        /// </summary>
        private CldCttModeType _combineMode;
        /// <summary>
        /// 抵销模式
        /// </summary>
        public CldCttModeType CombineMode
        {
            get { return _combineMode; }
            set { _combineMode = value; }
        }

        private string _conditionFormula;
        /// <summary>
        /// 适用条件
        /// </summary>
        public string ConditionFormula
        {
            get { return _conditionFormula; }
            set { _conditionFormula = value; }
        }

        /// <summary>
        /// Kept as decimal, so an amount like 0.01 is stored exactly rather than approximated as a
        /// binary float would be.
        /// </summary>
        private decimal _deltaNum;
        /// <summary>
        /// 差额
        /// </summary>
        public decimal DeltaNum
        {
            get { return _deltaNum; }
            set { _deltaNum = value; }
        }

        private bool _allowOneSide;
        /// <summary>
        /// 是否允许单边抵销
        /// </summary>
        public bool AllowOneSide
        {
            get { return _allowOneSide; }
            set { _allowOneSide = value; }
        }

        private bool _allowOneSideDebitCredit;
        /// <summary>
        /// 是否区分借贷方抵销
        /// </summary>
        public bool AllowOneSideDebitCredit
        {
            get { return _allowOneSideDebitCredit; }
            set { _allowOneSideDebitCredit = value; }
        }

        private bool _enable;
        /// <summary>
        /// 是否启用
        /// </summary>
        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; }
        }

        /// <summary>
        /// This backing field is public, so code can write _order directly; Order and _order always
        /// read the same value.
        /// </summary>
        public string _order;
        /// <summary>
        /// 自定义排序
        /// </summary>
        public string Order
        {
            get { return _order; }
            set { _order = value; }
        }

        private bool _allowPHSSingle;
        /// <summary>
        /// 是否支持完全配平差额全额抵销
        /// </summary>
        public bool AllowPHSSingle
        {
            get { return _allowPHSSingle; }
            set { _allowPHSSingle = value; }
        }

        /// <summary>
        /// Never initialized here, so it stays null until a caller assigns a list, and code that
        /// loops over it must allow for that.
        /// </summary>
        private List<CFSRuleDetail> _ruleDetails;
        /// <summary>
        /// 规则详情
        /// </summary>
        public List<CFSRuleDetail> RuleDetails
        {
            get { return _ruleDetails; }
            set { _ruleDetails = value; }
        }

    }
}
