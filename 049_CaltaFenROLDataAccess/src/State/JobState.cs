using System;
using System.Collections.Generic;
using System.Threading;

using CaltaFen.Nep.Async;

namespace CaltaFen.ROL.DataAccess.State
{
	/// <summary>
	/// 运行状态基类
	/// </summary>
	public class JobState
	{
		/// <summary>
		/// 构造
		/// </summary>
		protected JobState() { }

		/// <summary>
		/// 获取分析作业的全局唯一标识
		/// </summary>
		public Guid Guid { get; protected set; }

		/// <summary>
		/// 获取作业标题
		/// </summary>
		public virtual string Title { get; protected set; }

		/// <summary>
		/// 作业运行者
		/// </summary>
		public int OwnerUser { get; protected set; }

		/// <summary>
		/// 获取启动作业的模块
		/// </summary>
		public string OwnerModule { get; protected set; }

		/// <summary>
		/// 最近执行步骤
		/// </summary>
		public string CurrentMessage { get; protected set; }

		/// <summary>
		/// 已执行完成的步骤个数
		/// </summary>
		public virtual int CurrentStep { get; protected set; }

		/// <summary>
		/// 作业执行步骤的总个数
		/// </summary>
		public virtual int TotalStepCount { get; protected set; }

		/// <summary>
		/// 作业开始的时间
		/// </summary>
		public virtual DateTime StartTime { get; protected set; }

		/// <summary>
		/// 作业结束的时间
		/// (作业还在执行中，则始终获取 DateTime.MinValue.)
		/// </summary>
		public virtual DateTime EndTime { get; protected set; }

		/// <summary>
		/// 作业是否已结束
		/// </summary>
		public virtual bool IsFinished { get; protected set; }

		/// <summary>
		/// 作业执行成功的结果代码
		/// </summary>
		public int ResultCode { get; protected set; }

		/// <summary>
		/// 作业执行结束的结果提示
		/// </summary>
		public string ResultMessage { get; protected set; }

		/// <summary>
		/// 作业发生的异常（如果有）
		/// </summary>
		public virtual Exception ErrorException { get; protected set; }

		/// <summary>
		/// 导出数据
		/// </summary>
		public byte[] ExportData { get; set; }
	}


	/// <summary>
	/// 联动分析作业的综合状态，为多个联动分析作业的综合
	/// </summary>
	public class AnalyzeJobStateSet : JobState
	{
		/// <summary>
		/// 创建一个新的联动分析作业
		/// </summary>
		private AnalyzeJobStateSet()
		{
			// Capacity 1 because a set usually starts with a single sub-job.
			_subJobStates = new Dictionary<Guid,JobState>(1);

			// Each set gets its own new identifier, separate from its sub-jobs.
			Guid = Guid.NewGuid();
		}

		/// <summary>
		/// 创建联动分析状态
		/// </summary>
		/// <param name="analyzeJobState"></param>
		public AnalyzeJobStateSet(JobState analyzeJobState)
			: this()
		{
			Add(analyzeJobState);
		}

		/// <summary>
		/// 添加一个子款
		/// </summary>
		/// <param name="subJobState"></param>
		/// <returns></returns>
		public Guid Add(JobState subJobState)
		{
			// A duplicate Guid throws ArgumentException. A null state throws when its Guid is
			// read.
			_subJobStates.Add(subJobState.Guid, subJobState);

			return subJobState.Guid;
		}

		#region JobState属性

		/// <summary>
		/// 作业个数
		/// </summary>
		public Int32 Count
		{
			get { return _subJobStates.Count; }
		}

		/// <summary>
		/// 当前步骤数
		/// </summary>
		public override int CurrentStep
		{
			get 
			{
				int currentStep = 0;
				// Summed on every read, so progress of the sub-jobs shows immediately.
				foreach (KeyValuePair<Guid,JobState> entry in _subJobStates)
				{
					currentStep += entry.Value.CurrentStep;
				}
				return currentStep;
			}
		}

