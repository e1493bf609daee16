/*
 * Fires a one-time callback at an absolute time using a System.Threading.Timer. Setting
 * NextInvokeTime turns the target time into a millisecond delay and arms the timer. When that
 * delay exceeds MaxIntervalTime, it is split into _multiple waits of MaxIntervalTime plus a final
 * wait of _residue. TriggerEvents runs on each timer fire, counting _multiple down and re-arming
 * the timer until no whole waits remain, and only then raises OnTrigger. The timer, _multiple and
 * _residue are state shared between the setter and the callback.
 */
using System;
using CaltaFen.Nep;
using CaltaFen.Nep.Special;
using System.Threading;
using System.Runtime.CompilerServices;

namespace CaltaFen.ROL.TaskSetting
{
    /// <summary>
    /// 功能：定时（计划）类
    /// </summary>
    [Serializable]//允许当前类序列化
    public class Schedule
    {
        /// <summary>
        /// 设置定时器最大定时时间
        /// </summary>
        private const long MaxIntervalTime = 4294967294L;

        #region  "自定义属性"

        /// <summary>
        /// 功能：表示定时类
        /// </summary>
        public Timer ScheduledTimer;

        /// <summary>
        /// 功能：执行时间
        /// </summary>
        private DateTime _nextInvokeTime;

        /// <summary>
        /// 功能：执行时间间隔（即当前系统时间与执行时间的间隔）
        /// </summary>
        private long _intervalTime;

        /// <summary>
        /// 功能：如果时间间隔大于最大定时时间，则此值为能被定时最大时间除尽的倍数。
        /// </summary>
        private long _multiple;

        /// <summary>
        /// 功能：如果时间间隔大于最大定时时间，则此值为不能被定时最大时间除尽的余数。
        /// </summary>
        private long _residue;

        #endregion

        #region event "定时事件"

        /// <summary>
        /// 功能：定时事件
        /// </summary>
        internal event Invoke OnTrigger;

        #endregion

        #region property

        /// <summary>
        /// 获取或设置下次委托（执行主要代码）的执行时间
        /// </summary>
        public DateTime NextInvokeTime
        {
            get { return _nextInvokeTime; }
            set
            {
                // A time already in the past is rejected: any existing timer is disabled with
                // infinite due time and period, and _nextInvokeTime keeps its previous value.
                if (value < DateTime.Now)
                {
                    if (ScheduledTimer != null)
                    {
                        ScheduledTimer.Change(-1, -1);//停止定时
                    }
                    return;
                }
                _nextInvokeTime = value;//设置下次任务的执行时间（文本类型）
                _intervalTime = (long)(_nextInvokeTime.Subtract(DateTime.Now).TotalMilliseconds);//获取当前系统时间与下次任务执行时间的时间差（计量类型：毫秒）

                // Example: a delay of 10,000,000,000 ms gives _multiple 2 and _residue
                // 1,410,065,412. The timer fires after MaxIntervalTime twice and then after the
                // residue, and the three waits add back up to the original delay.
                if (_intervalTime > MaxIntervalTime)
                {
                    _multiple = _intervalTime / MaxIntervalTime;//获取需要执行定时的次数（即能被定时最大时间除尽的倍数）
                    _residue = _intervalTime % MaxIntervalTime;//获取最后一次执行定时的时间（即不能被定时最大时间除尽的剩余值）
                    if (ScheduledTimer == null)//如执行时间为空则对其进行实例化
                    {
                        ScheduledTimer = new Timer(TriggerEvents, this, MaxIntervalTime, Timeout.Infinite);//定时器实例化（需要指定定时时间）
                    }
                    else
                    {
                        ScheduledTimer.Change(MaxIntervalTime, Timeout.Infinite);//重设定时器触发时间
                    }
                }
                else
                {
                    _multiple = 0;//获取需要执行定时的次数（即能被定时最大时间除尽的倍数）
                    _residue = 0;//获取最后一次执行定时的时间（即不能被定时最大时间除尽的剩余值）
                    if (ScheduledTimer == null)//如执行时间为空则对其进行实例化
                    {
                        // Zeroing _multiple sends the next fire straight to the handler. The delay
                        // is measured again from DateTime.Now here rather than reusing
                        // _intervalTime.
                        ScheduledTimer = new Timer(TriggerEvents, this,
                            (long)_nextInvokeTime.Subtract(DateTime.Now).TotalMilliseconds, Timeout.Infinite);//定时器实例化（需要指定定时时间）
                    }
                    else
                    {
                        ScheduledTimer.Change((long)_nextInvokeTime.Subtract(DateTime.Now).TotalMilliseconds, Timeout.Infinite);//重设定时器触发时间
                    }
                }
            }
        }
        #endregion

        #region method

        /// <summary>
        /// 功能：定时触发自定义的事件（适用于需要调用后台线程的代码,如需要return，请不要使用）
        /// </summary>
        /// <param name="sender"></param>
        protected void TriggerEvents(object sender)
        {
            // With no handler attached the callback does nothing, so the timer is not re-armed and
            // any remaining whole waits are not continued.
            if (OnTrigger != null)
            {
                // Each fire with more than one whole wait left consumes one and waits
                // MaxIntervalTime again; the last whole wait is followed by the residue instead.
                if (_multiple > 1)
                {
                    _multiple = _multiple - 1;
                    ScheduledTimer.Change(MaxIntervalTime, Timeout.Infinite);//重设定时器触发时间
                }
                else if (_multiple == 1)
                {
                    _multiple = _multiple - 1;
                    ScheduledTimer.Change(_residue, Timeout.Infinite);//重设定时器触发时间
                }
                else
                {
                    // Only after every whole wait and the residue have elapsed is the handler call
                    // passed to AppUtilx.ExecProcedure, as a delegate taking an IContext.
                    AppUtilx.ExecProcedure(DoTriggerEvents);
                }
            }
        }

        /// <summary>
        /// 功能：触发自定义的事件
        /// </summary>
        /// <param name="context">IContext</param>
        private void DoTriggerEvents(IContext context)
        {
            OnTrigger(context);
        }
        #endregion
    }
}
