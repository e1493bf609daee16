/*
 * Tracks the lifecycle of a job. Construction records StartTime and a default title,
 * JobStartExcute marks the start of real work, and JobCancel, JobFinishedSuccess or
 * JobFinishedWithEx marks the end. Each public method updates the timestamps and State first and
 * then calls the matching abstract hook, so the hook already sees the new values. TotalTime and
 * TotalExcuteTime measure up to FinishedTime once finished and up to the current time before that.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataTransfer
{
    /// <summary>
    /// 数据传输任务的基类，记录任务的开始、结束时间以及状态。
    /// </summary>
    public abstract class Job
    {
        /// <summary>
        /// 这个任务开始的时间，譬如在ui线程中发起一个异步操作，不应管线程的开始时间以及线程中间执行的时间，而是整个操作开始到完成的时间
        /// </summary>
        public readonly DateTime StartTime = DateTime.Now;

        /// <summary>
        /// 这个线程实际开始执行业务代码的时间，譬如在所有条件都准备好，并且还没有执行核心的业务代码时。
        /// </summary>
        public DateTime StartExcuteTime { get; private set; }

        /// <summary>
        /// 结束的时间，譬如正确结束或者发生异常，或者取消执行等。
        /// </summary>
        public DateTime FinishedTime { get; private set; }

        /// <summary>
        /// 是否已经完成，完成可能是因为正确结束，也可能是取消已经发生异常时
        /// </summary>
        public bool IsFinished { get; private set; }

        /// <summary>
        /// 当前的状态
        /// </summary>
        public JobStateEnum State { get; private set; }
   
        /// <summary>
        /// 发生异常时的异常信息
        /// </summary>
        public Exception Exception { get; private set; }

        /// <summary>
        /// 取消任务
        /// </summary>
        public void JobCancel()
        {
            FinishedTime = DateTime.Now;
            IsFinished = true;
            State = JobStateEnum.Cancel;
            JobCanceled();
        }

        /// <summary>
        /// 正确完成时调用
        /// </summary>
        public void JobFinishedSuccess()
        {
            FinishedTime = DateTime.Now;
            IsFinished = true;
            State = JobStateEnum.Finished;
            JobFinishedSuccessed();
        }


        /// <summary>
        /// 发生异常结束时调用
        /// </summary>
        /// <param name="e"></param>
        public void JobFinishedWithEx(Exception e)
        {
            // A failure ends in State Finished, the same as success; only the Exception property
            // being set tells them apart.
            FinishedTime = DateTime.Now;
            IsFinished = true;
            State = JobStateEnum.Finished;
            Exception = e;
            JobFinishedWithExed(e);
        }


        /// <summary>
        /// 取消任务时调用，更改其中的记录
        /// </summary>
        protected abstract void JobCanceled();

        /// <summary>
        /// 开始任务时调用
        /// </summary>
        protected abstract void JobStartExcuted();

        /// <summary>
        /// 正确结束时调用
        /// </summary>
        protected abstract void JobFinishedSuccessed();

        /// <summary>
        /// 这个方法必定会调用
        /// </summary>
        public abstract void JobFinally(IContext context);

        /// <summary>
        /// 发生异常结束时调用，传入异常信息
        /// </summary>
        /// <param name="e"></param>
        protected abstract void JobFinishedWithExed(Exception e);


        /// <summary>
        /// 任务标题
        /// </summary>
        public readonly string JobTitle;

        /// <summary>
        /// 得到默认的标题
        /// </summary>
        /// <param name="jobType"></param>
        /// <returns></returns>
        public static string GetDefaultJobTitle(JobType jobType)
        {
            // The job type name followed by the local time in brackets, formatted yyyy-MM-dd
            // HH:mm:ss.
            return string.Format("{0}[{1}]", jobType, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// 任务凭据
        /// </summary>
        public readonly string JobCredential;

        /// <summary>
        /// Log module name, set by the two-argument constructor or by SetModuleName and read by
        /// Transfer.ModuleName.
        /// </summary>
        protected string _moduleName;

        /// <summary>
        /// 开始执行任务
        /// </summary>
        public void JobStartExcute()
        {
            StartExcuteTime = DateTime.Now;
            State = JobStateEnum.Excuting;
            JobStartExcuted();
        }

        /// <summary>
        /// 任务类型
        /// </summary>
        public abstract JobType JobType { get; }

        /// <summary>
        /// 构造任务
        /// </summary>
        /// <param name="jobCredential"></param>
        protected Job(string jobCredential)
        {
            JobCredential = jobCredential;
            // Reads the abstract JobType during base construction, before a derived constructor
            // body runs, so an override must not depend on fields set there.
            JobTitle = GetDefaultJobTitle(JobType);
        }

        /// <summary>
        /// 设置日志模块
        /// </summary>
        /// <param name="moduleName"></param>
        public void SetModuleName(string moduleName)
        {
            _moduleName = moduleName;
        }

        protected Job(string jobCredential,string moduleName):this(jobCredential)
        {
            _moduleName = moduleName;
        }
        /// <summary>
        /// 这个任务总共的执行时间，如果没有执行完成则当前时间减去开始时间被返回
        /// </summary>
        public TimeSpan TotalTime
        {
            get
            {
                if (IsFinished)
                {
                    return FinishedTime - StartTime;
                }
                else
                {
                    return DateTime.Now - StartTime;
                }
            }
        }

        /// <summary>
        /// 执行过程的执行时间，如果没有执行完成则当前时间减去开始时间被返回
        /// </summary>
        public TimeSpan TotalExcuteTime
        {
            get
            {
                if (IsFinished)
                {
                    // If JobStartExcute never ran, StartExcuteTime is default(DateTime), so the
                    // span counts from year 1.
                    return FinishedTime - StartExcuteTime;
                }
                else
                {
                    return DateTime.Now - StartExcuteTime;
                }
            }
        }



    }
}
