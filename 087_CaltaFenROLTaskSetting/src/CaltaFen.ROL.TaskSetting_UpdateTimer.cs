/*
 * Runs a periodic timer that, on each tick, compares the current time with the last recorded time
 * plus the period. When they differ, it hands CommonMethod.UpdatePlanTaskHashtable to
 * AppUtilx.ExecProcedure. _recordTime is the state carried from one tick to the next.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.Nep.Special;
using System.Threading;
using System.Runtime.CompilerServices;

namespace CaltaFen.ROL.TaskSetting
{
    /// <summary>
    /// 功能：定时定时器类（用于更新方案计划的缓存）
    /// </summary>
    [Serializable]//允许当前类序列化
    public class UpdateTimer
    {
        /// <summary>
        /// 创建监听系统时间功能的定时器
        /// </summary>
        internal Timer SystemTimeListenerTimer;

        /// <summary>
        /// 监听系统时间的定时器的定时时间间隔
        /// </summary>
        private readonly int _period;

        /// <summary>
        /// 当前系统时间
        /// </summary>
        private DateTime _recordTime;

        /// <summary>
        /// 功能：定时定时器
        /// </summary>
        /// <param name="dueTime">对第一次运行 Timer 之前的延迟时间</param>
        /// <param name="period">以毫秒为单位的连续调用方法之间的时间间隔</param>
        public UpdateTimer(int dueTime, int period)
        {
            _period = period;
            _recordTime = DateTime.Now;
            // _period and _recordTime are set before the timer is created, so the first tick,
            // after dueTime milliseconds, already has a baseline to compare against.
            SystemTimeListenerTimer = new Timer(ListenSystemTime, null, dueTime, period);
        }

        /// <summary>
        /// 功能：监听系统时间
        /// </summary>
        /// <param name="param"></param>
        public void ListenSystemTime(object param)
        {
            try
            {
                DateTime currentTime = DateTime.Now;
                // The comparison is exact to the tick, so any difference at all from the expected
                // time, not only a jump of the system clock, triggers the update.
                if (_recordTime.AddMilliseconds(_period) != currentTime)
                {
                    AppUtilx.ExecProcedure(DoUpdatePlanTaskHashtable);//更新方案计划信息
                }
                _recordTime = currentTime;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 功能：更新方案计划缓存集合
        /// </summary>
        /// <param name="context"></param>
        private void DoUpdatePlanTaskHashtable(IContext context)
        {
            // Exceptions here and in ListenSystemTime are caught and discarded, so a failed update
            // leaves the timer running for later ticks.
            try
            {
                CommonMethod.UpdatePlanTaskHashtable();
            }
            catch (Exception)
            {
            }
        }
    }
}
