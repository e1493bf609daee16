using System;
using System.Collections.Generic;

namespace CaltaFen.ROL.DataAccess.State
{
	/// <summary>
	/// 作业状态管理类
	/// </summary>
	public class JobStateManager
	{
		/// <summary>
		/// Read and written only while holding the States lock.
		/// </summary>
		private static int CheckCount = 0;
		/// <summary>
		/// 缓存执行作业的状态的数据结构
		/// </summary>
		private static readonly Dictionary<Guid, JobState> States = new Dictionary<Guid, JobState>(1000);

		/// <summary>
		/// Time a sweep first saw a finished job without an EndTime. Guarded by the States lock.
		/// </summary>
		private static readonly Dictionary<Guid, DateTime> FinishSeen = new Dictionary<Guid, DateTime>();

		/// <summary>
		/// 添加一个新的作业状态
		/// </summary>
		/// <param name="state"></param>
		public static void AddJobState(JobState state)
		{
			lock (States)
			{
				CheckCount++;
				// A duplicate Guid throws after the counter has already been incremented.
				States.Add(state.Guid, state);

				// Every 11th add sweeps out jobs that finished more than 100 minutes ago.
				// Unfinished jobs are kept no matter how old they are.
				if (CheckCount > 10) // 将状态记录作定时清除机制
				{
					CheckCount = 0;
					DateTime checkTime = DateTime.Now.AddMinutes(-100);
					// Keys are collected first, because a Dictionary cannot be modified while it
					// is being enumerated.
					List<Guid> removes = new List<Guid>();
					foreach (JobState jobstate in States.Values)
					{
						if (jobstate.IsFinished)
						{
							DateTime endTime = jobstate.EndTime;
							// Jobs that never stamp EndTime are timed from the first sweep that sees them finished.
							if (endTime == DateTime.MinValue && !FinishSeen.TryGetValue(jobstate.Guid, out endTime))
							{
								endTime = DateTime.Now;
								FinishSeen[jobstate.Guid] = endTime;
							}
							if (endTime < checkTime)
							{
								removes.Add(jobstate.Guid);
							}
						}
						else
						{
							FinishSeen.Remove(jobstate.Guid);
						}
					}
					foreach (Guid gid in removes)
					{
						States.Remove(gid);
						FinishSeen.Remove(gid);
					}

				}
			}
		}

		/// <summary>
		/// 依指定的GUID查询状态对象
		/// </summary>
		/// <param name="stateGuid"></param>
		/// <returns></returns>
		public static JobState GetJobState(Guid stateGuid)
		{
			lock (States)
			{
				JobState result;
				// Returns null for an unknown Guid or for one already swept out.
				return States.TryGetValue(stateGuid, out result) ? result : null;
			}
		}
	}

	/// <summary>
	/// 内存运行状态类
	/// </summary>
	public class MemJobState : JobState
	{
		///<summary>构造内存运行状态对象</summary>
		public MemJobState(Guid guid, String title)
		{
			Guid = guid;
			Title = title;
			StartTime = DateTime.Now;

			Changed();
		}

		/// <summary>
		/// 当Job状态改变时触发
		/// </summary>
		protected virtual void Changed(){}

		/// <summary>
		/// 设置运行状态所有者信息
		/// </summary>
		/// <param name="userId">用户ID</param>
		/// <param name="module">用于作业管理的模块名称</param>
		public void SetOwnerInfo(Int32 userId, String module)
		{
			OwnerUser = userId;
			OwnerModule = module;

			Changed();
		}

		/// <summary>
		/// 已执行完的步人数
		/// </summary>
		public new int CurrentStep
		{
			get { return base.CurrentStep; }
			set
			{
				base.CurrentStep = value;

				Changed();
			}
		}

		/// <summary>
		/// 步人总数
		/// </summary>
		public new int TotalStepCount
		{
			get { return base.TotalStepCount; }
			set
			{
				base.TotalStepCount = value;

				Changed();
			}
		}

		/// <summary>
		/// 当前步人描述
		/// </summary>
		public new String CurrentMessage
		{
			get { return base.CurrentMessage; }
			set
			{
				base.CurrentMessage = value;

				Changed();
			}
		}

		/// <summary>
		/// 完成状态运行
		/// </summary>
		/// <param name="code">返回代码</param>
		/// <param name="message">返回提示</param>
		/// <param name="error">发生的异常</param>
		public void FinishJob(Int32 code, String message, Exception error = null)
		{
			// IsFinished is set after the result fields, so a reader that sees it finished also
			// sees the results.
			EndTime = DateTime.Now;

			ResultCode = code;
			ResultMessage = message;
			ErrorException = error;

			IsFinished = true;

			Changed();
		}

		/// <summary>
		/// 结束作业，保留已有的返回代码、提示与异常
		/// </summary>
		public void FinishJob()
		{
			EndTime = DateTime.Now;
			IsFinished = true;

			Changed();
		}
	}
}
