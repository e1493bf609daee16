/*
 * Carries only a caller-supplied message and adds no fields, so the message is all a handler
 * receives.
 */
using System;

namespace CaltaFen.ROL.BLL
{
    /// <summary>
    /// 当前用户对数据分区没有所需的读写权限，或所给的分区信息不能使用。
    /// </summary>
    [Serializable]
    public class NotAuthorizedException : Exception
    {
        public NotAuthorizedException(string message)
            : base(message)
        {
        }
    }
}
