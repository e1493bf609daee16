using System;

namespace CaltaFen.Nep.Async
{
    /// <summary>
    /// Runs work asynchronously with a context and returns handles that can be polled, cancelled or
    /// joined.
    /// </summary>
    public interface IAsyncHandler
    {
        /// <summary>
        /// 异步方式执行指定的操作句柄所承载的操作。
        /// </summary>
        /// <param name="actionHandle">
        /// 操作句柄。
        /// </param>
        /// <returns>
        /// 异步操作句柄，通过它可以控制异步操作以及获取状态。
        /// </returns>
        IAsyncHandle AsyncDo(IActionHandle actionHandle);

        /// <summary>
        /// 异步方式执行指定的无参无返回值的过程。
        /// </summary>
        /// <param name="action">
        /// 无参无返回值的过程。
        /// </param>
        /// <returns>
        /// 异步操作句柄，通过它可以控制异步操作以及获取状态。
        /// </returns>
        IAsyncHandle AsyncDo(Action<IContext> action);

        /// <summary>
        /// 异步方式执行指定的有一个参数但无返回值的过程。
        /// </summary>
        /// <typeparam name="TArg">
        /// 指定的过程的参数类型。
        /// </typeparam>
        /// <param name="action">
        /// 有一个参数但无返回值的过程。
        /// </param>
        /// <param name="arg">
        /// 指定的过程的参数。
        /// </param>
        /// <returns>
        /// 异步操作句柄，通过它可以控制异步操作以及获取状态。
        /// </returns>
        IAsyncHandle AsyncDo<TArg>(Action<IContext, TArg> action, TArg arg);

        /// <summary>
        /// 异步方式执行指定的有两个参数但无返回值的过程。
        /// </summary>
        /// <typeparam name="TArg1">
        /// 指定的过程的第一个参数类型。
        /// </typeparam>
        /// <typeparam name="TArg2">
        /// 指定的过程的第二个参数类型。
        /// </typeparam>
        /// <param name="action">
        /// 有两个参数但无返回值的过程。
        /// </param>
        /// <param name="arg1">
        /// 指定的过程的第一个参数值。
        /// </param>
        /// <param name="arg2">
        /// 指定的过程的第二个参数值。
        /// </param>
        /// <returns>
        /// 异步操作句柄，通过它可以控制异步操作以及获取状态。
        /// </returns>
        IAsyncHandle AsyncDo<TArg1, TArg2>(Action<IContext, TArg1, TArg2> action, TArg1 arg1, TArg2 arg2);

        /// <summary>
        /// 异步方式执行指定的有三个参数但无返回值的过程。
        /// </summary>
        /// <typeparam name="TArg1">
        /// 指定的过程的第一个参数类型。
        /// </typeparam>
        /// <typeparam name="TArg2">
        /// 指定的过程的第二个参数类型。
        /// </typeparam>
        /// <typeparam name="TArg3">
        /// 指定的过程的第三个参数类型。
        /// </typeparam>
        /// <param name="action">
        /// 有三个参数但无返回值的过程。
        /// </param>
        /// <param name="arg1">
        /// 指定的过程的第一个参数值。
        /// </param>
        /// <param name="arg2">
        /// 指定的过程的第二个参数值。
        /// </param>
        /// <param name="arg3">
        /// 指定的过程的第三个参数值。
        /// </param>
        /// <returns>
        /// 异步操作句柄，通过它可以控制异步操作以及获取状态。
        /// </returns>
        IAsyncHandle AsyncDo<TArg1, TArg2, TArg3>(Action<IContext, TArg1, TArg2, TArg3> action, TArg1 arg1, TArg2 arg2, TArg3 arg3);

        /// <summary>
        /// 异步方式执行指定的函数句柄所承载的函数。
        /// </summary>
        /// <typeparam name="TResult">
        /// 指定的函数返回值类型。
        /// </typeparam>
        /// <param name="funcHandle">
        /// 函数句柄。
        /// </param>
        /// <returns>
        /// 异步操作句柄，通过它可以控制异步操作以及获取状态。
        /// </returns>
        IAsyncHandle<TResult> AsyncDo<TResult>(IFuncHandle<TResult> funcHandle);

        /// <summary>
        /// 异步方式执行指定的无参但有返回值的函数。
        /// </summary>
        /// <typeparam name="TResult">
        /// 指定的函数返回值类型。
        /// </typeparam>
        /// <param name="func">
        /// 无参但有返回值的函数。
        /// </param>
        /// <returns>
        /// 异步操作句柄，通过它可以控制异步操作以及获取状态。
        /// </returns>
        IAsyncHandle<TResult> AsyncDo<TResult>(Func<IContext, TResult> func);

