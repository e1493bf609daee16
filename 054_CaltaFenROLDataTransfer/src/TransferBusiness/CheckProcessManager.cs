/*
 * Process-wide registry mapping a transfer credential to its CheckCalProcess, reached through the
 * static Instance that TransferFactory hands out. The two Set methods create the entry on first
 * use and then delegate to it. The timeout setters require an existing entry, and the query
 * returns null for an unknown credential. Every access runs under a lock on the dictionary, and no
 * method here removes an entry, so entries persist for the life of the instance.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.DataTransfer.TransferBusiness
{
    /// <summary>
    /// 批量运算或审核管理器。
    /// </summary>
    public class CheckProcessManager
    {
        /// <summary>
        /// A plain Dictionary, not thread-safe on its own, so every read and write below takes a
        /// lock on it.
        /// </summary>
        private Dictionary<string, CheckCalProcess> _processes = new Dictionary<string, CheckCalProcess>();
        internal static CheckProcessManager Instance = new CheckProcessManager();

        internal CheckProcessManager()
        {
        }

        /// <summary>
        /// 设置审核状态。不允许超时后再次设置状态。
        /// </summary>
        /// <param name="transferCredential">传输凭据</param>
        /// <param name="jobState">工作状态</param>
        public void SetCheckJobState(string transferCredential, JobState jobState)
        {
            if (string.IsNullOrEmpty(transferCredential))
            {
                throw new ArgumentException("凭据为空。", "transferCredential");
            }
            if (jobState == null)
            {
                throw new ArgumentNullException("jobState");
            }

            // The lock spans both the lookup-and-add and the delegated call, so two concurrent
            // first calls for one credential cannot both reach Add, which throws on a duplicate
            // key.
            lock (_processes)
            {
                CheckCalProcess c;
                if (!_processes.TryGetValue(transferCredential, out c))
                {
                    c = new CheckCalProcess();
                    _processes.Add(transferCredential, c);
                }
                // A rejection from CheckCalProcess, such as a second different check Guid,
                // propagates after the entry has already been created and kept.
                c.SetCheckJobState(jobState);
            }
        }
        /// <summary>
        /// 设置运算状态。不允许超时后再次设置状态。
        /// </summary>
        /// <param name="transferCredential">传输凭据</param>
        /// <param name="jobState">工作状态</param>
        public void SetCalJobState(string transferCredential, JobState jobState)
        {
            if (string.IsNullOrEmpty(transferCredential))
            {
                throw new ArgumentException("凭据为空。", "transferCredential");
            }
            if (jobState == null)
            {
                throw new ArgumentNullException("jobState");
            }

            lock (_processes)
            {
                CheckCalProcess c;
                if (!_processes.TryGetValue(transferCredential, out c))
                {
                    c = new CheckCalProcess();
                    _processes.Add(transferCredential, c);
                }
                c.SetCalJobState(jobState);
            }
        }

        /// <summary>
        /// 查询审核运算处理状态。
        /// </summary>
        /// <param name="transferCredential">转发凭据</param>
        /// <returns></returns>
        public CheckCalProcess QueryCheckCalProcess(string transferCredential)
        {
            if (string.IsNullOrEmpty(transferCredential))
            {
                throw new ArgumentException("凭据为空。", "transferCredential");
            }

            lock (_processes)
            {
                CheckCalProcess c;
                if (_processes.TryGetValue(transferCredential, out c))
                {
                    // Returns the shared live object, not a snapshot; callers read it outside this
                    // lock while setters may still change it.
                    return c;
                }
                return null;
            }
        }


        /// <summary>
        /// 设置运算超时。
        /// </summary>
        /// <param name="transferCredential">传输凭据</param>
        public void SetCalOutTime(string transferCredential)
        {
            if (string.IsNullOrEmpty(transferCredential))
            {
                throw new ArgumentException("凭据为空。", "transferCredential");
            }
            lock (_processes)
            {
                CheckCalProcess c;
                // Any existing entry is enough, even one created only by a check job, so this
                // throws only when the credential was never registered at all.
                if (_processes.TryGetValue(transferCredential, out c))
                {
                    c.SetCalOutTime();
                }
                else
                {
                    throw new ArgumentException("此任务没有进行运算。");
                }
            }
        }
        /// <summary>
        /// 设置审核超时。
        /// </summary>
        /// <param name="transferCredential">传输凭据</param>
        public void SetCheckOutTime(string transferCredential)
        {
            if (string.IsNullOrEmpty(transferCredential))
            {
                throw new ArgumentException("凭据为空。", "transferCredential");
            }
            lock (_processes)
            {
                CheckCalProcess c;
                // Mirrors SetCalOutTime: an entry created only by a calculation job still accepts
                // a check timeout.
                if (_processes.TryGetValue(transferCredential, out c))
                {
                    c.SetCheckOutTime();
                }
                else
                {
                    throw new ArgumentException("此任务没有进行审核。");
                }
            }
        }
    }
}
