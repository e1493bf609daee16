/*
 * Client-side wrapper for the common web service's account calls: password update and recovery,
 * login, and loading and saving the user profile. Every method creates the proxy on first use.
 * When a base URL was given, each method points the proxy at commonservice.asmx under that URL
 * before its call, so one instance can serve all methods in any order. Failures are turned into an
 * error string with false, or into null. RetrieveUserPwd is the exception and rethrows.
 */
using System;
using CaltaFen.Framework;
using CaltaFen.ROL.Client.Webservice.CommonService;
using CaltaFen.ROL.Client.WinMain.Common;

namespace CaltaFen.ROL.Client.WinMain
{
    /// <summary>
    /// 后台登录信息
    /// </summary>
    public class LoginWSImpl
    {
        private CommonService _commonService;
        private string _url;

        public LoginWSImpl()
        {

        }

        public LoginWSImpl(string url)
        {
            if(!string.IsNullOrEmpty(url))
            {
                _url = url;
            }
        }

        public bool UpdatePwd(string userName, string OldPwd, string Pwd,out string errStr)
        {
            if (_commonService == null)
            {
                _commonService = new CommonService();
            }
            if (!string.IsNullOrEmpty(_url))
            {
                _commonService.Url = _url.TrimEnd('/')+"/webservice/commonservice.asmx"; 
            }
            try
            {
                var data = _commonService.UpdatePwd(userName, OldPwd, Pwd);
                // On success errStr is set to empty rather than to the server's message, and the
                // method returns the inverse of HasErr.
                if (data.HasErr)
                {
                    errStr = data.ErrMessage;
                }
                else
                {
                    errStr = string.Empty;
                }
                return !data.HasErr;
            }
            catch (Exception)
            {
                // Connection or service failures come back through errStr and false instead of an
                // exception.
                errStr = "无法连接到远程服务器！";
                return false;
            }
        }

        public bool RetrieveUserPwd(string username, string useremail,out string errStr)
        {
            if (_commonService == null)
            {
                _commonService = new CommonService();
            }
            if (!string.IsNullOrEmpty(_url))
            {
                _commonService.Url = _url.TrimEnd('/') + "/webservice/commonservice.asmx"; 
            }
            try
            {
                var data = _commonService.RetrieveUserPwd(username, useremail);
                if (data.HasErr)
                {
                    errStr = data.ErrMessage;
                }
                else
                {
                    errStr = string.Empty;
                }
                return data.HasErr;
            }
            catch (Exception)
            {
                errStr = "无法连接到远程服务器！";
                // throw; keeps the original exception and stack trace, after errStr has been set
                // to the connection message.
                throw;
            }
        }

        /// <summary>
        /// 通过Web服务登录后台
        /// </summary>
        /// <param name="psw"></param>
        /// <returns></returns>
        public bool LoginByWebService(string username, string psw,out string errStr)
        {
            if (_commonService == null)
            {
                _commonService = new CommonService();
            }
            if (!string.IsNullOrEmpty(_url))
            {
                _commonService.Url = _url.TrimEnd('/') + "/webservice/commonservice.asmx";
            }
            try
            {
                var data = _commonService.NewLogin(username, psw);
                if (data.HasErr)
                {
                    errStr = data.ErrMessage;
                }
                else
                {
                    // Login details are saved only when a base URL was given, keyed by the trimmed
                    // URL; without one, a successful login saves nothing.
                    if (!string.IsNullOrEmpty(_url))
                    {
                        // The current-session record includes the password, while the saved login
                        // info keeps only user name and URL.
                        LoginInfoMgr.SaveCurInfo(username, psw, _url.TrimEnd('/'));
                        LoginInfoMgr.SaveLoginInfo(username,_url.TrimEnd('/'));
                    }
                    errStr = string.Empty;
                }
                return !data.HasErr;
            }
            catch (Exception)
            {
                errStr = "无法连接到远程服务器！";
                return false;
            }
        }


        public UserProfileClass InitUserProfile(string userName)
        {
            if (_commonService == null)
            {
                _commonService = new CommonService();
            }
            if (!string.IsNullOrEmpty(_url))
            {
                _commonService.Url = _url.TrimEnd('/') + "/webservice/commonservice.asmx"; 
            }
            try
            {
                var data = _commonService.UserProfileInit(userName);
                return data;
            }
            catch (Exception)
            {
                // Any failure yields null, so callers cannot tell a connection error from other
                // failures and must check for null.
                return null;
            }
        }

        public bool SaveUserProfile(UserProfileClass userProfileClass,
            out string errStr)
        {
            if (_commonService == null)
            {
                _commonService = new CommonService();
            }
            if (!string.IsNullOrEmpty(_url))
            {
                _commonService.Url = _url.TrimEnd('/') + "/webservice/commonservice.asmx"; 
            }
            try
            {
                var data = _commonService.UserProfileSave(userProfileClass);
                if (data.HasErr)
                {
                    errStr = data.ErrMessage;
                    return false;
                }
                else
                {
                    // errStr carries the server's message on success as well as on error.
                    errStr = data.ErrMessage;
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, errStr here gets the exception's own message rather
                // than the fixed connection text.
                errStr= ex.Message;
                return false;
            }
        }
    }
}
