/*
 * Exception that carries a gather error message given by the caller.
 */
using System;

namespace CaltaFen.ROL.Gather
{
    /// <summary>
    /// 汇总异常类
    /// </summary>
    public class GatherException : Exception
    {
        public GatherException(string errMsg)
            : base(errMsg)
        {
        }
    }
}
