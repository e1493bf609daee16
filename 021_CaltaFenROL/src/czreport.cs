#pragma warning disable 1591

using System;
using System.Web.Services;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Xml.Serialization;


/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="czreportSoap", Namespace="http://tempuri.org/")]
public partial class czreport : System.Web.Services.Protocols.SoapHttpClientProtocol {
    
    private System.Threading.SendOrPostCallback ReceiveDataOperationCompleted;
    
    private System.Threading.SendOrPostCallback GetCPAReportDataOperationCompleted;
    
    /// <remarks/>
    public czreport() {
        this.Url = "http://service.example/czreport.asmx";
    }

    private ReceiveDataCompletedEventHandler ReceiveDataCompletedEvent;

    /// <remarks/>
    public event ReceiveDataCompletedEventHandler ReceiveDataCompleted {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add {
            this.ReceiveDataCompletedEvent += value;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove {
            this.ReceiveDataCompletedEvent -= value;
        }
    }
    
    private GetCPAReportDataCompletedEventHandler GetCPAReportDataCompletedEvent;

    /// <remarks/>
    public event GetCPAReportDataCompletedEventHandler GetCPAReportDataCompleted {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add {
            this.GetCPAReportDataCompletedEvent += value;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove {
            this.GetCPAReportDataCompletedEvent -= value;
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/ReceiveData", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public void ReceiveData(string xmlData) {
        this.Invoke("ReceiveData", new object[] {
                    xmlData});
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginReceiveData(string xmlData, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("ReceiveData", new object[] {
                    xmlData}, callback, asyncState);
    }
    
    /// <remarks/>
    public void EndReceiveData(System.IAsyncResult asyncResult) {
        this.EndInvoke(asyncResult);
    }
    
    /// <remarks/>
    public void ReceiveDataAsync(string xmlData) {
        this.ReceiveDataAsync(xmlData, null);
    }
    
    /// <remarks/>
    public void ReceiveDataAsync(string xmlData, object userState) {
        if ((this.ReceiveDataOperationCompleted == null)) {
            this.ReceiveDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnReceiveDataOperationCompleted);
        }
        this.InvokeAsync("ReceiveData", new object[] {
                    xmlData}, this.ReceiveDataOperationCompleted, userState);
    }
    
    private void OnReceiveDataOperationCompleted(object arg) {
        if ((this.ReceiveDataCompletedEvent != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.ReceiveDataCompletedEvent(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetCPAReportData", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public string GetCPAReportData(string id) {
        object[] results = this.Invoke("GetCPAReportData", new object[] {
                    id});
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginGetCPAReportData(string id, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("GetCPAReportData", new object[] {
                    id}, callback, asyncState);
    }
    
    /// <remarks/>
    public string EndGetCPAReportData(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((string)(results[0]));
    }
    
    /// <remarks/>
    public void GetCPAReportDataAsync(string id) {
        this.GetCPAReportDataAsync(id, null);
    }
    
    /// <remarks/>
    public void GetCPAReportDataAsync(string id, object userState) {
        if ((this.GetCPAReportDataOperationCompleted == null)) {
            this.GetCPAReportDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCPAReportDataOperationCompleted);
        }
        this.InvokeAsync("GetCPAReportData", new object[] {
                    id}, this.GetCPAReportDataOperationCompleted, userState);
    }
    
    private void OnGetCPAReportDataOperationCompleted(object arg) {
        if ((this.GetCPAReportDataCompletedEvent != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.GetCPAReportDataCompletedEvent(this, new GetCPAReportDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    public new void CancelAsync(object userState) {
        base.CancelAsync(userState);
    }
}

#pragma warning restore 1591
