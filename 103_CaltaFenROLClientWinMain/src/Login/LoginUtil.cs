/*
 * Runs the interactive login. The static constructor checks for a marker image file, which decides
 * whether the login form gets a server-link handler. LoginByWebSevice then builds the form,
 * applies the theme images, fills it with saved addresses and user names, and shows it modally.
 * The form calls DoOnLogin, which checks the MD5-hashed password through the login service and
 * handles the password-expired and missing-contact cases with extra dialogs. On success it
 * rewrites App.config for the chosen server and saves the login. The shared _loginService field is
 * set only while DoOnLogin runs, so the password and profile callbacks reach the server only
 * during that call.
 */
using System;
using System.Drawing;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web.Security;
using System.Windows.Forms;
using CaltaFen.ROL.Client.Webservice.CommonService;
using CaltaFen.ROL.Client.WinMain.Common;
using CaltaFen.ROL.Client.WinMain.Common.Login;
using CaltaFen.CommonControl;

namespace CaltaFen.ROL.Client.WinMain.Login
{
    /// <summary>
    ///     登陆工具类
    /// </summary>
    internal class LoginUtil
    {
        /// <summary>
        /// Set once by the static constructor when top-photo.gif exists in the application folder;
        /// otherwise it stays false.
        /// </summary>
        private static bool _isVerZtj;

        //调用webservice客户端服务
        private static LoginWSImpl _loginService;

        static LoginUtil()
        {
            CheckIsVerZtj();
        }

        private static void CheckIsVerZtj()
        {
            String filePath = System.IO.Path.Combine(
                AppDomain.CurrentDomain.BaseDirectory, "top-photo.gif");

            if (File.Exists(filePath))
            {
                _isVerZtj = true;
            }
        }

        public static bool Login()
        {
            return Login(false);
        }

        /// <summary>
        /// Returns true only when the login dialog closes with OK; isRelogin is passed unchanged to
        /// the form's Init.
        /// </summary>
        public static bool Login(bool isRelogin)
        {
            bool loginSucessed = LoginByWebSevice(isRelogin);

            if (loginSucessed == false)
                return false;

            return true;
        }

        //通过WebService实现登录
        private static bool LoginByWebSevice(bool isRelogin)
        {
            ILogin loginForm;
            // Both branches build the same form; the marker file only decides whether the
            // server-link callback is attached.
            if (_isVerZtj)
            {
                loginForm = new LoginFormNew();
                loginForm.OnServerLinkClick = DoOnServerLinkClick;
            }
            else
            {
                loginForm = new LoginFormNew();
            }

            LoadStyle(ref loginForm);

            loginForm.OnForgetPwd += DoOnForgetPwd;

            string[] tmpLoginUrls;
            string[] perLoginNames;

            // Saved server addresses and user names fill the form's pick lists.
            LoginInfoMgr.GetLoginInfo(out tmpLoginUrls, out perLoginNames);

            loginForm.Init(null, null, null, tmpLoginUrls, perLoginNames, isRelogin);

            loginForm.OnLogin = DoOnLogin;

            // The result here comes only from the dialog result, not directly from DoOnLogin's
            // return value.
            return ((loginForm as Form).ShowDialog() == DialogResult.OK);
        }

        //加载窗体样式
        private static void LoadStyle(ref ILogin loginForm)
        {
            Image background, topImage;
            Themes.LoadLoginTop(out background, out topImage);
            loginForm.InitStyle(background, topImage);
        }

        #region 登录处理事件

