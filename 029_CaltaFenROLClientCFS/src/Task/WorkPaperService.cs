#pragma warning disable 1591

namespace CaltaFen.ROL.Client.CFS.Task {
    using System;
    using System.Web.Services;
    using System.Diagnostics;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using CaltaFen.ROL.CFS.Service.Entities;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="WorkPaperServiceSoap", Namespace="http://ROL.CaltaFen.com.cn")]
    public class WorkPaperService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        private System.Threading.SendOrPostCallback HelloWorldOperationCompleted;
        
        private System.Threading.SendOrPostCallback GetWorkPaperOperationCompleted;
        
        /// <remarks/>
        public WorkPaperService() { 
            this.Url = "http://localhost:6667/webservice/WorkPaperService.asmx";
        }
        
        /// <remarks/>
        public event HelloWorldCompletedEventHandler HelloWorldCompleted;
        
        /// <remarks/>
        public event GetWorkPaperCompletedEventHandler GetWorkPaperCompleted;
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ROL.CaltaFen.com.cn/HelloWorld", RequestNamespace="http://ROL.CaltaFen.com.cn", ResponseNamespace="http://ROL.CaltaFen.com.cn", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public string HelloWorld() {
            object[] results = this.Invoke("HelloWorld", new object[0]);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginHelloWorld(System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("HelloWorld", new object[0], callback, asyncState);
        }
        
        /// <remarks/>
        public string EndHelloWorld(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((string)(results[0]));
        }
        
        /// <remarks/>
        public void HelloWorldAsync() {
            this.HelloWorldAsync(null);
        }
        
        /// <remarks/>
        public void HelloWorldAsync(object userState) {
            if ((this.HelloWorldOperationCompleted == null)) {
                this.HelloWorldOperationCompleted = new System.Threading.SendOrPostCallback(this.OnHelloWorldOperationCompleted);
            }
            this.InvokeAsync("HelloWorld", new object[0], this.HelloWorldOperationCompleted, userState);
        }
        
        private void OnHelloWorldOperationCompleted(object arg) {
            if ((this.HelloWorldCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.HelloWorldCompleted(this, new HelloWorldCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://ROL.CaltaFen.com.cn/GetWorkPaper", RequestNamespace="http://ROL.CaltaFen.com.cn", ResponseNamespace="http://ROL.CaltaFen.com.cn", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        public WorkPaperData GetWorkPaper(string args) {
            object[] results = this.Invoke("GetWorkPaper", new object[] {
                        args});
            return ((WorkPaperData)(results[0]));
        }
        
        /// <remarks/>
        public System.IAsyncResult BeginGetWorkPaper(string args, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetWorkPaper", new object[] {
                        args}, callback, asyncState);
        }
        
        /// <remarks/>
        public WorkPaperData EndGetWorkPaper(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            return ((WorkPaperData)(results[0]));
        }
        
        /// <remarks/>
        public void GetWorkPaperAsync(string args) {
            this.GetWorkPaperAsync(args, null);
        }
        
        /// <remarks/>
        public void GetWorkPaperAsync(string args, object userState) {
            if ((this.GetWorkPaperOperationCompleted == null)) {
                this.GetWorkPaperOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetWorkPaperOperationCompleted);
            }
            this.InvokeAsync("GetWorkPaper", new object[] {
                        args}, this.GetWorkPaperOperationCompleted, userState);
        }
        
        private void OnGetWorkPaperOperationCompleted(object arg) {
            if ((this.GetWorkPaperCompleted != null)) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
                this.GetWorkPaperCompleted(this, new GetWorkPaperCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        
        /// <remarks/>
        public new void CancelAsync(object userState) {
            base.CancelAsync(userState);
        }
    }
}

#pragma warning restore 1591
