namespace com.miletra.dna.workflow.bridge
{
	using System;
	using System.Collections.Generic;
	using System.Timers;

	/// <summary>
	/// Scheduling of DefaultTimerRunner: every scheduled action gets its own timer (times in
	/// milliseconds); a one-shot timer fires once, a periodic one every period after the first
	/// run. cancel stops every timer of this runner.
	/// </summary>
	internal partial class DefaultTimerRunner
	{
		private readonly List<Timer> scheduled = new List<Timer>();

		private void start(IThreadRunnable action, double delay, long period)
		{
			CustomTimerTask task = new CustomTimerTask(this, action);
			Timer first = new Timer(Math.Max(1d, delay));
			first.AutoReset = false;
			first.Elapsed += delegate
			{
				lock (scheduled)
				{
					scheduled.Remove(first);
				}
				first.Dispose();
				if (period > 0)
				{
					Timer repeat = new Timer(period);
					repeat.AutoReset = true;
					repeat.Elapsed += delegate { task.Run(); };
					lock (scheduled)
					{
						scheduled.Add(repeat);
					}
					repeat.Start();
				}
				task.Run();
			};
			lock (scheduled)
			{
				scheduled.Add(first);
			}
			first.Start();
		}

		public void schedule(IThreadRunnable action, long delay, long period)
		{
			start(action, delay, period);
		}

		public void schedule(IThreadRunnable action, long delay)
		{
			start(action, delay, 0);
		}

		public void schedule(IThreadRunnable action, ref DateTime date)
		{
			start(action, (date - DateTime.Now).TotalMilliseconds, 0);
		}

		public void schedule(IThreadRunnable action, ref DateTime date, long period)
		{
			start(action, (date - DateTime.Now).TotalMilliseconds, period);
		}

		public void cancel()
		{
			timer.Stop();
			lock (scheduled)
			{
				foreach (Timer t in scheduled)
				{
					t.Stop();
					t.Dispose();
				}
				scheduled.Clear();
			}
		}
	}
}
