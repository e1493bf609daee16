/*
 * Five handling kinds: sorting, field grouping, inner grouping, and two caller-given groupings.
 */
namespace CaltaFen.ROL.DataAccess.Impl.Analyze.SortAndGroup
{
	internal enum HandleType
	{
		ht_sort,
		ht_fieldGroup,
		ht_innerGroup,
		ht_givenOrderGroup, //按调用者指定顺序合并,按调用者指定顺序输出
		ht_givenMemeberGroup //按调用者指定成员合并,按调用者指定顺序输出
	}
}
