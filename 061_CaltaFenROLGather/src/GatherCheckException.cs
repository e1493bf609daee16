using System;

namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// 采集人员核查异常类。
    /// </summary>
    public class GatherCheckException : Exception
    {
        /// <summary>
        /// 按指定的异常信息初始化异常类的新实例。
        /// </summary>
        /// <param name="argStr">异常消息。</param>
        public GatherCheckException(String argStr) : base(argStr) { }

        /// <summary>
        /// 使用指定的内部异常初始化异常类的新实例。
        /// </summary>
        /// <param name="argEx">导致当前异常的 Exception。</param>
        public GatherCheckException(Exception argEx) : base(null, argEx) { }

        /// <summary>
        /// 使用指定的异常信息和内部异常初始化异常类的新实例。
        /// </summary>
        /// <param name="argStr">异常消息。</param>
        /// <param name="argEx">导致当前异常的 Exception。</param>
        public GatherCheckException(String argStr, Exception argEx) : base(argStr, argEx) { }
    }
}
