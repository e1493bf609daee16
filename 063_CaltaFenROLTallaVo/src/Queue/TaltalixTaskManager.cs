/*
 * Polls a background process about one task order and records the outcome. LoopQueryStatus sleeps
 * for a configured interval and then calls Communication. Communication sends a Search message
 * through TaltalixNbExeFactory and maps the returned code to a Deal* handler. Each handler writes
 * a result code, end time and message into the job's TaltalixTaskJobState, and every handler
 * except the Processing one sets the shared _isFinished flag, which stops the loop. If the loop
 * runs out of time first, IsOutTime is set instead. Error text and warnings come from a per-order
 * file in TaltalixNbExeLogFolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CaltaFen.ROL.TallaVo.DownLoad;
using CaltaFen.ROL.TallaVo.Common;
using CaltaFen.ROL.DataTransfer.PublicClass;
using CaltaFen.ROL.DataTransfer.BLL.QueueManager;
using CaltaFen.ROL.DataAccess.Exp;
using CaltaFen.JavaLib.text;
using System.Threading;
using CaltaFen.ROL.DataAccess.State;
using System.Collections.Specialized;

namespace CaltaFen.ROL.TallaVo.Queue
{
    /// <summary>
    /// Jio任务管理器
    /// </summary>
    public class TaltalixTaskManager
    {
        /// <summary>
        /// Set only when the loop stops because the time limit was exceeded; callers can read it
        /// after LoopQueryStatus returns.
        /// </summary>
        public bool IsOutTime;
        /// <summary>
        /// Written by the handlers and read by the loop; nothing shown sets it back to false, so
        /// one instance follows a single job.
        /// </summary>
        private bool _isFinished = false;

        /// <summary>
        /// 循环查询状态
        /// </summary>
        public void LoopQueryStatus(TaskJobState jobState, int outTimeSpan)
        {
            try
            {
                // Counts sleeps. With a 1000 ms interval and outTimeSpan 3500, the checks see
                // 1000, 2000 and 3000 and each is followed by a query. After the fourth sleep the
                // check sees 4000 > 3500, so the loop stops after three queries.
                int sleepTime = 1;
                while (true)
                {
                    // The sleep comes first, so the first status request happens one interval
                    // after the call.
                    Thread.Sleep(SearchTimeSpan);
                    if (SearchTimeSpan * sleepTime > outTimeSpan)
                    {
                        IsOutTime = true;
                        break;
                    }
                    sleepTime++;
                    Communication(jobState);
                    if (_isFinished)
                    {
                        break;
                    }

                }
            }
            catch (Exception ex)
            {
                // Logs the message and stack, then rethrows so the caller still sees the failure.
                TaltalixNbExeManager.TraceMsg(string.Format("LoopQueryStatus : {0};stack:{1};", ex.Message, ex.StackTrace));
                throw ex;
            }
        }
        
        /// <summary>
        /// 查询时间间隔
        /// </summary>
        private int SearchTimeSpan
        {
            get
            {
                // Fetched on each access and used as the Thread.Sleep argument in milliseconds, as
                // well as in the timeout product.
                return TransferConfig.SendQueryMessageSpan();
            }
        }

        /// <summary>
        /// 核心通信方法
        /// </summary>
        /// <param name="state"></param>
        private void Communication(object state)
        {
            TaskJobState job = state as TaskJobState;
            // Start value only; the send either overwrites it or throws, and a throw returns
            // early.
            int taltalixDeployStatus = (int)TaltalixDeployStatus.Failure;
            try
            {
                taltalixDeployStatus = TaltalixNbExeFactory.SendMessage(TaltalixDownConst.TaltalixTaskType.Search, job.Order);
            }
            catch (Exception ex)
            {
                // Any exception while sending ends the job as a failure, through the overload that
                // prefixes a fixed text.
                DealFailure(job, true);
                return;
            }
            // A code outside the five members matches no case, so nothing is recorded and polling
            // goes on until the time limit.
            switch ((TaltalixDeployStatus)taltalixDeployStatus)
            {
                case TaltalixDeployStatus.NoResponse:
                    DealNoResponse(job);
                    break;
                case TaltalixDeployStatus.Success:
                    DealSuccess(job);
                    break;
                case TaltalixDeployStatus.Failure:
                    DealFailure(job);
                    break;
                case TaltalixDeployStatus.NoFind:
                    DealNoFind(job);
                    break;
                case TaltalixDeployStatus.Processing:
                    DealProcess(job);
                    break;
            }
        }

        /// <summary>
        /// 处理成功
        /// </summary>
        /// <param name="jobState"></param>
        private void DealSuccess(TaskJobState job)
        {
            // This handler is the only one that also sets the state's own IsFinished flag.
            _isFinished = true;
            TaltalixTaskJobState jobState = job.State as TaltalixTaskJobState;
            // An int-backed enum's GetHashCode returns its value, so ResultCode becomes 1.
            jobState.ResultCode = TaltalixDeployStatus.Success.GetHashCode();
            jobState.EndTime = DateTime.Now;
            jobState.IsFinished = true;

            // Holds the ERR= text from the log, or null when the log file is absent.
            jobState.CurrentMessage = GetErrorMsg(job.Order);

            jobState.GenerateTaltalixErrorEntitys = GetGenerateEntitysWarning(job.Order);
        }
        /// <summary>
        /// 处理失败
        /// </summary>
        /// <param name="jobState"></param>
        private void DealFailure(TaskJobState job)
        {
            _isFinished = true;
            TaltalixTaskJobState jobState = job.State as TaltalixTaskJobState;
            // Stores 4, the Failure value.
            jobState.ResultCode=TaltalixDeployStatus.Failure.GetHashCode();
            jobState.EndTime = DateTime.Now;
            jobState.CurrentMessage = GetErrorMsg(job.Order);
        }

        /// <summary>
        /// 处理失败
        /// </summary>
        /// <param name="jobState"></param>
        private void DealFailure(TaskJobState job, bool isExp)
        {
            _isFinished = true;
            TaltalixTaskJobState jobState = job.State as TaltalixTaskJobState;
            jobState.ResultCode = TaltalixDeployStatus.Failure.GetHashCode();
            jobState.EndTime = DateTime.Now;
            jobState.CurrentMessage = "查询后台执行情况出错";

            string errMsg = GetErrorMsg(job.Order);
            // The log text is appended only when it is non-empty, for example giving
            // "查询后台执行情况出错,disk full  ".
            jobState.CurrentMessage = string.IsNullOrEmpty(errMsg) ? jobState.CurrentMessage : jobState.CurrentMessage +"," + errMsg;
        }

        /// <summary>
        /// 处理没有找到
        /// </summary>
        /// <param name="jobState"></param>
        private void DealNoFind(TaskJobState jobState)
        {
            _isFinished = true;
            TaltalixTaskJobState job = jobState.State as TaltalixTaskJobState;
            job.ResultCode =TaltalixDeployStatus.NoFind.GetHashCode();
            job.EndTime = DateTime.Now;
            // String concatenation with a null errMsg adds nothing, so a missing log only leaves
            // the extra spaces.
            job.CurrentMessage = "由于没有查找到对应的JIO任务，导致失败，其任务号为：" + jobState.Order +"！";
            string errMsg = GetErrorMsg(jobState.Order);
            job.CurrentMessage = job.CurrentMessage + " " + errMsg;
            job.CurrentMessage = job.CurrentMessage + " 请重试 ";
        }

        /// <summary>
        /// 处理进行中
        /// </summary>
        /// <param name="key"></param>
        private void DealProcess(TaskJobState key)
        {
            TaltalixTaskJobState job = key.State as TaltalixTaskJobState;
            // Only the code changes; _isFinished stays false, so the loop keeps polling.
            job.ResultCode = TaltalixDeployStatus.Processing.GetHashCode();
        }

        /// <summary>
        /// 处理没有响应
        /// </summary>
        /// <param name="jobState"></param>
        private void DealNoResponse(TaskJobState jobState)
        {
            _isFinished = true;
            TaltalixTaskJobState job = jobState.State as TaltalixTaskJobState;
            job.ResultCode = TaltalixDeployStatus.NoResponse.GetHashCode();
            job.EndTime = DateTime.Now;
            // Same pattern as DealNoFind: a fixed text with the order, then the log errors, then a
            // retry hint.
            job.CurrentMessage = "由于后台程序无响应，导致失败，请重试，其任务号为：" + jobState.Order + "！";
            string errMsg = GetErrorMsg(jobState.Order);
            job.CurrentMessage = job.CurrentMessage + " " + errMsg;
            job.CurrentMessage = job.CurrentMessage + " 请重试！";
        }

        /// <summary>
        /// 获取错误消息
        /// </summary>
        /// <param name="order"></param>
        /// <returns></returns>
        private string GetErrorMsg(string order)
        {
            try
            {
                string dir = TaltalixDownConst.TaltalixNbExeLogFolder;
                // The log file is named by the order itself inside the log folder.
                string filePath = Path.Combine(dir, order);
                if(!File.Exists(filePath))
                {
                    return null;
                }

                StringBuilder errorMsg = new StringBuilder();
                using (StreamReader read = new StreamReader(filePath, Encoding.Default))
                {
                    string line = read.ReadLine();
                    // Stays -1 until the first line that contains "ERR=", then stays fixed. If
                    // that first match is at position 0, that line and every later line are
                    // appended. If the match is anywhere else, no line is appended at all.
                    int index = -1;

                    // Reading stops at the first empty line, not only at end of file.
                    while (!string.IsNullOrEmpty(line))
                    {
                        if (index == -1)
                        {
                            index = line.IndexOf("ERR=");
                        }
                        if (index == 0) //确保是行首的
                        {
                            // Strips every "ERR=" and NUL character and separates entries with two
                            // spaces.
                            errorMsg.Append(line.Replace("ERR=", "").Replace("\0", "")).Append("  ");
                        }
                        line = read.ReadLine();
                    }
                }

                return errorMsg.ToString();
            }
            catch (Exception ex)
            {
                // The exception text itself is returned as the error message.
                return ex.Message;
            }
        }

        /// <summary>
        /// Reads the log file's Warning section as key/value pairs. Returns null when the file is
        /// absent and an empty dictionary if reading throws.
        /// </summary>
        private Dictionary<string, string> GetGenerateEntitysWarning(string order)
        {
            try
            {
                string dir = TaltalixDownConst.TaltalixNbExeLogFolder;
                string filePath = Path.Combine(dir, order);
                if (!File.Exists(filePath))
                {
                    return null;
                }
                Dictionary<string, string> result = new Dictionary<string, string>();
                using (IniFiles iniFiles = new IniFiles(filePath))
                {
                    const string taltalixWarningSection = "Warning";

                    NameValueCollection sectionValues = new NameValueCollection();
                    iniFiles.ReadSectionValues(taltalixWarningSection, sectionValues);
                    foreach (var key in sectionValues.AllKeys)
                    {
                        result.Add(key, sectionValues[key]);
                    }
                }
                return result;
            }
            catch (Exception)
            {
                return new Dictionary<string, string>();
            }
        }

        /// <summary>
        /// The numbers are the int codes returned by SendMessage and cast in Communication, so they
        /// must keep these values.
        /// </summary>
        public enum TaltalixDeployStatus
        {
            /// <summary>
            /// 没有查找到进程
            /// </summary>
            NoResponse = 0,
            /// <summary>
            /// 失败
            /// </summary>
            Failure = 4,
            /// <summary>
            /// 成功
            /// </summary>
            Success = 1,
            /// <summary>
            /// 没有查找到分配结果
            /// </summary>
            NoFind = 2,
            /// <summary>
            /// 正在进行中
            /// </summary>
            Processing = 3
        }
    }
}
