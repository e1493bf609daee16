/*
 * Holds parameterless callbacks for a successful login in one static delegate: LoginSuccessEvent
 * adds or removes handlers, and SendLoginSuccessMsg runs each subscribed handler in subscription
 * order.
 */
namespace CaltaFen.ROL.Client.WinMain.Common.Login
{
    public static class LoginUtil
    {
        /// <summary>
        /// 登录成功委托
        /// </summary>
        public delegate void LoginSuccessHandler();
        /// <summary>
        /// 登录成功事件
        /// </summary>
        private static LoginSuccessHandler loginSuccessHandlers;
        /// <summary>
        /// 登录成功事件
        /// </summary>
        public static event LoginSuccessHandler LoginSuccessEvent
        {
            add
            {
                loginSuccessHandlers += value;
            }
            remove
            {
                loginSuccessHandlers -= value;
            }
        }
        /// <summary>
        /// 发送登录成功消息
        /// </summary>
        public static void SendLoginSuccessMsg()
        {
            // With no subscribers the delegate is null, and calling it then would throw a
            // NullReferenceException.
            if (loginSuccessHandlers != null)
            {
                loginSuccessHandlers();
            }
        }
    }
}
