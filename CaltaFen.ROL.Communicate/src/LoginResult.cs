namespace CaltaFen.ROL.Communicate
{
    /// <summary>
    /// Proxy.Login 的结果：是否登录成功，失败时服务返回的原因
    /// </summary>
    public class LoginResult
    {
        public LoginResult(bool result, string message)
        {
            Result = result;
            Message = message;
        }

        /// <summary>
        /// 登录成功
        /// </summary>
        public bool Result { get; private set; }

        /// <summary>
        /// 登录失败时服务返回的错误信息
        /// </summary>
        public string Message { get; private set; }
    }
}
