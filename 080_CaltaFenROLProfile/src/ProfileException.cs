/*
 * An exception for profile failures that carries only a message; the Serializable mark lets it be
 * serialized.
 */
using System;

namespace CaltaFen.ROL.Profile
{
    /// <summary>
    /// 保存或查询个性化信息失败：参数为空或取不到个性化信息模块。
    /// </summary>
    [Serializable]
    public class ProfileException : Exception
    {
        public ProfileException(string message)
            : base(message)
        {
        }
    }
}
