using System;


namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务的拓展信息
    /// </summary>
    [Serializable]
    public class TaskPeriodDurDefine
    {
        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskId { get; set; }

        /// <summary>
        /// 时段代码
        /// </summary>
        public string PeriodCode { get; set; }

        /// <summary>
        /// 有效开始时间
        /// </summary>
        public DateTime StartDate { get; set; }
        /// <summary>
        /// 有效结束时间
        /// </summary>
        public DateTime EndDate { get; set; }

        /// <summary>
        /// 时段方式（0：不控制，1：完全开放，2：范围开放）
        /// </summary>
        public TaskPeriodWriteType WriteType { get; set; }

        /// <summary>
        /// 填报开始时间
        /// </summary>
        public DateTime? WriteStartDate { get; set; }

        /// <summary>
        /// 填报结束时间
        /// </summary>
        public DateTime? WriteEndDate { get; set; }

        /// <summary>
        /// 服务器标识码"
        /// </summary>
        public string ServerCode { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime UpdateTime { get; set; }

        /// <summary>
        /// 验证数据有效性
        /// </summary>
        public bool CanSave
        {
            // Both conditions must hold. The validity window needs EndDate on or after StartDate,
            // and both write dates must be set with end on or after start. If either write date is
            // null, saving is refused, unless WriteType is the "不控制" mode.
            get
            {
                return EndDate >= StartDate && //任务的有效性设置
                    ((int)WriteType == 0 || (WriteEndDate.HasValue && WriteStartDate.HasValue && WriteEndDate >= WriteStartDate));
            }
        }

        /// <summary>
        /// 重写相等方法
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Two instances are equal when TaskId and PeriodCode match, whatever their dates or
            // WriteType. GetHashCode is not overridden to match, so hash-based collections will
            // not treat two such instances as the same key.
            if (this == obj) return true;
            if (obj == null) return false;
            if (!(obj is TaskPeriodDurDefine)) return false;

            TaskPeriodDurDefine inputObj = (TaskPeriodDurDefine)obj;
            // PeriodCode is compared with ordinal string equality, so codes that differ only in
            // case are not equal.
            if(TaskId == inputObj.TaskId && PeriodCode == inputObj.PeriodCode)
            {
                return true;
            }
            return false;
        }
    }
}
