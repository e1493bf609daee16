/*
 * Stores the per-system option set: the difference handling for entries, the formula scheme, how
 * units are found, and the formulas for the head-office, difference, consolidation and
 * legal-person units. It also holds the subject structure text and switches that show or hide
 * interface buttons. Every member is a property over a field. Only IsCalculate starts true; all
 * other bools start false, enums start at their zero members and strings start null.
 */
using System;
using System.ComponentModel;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 方案选项实体类
    /// </summary>
    [Serializable]
    public class Options
    {
        /// <summary>
        /// The Description texts give display labels that reflection-based code such as
        /// TypeDescriptor can read. Merger is 0, so a new Options has InvestCompScope set to
        /// Merger.
        /// </summary>
        public enum InvestCompScopeType
        {
            [Description("合并单位")]
            Merger,
            [Description("自身单位")]
            Their
        }

        /// <summary>
        /// Uses CttMarginOption, whose values are fixed at Equal 0, LargeNum 1 and SmallNum 2, so a
        /// new Options means Equal.
        /// </summary>
        private CttMarginOption _SiCttType;
        /// <summary>
        /// 往来与投资分录处理方式
        /// </summary>
        public CttMarginOption SiCttType
        {
            get { return _SiCttType; }
            set { _SiCttType = value; }
        }

        /// <summary>
        /// Plain int; a new Options has 0.
        /// </summary>
        private int _formulaProject;
        /// <summary>
        /// 公式方案
        /// </summary>
        public int FormulaProject
        {
            get { return _formulaProject; }
            set { _formulaProject = value; }
        }

        /// <summary>
        /// The only field with an initializer, so new Options() yields IsCalculate true while every
        /// other switch starts false.
        /// </summary>
        private bool _iscalculate = true;
        public bool IsCalculate
        {
            get { return _iscalculate; }
            set { _iscalculate = value; }
        }

        private bool _isShowBlankLine;
        /// <summary>
        /// 是否显示无公式产品线
        /// </summary>
        public bool IsShowBlankLine
        {
            get { return _isShowBlankLine; }
            set { _isShowBlankLine = value; }
        }

        /// <summary>
        /// Defaults to Formula (0); Tree is 1.
        /// </summary>
        private CompSearchType _corpSearchType;
        /// <summary>
        /// 单位的查找方式
        /// </summary>
        public CompSearchType CorpSearchType
        {
            get { return _corpSearchType; }
            set { _corpSearchType = value; }
        }

        /// <summary>
        /// The unit formulas are kept as raw text; nothing here parses or checks them, and each is
        /// null until set.
        /// </summary>
        private string _bbComp;
        /// <summary>
        /// 本部单位取值公式
        /// </summary>
        public string BbComp
        {
            get { return _bbComp; }
            set { _bbComp = value; }
        }

        private string _ceComp;
        /// <summary>
        /// 差额单位取值公式
        /// </summary>
        public string CeComp
        {
            get { return _ceComp; }
            set { _ceComp = value; }
        }

        private string _cldComp;
        /// <summary>
        /// 合并单位取值公式
        /// </summary>
        public string CldComp
        {
            get { return _cldComp; }
            set { _cldComp = value; }
        }

        private string _frComp;
        /// <summary>
        /// 法人单位取值公式
        /// </summary>
        public string FrComp
        {
            get { return _frComp; }
            set { _frComp = value; }
        }

        private bool _isUseIvtWP;
        /// <summary>
        /// 是否使用关联投资底稿取值
        /// </summary>
        public bool IsUseIvtWP
        {
            get { return _isUseIvtWP; }
            set { _isUseIvtWP = value; }
        }

        /// <summary>
        /// The display switches IsShowExtract, IsShowSearchCttSI, IsShowSearchIveChanged and
        /// IsShowCorpCode all start false, so the related buttons stay hidden until a caller turns
        /// them on.
        /// </summary>
        private bool _isShowExtract;
        /// <summary>
        /// 是否显示数据提取按钮
        /// </summary>
        public bool IsShowExtract
        {
            get { return _isShowExtract; }
            set { _isShowExtract = value; }
        }

        private bool _isShowSearchCttSI;
        /// <summary>
        /// 是否显示抵销查询的简易查找按钮
        /// </summary>
        public bool IsShowSearchCttSI
        {
            get { return _isShowSearchCttSI; }
            set { _isShowSearchCttSI = value; }
        }

        private bool _isShowSearchIveChanged;
        /// <summary>
        /// 是否显示投资抵销查询使用层级查找按钮
        /// </summary>
        public bool IsShowSearchIveChanged
        {
            get { return _isShowSearchIveChanged; }
            set { _isShowSearchIveChanged = value; }
        }

        private bool _isIvtBbComp;
        /// <summary>
        /// 投资抵销查询是否使用本部单位查找按钮
        /// </summary>
        public bool IsIvtBbComp
        {
            get { return _isIvtBbComp; }
            set { _isIvtBbComp = value; }
        }

        /// <summary>
        /// A plain string with no format enforced here.
        /// </summary>
        private string _subjectStruct;
        /// <summary>
        /// 科目结构
        /// </summary>
        public string SubjectStruct
        {
            get { return _subjectStruct; }
            set { _subjectStruct = value; }
        }

        private bool _isShowCorpCode;
        /// <summary>
        /// 科目查询界面是否启用单位代码查找按钮
        /// </summary>
        public bool IsShowCorpCode
        {
            get { return _isShowCorpCode; }
            set { _isShowCorpCode = value; }
        }

        /// <summary>
        /// 投资抵销单位范围是“合并单位树”还是“自身单位”
        /// </summary>
        public InvestCompScopeType InvestCompScope { get; set; } 
    }
}
