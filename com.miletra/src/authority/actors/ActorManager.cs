namespace com.miletra.authority.actors
{
    /// <summary>
    /// 参与者（用户、角色）的管理。
    /// </summary>
    public interface ActorManager
    {
        /// <summary>按代码查找用户，没有时返回 null；operatorKey 为执行查找的参与者</summary>
        User findUser(int operatorKey, string code);
    }
}
