/*
 * Combines the progress of a fixed number of child jobs, run one after another, into a single
 * JobState. The runner calls Add as each child job starts, ReduceJob when an entity yields no
 * child, and FinishJob when execution aborts. Each read of IsFinished runs Refresh. Refresh moves
 * a cursor to the next added child once the current one finishes, then copies that child's step,
 * step count and title. Except for the unlocked early checks, all mutable state is read and
 * written under one lock object.
 */
using System;
using com.miletra.expression.executors;
using CaltaFen.Nep;
using CaltaFen.ROL.DataAccess.State;

namespace CaltaFen.ROL.UI.DataInput.Analysis.AnalToStandingBook
{

	/// <summary>
	/// 台账数据提取作业状态。
	/// </summary>
	public class ATSBJobState: JobState
	{
		/// <summary>
		/// The slots are filled in the order Add is called. The array length is fixed by the
		/// constructor, and ReduceJob does not change it.
		/// </summary>
		private readonly JobState[] _children;
		/// <summary>
		/// The number of children expected. It starts at the array length and drops by one on each
		/// ReduceJob. Refresh treats the child at index capacity-1 as the last one.
		/// </summary>
		private int _capacity;
		private int _count;

		/// <summary>
		/// The index of the child being copied. It stays -1 until the first child has been added
		/// and Refresh has seen it.
		/// </summary>
		private int _cursor = -1;

		private int _currentStep;
		private int _currentStepCount;
		private string _currentTitle = "正在准备提取环境";
		private bool _isFinished;
		private readonly object _lock = new object();

		internal ATSBJobState(int childrenCount)
		{
			if (childrenCount <= 0) { throw new ExecuteException("台账数据提取子任务数量无效。"); }
			this._capacity = childrenCount;
			this._children = new JobState[this._capacity];
			this.Guid = System.Guid.NewGuid();
		}

		public void Add(JobState jobState)
		{
			// This unlocked check rejects early. It is repeated inside the lock because another
			// thread may fill the last slot between the two checks.
			if (this._count == this._capacity)
			{
				throw new ExecuteException("台账数据提取子任务数量超出范围。");
			}

			lock (this._lock)
			{
				if (this._count == this._capacity)
				{
					throw new ExecuteException("台账数据提取子任务数量超出范围。");
				}
				this._children[this._count] = jobState;
				++this._count;
			}
		}

		public override int CurrentStep
		{
			get
			{
				lock (this._lock)
				{
					return this._currentStep;
				}
			}
		}

		public override int TotalStepCount
		{
			get
			{
				lock (this._lock)
				{
					return this._currentStepCount;
				}
			}
		}

		public override string Title
		{
			get
			{
				lock (this._lock)
				{
					return this._currentTitle;
				}
			}
		}

		public override bool IsFinished
		{
			get
			{
				// Once finished, the lock is skipped. Otherwise each poll inside the lock advances
				// the cursor and refreshes the copied progress.
				if (this._isFinished)
				{
					return true;
				}

				lock (this._lock)
				{
					if (this._isFinished)
					{
						return true;
					}
					this.Refresh();
					return this._isFinished;
				}
			}

			protected set { this._isFinished = value; }
		}

		public void FinishJob(string message, Exception error)
		{
			// A second call does nothing, so the first message, error and end time are kept.
			if (this._isFinished) { return; }
			lock (this._lock)
			{
				if (this._isFinished) { return; }
				this.EndTime = DateTime.Now;
				this.ResultMessage = message;
				this.ErrorException = error;
				this._isFinished = true;
			}
		}

		public void ReduceJob()
		{
			lock (this._lock)
			{
				--this._capacity;
			}
		}

		private void Refresh()
		{
			// Example with capacity 3: the cursor moves from 0 to 1 when child 0 has finished and
			// child 1 has been added, then from 1 to 2 the same way. Once child 2 finishes,
			// cursor+1 equals 3, so the whole job is marked finished.
			if (this._cursor >= 0)
			{
				if (this._children[this._cursor].IsFinished)
				{
					if (this._cursor + 1 == this._capacity)
					{
						this._isFinished = true;
					}
					else
					{
						if (this._children[this._cursor + 1] != null) { ++this._cursor; }
					}
				}
			}
			else
			{
				if (this._children[0] != null) { this._cursor = 0; }
			}

			if (this._cursor >= 0)
			{
				JobState c = this._children[this._cursor];
				this._currentStep = c.CurrentStep;
				this._currentStepCount = c.TotalStepCount;
				this._currentTitle = c.Title;
			}
		}
	}
}
