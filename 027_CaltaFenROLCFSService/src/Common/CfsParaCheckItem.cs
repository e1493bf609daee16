/*
 * Names each consolidation parameter item that a check can report, from the system name through
 * formulas, rule subjects, segment reports and work-paper styles. The values are implicit,
 * starting at 合并体系名称 = 0.
 */
namespace CaltaFen.ROL.CFS.Service.Common
{
    /// <summary>
    /// 合并参数检查项目
    /// </summary>
    public enum CfsParaCheckItem
    {
        合并体系名称,
        公式方案,
        本部单位公式,
        差额单位公式,
        科目关联期末指标,
        科目关联期初指标,
        合并规则的适用条件,
        往来规则的科目,
        交易规则的科目,
        交易规则的取数公式,
        交易规则的取数报表,
        投资规则的科目,
        投资规则的取数公式,
        分部报告名称,
        分部报告的普通科目,
        分部报告的计算型科目,
        分部报告计算型科目的公式,
        分部报告的口径项公式,
        分部报告的回写指标,
        底稿表样的名称,
        底稿表样的普通科目,
        底稿表样的计算型科目,
        底稿表样计算型科目的公式,
        底稿表样计算型科目的回写指标
    }
}
