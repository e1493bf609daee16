using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Client.Webservice.CommonService
{
    /// <summary>
    /// 公共服务（webservice/commonservice.asmx）的客户端代理：登录、密码、用户信息与服务器列表。
    /// Callers point Url at their server: &lt;server&gt;/webservice/commonservice.asmx.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "CommonServiceSoap", Namespace = CommonService.ServiceNamespace)]
    public class CommonService : SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务的 XML 命名空间
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        public CommonService()
        {
            Url = "http://localhost/webservice/commonservice.asmx";
        }

        /// <summary>
        /// 用户登录（旧接口）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "Login", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject Login(string userName, string password)
        {
            object[] results = Invoke("Login", new object[] { userName, password });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 用户登录，password 为 MD5 摘要
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "NewLogin", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject NewLogin(string userName, string password)
        {
            object[] results = Invoke("NewLogin", new object[] { userName, password });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdatePwd", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdatePwd(string userName, string oldPwd, string pwd)
        {
            object[] results = Invoke("UpdatePwd", new object[] { userName, oldPwd, pwd });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 找回密码：密码发送到用户的电子邮箱
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "RetrieveUserPwd", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject RetrieveUserPwd(string userName, string userEmail)
        {
            object[] results = Invoke("RetrieveUserPwd", new object[] { userName, userEmail });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 修改用户名及密码
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "ChangePwd", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject ChangePwd(int userId, string oldName, string newName, string oldPwd, string newPwd)
        {
            object[] results = Invoke("ChangePwd", new object[] { userId, oldName, newName, oldPwd, newPwd });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 取得用户信息
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UserProfileInit", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public UserProfileClass UserProfileInit(string userName)
        {
            object[] results = Invoke("UserProfileInit", new object[] { userName });
            return (UserProfileClass)results[0];
        }

        /// <summary>
        /// 保存用户信息
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UserProfileSave", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UserProfileSave(UserProfileClass userProfile)
        {
            object[] results = Invoke("UserProfileSave", new object[] { userProfile });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 取得可登录的服务器地址列表
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetServerList", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public string[] GetServerList()
        {
            object[] results = Invoke("GetServerList", new object[0]);
            return (string[])results[0];
        }
    }
}