        /// <summary>
        /// 异步方式执行指定的有一参但有返回值的函数。
        /// </summary>
        /// <typeparam name="TArg">
        /// 指定的函数参数类型。
        /// </typeparam>
        /// <typeparam name="TResult">
        /// 指定的函数返回值类型。
        /// </typeparam>
        /// <param name="func">
        /// 有一参但有返回值的函数。
        /// </param>
        /// <param name="arg">
        /// 指定函数的参数值。
        /// </param>
        /// <returns>
        /// 异步操作句柄，通过它可以控制异步操作以及获取状态。
        /// </returns>
        IAsyncHandle<TResult> AsyncDo<TArg, TResult>(Func<IContext, TArg, TResult> func, TArg arg);

        /// <summary>
        /// 异步方式执行指定的有两个参数但有返回值的函数。
        /// </summary>
        /// <typeparam name="TArg1">
        /// 指定函数的第一个参数类型。
        /// </typeparam>
        /// <typeparam name="TArg2">
        /// 指定函数的第二个参数类型。
        /// </typeparam>
        /// <typeparam name="TResult">
        /// 指定的函数返回值类型。
        /// </typeparam>
        /// <param name="func">
        /// 有两个参数但有返回值的函数。
        /// </param>
        /// <param name="arg1">
        /// 指定函数的第一个参数值。
        /// </param>
        /// <param name="arg2">
        /// 指定函数的第二个参数值。
        /// </param>
        /// <returns>
        /// 异步操作句柄，通过它可以控制异步操作以及获取状态。
        /// </returns>
        IAsyncHandle<TResult> AsyncDo<TArg1, TArg2, TResult>(Func<IContext, TArg1, TArg2, TResult> func, TArg1 arg1, TArg2 arg2);

        /// <summary>
        /// 异步方式执行指定的有三个参数但有返回值的函数。
        /// </summary>
        /// <typeparam name="TArg1">
        /// 指定函数的第一个参数类型。
        /// </typeparam>
        /// <typeparam name="TArg2">
        /// 指定函数的第二个参数类型。
        /// </typeparam>
        /// <typeparam name="TArg3">
        /// 指定函数的第三个参数类型。
        /// </typeparam>
        /// <typeparam name="TResult">
        /// 指定的函数返回值类型。
        /// </typeparam>
        /// <param name="func">
        /// 有三个参数但有返回值的函数。
        /// </param>
        /// <param name="arg1">
        /// 指定函数的第一个参数值。
        /// </param>
        /// <param name="arg2">
        /// 指定函数的第二个参数值。
        /// </param>
        /// <param name="arg3">
        /// 指定函数的第三个参数值。
        /// </param>
        /// <returns>
        /// 异步操作句柄，通过它可以控制异步操作以及获取状态。
        /// </returns>
        IAsyncHandle<TResult> AsyncDo<TArg1, TArg2, TArg3, TResult>(Func<IContext, TArg1, TArg2, TArg3, TResult> func, TArg1 arg1, TArg2 arg2, TArg3 arg3);

        /// <summary>
        /// 阻塞当前线程，直到指定的异步操作已执行完毕（执行完毕表示
        /// 执行成功、执行失败或已取消。）为止。
        /// </summary>
        /// <param name="asyncHandle">
        /// 指定的异步操作的句柄。
        /// </param>
        /// <param name="asyncHandles">
        /// 指定的更多异步操作的句柄，这些异步操作句柄排在关联参数 <paramref name="asyncHandle">当前参数</paramref>
        /// 之后。
        /// </param>
        void Join(IAsyncHandle asyncHandle, params IAsyncHandle[] asyncHandles);

        /// <summary>
        /// 阻塞当前线程，直到指定的异步操作已执行完毕（执行完毕表示
        /// 执行成功、执行失败或已取消。）或指定超时为止。
        /// </summary>
        /// <param name="millisecondsTimeout">
        /// 如果指定的异步操作在此时间范围内未执行完毕，那么直接解除阻
        /// 塞消息。
        /// </param>
        /// <param name="asyncHandle">
        /// 指定的异步操作的句柄。
        /// </param>
        /// <param name="asyncHandles">
        /// 指定的更多异步操作的句柄，这些异步操作句柄排在关联参数 <paramref name="asyncHandle">当前参数</paramref>
        /// 之后。
        /// </param>
        void Join(int millisecondsTimeout, IAsyncHandle asyncHandle, params IAsyncHandle[] asyncHandles);
    }
}
