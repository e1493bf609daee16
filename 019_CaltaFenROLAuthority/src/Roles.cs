namespace CaltaFen.ROL.Authority
{
    /// <summary>
    /// 系统职责的 key：建职责表时写入的两个职责（MyRoleManager 的 AdminRoleKey、UserRoleKey）
    /// </summary>
    public enum Roles
    {
        /// <summary>
        /// 管理员
        /// </summary>
        Admin = 2,
        /// <summary>
        /// 游客（最小权限职责）
        /// </summary>
        Visitor = 3
    }
}
