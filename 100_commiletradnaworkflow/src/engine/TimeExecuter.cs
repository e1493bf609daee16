/*
 * Drives the engine's timed background work through BridgeManager timers. start schedules
 * OverTimeTask, which unlocks overdue items inside a storage transaction, passing it AUTODELAY and
 * the configured delay. It also schedules ResumeTimeEvent, which re-arms stored time reminders as
 * RunTimeEventTask timers at each reminder's next execution time. TimeEventsTask holds the logic
 * that counts reminder runs and then either deletes a reminder or moves its next time forward.
 * Each task reaches storage through the owning engine's StorageManager and closes that storage in
 * a finally block, while the started flag stops start from scheduling twice and locks Delay once
 * running.
 */
using System;
using System.Collections.Generic;

using com.miletra.dna.workflow.bridge;
using com.miletra.dna.workflow.define;
using com.miletra.dna.workflow.engine.item;
using com.miletra.dna.workflow.engine.object_Renamed;
using com.miletra.dna.workflow.storage;

namespace com.miletra.dna.workflow.engine {
	
	///自动工作停留超时和提醒时间设定的执行线程
	public class TimeExecuter
	{
		/// <summary>
		/// Only allowed before start, because start hands delay to the timer; once the started flag
		/// is set the setter throws SystemException.
		/// </summary>
		virtual public long Delay { set {
			if (isStart_Renamed_Field) throw new System.SystemException("执行器已经开始，不能改变延迟时间");
			delay = value;
		} }
		virtual public bool Start { get {
			return isStart_Renamed_Field;
		} }
		/// <summary>
		/// Millisecond periods: DAY is 86,400,000, WEEK is 604,800,000, and MONTH is a fixed 30
		/// days, 2,592,000,000; SEASON is three such months.
		/// </summary>
		public static readonly long DAY = 1000 * 60 * 60 * 24;
		public static readonly long WEEK = DAY * 7;
		public static readonly long MONTH = DAY * 30;
		public static readonly long SEASON = MONTH * 3;
		/// <summary>
		/// 12 hours (43,200,000 ms) for the overtime task unless Delay is set; AUTODELAY is the
		/// one-minute (60,000 ms) value passed ahead of it to scheduleTimer.
		/// </summary>
		private static readonly long DEFAULTDELAY = 1000 * 60 * 60 * 12; 
		private const long AUTODELAY = 1000 * 60; 
		public const long HOUR = 1000 * 60 * 60; 
		private long delay;
		private bool isStart_Renamed_Field;
		private WorkflowEngine engine;
		
		///构造方法
		public TimeExecuter(WorkflowEngine engine)
		{
			delay = DEFAULTDELAY;
			this.engine = engine;
		}
		
		public virtual void  start()
		{
			// A second start while running returns at once without scheduling the tasks again.
			if (isStart_Renamed_Field)
				return ;
			isStart_Renamed_Field = true;
			
			BridgeManager.scheduleTimer(new OverTimeTask(this), AUTODELAY, delay);

            // ResumeTimeEvent is given only a single delay of 180,000 ms, that is three minutes
            // after start.
            BridgeManager.scheduleTimer(new ResumeTimeEvent(this), 3 * 60 * 1000);
		}
		
		public virtual void  stop()
		{
			// Clearing the flag lets start run again and lets Delay be changed; cancelTimer takes
			// no argument, so which timers it stops is decided inside BridgeManager.
			isStart_Renamed_Field = false;
			
			BridgeManager.cancelTimer();
		}
		
		///处理时间事件的线程
		private class TimeEventsTask : IThreadRunnable
		{
            public TimeEventsTask(TimeExecuter enclosingInstance)
            {
                InitBlock(enclosingInstance);
            }

            private void InitBlock(TimeExecuter enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }

            public TimeExecuter Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }

            }

            virtual public void  Run()
			{
				try
				{
					// Reads due reminders, then advances each one inside a single transaction.
					// commit runs only if the whole loop finishes, and close runs either way. Only
					// WorkflowException is caught and printed; any other exception leaves Run.
					EngineStorage storage = Enclosing_Instance.engine.StorageManager.EngineStorage;
					try
					{
						System.Collections.IList teoList = storage.needExecTimeEvents();
						storage.beginTransaction();
						for (int i = 0, l = teoList.Count; i < l; i++)
						{
							TimeEventObject teo = (TimeEventObject) teoList[i];
							WorkItem item = Enclosing_Instance.engine.loadWorkItem(teo.WorkItemGuid);
							// Reminders whose work item is not ACTIVE are left untouched, neither
							// counted nor rescheduled.
							if (item.getState() != EnumWorkItemState.ACTIVE)
								continue;
							Node node = item.getActiveNode();
							runTimeEvent(teo, node, storage);
						}
						
						storage.commit();
					}
					finally
					{
						storage.close();
					}
				}
				catch (WorkflowException e)
				{
					SupportClass.WriteStackTrace(e, Console.Error);
				}
			}
			
