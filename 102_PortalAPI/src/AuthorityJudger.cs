/*
 * Answers view, edit and delete permission questions for portal resources by asking the rol
 * context taken from the given context, and provides a static login routine. Each check passes the
 * portal resource category code, the resource key and a PortalOperations code to CanAct. Login
 * checks credentials through the actor manager and turns the exceptions it raises into user-facing
 * AuthorityException messages. It uses the password manager to count failed attempts and handle
 * locked accounts.
 */
using System;
using CaltaFen.Framework;
using CaltaFen.Nep;
using System.Configuration;
using com.miletra.authority;
using com.miletra.authority.actors;
using CaltaFen.ROL.UserService;

namespace Portal.API
{
    /// <summary>
    /// 权限判断
    /// </summary>
    public class AuthorityJudger : IAuthorityJudger
    {
        #region private field

        /// <summary>
        /// Resolved once in the constructor and used by every check, so a judger is tied to the
        /// context it was built with.
        /// </summary>
        private ROLContext rolContext;

        #endregion private field

        #region constructed function
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="context">NEP执行上下文</param>
        public AuthorityJudger(IContext context)
        {
            rolContext = Context.GetRolContext(context);
        }
        #endregion constructed function

        #region public property
        /// <summary>
        /// 门户权限模式
        /// </summary>
        public static bool UsePortalAuthorityMode
        {
            get
            {
                // A trimmed value of "Portal" gives true and the other recognised value gives
                // false; a blank value or any other text falls through to true. The comparison is
                // case-sensitive.
                if (ConfigurationManager.AppSettings.Get("AuthorityMode").Trim().Length > 0)
                {
                    if (ConfigurationManager.AppSettings.Get("AuthorityMode").Trim() == "Portal")
                    {
                        return true;
                    }
                    else if (ConfigurationManager.AppSettings.Get("AuthorityMode").Trim() == "CaltaFen")
                    {
                        return false;
                    }
                }

                return true;
            }
        }
        #endregion public property

        #region IAuthorityJudger interface

        /// <summary>
        /// 判断是否具有浏览权限
        /// </summary>
        /// <param name="resKey">需要判断的资源的Key</param>
        /// <returns>返回用户是否具有资源的浏览权限</returns>
        public bool HasViewRight(object reskey)
        {
            // Two fixed keys are granted view right before any lookup, matched by exact comparison
            // of reskey.ToString(); edit and delete rights have no such exception.
            if (reskey.ToString() == "be7b0132-fb9e-4a22-99ad-707f54c39f45_TAB")//管理台tab可见
            {
                return true;
            }
            if (reskey.ToString() == "7f34a330-3eaf-4541-bbf2-eb9f225fee59_MOD")//管理台模块可见
            {
                return true;
            }

            return rolContext.CanAct(PortalResourceCategory.Code, reskey, PortalOperations.OPER_READ);
        }

        /// <summary>
        /// 判断是否有编辑权限
        /// </summary>
        /// <param name="resKey">需要判断的资源的Key</param>
        /// <returns>返回用户是否具有编辑资源的权限</returns>
        public bool HasEditRight(object reskey)
        {
            return rolContext.CanAct(PortalResourceCategory.Code, reskey, PortalOperations.OPER_MODIFY);
        }

        /// <summary>
        /// 判断是否有删除权限
        /// </summary>
        /// <param name="resKey">需要判断的资源的Key</param>
        /// <returns>返回用户是否具有删除资源的权限</returns>
        public bool HasDeleteRight(object resKey)
        {
            return rolContext.CanAct(PortalResourceCategory.Code, resKey, PortalOperations.OPER_DELETE);
        }

        #endregion IAuthorityJudger interface

        #region public static method

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="account">账户</param>
        /// <param name="password">密码</param>
        /// <param name="localIP">客户端IP</param>
        /// <param name="alertdays">密码过期天数</param>
        /// <returns>是否登录成功</returns>
        public static bool Login(string account, string password, string localIP,out string alertdays)
        {
            // alertdays is set only on the normal success path; it stays empty when login succeeds
            // through the exception branch below.
            alertdays = string.Empty;
            try
            {
                User user = com.miletra.authority.Integration.Default.ActorManager.checkLogin(account, password, localIP);
                if (user != null)
                {
                    // CheckPwdTimeout returns an object array: when its first element is true, the
                    // second is passed back as alertdays, and the login succeeds either way.
                    object[] pwd = UserServerProxy.CreatePasswordManage().CheckPwdTimeout(user.Key);
                    if (((bool)pwd[0]))
                    {
                        alertdays = pwd[1].ToString();
                    }
                    return true;
                }
                return false;
            }
            catch (AuthorityException exp)
            {
                // The failure reason arrives as the exception message, and each known value is
                // mapped to one of the messages below.
                if (exp.Message.Equals("0"))
                {
                    if (UserServerProxy.CreatePasswordManage().ErrorLogin(account))//错误登录,判断是否超出次数
                    {
                        throw new AuthorityException("用户已锁定，请联系管理员！");
                    }
                    else
                    {
                        throw new AuthorityException("账号或密码错误！");
                    }
                }
                else if (exp.Message.Equals("1"))
                {
                    // Here CheckPwdAutoDeLock decides: if true, the attempt is counted through
                    // ErrorLogin as in the first branch; otherwise the account is reported locked.
                    IUser roUser = UserServerProxy.CreateRoUserManager().findUser(account) as IUser;
                    if (UserServerProxy.CreatePasswordManage().CheckPwdAutoDeLock(roUser.Key))
                    {
                        if (UserServerProxy.CreatePasswordManage().ErrorLogin(account))
                        {
                            throw new AuthorityException("用户已锁定，请联系管理员！");
                        }
                        else
                        {
                            throw new AuthorityException("账号或密码错误！");
                        }
                    }
                    else
                    {
                        throw new AuthorityException("用户已锁定，请联系管理员！");
                    }
                }
                else if (exp.Message.Equals("10"))
                {
                    // A true CheckPwdAutoDeLock result makes the login succeed and sets a
                    // non-persistent forms authentication cookie, which the normal success path
                    // does not do.
                    IUser roUser = UserServerProxy.CreateRoUserManager().findUser(account) as IUser;
                    if (UserServerProxy.CreatePasswordManage().CheckPwdAutoDeLock(roUser.Key))
                    {
                        System.Web.Security.FormsAuthentication.SetAuthCookie(account, false);
                        return true;
                    }
                    else
                    {
                        throw new AuthorityException("用户已锁定，请联系管理员！");
                    }
                }
                else
                {
                    // Any other message is passed on in a new AuthorityException with the same
                    // text; exceptions of other types are not caught.
                    throw new AuthorityException(exp.Message);
                }
            }
        }
        #endregion
    }
}
