using System;

namespace CaltaFen.Nep.Special
{
    /// <summary>
    /// 分段数据操作执行器（不在当前事务上下文中执行，而是执行器以将操作
    /// 分为多段执行并且每段在自己的事务上下文中执行为目的）。
    /// </summary>
    public interface IStepByStepWorker
    {
        /// <summary>
        /// 使用指定的操作句柄每个单元（一步）执行。
        /// </summary>
        /// <param name="stepActionHandle">
        /// 操作句柄。
        /// </param>
        void DoStep(IActionHandle stepActionHandle);

        /// <summary>
        /// 使用指定的方法每个单元（一步）执行。
        /// </summary>
        /// <param name="stepAction">
        /// 要执行的方法。
        /// </param>
        void DoStep(Action<IContext> stepAction);

        /// <summary>
        /// 使用指定的方法每个单元（一步）执行。
        /// </summary>
        /// <typeparam name="TArg">
        /// 要执行的方法的参数类型。
        /// </typeparam>
        /// <param name="stepAction">
        /// 要执行的方法。
        /// </param>
        /// <param name="arg">
        /// 要执行的方法的参数。
        /// </param>
        void DoStep<TArg>(Action<IContext, TArg> stepAction, TArg arg);

        /// <summary>
        /// 使用指定的方法每个单元（一步）执行。
        /// </summary>
        /// <typeparam name="TArg1">
        /// 要执行的方法的第一个参数类型。
        /// </typeparam>
        /// <typeparam name="TArg2">
        /// 要执行的方法的第二个参数类型。
        /// </typeparam>
        /// <param name="stepAction">
        /// 要执行的方法。
        /// </param>
        /// <param name="arg1">
        /// 要执行的方法的第一个参数。
        /// </param>
        /// <param name="arg2">
        /// 要执行的方法的第二个参数。
        /// </param>
        void DoStep<TArg1, TArg2>(Action<IContext, TArg1, TArg2> stepAction, TArg1 arg1, TArg2 arg2);

        /// <summary>
        /// 使用指定的方法每个单元（一步）执行。
        /// </summary>
        /// <typeparam name="TArg1">
        /// 要执行的方法的第一个参数类型。
        /// </typeparam>
        /// <typeparam name="TArg2">
        /// 要执行的方法的第二个参数类型。
        /// </typeparam>
        /// <typeparam name="TArg3">
        /// 要执行的方法的第三个参数类型。
        /// </typeparam>
        /// <param name="stepAction">
        /// 要执行的方法。
        /// </param>
        /// <param name="arg1">
        /// 要执行的方法的第一个参数。
        /// </param>
        /// <param name="arg2">
        /// 要执行的方法的第二个参数。
        /// </param>
        /// <param name="arg3">
        /// 要执行的方法的第三个参数。
        /// </param>
        void DoStep<TArg1, TArg2, TArg3>(Action<IContext, TArg1, TArg2, TArg3> stepAction, TArg1 arg1, TArg2 arg2, TArg3 arg3);

        /// <summary>
        /// 使用指定的函数每个单元（一步）执行。
        /// </summary>
        /// <typeparam name="TResult">
        /// 要执行的函数的返回值类型。
        /// </typeparam>
        /// <param name="stepFuncHandle">
        /// 函数句柄。
        /// </param>
        /// <returns>
        /// 执行函数所返回的值。
        /// </returns>
        TResult DoStep<TResult>(IFuncHandle<TResult> stepFuncHandle);

        /// <summary>
        /// 使用指定的函数每个单元（一步）执行。
        /// </summary>
        /// <typeparam name="TResult">
        /// 要执行的函数的返回值类型。
        /// </typeparam>
        /// <param name="stepFunc">
        /// 要执行的函数。
        /// </param>
        /// <returns>
        /// 执行函数所返回的值。
        /// </returns>
        TResult DoStep<TResult>(Func<IContext, TResult> stepFunc);

        /// <summary>
        /// 使用指定的函数每个单元（一步）执行。
        /// </summary>
        /// <typeparam name="TArg">
        /// 要执行的函数的参数类型。
        /// </typeparam>
        /// <typeparam name="TResult">
        /// 要执行的函数的返回值类型。
        /// </typeparam>
        /// <param name="stepFunc">
        /// 要执行的函数。
        /// </param>
        /// <param name="arg">
        /// 要执行的函数的参数。
        /// </param>
        /// <returns>
        /// 执行函数所返回的值。
        /// </returns>
        TResult DoStep<TArg, TResult>(Func<IContext, TArg, TResult> stepFunc, TArg arg);

        /// <summary>
        /// 使用指定的函数每个单元（一步）执行。
        /// </summary>
        /// <typeparam name="TArg1">
        /// 要执行的函数的第一个参数类型。
        /// </typeparam>
        /// <typeparam name="TArg2">
        /// 要执行的函数的第二个参数类型。
        /// </typeparam>
        /// <typeparam name="TResult">
        /// 要执行的函数的返回值类型。
        /// </typeparam>
        /// <param name="stepFunc">
        /// 要执行的函数。
        /// </param>
        /// <param name="arg1">
        /// 要执行的函数的第一个参数。
        /// </param>
        /// <param name="arg2">
        /// 要执行的函数的第二个参数。
        /// </param>
        /// <returns>
        /// 执行函数所返回的值。
        /// </returns>
        TResult DoStep<TArg1, TArg2, TResult>(Func<IContext, TArg1, TArg2, TResult> stepFunc, TArg1 arg1, TArg2 arg2);

        /// <summary>
        /// 使用指定的函数每个单元（一步）执行。
        /// </summary>
        /// <typeparam name="TArg1">
        /// 要执行的函数的第一个参数类型。
        /// </typeparam>
        /// <typeparam name="TArg2">
        /// 要执行的函数的第二个参数类型。
        /// </typeparam>
        /// <typeparam name="TArg3">
        /// 要执行的函数的第三个参数类型。
        /// </typeparam>
        /// <typeparam name="TResult">
        /// 要执行的函数的返回值类型。
        /// </typeparam>
        /// <param name="stepFunc">
        /// 要执行的函数。
        /// </param>
        /// <param name="arg1">
        /// 要执行的函数的第一个参数。
        /// </param>
        /// <param name="arg2">
        /// 要执行的函数的第二个参数。
        /// </param>
        /// <param name="arg3">
        /// 要执行的函数的第三个参数。
        /// </param>
        /// <returns>
        /// 执行函数所返回的值。
        /// </returns>
        TResult DoStep<TArg1, TArg2, TArg3, TResult>(Func<IContext, TArg1, TArg2, TArg3, TResult> stepFunc, TArg1 arg1, TArg2 arg2, TArg3 arg3);
    }
}