			private void  runTimeEvent(TimeEventObject teo, Node relationNode, EngineStorage storage)
			{
				// afterRun is called once for each time event of the node, always with the same
				// reminder object. A node with two events therefore raises ExecTimes by 2 in one
				// pass, for example from 0 to 2.
				TimeEvent[] events = relationNode.TimeEvents.toArray();
				for (int i = 0, l = events.Length; i < l; i++)
				{
					afterRun(teo, events[i], storage);
				}
			}
			
			private void  afterRun(TimeEventObject teo, TimeEvent event_Renamed, EngineStorage storage)
			{
				teo.ExecTimes = teo.ExecTimes + 1;
				// Example: with MaxCount 3, an ExecTimes of 2 becomes 3 and the reminder is
				// deleted; an ExecTimes of 1 becomes 2 and the reminder is rescheduled.
				if (teo.ExecTimes >= event_Renamed.MaxCount)
				{
					//执行次数已到，删除该时间提醒
					storage.delTimeEvent(teo.Guid);
				}
				else
				{
					//修改下次执行时间，供查询使用
					switch (event_Renamed.CycleUnit.Value)
					{
						
						// Cycle units: 1 is hours, 2 days, 3 weeks, 4 months and 5 three months.
						// Any other value leaves the time unchanged, but updateTimeEvent still
						// stores the new count.
						case 1:  teo.addHourOfDay(event_Renamed.Cycle); break;
						
						case 2:  teo.addDayOfYear(event_Renamed.Cycle); break;
						
						case 3:  teo.addWeekOfYear(event_Renamed.Cycle); break;
						
						case 4:  teo.addMonth(event_Renamed.Cycle); break;
						
						case 5:  teo.addMonth(event_Renamed.Cycle * 3); break;
						}
					storage.updateTimeEvent(teo);
				}
			}
			private TimeExecuter enclosingInstance;
		}

        //流程挂起后恢复时间提醒
        private class ResumeTimeEvent : IThreadRunnable
        {
            public ResumeTimeEvent(TimeExecuter enclosingInstance)
            {
                InitBlock(enclosingInstance);
            }

            private void InitBlock(TimeExecuter enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }

            virtual public void Run()
            {
				EngineStorage storage = null;
				System.Collections.IList lst;
				TimeEventObject teo;
				int i, l;
				WorkItem item;
				TimeEvent te;
				Exception e;
				try
				{
					// Reads every stored reminder without a transaction and re-arms only those
					// whose name still matches a time event on the item's active node. Any
					// exception, even one from a single item, ends the whole loop; it is wrapped
					// in a new Exception and logged.
					storage = Enclosing_Instance.engine.StorageManager.EngineStorage;
					try
					{
						lst = storage.AllTimeEvent;
						for (i = 0, l = lst.Count; i < l; i++)
						{
							teo = (TimeEventObject)lst[i];
							item = Enclosing_Instance.engine.loadWorkItem(teo.WorkItemGuid);
							te = item.getActiveNode().TimeEvents.find(teo.Name);
							if (te == null)//不存在该时间提醒节点
								continue;
							// Copied into a local because a property cannot be passed by ref.
							System.DateTime nextExec = teo.NextExec;
							BridgeManager.scheduleTimer(new RunTimeEventTask(Enclosing_Instance.engine, teo, te.Script), ref nextExec);
						}
					}
					finally
					{
						storage.close();
					}
				}
				catch (Exception ex)
				{
					e = new Exception("恢复时间事件出现异常，已有的时间事件在该次服务运行中将不会被运行", ex);
					Enclosing_Instance.engine.Logger.error(e);
				}
			}

            private TimeExecuter enclosingInstance;
            public TimeExecuter Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }

            }
        }
		
		///处理超时项目的线程
		private class OverTimeTask : IThreadRunnable
		{
            public OverTimeTask(TimeExecuter enclosingInstance)
            {
                InitBlock(enclosingInstance);
            }

            private void InitBlock(TimeExecuter enclosingInstance)
            {
                this.enclosingInstance = enclosingInstance;
            }

            public TimeExecuter Enclosing_Instance
            {
                get
                {
                    return enclosingInstance;
                }

            }

            virtual public void  Run()
			{
				try
				{
					// Overdue items are unlocked inside a transaction. A StorageException skips
					// commit and is printed to Console.Error, and the storage is still closed.
					EngineStorage storage = Enclosing_Instance.engine.StorageManager.EngineStorage;
					try
					{
						storage.beginTransaction();
						storage.unlockOverTimeItems();
						storage.commit();
					}
					finally
					{
						storage.close();
					}
				}
				catch (StorageException e)
				{
					SupportClass.WriteStackTrace(e, Console.Error);
				}
			}

			private TimeExecuter enclosingInstance;
		}
	}
}
