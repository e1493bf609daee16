using System.Collections.Generic;

namespace CaltaFen.ROL.UI.DataInput.Analysis.AnalToStandingBook
{

	/// <summary>
	/// 台账数据提取运行参数。
	/// </summary>
	public class ATSBRunParameter
	{

		/// <summary>
		/// 目标任务。
		/// </summary>
		public int TaskId { get; set; }

		/// <summary>
		/// 提取时期。
		/// </summary>
		public string Period { get; set; }

		/// <summary>
		/// 数据分区。
		/// </summary>
		public string DataAreaCode { get; set; }

		/// <summary>
		/// 单位。
		/// </summary>
		public List<object> EntityKeys { get; set; }

		/// <summary>
		/// 表单。
		/// </summary>
		public HashSet<int> FormIds { get; set; }

		/// <summary>
		/// 数据来源任务。
		/// </summary>
		public int SourceTaskId { get; set; }

		/// <summary>
		/// 数据来源的单位筛选条件。注意全变量使用名称，先不考虑处理变量值过滤。
		/// </summary>
		public string SourceEntityQueryCondition { get; set; }

		/// <summary>
		/// 初始化台账数据提取运行参数。
		/// </summary>
		public ATSBRunParameter()
		{
			// Both collections start empty rather than null, so Check fails with its own message
			// instead of a null reference.
			this.EntityKeys = new List<object>();
			this.FormIds = new HashSet<int>();
		}

		/// <summary>
		/// Every required field is checked; the data area is not checked here, but
		/// GenerateLogDetail fails later if its code is unknown.
		/// </summary>
		public void Check()
		{
			if (this.TaskId == 0) { throw new ATSBExecuteException("没有设置目标任务。"); }
			if (this.SourceTaskId == 0) { throw new ATSBExecuteException("没有设置数据来源任务。"); }
			if (string.IsNullOrEmpty(this.Period)) { throw new ATSBExecuteException("没有设置时期。"); }
			if (this.EntityKeys == null || this.EntityKeys.Count == 0) { throw new ATSBExecuteException("没有设置单位。"); }
			if (this.FormIds == null || this.FormIds.Count == 0) { throw new ATSBExecuteException("没有设置表单。"); }
		}
	}
}
