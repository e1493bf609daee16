/*
 * Tags tree nodes by kind. None is 0, so an unset value reads None, and because values follow
 * declaration order, inserting a member renumbers every member after it.
 */
namespace CaltaFen.ROL.CFS.Service.Common
{
    public enum CfsParaTreeNodeType
    {
        None,
        CldSystemRoot,
        CompanySlnRoot,
        CldSystem,
        SubjectRoot,
        Subject,
        RuleGroupRoot,
        RuleGroup,
        ComeGoRule,
        TradeRule,
        InvestRule,
        SegmentRptRoot,
        SegmentRpt,
        ManuscriptStyleRoot,
        ManuscriptStyle,
        CompanySetup,
        CompaniesNode,
        TaskNode,
        CldTableRoot,
        SystemSubjectRoot,
        SystemSubject
    }
}
