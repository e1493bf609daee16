/*
 * Closed set of job kinds held as static singletons, each an instance of a private nested subclass
 * whose ToString supplies its display name. The static constructor builds every instance once,
 * then records the three Taltalix kinds in a private set. IsTaltalixJob tests membership in that
 * set, which TransferJobStateManager uses to decide which jobs count against the concurrency limit
 * and the all-finished check.
 */
using System.Collections.Generic;

namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 工作类型。
    /// </summary>
    public abstract class JobType
    {
        /// <summary>
        /// Holds only the Taltalix types; IsTaltalixJob is true only for TaltalixUp, TaltalixDown and TaltalixDeploy.
        /// </summary>
        private static HashSet<JobType> _jobTypes;

        #region 静态成员

        /// <summary>
        /// 外网上传。
        /// </summary>
        public static JobType TaltalixUp;
        /// <summary>
        /// 外网下载。
        /// </summary>
        public static JobType TaltalixDown;
        /// <summary>
        /// 过渡上传到中台
        /// </summary>
        public static JobType TransferServiceUpForNb;
        /// <summary>
        /// 中台下载到过渡
        /// </summary>
        public static JobType TransferServiceDownForNb;
        /// <summary>
        /// 地方上传。
        /// </summary>
        public static JobType AsiUp;
        /// <summary>
        /// 地方读取。
        /// </summary>
        public static JobType AsiDown;
        /// <summary>
        /// Jio部署。
        /// </summary>
        public static JobType TaltalixDeploy;

        #endregion

        static JobType()
        {
            // The set must exist before the Add calls below, and the static constructor runs
            // before any static field or method is used, so IsTaltalixJob never sees a null set.
            _jobTypes = new HashSet<JobType>();

            TaltalixUp = new TaltalixUpJob();
            TaltalixDown = new TaltalixDownJob();
            TransferServiceUpForNb = new TransferUpServiceForNbJob();
            TransferServiceDownForNb = new TransferDownServiceForNbJob();
            AsiUp = new AsiUpJob();
            AsiDown = new AsiDownJob();
            TaltalixDeploy = new TaltalixDeployJob();

            // Only TaltalixUp, TaltalixDown and TaltalixDeploy are added, so the Nb transfer and
            // Asi kinds always report false from IsTaltalixJob.
            _jobTypes.Add(TaltalixUp);
            _jobTypes.Add(TaltalixDown);
            _jobTypes.Add(TaltalixDeploy);
        }

        /// <summary>
        /// 内部构造函数，禁止继承。
        /// </summary>
        protected internal JobType()
        {
        }

        /// <summary>
        /// 是否是Jio工作。
        /// </summary>
        /// <param name="jobType">工作类型</param>
        /// <returns></returns>
        public static bool IsTaltalixJob(JobType jobType)
        {
            // None of the shown types override Equals or GetHashCode, so this is a reference match
            // against the singleton instances; a null argument finds nothing and returns false.
            return _jobTypes.Contains(jobType);
        }

        /// <summary>
        /// The nested classes hold no state; each exists only to give one singleton a distinct
        /// identity and display text.
        /// </summary>
        private class TaltalixDownJob
            : JobType
        {
            public override string ToString()
            {
                return "Jio下载";
            }
        }
        private class TaltalixUpJob
            : JobType
        {
            public override string ToString()
            {
                return "Jio上传";
            }
        }
        /// <summary>
        /// The two Nb transfer kinds display as offline upload and offline download.
        /// </summary>
        private class TransferUpServiceForNbJob
                    : JobType
        {
            public override string ToString()
            {
                return "离线上传";
            }
        }
        private class TransferDownServiceForNbJob
                    : JobType
        {
            public override string ToString()
            {
                return "离线下载";
            }
        }
        private class AsiUpJob
            : JobType
        {
            public override string ToString()
            {
                return "Asi上传";
            }
        }
        private class AsiDownJob
            : JobType
        {
            public override string ToString()
            {
                return "Asi下载";
            }
        }
        private class TaltalixDeployJob
            : JobType
        {
            public override string ToString()
            {
                return "Jio部署";
            }
        }
    }
}
