/*
 * Serializable data shapes that other code fills and reads; none of them has behaviour.
 * InvestWorkPaperList groups one parent entry with its invested companies, and InvokeEntity holds
 * an interface name, a method name and an argument array for a remote call. ManuscriptStyle owns
 * its detail lines through ManuStyleDetails, and each ManuscriptStyleDetail points back to it by
 * ManuscriptStyleId. SubjectItem maps a subject code and name to a direction, field, formula and
 * category.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using CaltaFen.ROL.CFS.Service.Common;
using CaltaFen.ROL.CFS.Service.Company;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 内部交易底稿结构
    /// </summary>
    [System.Serializable]
    public class InvestWorkPaperList
    {
        /// <summary>
        /// 母公司及其数据
        /// </summary>
        public InvestWorkPaperItem MotherData { get; set; }

        /// <summary>
        /// 被投资公司及数据
        /// </summary>
        public List<InvestWorkPaperItem> InvestedData { get; set; }
    }


    /// <summary>
    /// One company's entry in the investment work paper: the company itself, its InvestCompanyType,
    /// InvestEquityRatio and InvestEndPrdMargin as decimals, and the accounting method for the
    /// investment.
    /// </summary>
    [System.Serializable]
    public class InvestWorkPaperItem
    {
        /// <summary>
        /// 公司信息
        /// </summary>
        public CldCompanyModel Company { get; set; }

        public InvestCompanyType CompanyType { get; set; }

        public decimal InvestEquityRatio { get; set; }

        public decimal InvestEndPrdMargin { get; set; }

        /// <summary>
        /// 核算类型
        /// </summary>
        public AccountMethod InvestAccountMethod { get; set; }
    }

    /// <summary>
    /// 远程调用参数
    /// </summary>
    [Serializable]
    public class InvokeEntity
    {
        /// <summary>
        /// 接口名称
        /// </summary>
        public string Interfaces { get; set; }

        /// <summary>
        /// 接口方法
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        public object[] Parameters { get; set; }
    }

    /// <summary>
    /// 稿件样式
    /// </summary>
    [System.Serializable]
    public class ManuscriptStyle
    {
        /// <summary>
        /// Backing fields for the properties below. The parameterless constructor leaves them at
        /// their defaults, so ManuStyleDetails stays null until a caller assigns a list.
        /// </summary>
        private int _id;

        private int _cldSystemId;

        private string _title;

        private string _description;

        private string _order;

        private List<ManuscriptStyleDetail> _manuStyleDetails;
        public ManuscriptStyle() { }

        public int Id
        {
            set { _id = value; }
            get { return _id; }
        }

        public int CldSystemId
        {
            set { _cldSystemId = value; }
            get { return _cldSystemId; }
        }

        public string Title
        {
            set { _title = value; }
            get { return _title; }
        }

        public string Description
        {
            set { _description = value; }
            get { return _description; }
        }

        public string Order
        {
            set { _order = value; }
            get { return _order; }
        }

        /// <summary>
        /// Stores the list exactly as given, with no check that each item's ManuscriptStyleId
        /// matches this style's Id.
        /// </summary>
        public List<ManuscriptStyleDetail> ManuStyleDetails
        {
            set { _manuStyleDetails = value; }
            get { return _manuStyleDetails; }
        }
    }

    /// <summary>
    /// 科目对应类
    /// </summary>
    [System.Serializable]
    public class SubjectItem
    {
        /// <summary>
        /// 科目 代码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 科目名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 借贷方
        /// </summary>
        public DebitCreditDirection Direction { get; set; }

        /// <summary>
        /// 标示
        /// 0 通用 
        /// 1 自定义1
        /// 2 自定义2
        /// 3 自定义3
        /// 4 自定义4
        /// </summary>
        public string Field { get; set; }

        /// <summary>
        /// 公式,默认公式;1:科目;2:计算公式
        /// </summary>
        public string Formula { get; set; }

        /// <summary>
        /// 计算类型 默认 ture;true:科目计算;false:余额计算
        /// </summary>
        public bool IsCalcType { get; set; }

        /// <summary>
        /// 单方科目
        /// </summary>
        public IsCategory IsCategory { get; set; }
    }

    /// <summary>
    /// 稿件样式明细
    /// </summary>
    [System.Serializable]
    public class ManuscriptStyleDetail
    {
        /// <summary>
        /// One line of a manuscript style. Every member is a plain auto-property, so Type and the
        /// other values are stored without any validation.
        /// </summary>
        public ManuscriptStyleDetail() { }

        public int Id
        {
            set;
            get;
        }


        public int ManuscriptStyleId
        {
            set;
            get;
        }


        /// <summary>
        /// 1:科目 2:计算 3:空行
        /// </summary>
        public int Type
        {
            set;
            get;
        }

        /// <summary>
        /// Code and CalcFormula are independent strings, and the class does not tie either of them
        /// to Type.
        /// </summary>
        public string Code
        {
            set;
            get;
        }


        public string Title
        {
            set;
            get;
        }


        public string Field
        {
            set;
            get;
        }


        public string CalcFormula
        {
            set;
            get;
        }


        /// <summary>
        /// Order is a string. If lines are sorted on it, the comparison is textual, so "10" comes
        /// before "9" unless the values share a length.
        /// </summary>
        public string Order
        {
            set;
            get;
        }

    }
}
