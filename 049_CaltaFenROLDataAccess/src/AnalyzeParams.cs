/*
 * Carries the run parameters of a linked analysis job on top of FmlRunParams: the analysis and
 * source data areas, the source task id, the source periods and entity-group options. The
 * single-argument constructor looks up the source task id through the runtime view controller,
 * while the two-argument one takes it as given. ToString and the implicit conversion from string
 * round-trip the object as JSON, and Equals and GetHashCode extend the base comparison with every
 * added property.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess
{
	/// <summary>
	/// 联动分析运行参数
	/// </summary>
	public class AnalyzeParams : FmlRunParams
	{
		/// <summary>
		/// 当前分析任务
		/// </summary>
		public string AnalDataArea { get; set; }

		/// <summary>
		/// 基础数据来源任务
		/// </summary>
		public string BaseDataArea { get; set; }

		/// <summary>
		/// 基础数据来源任务ID
		/// </summary>
		public int BaseTaskId { get; private set; }

		/// <summary>
		/// 源任务的查询时期
		/// </summary>
		public List<string> BasePeriods { get; set; }

		/// <summary>
		/// 取单位数据时，优先单位标识
		/// </summary>
		public int EntityGroupId { get; set; }

		/// <summary>
		/// 是否重分所属行业
		/// </summary>
		public bool NeedEntityGroupPlusRow { get; set; }

		/// <summary>
		/// 创建新的公式运行环境
		/// </summary>
		public AnalyzeParams(int taskId)
            : base(taskId, -1)
        {
			// 得到基础任务ID
			BaseTaskId = GetBaseTaskId(taskId);
			// BasePeriods starts as an empty list rather than null, so callers can add periods
			// without a null check.
			BasePeriods = new List<string>();
		}

        /// <summary>
        /// 创建新的公式运行环境
        /// </summary>
        /// <param name="taskId">当前分析任务ID</param>
        /// <param name="analSourceTaskId">源数据任务ID</param>
        public AnalyzeParams(int taskId, int analSourceTaskId)
            : base(taskId, -1)
        {
            // No task lookup happens here, and the parameterless constructor chains here with 0,
            // 0, so creating an instance for deserialization performs no lookup.
            BaseTaskId = analSourceTaskId;
            BasePeriods = new List<string>();
        }

        /// <summary>
        /// For the JSON conversion below, which sets the properties after construction.
        /// </summary>
        public AnalyzeParams()
            : this(0, 0)
        {
        }

		/// <summary>
		/// 获取基础任务ID
		/// </summary>
		/// <param name="analTaskId">分析任务Id</param>
		/// <returns>返回基础任务Id</returns>
		private static int GetBaseTaskId(int analTaskId)
		{
			// Looks up the analysis task definition; when no definition is found, the base task id
			// falls back to 0.
			IRunTimeViewController viewCtrl = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController();
			TaskDefine task = viewCtrl.QueryTaskDefine(analTaskId);
			if (task != null)
			{
				return task.AnalSoureTaskId;
			}
			return 0;
		}

		/// <summary>
		/// 按Json数据格式转换
		/// </summary>
		/// <returns>返回Json数据</returns>
		public override string ToString()
		{
			var builder = new JavaScriptSerializer();
			return builder.Serialize(this);
		}

		/// <summary>
		/// 从Json数据格式转换为类型
		/// </summary>
		/// <param name="json">Json数据格式</param>
		public static implicit operator AnalyzeParams(string json)
		{
			// Null or empty text converts to a null reference instead of an object with default
			// values.
			if (string.IsNullOrEmpty(json))
			{
				return null;
			}
			var builder = new JavaScriptSerializer();
			return builder.Deserialize<AnalyzeParams>(json);
		}

		public bool Equals(AnalyzeParams other)
		{
			if (ReferenceEquals(null, other))
			{
				return false;
			}
			if (ReferenceEquals(this, other))
			{
				return true;
			}
			return base.Equals(other) 
				&& Equals(other.AnalDataArea, AnalDataArea) 
				&& Equals(other.BaseDataArea, BaseDataArea) 
				&& other.BaseTaskId == BaseTaskId 
				&& Equals(other.BasePeriods, BasePeriods) 
				&& other.EntityGroupId == EntityGroupId 
				&& other.NeedEntityGroupPlusRow.Equals(NeedEntityGroupPlusRow);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			return Equals(obj as AnalyzeParams);
		}

		public override int GetHashCode()
		{
			int result = base.GetHashCode();
			// Each step multiplies the running hash by 397 before XOR-ing in the next property, so
			// the same value in different properties changes the result differently; null strings
			// contribute 0.
			result = (result * 397) ^ (AnalDataArea != null ? AnalDataArea.GetHashCode() : 0);
			result = (result * 397) ^ (BaseDataArea != null ? BaseDataArea.GetHashCode() : 0);
		    result = (result * 397) ^ BaseTaskId;
		    result = (result * 397) ^ (BasePeriods != null ? BasePeriods.GetHashCode() : 0);
		    result = (result * 397) ^ EntityGroupId;
		    result = (result * 397) ^ NeedEntityGroupPlusRow.GetHashCode();
			return result;
		}
		
    }
}
