using CaltaFen.Nep.Async;
using CaltaFen.Nep.DA;
using CaltaFen.Nep.Log;
using CaltaFen.Nep.Special;
using System;

namespace CaltaFen.Nep
{
    /// <summary>
    /// 公共环境。
    /// </summary>
    public interface IContext : IAsyncHandler, IKeyValue
    {
        /// <summary>
        /// 释放环境。
        /// </summary>
        /// <param name="disposerMask">
        /// 如果该参数不为 0x00000000，那么将不释放事务。
        /// </param>
        /// <param name="unhandledException">
        /// 如果请求的结果是不正常的，则指定该异常。
        /// </param>
        void Dispose(int disposerMask, Exception unhandledException);

        /// <summary>
        /// 提交当前事务（如果正在进行事务）。
        /// 注：应该改为准备提交特殊事务，等系统自动提交或回滚特殊事务。
        /// </summary>
        [Obsolete("此提交方法不可用。")]
        void CommitTransaction();

        /// <summary>
        /// 准备提交特殊事务。
        /// 准备提交特殊事务并不表示提交该事务，通常会在响应返回之后
        /// 提交或回滚准备好事务。
        /// </summary>
        /// <param name="customTransactionType">
        /// 自定义特殊事务类型实例。
        /// </param>
        /// <returns>
        /// 准备提交的自定义特殊事务实例。
        /// </returns>
        CustomTransaction GetCustomTransaction(Type customTransactionType);

        /// <summary>
        /// 获取会话对象。
        /// </summary>
        ISession Session { get; }

        /// <summary>
        /// 报告进度。
        /// </summary>
        /// <param name="progress">
        /// 报告进度，取值范畴 0 到 1。
        /// </param>
        void ReportProgress(float progress);

        /// <summary>
        /// 标记需回滚事务。
        /// </summary>
        /// <param name="caughtException">
        /// 导致需回滚事务的异常。
        /// </param>
        void MarkException(Exception caughtException);

        /// <summary>
        /// 获取 DAO 对象
        /// </summary>
        IDao Dao { get; }

        /// <summary>
        /// 获取分段数据操作执行器（不在当前事务上下文中执行，而是执行器以将操作
        /// 分为多段执行并且每段在自己的事务上下文中执行为目的）。
        /// 注：2012-04-28 22:13:48 添加。
        /// </summary>
        /// <returns>
        /// 分段数据操作执行器。
        /// </returns>
        IStepByStepWorker ForStepByStep();

        /// <summary>
        /// 随事务日志。
        /// </summary>
        /// <typeparam name="TLogInfo">
        /// 要写日志的具体类型。
        /// </typeparam>
        /// <param name="logInfo">
        /// 将要写入日志的具体内容。
        /// </param>
        void LogInsideTransaction<TLogInfo>(TLogInfo logInfo)
            where TLogInfo : LogInfo;

        /// <summary>
        /// 非随事务日志。
        /// </summary>
        /// <typeparam name="TLogInfo">
        /// 要写日志的具体类型。
        /// </typeparam>
        /// <param name="logInfo">
        /// 将要写入日志的具体内容。
        /// </param>
        void LogOutsideTransaction<TLogInfo>(TLogInfo logInfo)
            where TLogInfo : LogInfo;
    }
}
