using System;

namespace CaltaFen.ROL.Profile
{
    /// <summary>
    /// 个性化信息（Profile）存取失败：参数不全，或取不到所在的模块。
    /// </summary>
    public class ProfileException : Exception
    {
        public ProfileException(string message)
            : base(message)
        {
        }
    }
}
