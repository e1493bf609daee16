/*
 * Schedules IThreadRunnable actions after a delay or at a DateTime, either form optionally with a
 * repeat period; cancel takes no action argument.
 */
namespace com.miletra.dna.workflow.bridge
{
	using System;

	public interface TimerRunner
	{
		void schedule(IThreadRunnable action, long delay, long period);

		void cancel();

		void schedule(IThreadRunnable action, long delay);

		void schedule(IThreadRunnable action, ref DateTime date);

		void schedule(IThreadRunnable action, ref DateTime date, long period);
	}
}
