/*
 * Names one object to query by its kind, code, numeric id and title.
 */
using System;

namespace CaltaFen.ROL.CFS.Service.Entities
{
	/// <summary>
	/// 查询字段定义
	/// <para>枚举值：科目、合并体系、分部体系、底稿、自定义科目。</para>
	/// <para>与IRoTreeDataService.GetRootNodes参数顺序，IRoTreeDataService.GetTreeDataSource/GetRootNodes/GetChildrenNodes语句的参数顺序一致。</para>
	/// </summary>
	public enum QueryFieldType { Subject, CldSysTem, SegmentReport, WorkPaper, CustomSubject }

	/// <summary>
	/// 查询对象
	/// <para>包含：对象类型（科目、合并体系、分部体系、底稿、自定义科目）、编号（ID）、代码（Code）、标题（Title）</para>
	/// <para>用于IRoTreeDataService.GetTreeData参数</para>
	/// <para>多数情况下QueryField的ID/Code有一个即可，若两个都有，以ID为准</para>
	/// </summary>
	[Serializable]
	public class QueryField
	{
		/// <summary>
		/// QueryFieldType values are implicit 0 to 4 in declared order, so inserting a member
		/// renumbers every member after it.
		/// </summary>
		public QueryFieldType FieldType { get; set; }
		public string Code { get; set; }
		/// <summary>
		/// An int, so an unset Id reads 0, not null.
		/// </summary>
		public int Id { get; set; }
		public string Title { get; set; }
	}
}
