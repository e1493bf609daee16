/*
 * Limits concurrent batch work within the process: a global counter caps running jobs at
 * DataOptions.MaxBatchJobCount, and a named lock table lets one thread at a time hold each lock
 * sign. AllocJob is paired with ReleaseJob, and Lock with Unlock on the same thread, because locks
 * are owned by managed thread id. Refusals are logged outside the transaction and raised as
 * InvalidDataValueException.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.DataAccess
{
	/// <summary>
	/// 批量作业控制
	/// 用于处理高并发时连接池不足的问题
	/// </summary>
	public class BacthJobControl
	{
		private static Int32 _jobCount = 0;

		private static readonly Dictionary<string, Int32> BatchLocks = new Dictionary<string, Int32>(1000);

		/// <summary>
		/// 申请作业资源
		/// <param name="context">上下文</param>
		/// </summary>
		public static void AllocJob(IContext context)
		{
			// The counter is incremented first and rolled back on overflow, so a refused request
			// leaves the count unchanged.
			if (Interlocked.Increment(ref _jobCount) > DataOptions.MaxBatchJobCount)
			{
				Interlocked.Decrement(ref _jobCount);
				LogInfo log = LogUtils.NewLogInfo(LogKind.LOGKIND_ERROR, "并发执行控制", "当前并发太多，服务器繁忙，请稍后再试",
				                                  Context.GetRolContext(context).UserID, "作业调度");
				context.LogOutsideTransaction(log);
				throw new InvalidDataValueException("当前并发太多，服务器繁忙，请稍后再试");
			}
		}

		/// <summary>
		/// 释放作业资源
		/// </summary>
		public static void ReleaseJob()
		{
			if (_jobCount > 0)
			{
				Interlocked.Decrement(ref _jobCount);
			}
		}

		/// <summary>
		/// 申请锁资源
		/// </summary>
		/// <param name="context">上下文</param>
		/// <param name="lockSign">锁资源标识</param>
		/// <exception cref="InvalidDataValueException">不能申请资源时抛出异常</exception>
		public static void Lock(IContext context, string lockSign)
		{
			Int32 currentId = Thread.CurrentThread.ManagedThreadId;

			// Attempts run with retryTimes from 8 down to 0, nine in all; after each failure the
			// wait grows to 1 s, 2 s and so on up to 9 s, about 45 s in total before giving up.
			Int32 retryTimes = 8;
			while (retryTimes >= 0)
			{
				lock (BatchLocks)
				{
					Int32 lockerId;
					if (BatchLocks.TryGetValue(lockSign, out lockerId))
					{
						// A thread that already holds this sign succeeds again without adding an
						// entry, so a single Unlock releases it.
						if (lockerId == currentId)
						{
							return;
						}
					}
					else
					{
						BatchLocks.Add(lockSign, currentId);
						return;
					}
				}
				retryTimes--;
				Thread.Sleep(8000 - retryTimes * 1000);
			}

			string msg = lockSign + "的上一次请求还未处理完成，请稍后再试";
			msg = msg.Replace("DWZDM", "单位");
			LogInfo log = LogUtils.NewLogInfo(LogKind.LOGKIND_ERROR, "并发执行控制", msg,
			                                  Context.GetRolContext(context).UserID, "作业调度");
			context.LogOutsideTransaction(log);
			throw new InvalidDataValueException(msg);
		}

		/// <summary>
		/// 释放锁资源
		/// </summary>
		/// <param name="lockSign"></param>
		public static void Unlock(string lockSign)
		{
			Int32 currentId = Thread.CurrentThread.ManagedThreadId;

			lock (BatchLocks)
			{
				Int32 lockerId;
				// Only the owning thread removes the entry; an Unlock from another thread, or for
				// an unknown sign, does nothing.
				if (BatchLocks.TryGetValue(lockSign, out lockerId))
				{
					if (lockerId == currentId)
					{
						BatchLocks.Remove(lockSign);
					}
				}
			}
		}
	}
}
