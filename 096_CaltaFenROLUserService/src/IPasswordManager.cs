namespace CaltaFen.ROL.UserService
{
    /// <summary>
    /// 密码管理：密码规则、过期、登录失败锁定与密码历史
    /// </summary>
    public interface IPasswordManager
    {
        /// <summary>
        /// 检查密码是否过期：返回 [是否需要提醒(bool), 距过期的天数(int)]；已过期时抛出异常
        /// </summary>
        object[] CheckPwdTimeout(int userKey);

        /// <summary>
        /// 检查帐号的自动锁定：锁定已到期则解锁并返回 true；仍在锁定中返回 false
        /// </summary>
        bool CheckPwdAutoDeLock(int userKey);

        /// <summary>
        /// 记录一次登录失败；返回 true 表示帐号因此被锁定
        /// </summary>
        bool ErrorLogin(string userCode);

        /// <summary>
        /// 检查并记录用户的新密码
        /// </summary>
        void InsertPwd(int userKey, string pwd);
    }
}
