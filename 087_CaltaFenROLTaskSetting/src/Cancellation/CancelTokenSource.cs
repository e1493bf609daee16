/*
 * Wraps one CancellationTokenSource created together with the instance. Token always comes from
 * that source, so cancelling through Cancel or CancelAfter is seen by every token handed out.
 */
using System.Threading;

namespace CaltaFen.ROL.TaskSetting.Cancellation
{
    /// <summary>
    /// 计划任务的取消令牌源：执行时把 Token 交给任务实现类，终止计划任务时取消。
    /// </summary>
    public class CancelTokenSource
    {
        private readonly CancellationTokenSource _source = new CancellationTokenSource();

        /// <summary>交给任务实现类的令牌，取消后 IsCancellationRequested 为 true。</summary>
        public CancellationToken Token
        {
            get { return _source.Token; }
        }

        /// <summary>立即取消。</summary>
        public void Cancel()
        {
            _source.Cancel();
        }

        /// <summary>在 millisecondsDelay 毫秒后取消。</summary>
        public void CancelAfter(int millisecondsDelay)
        {
            // A later Cancel still cancels at once; the delay only sets the latest point of
            // cancellation.
            _source.CancelAfter(millisecondsDelay);
        }
    }
}
