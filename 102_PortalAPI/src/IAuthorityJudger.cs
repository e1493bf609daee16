namespace Portal.API
{
    /// <summary>
    /// 表示实现对资源的操作权限判断
    /// </summary>
    public interface IAuthorityJudger
    {
        /// <summary>
        /// 判断指定的资源键，对于当前用户是否有查看权限。
        /// </summary>
        /// <param name="resKey"></param>
        /// <returns>如果用户有查看权限则返回true,否则返回false。</returns>
        bool HasViewRight(object resKey);

        /// <summary>
        /// 判断指定的资源键，对于当前用户是否有修改权限
        /// </summary>
        /// <param name="resKey"></param>
        /// <returns>如果用户有修改权限则返回true,否则返回false。</returns>
        bool HasEditRight(object resKey);

        /// <summary>
        /// 判断指定的资源键，对于当前用户是否有删除权限
        /// </summary>
        /// <param name="resKey"></param>
        /// <returns>如果用户有删除修改权限则返回true,否则返回false。</returns>
        bool HasDeleteRight(object resKey);
    }
}
