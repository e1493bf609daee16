using System;
using System.Web.Services;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.ComponentModel;


/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="UserLoginSoap", Namespace="http://tempuri.org/")]
public class WstzUserLoginCheck : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    private System.Threading.SendOrPostCallback CompLoginOperationCompleted;
    
    private System.Threading.SendOrPostCallback DeptLoginOperationCompleted;
    
    private System.Threading.SendOrPostCallback CpaLoginOperationCompleted;
    
    private System.Threading.SendOrPostCallback AdminLoginOperationCompleted;
    
    private System.Threading.SendOrPostCallback AdminLoginNewOperationCompleted;
    
    private System.Threading.SendOrPostCallback UserLogoutOperationCompleted;
    
    /// <remarks/>
    public WstzUserLoginCheck() {
        this.Url = "http://login-service.example/userlogin.asmx";
    }
    
    /// <remarks/>
    public event CompLoginCompletedEventHandler CompLoginCompleted;
    
    /// <remarks/>
    public event DeptLoginCompletedEventHandler DeptLoginCompleted;
    
    /// <remarks/>
    public event CpaLoginCompletedEventHandler CpaLoginCompleted;
    
    /// <remarks/>
    public event AdminLoginCompletedEventHandler AdminLoginCompleted;
    
    /// <remarks/>
    public event AdminLoginNewCompletedEventHandler AdminLoginNewCompleted;
    
    /// <remarks/>
    public event UserLogoutCompletedEventHandler UserLogoutCompleted;
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CompLogin", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public string CompLogin(string usercode, string password, string module, string ip) {
        object[] results = this.Invoke("CompLogin", new object[] {
                    usercode,
                    password,
                    module,
                    ip});
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginCompLogin(string usercode, string password, string module, string ip, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("CompLogin", new object[] {
                    usercode,
                    password,
                    module,
                    ip}, callback, asyncState);
    }
    
    /// <remarks/>
    public string EndCompLogin(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public void CompLoginAsync(string usercode, string password, string module, string ip) {
        this.CompLoginAsync(usercode, password, module, ip, null);
    }
    
    /// <remarks/>
    public void CompLoginAsync(string usercode, string password, string module, string ip, object userState) {
        if ((this.CompLoginOperationCompleted == null)) {
            this.CompLoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCompLoginOperationCompleted);
        }
        this.InvokeAsync("CompLogin", new object[] {
                    usercode,
                    password,
                    module,
                    ip}, this.CompLoginOperationCompleted, userState);
    }
    
    private void OnCompLoginOperationCompleted(object arg) {
        if ((this.CompLoginCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.CompLoginCompleted(this, new CompLoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/DeptLogin", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public string DeptLogin(string usercode, string password, string module, string ip) {
        object[] results = this.Invoke("DeptLogin", new object[] {
                    usercode,
                    password,
                    module,
                    ip});
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginDeptLogin(string usercode, string password, string module, string ip, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("DeptLogin", new object[] {
                    usercode,
                    password,
                    module,
                    ip}, callback, asyncState);
    }
    
    /// <remarks/>
    public string EndDeptLogin(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public void DeptLoginAsync(string usercode, string password, string module, string ip) {
        this.DeptLoginAsync(usercode, password, module, ip, null);
    }
    
    /// <remarks/>
    public void DeptLoginAsync(string usercode, string password, string module, string ip, object userState) {
        if ((this.DeptLoginOperationCompleted == null)) {
            this.DeptLoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeptLoginOperationCompleted);
        }
        this.InvokeAsync("DeptLogin", new object[] {
                    usercode,
                    password,
                    module,
                    ip}, this.DeptLoginOperationCompleted, userState);
    }
    
    private void OnDeptLoginOperationCompleted(object arg) {
        if ((this.DeptLoginCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.DeptLoginCompleted(this, new DeptLoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/CpaLogin", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public string CpaLogin(string usercode, string password, string module, string ip) {
        object[] results = this.Invoke("CpaLogin", new object[] {
                    usercode,
                    password,
                    module,
                    ip});
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginCpaLogin(string usercode, string password, string module, string ip, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("CpaLogin", new object[] {
                    usercode,
                    password,
                    module,
                    ip}, callback, asyncState);
    }
    
    /// <remarks/>
    public string EndCpaLogin(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public void CpaLoginAsync(string usercode, string password, string module, string ip) {
        this.CpaLoginAsync(usercode, password, module, ip, null);
    }
    
    /// <remarks/>
    public void CpaLoginAsync(string usercode, string password, string module, string ip, object userState) {
        if ((this.CpaLoginOperationCompleted == null)) {
            this.CpaLoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnCpaLoginOperationCompleted);
        }
        this.InvokeAsync("CpaLogin", new object[] {
                    usercode,
                    password,
                    module,
                    ip}, this.CpaLoginOperationCompleted, userState);
    }
    
    private void OnCpaLoginOperationCompleted(object arg) {
        if ((this.CpaLoginCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.CpaLoginCompleted(this, new CpaLoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AdminLogin", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public string AdminLogin(string usercode, string password, string module, string ip) {
        object[] results = this.Invoke("AdminLogin", new object[] {
                    usercode,
                    password,
                    module,
                    ip});
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginAdminLogin(string usercode, string password, string module, string ip, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("AdminLogin", new object[] {
                    usercode,
                    password,
                    module,
                    ip}, callback, asyncState);
    }
    
    /// <remarks/>
    public string EndAdminLogin(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public void AdminLoginAsync(string usercode, string password, string module, string ip) {
        this.AdminLoginAsync(usercode, password, module, ip, null);
    }
    
    /// <remarks/>
    public void AdminLoginAsync(string usercode, string password, string module, string ip, object userState) {
        if ((this.AdminLoginOperationCompleted == null)) {
            this.AdminLoginOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAdminLoginOperationCompleted);
        }
        this.InvokeAsync("AdminLogin", new object[] {
                    usercode,
                    password,
                    module,
                    ip}, this.AdminLoginOperationCompleted, userState);
    }
    
    private void OnAdminLoginOperationCompleted(object arg) {
        if ((this.AdminLoginCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.AdminLoginCompleted(this, new AdminLoginCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/AdminLoginNew", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public string AdminLoginNew(string usercode, string password, string module, string ip, string domain) {
        object[] results = this.Invoke("AdminLoginNew", new object[] {
                    usercode,
                    password,
                    module,
                    ip,
                    domain});
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginAdminLoginNew(string usercode, string password, string module, string ip, string domain, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("AdminLoginNew", new object[] {
                    usercode,
                    password,
                    module,
                    ip,
                    domain}, callback, asyncState);
    }
    
    /// <remarks/>
    public string EndAdminLoginNew(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public void AdminLoginNewAsync(string usercode, string password, string module, string ip, string domain) {
        this.AdminLoginNewAsync(usercode, password, module, ip, domain, null);
    }
    
    /// <remarks/>
    public void AdminLoginNewAsync(string usercode, string password, string module, string ip, string domain, object userState) {
        if ((this.AdminLoginNewOperationCompleted == null)) {
            this.AdminLoginNewOperationCompleted = new System.Threading.SendOrPostCallback(this.OnAdminLoginNewOperationCompleted);
        }
        this.InvokeAsync("AdminLoginNew", new object[] {
                    usercode,
                    password,
                    module,
                    ip,
                    domain}, this.AdminLoginNewOperationCompleted, userState);
    }
    
    private void OnAdminLoginNewOperationCompleted(object arg) {
        if ((this.AdminLoginNewCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.AdminLoginNewCompleted(this, new AdminLoginNewCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/UserLogout", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void UserLogout(int loginid) {
        this.Invoke("UserLogout", new object[] {
                    loginid});
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginUserLogout(int loginid, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("UserLogout", new object[] {
                    loginid}, callback, asyncState);
    }
    
    /// <remarks/>
    public void EndUserLogout(System.IAsyncResult asyncResult) {
        this.EndInvoke(asyncResult);
    }
    
    /// <remarks/>
    public void UserLogoutAsync(int loginid) {
        this.UserLogoutAsync(loginid, null);
    }
    
    /// <remarks/>
    public void UserLogoutAsync(int loginid, object userState) {
        if ((this.UserLogoutOperationCompleted == null)) {
            this.UserLogoutOperationCompleted = new System.Threading.SendOrPostCallback(this.OnUserLogoutOperationCompleted);
        }
        this.InvokeAsync("UserLogout", new object[] {
                    loginid}, this.UserLogoutOperationCompleted, userState);
    }
    
    private void OnUserLogoutOperationCompleted(object arg) {
        if ((this.UserLogoutCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.UserLogoutCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    public new void CancelAsync(object userState) {
        base.CancelAsync(userState);
    }
}