        /// <summary>
        /// The service instance is kept in _loginService for the length of the call, so OnUpdatePwd
        /// and OnProfileSave use the same endpoint when dialogs opened here call them. The finally
        /// block clears it on every exit path. Any exception becomes a false result with its
        /// message in errStr.
        /// </summary>
        private static bool DoOnLogin(string usrName, string pwd, string url, out string errStr)
        {
            errStr = null;

            _loginService = new LoginWSImpl(url);
            try
            {
                //第一步，验证用户信息
                //验证成功返回为true
                //验证失败时 返回为false同时errStr返回错误类型（密码错误，用户名错误，还是其他错误）
                //MD5加密的用户密码
                string hashPwd = FormsAuthentication.HashPasswordForStoringInConfigFile(pwd,"MD5");

                string tmpNsDCInfo;
                // A false result with an empty info string means bad credentials. Otherwise the
                // info has the form code:message; the code picks the branch below and the message
                // is shown to the user.
                if (!_loginService.LoginByWebService(usrName, hashPwd, out tmpNsDCInfo))
                {
                    if (string.IsNullOrEmpty(tmpNsDCInfo))
                    {
                        errStr = "用户名密码错！";
                        return false;
                    }
                    else
                    {
                        switch (tmpNsDCInfo.Split(':')[0])
                        {
                            case "PwdOutOfDate":
                                //密码过期 提示输入新的密码并保存 
                                if (CommonMsgDlg.YesNoDlg(tmpNsDCInfo.Split(':')[1]) == DialogResult.Yes)
                                {
                                    UpdateUserPwd updateUserPwd = new UpdateUserPwd();
                                    updateUserPwd.UserName = usrName;
                                    updateUserPwd.OnUpdatePwd = OnUpdatePwd;
                                    if (FormUtil.ShowModalForm(null, updateUserPwd) == DialogResult.OK)
                                    {
                                        //将更新过的密码使用
                                        hashPwd = FormsAuthentication.HashPasswordForStoringInConfigFile(updateUserPwd.Pwd, "MD5");
                                    }
                                }
                                // Leaving the switch with break goes on to the config rewrite and
                                // save steps. hashPwd changes only if the password dialog returned
                                // OK.
                                break;
                            case "MobileOrEmailIsNull":
                                //如果邮件地址或手机号为空，弹出一个表让用户去填写，并尝试从数据库取出来
                                //无论Email或者mobile是否有一个为空，都要填写。
                                UserProfileClass userProfile = _loginService.InitUserProfile(usrName);

                                // If the service returns no profile, the case ends through break
                                // and login carries on to the save steps.
                                if (userProfile == null)
                                    break;

                                CommonMsgDlg.MsgDlg(tmpNsDCInfo.Split(':')[1]);
                                UserProfileFrm userProfileForm = new UserProfileFrm(false);
                                userProfileForm.UserProfile = userProfile;
                                //将输入的原密码值传给编辑窗体，以免系统强制修改密码时，因原密码空，而导致保存密码失败
                                userProfileForm.UserProfile.OldPwd = pwd;
                                userProfileForm.StartPosition = FormStartPosition.CenterScreen;
                                userProfileForm.OnSave = OnProfileSave;
                                if (FormUtil.ShowModalForm(null, userProfileForm) == DialogResult.OK)
                                {
                                    //将更新过的密码使用
                                    hashPwd = FormsAuthentication.HashPasswordForStoringInConfigFile(userProfileForm.UserProfile.NewPwd, "MD5");
                                    break;
                                }
                                else
                                {
                                    errStr = "用户信息不完整，无法登陆！";
                                    return false;
                                }
                            default:
                                // Any other code fails the login, with the raw info string
                                // appended to the message.
                                errStr = "登录失败：" + tmpNsDCInfo;
                                return false;

                        }
                    }
                    
                }

                //第二步，根据登录地址，重新生成配置文件
                string content = GetConfigContent(url);
                // App.config in the application folder is overwritten on every successful login,
                // so the remoting endpoints follow the last server used.
                File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App.config"), content);
                //登录信息保存
                LoginInfoMgr.SaveCurInfo(usrName, hashPwd, url);
                // Saving an empty string clears any stored error message.
                LoginInfoMgr.SaveErrMsg("");

                Themes.SetUrl(url);
                return true;
            }
            catch (Exception ex)
            {
                errStr = "登录失败：" + ex.Message;
                return false;
            }
            finally
            {
                _loginService = null;
            }
        }

        /// <summary>
        /// Callback for UpdateUserPwd. Outside DoOnLogin, _loginService is null, so the method
        /// reports success without calling the service. A failed update with no message from the
        /// service gets a default one.
        /// </summary>
        private static bool OnUpdatePwd(string userName, string oldPwd, string newPwd, out string tmpErrStr)
        {
            tmpErrStr = null;
            if (_loginService == null)
                return true;

            if (!_loginService.UpdatePwd(userName, oldPwd, newPwd, out tmpErrStr))
            {
                if (string.IsNullOrEmpty(tmpErrStr))
                    tmpErrStr = "保存密码失败，请重试！";
                return false;
            }

            CommonMsgDlg.MsgDlg("密码修改成功！");
            return true;
        }
        //增加保存用户登录信息
        private static bool OnProfileSave(UserProfileClass userProfile,out string tmpErrStr)
        {
            tmpErrStr = null;

            // Same rule as OnUpdatePwd: with no service, nothing is saved and true is returned.
            if (_loginService == null)
                return true;

            if (!_loginService.SaveUserProfile(userProfile,out tmpErrStr))
            {
                if (string.IsNullOrEmpty(tmpErrStr))
                    tmpErrStr = "保存用户信息失败，请重试！";
                return false;
            }

            CommonMsgDlg.MsgDlg("保存用户信息成功！");
            return true;
        }

