/*
 * Lets code running inside an asynchronous work poll whether that work is being canceled, so that
 * it can stop early.
 */
using CaltaFen.Nep.Async.Impl;

namespace CaltaFen.Nep.Async
{
    public static class Asyncs
    {        
        /// <summary>
        /// 获取当前异步工作是否被取消了。
        /// 如果当前线程不是独立的工作线程，则返回 false。
        /// <para>异步工作为选择性地响应取消，应用程序可根据此对象状态决定是否结束工作。</para>
        /// <para>需要注意的是：</para>
        /// <para>① 无论是设置还是读取，都没有锁。因为不需要锁。</para>
        /// <para>② 记录时，获取此属性后，剩下的应用程序逻辑若是没有检查 InterruptIfNecessary 
        /// 方法，则需要立即返回，绝对不能去修改所有模型的值！！</para>
        /// </summary>
        public static bool IsCurrentInterrupted
        {
            get
            {
                Work current = Work.Current;
                // Current is thread-local, so this is false on any thread not running a Work and
                // true only while the state is the Canceling singleton.
                return current != null && ReferenceEquals(current.WorkState, AsyncState.Canceling);
            }
        }
    }
}
