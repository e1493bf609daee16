namespace com.miletra.dna.workflow.bridge
{
	using System;
	
	/// <summary> 桥梁管理器.
	/// <para/>
	/// 桥梁管理器管理了外部系统实现的一部分服务，包括：
	/// <pre>
	/// 1、异步方式；
	/// 2、定时器。
	/// </pre>
	/// 
	/// 默认情况下，任何一项服务都是未实现的，框架相关功能不能使用，但可以通过为桥梁管理器的
	/// 各自的桥梁接口属性来设定相应服务的实现。
	/// <para/>
	/// 原则上桥梁管理器在启动之后，以下几项操作将是非法的：
	/// <pre>
	/// 1、修改桥梁；
	/// 2、定义任何数据模型；
	/// 3、通过框架操作数据实体。
	/// </pre>
	/// 
	/// <para>注意：<para/>
	/// 桥梁管理器是整个工作流引擎和外部系统交互的唯一手段，因此强烈建议外部系统在打算
	/// 使用工作流引擎之前，先实现所有必须的桥梁；而且在任何基于引擎的业务开始之前，必须
	/// 设定各自相应的桥梁。<para/>
	/// 
	/// <para/><hr/>
	/// 流程引擎.<para/>
	/// 
	/// 流程引擎的运行时模型，定义、启动、驱动和调度流程实例；并提供最终用户需要的业务服务的实现。
	/// <para/>
	/// <para>工作流引擎的目标<para/>
	/// <para/>
	/// 工作流引擎的目标是“动态的业务交互”。传统的系统服务往往是单项静态的，所谓的交互只是把界面
	/// 分离出来而已。工作流系统为其使用者提供了一种动态交互正在进行的业务的方式，从而使得对业务
	/// 系统的干预变得非常灵活和方便。<para/>
	/// 
	/// <para> 实际来看，工作流系统是由以下几个部分组成的：
	/// <para/>
	/// <para><u>管理数据的工作流应用系统<para/></u>
	/// 这个系统既定义如何控制业务，也定义如何管理业务所使用的一系列数据
	/// <para/>
	/// <para><u>工作流引擎<para/></u>
	/// 工作流引擎使用和解释”管理数据”的内容来定义控制起来了作用
	/// <para/>
	/// <para><u>工作流业务系统<para/></u>
	/// 依赖工作流引擎提供的服务和业务，为最终用户提供实现具体业务的业务接口及其实现
	/// <para/>
	/// </para>
	/// 
	/// </summary>
	public sealed class BridgeManager
	{
		/// <summary> 异步执行器桥接接口的实现.</summary>
		/// <value> 异步执行器桥接接口的实现.</value>
		public static AsyncRunner AsyncRunner
		{
			// Replacing the runner affects only later asyncRun calls. Assigning null brings back
			// the fallback that starts a new thread for each call.
			set
			{
				lock(typeof(BridgeManager))
				{
					asyncRunner = value;
				}
			}
			
		}
		/// <summary> 定时器执行器桥接接口的实现.</summary>
		/// <value> 定时器执行器桥接接口的实现.</value>
		public static TimerRunner TimerRunner
		{
			// The previous runner is cancelled before the new one is stored, so its scheduled
			// tasks do not keep firing alongside the new runner's. Assigning the same instance
			// again still cancels it first.
			set
			{
				lock(typeof(BridgeManager))
				{
					try
					{
						if (timerRunner != null)
							timerRunner.cancel();
					}
					catch (WorkflowException e)
					{
						// A failed cancel is only written to standard error; the replacement below
						// still happens.
						SupportClass.WriteStackTrace(e, System.Console.Error);
					}
					
					// After null is assigned, every scheduleTimer and cancelTimer call throws
					// NullReferenceException until a runner is set again.
					timerRunner = value;
				}
			}
			
		}
		
		private static AsyncRunner asyncRunner = null;
		
		/// <summary>
		/// Timers work without any host setup through DefaultTimerRunner. Asynchronous runs need no
		/// runner either, because asyncRun falls back to plain threads.
		/// </summary>
		private static TimerRunner timerRunner = new DefaultTimerRunner();
		
		private BridgeManager()
		{
		}
		
		/// <summary> 运行一个异步.
		/// <para/>
		/// 按默认方式异步一个任务（线程管理机制），具体的线程管理如何实现需要自行配置。
		/// <para/>
		/// 异步线程管理的具体实现可以定义在action对象的线程实现中。
		/// </summary>
		/// <param name="action">所执行的操作；
		/// </param>
		public static AsyncMission asyncRun(IThreadRunnable action)
		{
            // The class lock is held while the host runner's run executes, so a slow runner delays
            // other asyncRun, scheduleTimer and setter calls.
            lock (typeof(BridgeManager))
            {
                if (asyncRunner == null)
                {
                    // Fallback path: one new thread per call, with no pooling and no limit.
                    SupportClass.ThreadClass t = new SupportClass.ThreadClass(new System.Threading.ThreadStart(action.Run));
                    t.Start();
                    return new AnonymousClassAsyncMission(t);
                }
                else
                {
                    return asyncRunner.run(action);
                }
            }
        }
		
		/// <seealso cref="#scheduleTimer(IThreadRunnable, long, long)">
		/// </seealso>
		public static void  scheduleTimer(IThreadRunnable action, long delay, long period)
		{
			// Timer calls take the same lock as the setters, so the runner cannot be swapped in
			// the middle of a schedule or cancel call.
			lock(typeof(BridgeManager))
			{
				timerRunner.schedule(action, delay, period);
			}
		}
		
		/// <seealso cref="#scheduleTimer(IThreadRunnable, System.DateTime, long)">
		/// </seealso>
		public static void  scheduleTimer(IThreadRunnable action, ref System.DateTime date, long period)
		{
			lock(typeof(BridgeManager))
			{
				timerRunner.schedule(action, ref date, period);
			}
		}
		
		/// <seealso cref="#scheduleTimer(IThreadRunnable, long)">
		/// </seealso>
		public static void  scheduleTimer(IThreadRunnable action, long delay)
		{
			lock(typeof(BridgeManager))
			{
				timerRunner.schedule(action, delay);
			}
		}
		
		/// <seealso cref="#scheduleTimer(IThreadRunnable, System.DateTime)">
		/// </seealso>
		public static void  scheduleTimer(IThreadRunnable action, ref System.DateTime date)
		{
			lock(typeof(BridgeManager))
			{
				timerRunner.schedule(action, ref date);
			}
		}
		
		/// <seealso cref="TimerRunner#cancel()">
		/// </seealso>
		public static void  cancelTimer()
		{
			lock(typeof(BridgeManager))
			{
				timerRunner.cancel();
			}
		}
		private class AnonymousClassAsyncMission : AsyncMission
		{
			public AnonymousClassAsyncMission(SupportClass.ThreadClass t)
			{
				InitBlock(t);
			}
			private void  InitBlock(SupportClass.ThreadClass t)
			{
				this.thread = t;
			}
			
			public void  waitFor()
			{
				thread.Join();
			}
			private SupportClass.ThreadClass thread;
		}
	}
}