		/// <summary>
		/// 总步骤数
		/// </summary>
		public override int TotalStepCount
		{
			get 
			{
				// Summed on every read, so sub-jobs added afterwards and updated totals are counted.
				int totleStepCount = 0;
				foreach (KeyValuePair<Guid, JobState> entry in _subJobStates)
				{
					totleStepCount += entry.Value.TotalStepCount;
				}
				_totleStepCount = totleStepCount;

				return totleStepCount;
			}
		}

		/// <summary>
		/// 是否全部完成
		/// </summary>
		public override bool IsFinished
		{
			get
			{
				// An empty set reports itself finished.
				foreach (KeyValuePair<Guid, JobState> entry in _subJobStates)
				{
					if (!entry.Value.IsFinished)
					{
						return false;
					}
				}

				return true;

			}
		}

		/// <summary>
		/// 返回是否存在异常
		/// </summary>
		public override Exception ErrorException
		{
			// This property overrides the base one, so it is also used through a JobState
			// reference. It returns the first sub-job error found,
			// in dictionary order.
			get 
			{
				foreach (KeyValuePair<Guid, JobState> entry in _subJobStates)
				{
					if (entry.Value.ErrorException != null)
					{
						return entry.Value.ErrorException;
					}
				}
				return null;
			}
		}

		#endregion JobState属性
	
		/// <summary>
		/// 创建一个空状态集
		/// </summary>
		/// <returns></returns>
		public static AnalyzeJobStateSet CreateEmptyStateSet()
		{
			return new AnalyzeJobStateSet();
		}

		
		#region Fields

		private readonly Dictionary<Guid, JobState> _subJobStates;
		
		private int _totleStepCount = -1;
				
		#endregion Fields
		
	}

	/// <summary>
	/// 导出运行状态
	/// </summary>
	public class ExportJobState : JobState
	{
		/// <summary>
		/// 构造导出运行状态
		/// </summary>
		/// <param name="guid">导出运行状态</param>
		/// <param name="title">导出标题</param>
		/// <param name="thread">执行导出线程</param>
		public ExportJobState(Guid guid, String title, Thread thread)
		{
			Guid = guid;
			Title = title;
			// The start time is taken at construction, not when Start is called.
			StartTime = DateTime.Now;
			ExportThread = thread;
			IsFinished = false;
		}

		/// <summary>
		/// 导出线程
		/// </summary>
		public Thread ExportThread { get; set; }

		/// <summary>
		/// 任务是否结束
		/// </summary>
		public new bool IsFinished
		{
			get { return base.IsFinished; }
			set { base.IsFinished = value; }
		}

		/// <summary>
		/// 当前步人描述
		/// </summary>
		public new String CurrentMessage
		{
			get { return base.CurrentMessage; }
			set { base.CurrentMessage = value; }
		}

		#region Method

		/// <summary>
		/// 启动作业
		/// </summary>
		public void Start()
		{
			ExportThread.Start();
		}

		/// <summary>
		/// 结束当前任务
		/// </summary>
		public void FinishJob()
		{
			IsFinished = true;
			EndTime = DateTime.Now;
			// Abort raises ThreadAbortException in the export thread. The finish time is stamped
			// first, so it is recorded even when this runs on that thread.
			ExportThread.Abort();
		}

		#endregion Method
	}

	/// <summary>
	/// 带通知事件的状态
	/// </summary>
	public class ExportJobStateExt : JobState
	{
		/// <summary>
		/// 初始化Job状态
		/// </summary>
		/// <param name="guid">Job状态标识</param>
		/// <param name="title">Job状态标题</param>
		/// <param name="thread">执行Job线程</param>
		public ExportJobStateExt(Guid guid, String title, Thread thread)
		{
			Guid = guid;
			Title = title;
			StartTime = DateTime.Now;
			IsFinished = false;
			ExportThread = thread;

			// Runs from the constructor, so an override executes before a derived constructor's
			// body has run.
			Changed();
		}

		/// <summary>
		/// 当Job状态改变时触发
		/// </summary>
		protected virtual void Changed(){}

		#region Method

