using System;

namespace CaltaFen.ROL.DataState.HistoryVersion
{
    /// <summary>
    /// 历史版本：SYS_VERSION 的一行，上报主体（任务、时期、数据样本、报表）保存时的一个版本。
    /// 构造参数的顺序与表的列序一致：V_ID、V_NUMBER、V_TASKID、V_PERIOD、V_DATAKEYINFO、V_FORMID、创建时间。
    /// </summary>
    [Serializable]
    public class HistoryVersion
    {
        public HistoryVersion(Guid versionGuid, int versionNumber, int taskID, string period, string dataKeyInfo, int formID, DateTime createTime)
        {
            VersionGuid = versionGuid;
            VersionNumber = versionNumber;
            TaskID = taskID;
            Period = period;
            DataKeyInfo = dataKeyInfo;
            FormID = formID;
            CreateTime = createTime;
        }

        /// <summary>
        /// 版本ID
        /// </summary>
        public Guid VersionGuid { get; private set; }

        /// <summary>
        /// 版本号，同一主体的第一个版本为1，以后逐个加一
        /// </summary>
        public int VersionNumber { get; private set; }

        /// <summary>
        /// 任务ID
        /// </summary>
        public int TaskID { get; private set; }

        /// <summary>
        /// 时期
        /// </summary>
        public string Period { get; private set; }

        /// <summary>
        /// 数据样本
        /// </summary>
        public string DataKeyInfo { get; private set; }

        /// <summary>
        /// 报表定义ID
        /// </summary>
        public int FormID { get; private set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; private set; }
    }
}
