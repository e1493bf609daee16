/*
 * Runs the client login dialog's server side, passing values through the Provider store: UserName,
 * Pwd and LoginUrl come in, and IsLogined, Otherinfo, UserID and check-code data go out. Load
 * restores a login when the client says it already logged in. Action picks a step by name: Login
 * authenticates, binds the session, counts the viewer, writes a log entry and prepares a check
 * code. GetUserID reports the session's user, and LoginOut undoes the online and viewer
 * bookkeeping.
 */
using System;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.PortalIndexModules;
using Portal.API;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UserService;
using CaltaFen.Nep;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.PortalIndexModules.Common;

namespace CaltaFen.ROL.Portal.Modules.CSWinMain
{
    public class CSLoginModal : Model
    {
        public override void Load()
        {
            if ((bool)this.Provider["UserHadLogined"] == true)
            {
                string userName = (string)this.Provider["UserName"];
                string otherInfo;
                //会话未以该用户登录时（新会话），先以登录时的密码验证
                if (Context.Session.GetLoginName() != userName
                    && !AuthorityJudger.Login(userName, (string)this.Provider["Pwd"], (string)this.Provider["LoginUrl"], out otherInfo))
                {
                    return;
                }
                CsOnlineMgr.AddUser(this.Context, userName.ToLower());
                Session.Login(Context.Session, userName);
            }
        }

        public override void Action(string name)
        {
            // IsLogined is cleared on every action, so only a Login that reaches the end of its
            // success path leaves it true; GetUserID and LoginOut always report false.
            this.Provider["IsLogined"] = false;
            switch (name)
            {
                case "Login":
                    // With no UserName the action returns without setting Otherinfo.
                    if (this.Provider["UserName"] == null)
                    {
                        return;
                    }
                    string otherInfo = null;
                    string Pwd = (string)this.Provider["Pwd"];
                    string LoginUrl = (string)this.Provider["LoginUrl"];
                    string UserName = (string)this.Provider["UserName"];
                    //用于处理登录用户信息
                    try
                    {
                        if (!string.IsNullOrEmpty(otherInfo))
                        {
                            if (otherInfo.IndexOf("limited") > -1)
                            {
                                string strRestricttime = otherInfo.Split(':')[1];
                                if (DateTime.Now > DateTime.Parse(strRestricttime.TrimEnd(';')))
                                {
                                    this.Provider["Otherinfo"] = "对不起，您的客户端程序版本过低，请更换版本后重新登录。";
                                    return;
                                }
                            }
                        }

                        // On failure, AuthorityJudger's message goes to Otherinfo; nothing after
                        // this point runs.
                        if (!AuthorityJudger.Login(UserName, Pwd, LoginUrl, out otherInfo))
                        {
                            this.Provider["Otherinfo"] = otherInfo;
                            return;
                        }

                        // The session is bound before the user lookup, so if a later step throws,
                        // the session stays logged in while Otherinfo carries the exception
                        // message.
                        CaltaFen.Nep.Session.Login(this.Context.Session, UserName);

                        //1.更新在线用户数量
                        ConfigSetting.AddViewerCount(this.Context.Session.SessionId);
                        //2.其他用户信息处理
                        UserService.IUserManager userManager = UserServerProxy.CreateRoUserManager();
                        // Only the first match is used; an empty result throws and is caught
                        // below.
                        UserService.IUser user = (UserService.IUser)userManager.findUsers(UserName)[0];
                        this.Provider["UserID"] = CaltaFen.Nep.Context.GetRolContext(this.Context).UserID;
                        // UserName is replaced by the stored user code, which is what
                        // CheckCodeSetting receives.
                        this.Provider["UserName"] = user.Code;
                        //3.登录日志
                        this.Context.LogOutsideTransaction<LogInfo>(LogUtils.NewLogInfo(LogKind.Login, "登录", "登录名：" + UserName,
                            CaltaFen.Nep.Context.GetRolContext(Context).UserID, "客户端"));
                        // This is set before CheckCodeSetting and AddUser, so if either throws,
                        // IsLogined stays true and Otherinfo also holds the error.
                        this.Provider["IsLogined"] = true;
                        CheckCodeSetting(user.Code);
                        CsOnlineMgr.AddUser(this.Context, UserName.ToLower());
                    }
                    catch (Exception ex)
                    {
                        this.Provider["Otherinfo"] = ex.Message;
                    }
                    break;
                case "GetUserID":
                    this.Provider["UserID"] = CaltaFen.Nep.Context.GetRolContext(this.Context).UserID;
                    this.Provider["Description"] = CaltaFen.Nep.Context.GetRolContext(this.Context).UserTitle;
                    break;
                case "LoginOut":
                    //用于处理登出后客户端显示在线人数信息
                    string userloginName = (string)this.Provider["UserName"];
                    UserService.IUserManager userManager2 = UserServerProxy.CreateRoUserManager();
                    // Unlike Login, this lookup is not wrapped in try, so a missing user throws to
                    // the caller and the viewer count is not decremented.
                    UserService.IUser user2 = (UserService.IUser)userManager2.findUsers(userloginName)[0];
                    CsOnlineMgr.RemoveUser(this.Context, user2.Code);
                    ConfigSetting.DecViewerCount(this.Context.Session.SessionId);
                    break;

            }
        }

        /// <summary>
        /// When check codes are on, the send mode picks how they are delivered. Either a mobile
        /// code is fetched for the user with an alert message, or a code is generated, drawn as an
        /// image, and only md5Code is returned as CheckCode. Both flags are always written back so
        /// the client knows what to show.
        /// </summary>
        private void CheckCodeSetting(string userName)
        {
            //获取客户端绑定验证码配置
            bool isCsCheckCode = SystemConfigController.SendCheckCode;
            //获取验证码配置
            bool hasCheckCode = SystemConfigController.UseCheckCode;
            if (hasCheckCode)
            {
                if (isCsCheckCode)
                {
                    string message;
                    string mobileCheckCode = CheckCodeCommon.GetMobileCheckCode(userName, out message);
                    this.Provider["CheckCode"] = mobileCheckCode;
                    this.Provider["AlertMsg"] = message;
                }
                else
                {
                    string md5Code;
                    string checkCode = CheckCodeCommon.GetCheckCode(out md5Code);
                    byte[] imageCode = CheckCodeCommon.CreateCheckCodeImage(checkCode);
                    this.Provider["CheckImages"] = imageCode;
                    this.Provider["CheckCode"] = md5Code;
                }
            }
            this.Provider["UseCheckCode"] = hasCheckCode;
            this.Provider["SendCheckCode"] = isCsCheckCode;
        }
    }
}
