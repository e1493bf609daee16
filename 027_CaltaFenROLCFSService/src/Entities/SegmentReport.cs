/*
 * Describes one segment report of a consolidation system: ids, title, description, linked form,
 * linked segment ids, and flags for summing child subjects and showing various totals.
 * Property-grid style editors read the Category, DisplayName and ReadOnly attributes, which group
 * Id, CldSysTemId and Order under one category and show them read-only. Space holds the ';' that
 * separates ids in LinkSegments. Besides the empty constructor, a copy constructor duplicates
 * every property.
 */
using System;
using System.ComponentModel;
using CaltaFen.ROL.CFS.Service.Common;

namespace CaltaFen.ROL.CFS.Service.Entities
{
    /// <summary>
    /// 分部报告实体类
    /// </summary>
	[Serializable]
    public class SegmentReport
    {
        /// <summary>
        /// 分隔符
        /// </summary>
        public const char Space = ';';

        /// <summary>
        /// 主键编号
        /// </summary>
        [Category("不可修改项")]
        [DisplayName("分部报告编号")]
        [ReadOnly(true)]
        public int Id { get; set; }

        /// <summary>
        /// 合并体系编号
        /// </summary>
        [Category("不可修改项")]
        [DisplayName("合并体系编号")]
        [ReadOnly(true)]
        public int CldSysTemId { get; set; }

        /// <summary>
        /// 分部名称
        /// </summary>
        [Category("其他")]
        [DisplayName("分部名称")]
        public string Title { get; set; }

        /// <summary>
        /// 分部报告描述
        /// </summary>
        [Category("其他")]
        [DisplayName("分部报告描述")]
        public string Description { get; set; }

        /// <summary>
        /// 关联报表
        /// </summary>
        [Category("其他")]
        [DisplayName("表单")]
        public int FormId { get; set; }

        /// <summary>
        /// 序号（废弃字段）
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 关联分部编号
        /// <para>每个分部编号用分号 ; 隔开</para>
        /// </summary>
        public string LinkSegments { get; set; }

        /// <summary>
        /// 下级科目是否纳入汇总
        /// </summary>
        public bool SumChildRen { get; set; }

        /// <summary>
        /// 是否滚动分部内存
        /// </summary>
        public bool ShowEndMenry { get; set; }

        /// <summary>
        /// 本部合计往来抵销金额
        /// </summary>
        public bool ShowCttMoneyIn { get; set; }

        /// <summary>
        /// 对方合计往来抵销金额
        /// </summary>
        public bool ShowCttMoneyOut { get; set; }

        /// <summary>
        /// 合计合并金额
        /// </summary>
        public bool ShowCldMoney { get; set; }

        /// <summary>
        /// 自定义排序
        /// </summary>
        [Category("不可修改项")]
        [DisplayName("排序")]
        [ReadOnly(true)]
        public string Order { get; set; }

        /// <summary>
        /// 默认构造
        /// </summary>
        public SegmentReport(){}

        /// <summary>
        /// 复制构造
        /// </summary>
        public SegmentReport(SegmentReport s)
        {
            // Copies all thirteen properties. Since each is an int, bool or string, the copy
            // shares no mutable state with s. Passing null throws NullReferenceException.
            CldSysTemId = s.CldSysTemId;
            Code = s.Code;
            Description = s.Description;
            FormId = s.FormId;
            Id = s.Id;
            LinkSegments = s.LinkSegments;
            Order = s.Order;
            ShowCldMoney = s.ShowCldMoney;
            ShowCttMoneyIn = s.ShowCttMoneyIn;
            ShowCttMoneyOut = s.ShowCttMoneyOut;
            ShowEndMenry = s.ShowEndMenry;
            SumChildRen = s.SumChildRen;
            // Any property added to the class must also be copied here, or copies will carry its
            // default value.
            Title = s.Title;
        }

    }
    
}