        private static String GetConfigContent(String serverUrl)
        {
            String port = String.Empty;
            String protocol = "http";
            String webName = string.Empty;
            //修改客户端调用服务端协议为http  完成、
            GetPortWSImpl getHttpInfo = new GetPortWSImpl(serverUrl);
            webName = GetWebName(serverUrl);
            port =  getHttpInfo.GetPort(protocol);
            //去掉webname可能带有的端口
            int nindex = webName.LastIndexOf(":");
            // Cutting at the last colon drops any port already in the address, so "host:8080" and
            // "host" both end up as "host:" plus the reported port.
            if (nindex >= 0)
            {
                webName = webName.Substring(0, nindex).TrimEnd(':') + ":" + port;
            }
            else
            {
                webName = webName.TrimEnd(':') + ":" + port;
            }
            webName = protocol + "://" + webName;
            string appServer = string.Empty;
            appServer = webName + "/AppServer.rem";
            string commonSessionServer = string.Empty;
            commonSessionServer = webName + "/SessionServer.rem";
            string defineServer = string.Empty;
            defineServer = webName + "/DefineServer.rem";
            string entityServer = string.Empty;
            entityServer = webName + "/EntityServer.rem";
            string authServer = string.Empty;
            authServer = webName + "/AuthServer.rem";
            string engineServer = string.Empty;
            engineServer = webName + "/EngineServer.rem";

            // protocol is fixed to http, so only the http case runs here and yields ref="http"
            // port="0".
            string clientChannel = protocol;
            string template = string.Empty;
            switch (clientChannel)
            {
                case "tcp":
                    template = string.Format("ref=\"{0}\" port=\"0\"", clientChannel);
                    break;
                case "rtcp":
                    template = string.Format("ref=\"{0}\" ", clientChannel);
                    break;
                case "http":
                    template = string.Format("ref=\"{0}\" port=\"0\"", clientChannel);
                    break;
            }

            // Argument order matters. Placeholders 0 to 8 receive the app, session, define, entity
            // and auth servers, then the base address, the channel name, the channel attributes
            // and the engine server.
            return string.Format(Resource.ClientConfig, appServer, commonSessionServer, defineServer, entityServer,
                                 authServer, webName, clientChannel, template, engineServer);
        }

        // 获取Web名称
        private static string GetWebName(string url)
        {
            String webName = url.Replace("\\", "/").ToLower();

            if (webName.StartsWith("http://"))
                webName = webName.Substring(7);
            else if (webName.StartsWith("https://"))
                webName = webName.Substring(8);

            webName = webName.Split('/')[0];
            return webName;
        }

        #endregion

        #region 窗体事件

        // 处理忘记密码事件
        private static void DoOnForgetPwd(string url)
        {
            // Asks the service at the form's current url to send the password for the entered user
            // name and e-mail, then shows a message chosen by the call's result.
            LoginWSImpl login = new LoginWSImpl(url);
            RetrieveUserPwd retrieveUserPwd = new RetrieveUserPwd();
            retrieveUserPwd.StartPosition = FormStartPosition.CenterScreen;
            if (retrieveUserPwd.ShowDialog() == DialogResult.OK)
            {
                string msg = string.Empty;
                string tomail = retrieveUserPwd.UserEmail;
                string username = retrieveUserPwd.UserName;
                if (!login.RetrieveUserPwd(username, tomail, out msg))
                {
                    CommonMsgDlg.MsgDlg("密码已经发送到您的电子邮箱，请在一周内取回密码！");
                    return;
                }

                CommonMsgDlg.MsgDlg(msg);
            }
        }

        // 处理服务器地址链接点击事件
        private static bool DoOnServerLinkClick(string username, string pwd, out string url)
        {
            // The dialog starts from the stored server address. On OK its result becomes url; on
            // cancel, url is empty and false is returned.
            String inputUrl = LoginInfoMgr.GetServerUrl();

            FrmURL formUrl = new FrmURL(inputUrl);

            if (formUrl.ShowDialog() == DialogResult.OK)
            {
                url = formUrl.Result;
                return true;
            }

            url = string.Empty;
            return false;
        }
        #endregion 窗体事件

        #region 生成手机验证码md5
        /// <summary>
        /// 生成手机验证码md5
        /// </summary>
        /// <param name="checkCode"></param>
        /// <returns></returns>
        public static string GetMd5Code(string checkCode)
        {
            // Hashes the Encoding.Default bytes of the code and turns the 16 hash bytes back into
            // text with the same encoding rather than hex. MobileCheckCodeForm compares this text
            // directly with the code it holds.
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] res = md5.ComputeHash(Encoding.Default.GetBytes(checkCode), 0, checkCode.Length);
            string md5Code = Encoding.Default.GetString(res);
            return md5Code;
        }

        #endregion
    }
}
