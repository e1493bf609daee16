using System;

namespace CaltaFen.ROL.Profile {
    /// <summary>
    /// 个性化信息（用户 + 段）无法保存、查询或删除：缺少用户或段信息时抛出。
    /// </summary>
    [Serializable]
    public class ProfileException : Exception {
        public ProfileException(string message)
            : base(message) {
        }
    }
}
