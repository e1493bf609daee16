namespace CaltaFen.ROL.Definitions.HistoryFieldLink
{
    /// <summary>
    /// Maps a unit in the current task to a unit in a target task.
    /// </summary>
    public class HistoryDWMappingDefine
    {
        /// <summary>
        /// 主键，无业务含义。
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 当前任务代码。
        /// </summary>
        public string CurTaskCode { get; set; }

        /// <summary>
        /// 目标任务代码。
        /// </summary>
        public string TarTaskCode { get; set; }

        /// <summary>
        /// 当前单位。
        /// </summary>
        public string CurDW { get; set; }

        /// <summary>
        /// 目标单位。
        /// </summary>
        public string TarDW { get; set; }
    }
}
