/*
 * Lists three grouping kinds: gt_Group, gt_Stat and gt_StatAndOrderly.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
	public enum GroupType
	{
		gt_Group,
		gt_Stat,
		gt_StatAndOrderly
	}
}
