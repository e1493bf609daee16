using System.Collections.Generic;
using System;
using System.Threading;

namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 传输工作状态管理器。
    /// </summary>
    public class TransferJobStateManager
    {
        /// <summary>
        /// 单体。
        /// </summary>
        private static readonly TransferJobStateManager _Manager = new TransferJobStateManager();
        /// <summary>
        /// 传输状态集合。
        /// </summary>
        private readonly Dictionary<string, Job> _jobStateDic = new Dictionary<string, Job>();
        /// <summary>
        /// 超时时间。
        /// </summary>
        private const int OutTimeMinute = 30;
        /// <summary>
        /// 超时时间。
        /// </summary>
        private const int OutTime = 30 * 60 * 1000;

        /// <summary>
        /// 移除项目。
        /// </summary>
        private static readonly TimeSpan _RemoveTimeSpan = new TimeSpan(0, 30, 0);
        /// <summary>
        /// 超时时间。
        /// </summary>
        private static readonly TimeSpan _OutTimeSpan = new TimeSpan(0, 12 * 60, 0);


        /// <summary>
        /// Fires first at once, then every OutTime ms (30 minutes), so stale entries live at most
        /// one period past their limit.
        /// </summary>
        private Timer _removeItemsTimer = new Timer(RemoveItem, null, 0, OutTime);

        /// <summary>
        /// Timer callbacks must be static-compatible; this forwards to the singleton, which is
        /// assigned before any instance field of it is used.
        /// </summary>
        private static void RemoveItem(object state)
        {
            _Manager.RemoveItem();
        }

        /// <summary>
        /// Drops finished jobs older than 30 minutes and any job older than 12 hours whether
        /// finished or not.
        /// </summary>
        private void RemoveItem()
        {
            lock (_jobStateDic)
            {
                if (_jobStateDic.Count != 0)
                {
                    List<string> items = new List<string>(_jobStateDic.Count);
                    DateTime currentTime = DateTime.Now;
                    foreach (var pair in _jobStateDic)
                    {
                        var subTimeSpan = currentTime - pair.Value.StartTime;
                        // Age is measured from StartTime, not from when the job finished, so a
                        // long job can be removed soon after it ends.
                        if (subTimeSpan > _RemoveTimeSpan
                            && pair.Value.IsFinished)
                        {
                            items.Add(pair.Key);
                        }
                        // A finished job past 12 hours also passes the first test and is added
                        // twice; the second Remove of a key just returns false.
                        if (subTimeSpan > _OutTimeSpan)
                        {
                            items.Add(pair.Key);
                        }
                    }
                    // Removal happens after enumeration because a Dictionary cannot be changed
                    // while it is being enumerated.
                    foreach (var item in items)
                    {
                        _jobStateDic.Remove(item);
                    }
                }
            }
        }


        /// <summary>
        /// 初始化。
        /// </summary>
        private TransferJobStateManager()
        {
        }

        /// <summary>
        /// 获取传输工作管理器。
        /// </summary>
        /// <returns></returns>
        public static TransferJobStateManager GetManager()
        {
            return _Manager;
        }

        /// <summary>
        /// 开始传输工作。工作状态存储在此项目的静态字段中，因此所有连接跨域此应用程序都有效。
        /// </summary>
        /// <param name="job">工作</param>
        /// <returns></returns>
        public Job BeginTransferJobState(Job job)
        {
            // The count check and the Add run under one lock, so two callers cannot both pass the
            // limit check.
            lock (_jobStateDic)
            {
                // Only Taltalix jobs count against MaxUserCount; other job types are never refused
                // here.
                if (JobType.IsTaltalixJob(job.JobType))
                {
                    // Only unfinished Taltalix jobs are counted, so with a limit of 5, five running Taltalix
                    // jobs refuse a sixth until one finishes.
                    if (GetNbTransferCount() >= PublicClass.TransferConfig.MaxUserCount)
                    {
                        throw new TransferPeopleOverflowException(PublicClass.TransferConfig.MaxUserCount);
                    }
                }

                // Dictionary.Add throws ArgumentException if the credential is already present.
                _jobStateDic.Add(job.JobCredential, job);

                return job;
            }
        }

        /// <summary>
        /// 开始传输工作。工作状态存储在此项目的静态字段中，因此所有连接跨域此应用程序都有效。
        /// </summary>
        /// <param name="job">工作</param>
        /// <returns></returns>
        public Job BeginTransferJobStateForService(Job job)
        {
            lock (_jobStateDic)
            {
                // Skips the concurrency limit entirely, even for Taltalix job types.
                _jobStateDic.Add(job.JobCredential, job);

                return job;
            }
        }

        /// <summary>
        /// 是否所有Jio任务已经完成。
        /// </summary>
        /// <returns></returns>
        public bool AllTaltalixJobFinished()
        {
            lock (_jobStateDic)
            {
                // Counts jobs that are both Taltalix and finished, so any non-Taltalix job in the table
                // makes the result false; an empty table gives true.
                int j = 0;
                foreach (var jobInfo in _jobStateDic)
                {
                    if (JobType.IsTaltalixJob(jobInfo.Value.JobType)
                        && jobInfo.Value.IsFinished)
                    {
                        ++j;
                    }
                }
                return j == _jobStateDic.Count;
            }
        }

        /// <summary>
        /// 查看是否存在某个工作的状态。
        /// </summary>
        /// <param name="credential">工作凭据</param>
        /// <param name="transfer">返回的过渡任务</param>
        public bool TryGetJobInfo(string credential, out Job transfer)
        {
            lock (_jobStateDic)
            {
                return _jobStateDic.TryGetValue(credential, out transfer);
            }
        }

        /// <summary>
        /// 读取工作状态。传输工作状态存储在此类的静态字段中，因此所有连接跨域此应用程序都有效。
        /// </summary>
        /// <param name="credential">工作凭据</param>
        /// <returns></returns>
        public Transfer GetTransferJob(string credential)
        {
            Job job;
            // Throws for an unknown credential and for a job that is not a Transfer; use
            // TryGetTransferJob to avoid exceptions.
            if (!TryGetJobInfo(credential, out job))
            {
                throw new ArgumentException(string.Format("任务【{0}】不存在。", credential));
            }
            Transfer tJob = job as Transfer;
            if (tJob == null)
            {
                throw new ArgumentException(string.Format("任务【{0}】不是传输任务。", credential));
            }
            return tJob;
        }

        /// <summary>
        /// 读取传输工作。
        /// </summary>
        /// <param name="credential">工作凭据</param>
        /// <param name="transfer">返回的工作</param>
        public bool TryGetTransferJob(string credential, out Transfer transfer)
        {
            transfer = null;
            Job job;
            if (!TryGetJobInfo(credential, out job))
            {
                return false;
            }
            transfer = job as Transfer;
            if (transfer == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Takes the lock again when called from BeginTransferJobState; Monitor locks are
        /// reentrant, so this does not deadlock.
        /// </summary>
        private int GetNbTransferCount()
        {
            lock (_jobStateDic)
            {
                if (_jobStateDic.Count == 0)
                {
                    return 0;
                }
                int j = 0;
                foreach (var jobInfo in _jobStateDic)
                {
                    if (JobType.IsTaltalixJob(jobInfo.Value.JobType)
                        && !jobInfo.Value.IsFinished)
                    {
                        ++j;
                    }
                }
                return j;
            }
        }
    }
}
