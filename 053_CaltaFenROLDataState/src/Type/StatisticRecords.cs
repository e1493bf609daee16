/*
 * Builds per-entity upload statistics rows from two internal holders. DataStateRecordCurrentInfo
 * carries the current state and last operator; DataStateRecordStatisticInfo carries the counts and
 * the first and last upload times. Both constructors require a non-empty entity key and copy the
 * counters only when a statistic holder is given; otherwise counts stay 0 and times stay
 * DateTime.MinValue. Setters are internal, so only code in this assembly can fill a record.
 */
using System;

namespace CaltaFen.ROL.DataState.Type
{
	/// <summary>
	/// 统计记录构成的集合  
	/// </summary>
	/// <remarks> 
	/// 该记录和DataStateRecord记录等不同：                                                                                <br/>
	/// DataStateRecord记录的是某个主体的多张表的数据“状态”；                                                               <br/>
	/// StatisticRecord记录的同一种“状态”下的多个主体并未对每张表数据进行聚合，只是记录“状态”下的各主体的各种特征。          <br/>
	/// </remarks>
	public class StatisticRecord
	{
		/// <summary>
		/// 实体主体实体键值
		/// </summary>
		public string EntityKey { get; internal set; }


        /// <summary>
        /// 实体主体实体标题
        /// </summary>
        public string EntityTitle { get; internal set; }

		/// <summary>
		/// 数据审核状态
		/// </summary>
		public RolDataState DataState { get; internal set; }

		/// <summary>
		/// 校核状态
		/// </summary>
		public CaltaFen.ROL.DataState.CheckState  CheckState { get; internal set; }

		/// <summary>
		/// 上报次数
		/// </summary>
		public int UploadTimes { get; internal set; }

		/// <summary>
		/// 确认次数
		/// </summary>
		public int ConfirmTimes   { get; internal set; }

		/// <summary>
		/// 驳回次数
		/// </summary>
		public int RejectTimes   { get; internal set; }
		/// <summary>
		/// 驳回的表数
		/// </summary>
		public int RejectFormCount { get; internal set; }
		/// <summary>
		/// 当前驳回的表数
		/// </summary>
		public int CurrentRejectFormCount { get; internal set; }

		/// <summary>
		/// 第一次上报时间
		/// </summary>
		public DateTime FirstUploadTime { get; internal set; }

		/// <summary>
		/// 最后一次上报时间
		/// </summary>
		public DateTime LastUploadTime { get; internal set; }

        /// <summary>
        /// 最后操作人
        /// </summary>
        public string Operator { get; internal set; }


        /// <summary>
		/// 构造统计记录对象
		/// </summary>
		internal StatisticRecord()
		{
		}

		/// <summary>
		/// Sets neither DataState nor Operator, so DataState keeps its default 0, Original, and
		/// Operator stays null.
		/// </summary>
		internal StatisticRecord(string entityKey,string entityTitle, DataStateRecordStatisticInfo statisticInfo)
		{
			// Rejects both null and empty keys with ArgumentNullException, including the
			// empty-string case.
			if (string.IsNullOrEmpty(entityKey))
			{
				throw new ArgumentNullException("entityKey");
			}
			EntityKey = entityKey;
			EntityTitle = entityTitle;
			if (statisticInfo != null)
			{
				UploadTimes = statisticInfo.UploadTimes;
				ConfirmTimes = statisticInfo.ConfirmTimes;
				RejectTimes = statisticInfo.RejectTimes;
				RejectFormCount = statisticInfo.RejectFormCount;
				CurrentRejectFormCount = statisticInfo.CurrentRejectFormCount;
				FirstUploadTime = statisticInfo.FirstUploadTime;
				LastUploadTime = statisticInfo.LastUploadTime;
			}
		}


        /// <summary>
        /// 构造统计记录对象
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="entityTitle"></param>
        /// <param name="currentInfo"></param>
        /// <param name="statisticInfo"></param>
        internal StatisticRecord(string entityKey, string entityTitle, DataStateRecordCurrentInfo currentInfo, DataStateRecordStatisticInfo statisticInfo)
        {
            if (string.IsNullOrEmpty(entityKey))
            {
                throw new ArgumentNullException("entityKey");
            }
            EntityKey = entityKey;
            EntityTitle = entityTitle;

            // With no current info the entity counts as never uploaded: state Original and an
            // operator that is empty rather than null.
            if (currentInfo == null)
            {
                DataState = RolDataState.Original;
                Operator = string.Empty;
            }
            else
            {
                DataState = currentInfo.DataState;
                Operator = currentInfo.Operator;
            }
            // Mirrors the counter copying of the two-argument constructor.
            if (statisticInfo != null)
            {
                UploadTimes = statisticInfo.UploadTimes;
                ConfirmTimes = statisticInfo.ConfirmTimes;
                RejectTimes = statisticInfo.RejectTimes;
                RejectFormCount = statisticInfo.RejectFormCount;
                CurrentRejectFormCount = statisticInfo.CurrentRejectFormCount;
                FirstUploadTime = statisticInfo.FirstUploadTime;
                LastUploadTime = statisticInfo.LastUploadTime;
            }
        }
	}

    /// <summary>
    /// Internal carrier of an entity's current state and last operator, read only by the
    /// four-argument constructor.
    /// </summary>
    internal class DataStateRecordCurrentInfo
    {
        public RolDataState DataState { get; set; }

        public string Operator { get; set; }
    }

    /// <summary>
    /// Internal carrier of counts and times, copied field by field into StatisticRecord.
    /// </summary>
    internal class DataStateRecordStatisticInfo
    {
        public int UploadTimes { get; set; }

        public int ConfirmTimes { get; set; }

        public int RejectTimes { get; set; }

        public int RejectFormCount { get; set; }

        public int CurrentRejectFormCount { get; set; }

        public DateTime FirstUploadTime { get; set; }

        public DateTime LastUploadTime { get; set; }
    }
}
