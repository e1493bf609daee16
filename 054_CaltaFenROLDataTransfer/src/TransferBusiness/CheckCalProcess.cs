/*
 * Tracks, for one transfer, a single batch calculation job and a single batch check job by their
 * JobState Guid, together with a timestamp and a timeout flag for each. The internal setters,
 * reached through CheckProcessManager, bind a Guid once per kind. The getters look the live
 * JobState up through JobStateManager while no timeout is set, refreshing the timestamp while the
 * job is unfinished. The static message helpers turn a state and time into a progress line, or an
 * empty string when there is nothing to report.
 */
using System;
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.DataTransfer.TransferBusiness
{
    /// <summary>
    /// 批量运算或审核处理。
    /// </summary>
    public class CheckCalProcess
    {
        /// <summary>
        /// Guid.Empty means no job has been bound yet for that kind.
        /// </summary>
        private Guid _calJobStateGuid = Guid.Empty;
        private Guid _checkJobStateGuid = Guid.Empty;
        /// <summary>
        /// Stays DateTime.MinValue until a job is set, so a getter called before any Set reports
        /// MinValue.
        /// </summary>
        private DateTime _checkTime = DateTime.MinValue;
        private DateTime _calTime = DateTime.MinValue;

        internal CheckCalProcess()
        {
        }

        /// <summary>
        /// 是否运算超时。
        /// </summary>
        public bool IsCalOutTime { get; private set; }
        /// <summary>
        /// 是否审核超时。
        /// </summary>
        public bool IsCheckOutTime { get; private set; }

        internal void SetCalJobState(JobState jobState)
        {
            if (jobState == null)
            {
                throw new ArgumentNullException("jobState");
            }
            if (jobState.Guid == Guid.Empty)
            {
                throw new ArgumentException("批量运算工作Guid为空。", "jobState");
            }
            // Setting the same Guid again is allowed and only refreshes the time; binding a
            // different Guid throws, which keeps one calculation per transfer.
            if (_calJobStateGuid != Guid.Empty && _calJobStateGuid != jobState.Guid)
            {
                throw new ArgumentException("一次传输中，不允许进行多次批量运算。", "jobState");
            }
            _calTime = DateTime.Now;
            _calJobStateGuid = jobState.Guid;
        }
        internal void SetCheckJobState(JobState jobState)
        {
            if (jobState == null)
            {
                throw new ArgumentNullException("jobState");
            }
            if (jobState.Guid == Guid.Empty)
            {
                throw new ArgumentException("批量审核工作Guid为空。", "jobState");
            }
            if (_checkJobStateGuid != Guid.Empty && _checkJobStateGuid != jobState.Guid)
            {
                throw new ArgumentException("一次传输中，不允许进行多次批量审核。", "jobState");
            }
            // The start time is stamped before the Guid is stored; both are assigned only after
            // every check has passed.
            _checkTime = DateTime.Now;
            _checkJobStateGuid = jobState.Guid;
        }


        /// <summary>
        /// 设置运算超时。
        /// </summary>
        public void SetCalOutTime()
        {
            // Timeout flags are never cleared once set, so the matching getter returns null from
            // then on.
            IsCalOutTime = true;
        }
        /// <summary>
        /// 设置审核超时。
        /// </summary>
        public void SetCheckOutTime()
        {
            IsCheckOutTime = true;
        }



        /// <summary>
        /// 获取批量运算状态。
        /// </summary>
        /// <param name="calTime">运算的时间</param>
        /// <returns></returns>
        public JobState GetCalJobState(out DateTime calTime)
        {
            // When timed out, the stored time is still returned through the out parameter, even
            // though the job itself is no longer reported.
            if (!IsCalOutTime)
            {
                if (_calJobStateGuid != Guid.Empty)
                {
                    JobState js = JobStateManager.GetJobState(_calJobStateGuid);
                    if (js != null)
                    {
                        //没有超时，但工作没有完成
                        if (!js.IsFinished)
                        {
                            // While the job runs, every query moves the time to now, so it
                            // reflects the last moment the job was seen unfinished; after it
                            // finishes, the time stays frozen.
                            _calTime = DateTime.Now;
                        }
                        calTime = _calTime;
                        return js;
                    }
                }
            }
            // Reached when timed out, when no job is bound, or when the lookup returns null.
            calTime = _calTime;
            return null;
        }
        /// <summary>
        /// 获取批量审核状态。
        /// </summary>
        /// <param name="checkTime">开始审核的时间</param>
        /// <returns></returns>
        public JobState GetCheckJobState(out DateTime checkTime)
        {
            if (!IsCheckOutTime)
            {
                if (_checkJobStateGuid != Guid.Empty)
                {
                    JobState js = JobStateManager.GetJobState(_checkJobStateGuid);
                    if (js != null)
                    {
                        //没有超时，但工作没有完成
                        if (!js.IsFinished)
                        {
                            _checkTime = DateTime.Now;
                        }
                        checkTime = _checkTime;
                        return js;
                    }
                }
            }
            checkTime = _checkTime;
            return null;
        }

        /// <summary>
        /// 获取运算信息。当运算完成返回空字符串。
        /// </summary>
        /// <param name="calJobState">运算工作状态</param>
        /// <param name="calTime">运算时间</param>
        /// <returns></returns>
        public static string GetCalMessage(JobState calJobState, DateTime calTime)
        {
            return GetMessage(calJobState, calTime, "运算");
        }

        private static string GetMessage(JobState jobState, DateTime time, string checkCalStr)
        {
            if (jobState == null)
            {
                return string.Empty;
            }
            if (!jobState.IsFinished)
            {
                string message;
                // Multiplying by 1d forces floating division; for example, step 3 of 8 gives
                // 0.375, and the cast truncates 37.5 to 37.
                double percent = (jobState.CurrentStep * 1d / jobState.TotalStepCount);
                int calc = (int)(percent * 100);
                //仅仅向用户传递百分比的值，不需要内部的编码和名称
                message = string.Format("正在进行{1}：{0}%。", calc, checkCalStr);
                // The result is the time in its default string form followed by the progress text,
                // for example "<time>——正在进行运算：37%。".
                return string.Format("{0}——{1}", time, message);
            }
            // A finished job, like a null one, yields an empty string, which callers can take to
            // mean the work is complete.
            return string.Empty;
        }

        /// <summary>
        /// 获取审核信息。当审核完成返回空字符串。
        /// </summary>
        /// <param name="checkJobState">审核工作状态</param>
        /// <param name="checkTime">运算时间</param>
        public static string GetCheckMessage(JobState checkJobState, DateTime checkTime)
        {
            return GetMessage(checkJobState, checkTime, "审核");
        }
    }
}