		/// <summary>
		/// 启动作业
		/// </summary>
		public void Start()
		{
			ExportThread.Start();
		}

		/// <summary>
		/// 设置Jos所属用户ID和模块名
		/// </summary>
		/// <param name="userId">用户ID</param>
		/// <param name="module">用于作业管理的模块名称</param>
		public void SetOwnerInfo(Int32 userId, String module)
		{
			OwnerUser = userId;
			OwnerModule = module;

			Changed();
		}

		#endregion Method

		#region Properties

		/// <summary>
		/// 导出Job线程
		/// </summary>
		public Thread ExportThread { get; set; }

		/// <summary>
		/// 已执行完成的步骤个数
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
		/// 作业执行步骤的总个数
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
		/// 近期执行步骤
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
		/// 是否完成任务
		/// </summary>
		public new Boolean IsFinished
		{
			get { return base.IsFinished; }
			set
			{
				base.IsFinished = value;
				Changed();
			}
		}

		/// <summary>
		/// 作业发生的异常（如果有）
		/// </summary>
		public new Exception ErrorException
		{
			get { return base.ErrorException; }
			set
			{
				base.ErrorException = value;
				Changed();
			}
		}

		#endregion Properties

		#region 方法

		/// <summary>
		/// 完成作业
		/// </summary>
		/// <param name="code">结果返回码</param>
		/// <param name="message">提示信息</param>
		/// <param name="error">发生异常</param>
		public void FinishJob(int code, String message, Exception error)
		{
			// Result fields are set before the final Changed, so listeners see the complete
			// outcome. Abort comes last because when called on the job's own thread nothing after
			// it would run.
			IsFinished = true;
			EndTime = DateTime.Now;

			ResultCode = code;
			ResultMessage = message;
			ErrorException = error;

			Changed();

			ExportThread.Abort();
		}

		#endregion
	}

	/// <summary>
	/// 简单的作业状态
	/// </summary>
	public class SimpleJobState : JobState
	{
		/// <summary>
		/// 初始化作业状态
		/// </summary>
		/// <param name="guid">作业标识</param>
		/// <param name="title"></param>
		public SimpleJobState(Guid guid, String title)
		{
			// StartTime is left at its default here.
			Guid = guid;
			Title = title;
			IsFinished = false;
		}

		/// <summary>
		/// 已执行完的步人数
		/// </summary>
		public new int CurrentStep
		{
			get { return base.CurrentStep; }
			set { base.CurrentStep = value; }
		}

		/// <summary>
		/// 步人总数
		/// </summary>
		public new int TotalStepCount
		{
			get { return base.TotalStepCount; }
			set { base.TotalStepCount = value; }
		}

		/// <summary>
		/// 当前步人描述
		/// </summary>
		public new String CurrentMessage
		{
			get { return base.CurrentMessage; }
			set { base.CurrentMessage = value; }
		}

		/// <summary>
		/// 作业是否完成
		/// </summary>
		public new Boolean IsFinished
		{
			get { return base.IsFinished; }
			set { base.IsFinished = value; }
		}

		/// <summary>
		/// 作业执行异常
		/// </summary>
		public new Exception ErrorException
		{
			get { return base.ErrorException; }
			set { base.ErrorException = value; }
		}

		/// <summary>
		/// 获取或设置异步句柄
		/// </summary>
		public IAsyncHandle AsyncHandle { get; set; }
	}

	/// <summary>
	/// 进度信息
	/// </summary>
	[Serializable]
	public class ProcessStepInfo
	{
		/// <summary>
		/// 进度提示
		/// </summary>
		public String CurrentMessage { get; set; }

		/// <summary>
		/// 当前进度
		/// </summary>
		public int CurrentStep { get; set; }

		/// <summary>
		/// 所有任务
		/// </summary>
		public int TotalStepCount { get; set; }

		/// <summary>
		/// 是否已完成
		/// </summary>
		public bool IsFinished { get; set; }

		/// <summary>
		/// 是否有错误
		/// </summary>
		public bool HasError { get; set; }
	}
}
