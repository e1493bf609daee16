/*
 * Wraps two remote calls in small client classes. GetUpdateFileCountClass asks the data service
 * for an update file count, and ChangeUserInfoClass sends a password change for the logged-in user
 * to the common service. Each class keeps an optional base URL from its constructor and creates
 * its service proxy on the first call. Before every call it points the proxy at that base URL;
 * with no URL the proxy keeps its own address. Any failure of a call is replaced by one generic
 * connection-error exception, so the original cause does not reach the caller.
 */
using System;
using System.Windows.Forms;
using CaltaFen.ROL.Client.Webservice.CommonService;

namespace CaltaFen.ROL.Client.WinMain
{
    public class GetUpdateFileCountClass
    {
        private CaltaFen.ROL.Client.Webservice.DataService.DataService _dataService;
        private string _url;

        public GetUpdateFileCountClass() { }

        public GetUpdateFileCountClass(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                _url = url;
            }
        }
        public int GetUpdateFileCount()
        {
            if (_dataService == null)
            {
                _dataService = new CaltaFen.ROL.Client.Webservice.DataService.DataService();
            }
            if (!string.IsNullOrEmpty(_url))
            {
                _dataService.Url = _url.TrimEnd('/') + "/webservice/DataService.asmx";
            }
            try
            {
                return _dataService.GetUpDateFileCount();
            }
            catch (Exception)
            {
                throw new Exception("无法连接到远程服务器！");
            }
        }
    }

    public class ChangeUserInfoClass
    {
        private CommonService _commonService;
        private string _url;

        public ChangeUserInfoClass() { }

        public ChangeUserInfoClass(string url)
        {
            if (!string.IsNullOrEmpty(url))
            {
                _url = url;
            }
        }

        public bool ChangePwd(string oldName, string newName, string oldPwd, string newPwd,out string errMessage)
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
                string userID;
                Common.LoginInfoMgr.GetUserID(out userID);
                // The user ID comes from the saved login info as text; a parse failure here lands
                // in the catch below and is reported as the same connection error.
                int uid = int.Parse(userID);
                ReturnObject data = _commonService.ChangePwd(uid,oldName, newName, oldPwd, newPwd);
                errMessage = data.ErrMessage;
                return !data.HasErr;
            }
            catch (Exception)
            {
                throw new Exception("无法连接到远程服务器！");
            }
        }
    }
}
