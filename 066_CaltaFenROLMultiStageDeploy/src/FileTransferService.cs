using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Xml.Serialization;

#pragma warning disable 1591

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Web.Services.WebServiceBindingAttribute(Name="FileTransferServiceSoap", Namespace="http://tempuri.org/")]
public class FileTransferService : System.Web.Services.Protocols.SoapHttpClientProtocol {

    private System.Threading.SendOrPostCallback SetRSAPublicOperationCompleted;
    
    private System.Threading.SendOrPostCallback GetDownLoadFileInfoOperationCompleted;
    
    private System.Threading.SendOrPostCallback GetDownLoadFileOperationCompleted;

    /// <remarks/>
    public FileTransferService() {
        this.Url = "http://localhost:6667/MultiStageWebService/FileTransferService.asmx";
    }

    /// <remarks/>
    public event SetRSAPublicCompletedEventHandler SetRSAPublicCompleted;
    
    /// <remarks/>
    public event GetDownLoadFileInfoCompletedEventHandler GetDownLoadFileInfoCompleted;
    
    /// <remarks/>
    public event GetDownLoadFileCompletedEventHandler GetDownLoadFileCompleted;

    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/SetRSAPublic", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    [return: System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
    public byte[] SetRSAPublic(string publicKey) {
        object[] results = this.Invoke("SetRSAPublic", new object[] {
                    publicKey});
        return ((byte[])(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginSetRSAPublic(string publicKey, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("SetRSAPublic", new object[] {
                    publicKey}, callback, asyncState);
    }
    
    /// <remarks/>
    public byte[] EndSetRSAPublic(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((byte[])(results[0]));
    }
    
    /// <remarks/>
    public void SetRSAPublicAsync(string publicKey) {
        this.SetRSAPublicAsync(publicKey, null);
    }
    
    /// <remarks/>
    public void SetRSAPublicAsync(string publicKey, object userState) {
        if ((this.SetRSAPublicOperationCompleted == null)) {
            this.SetRSAPublicOperationCompleted = new System.Threading.SendOrPostCallback(this.OnSetRSAPublicOperationCompleted);
        }
        this.InvokeAsync("SetRSAPublic", new object[] {
                    publicKey}, this.SetRSAPublicOperationCompleted, userState);
    }
    
    private void OnSetRSAPublicOperationCompleted(object arg) {
        if ((this.SetRSAPublicCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.SetRSAPublicCompleted(this, new SetRSAPublicCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }

    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetDownLoadFileInfo", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public DownLoadFiieInfo GetDownLoadFileInfo(string sFileName) {
        object[] results = this.Invoke("GetDownLoadFileInfo", new object[] {
                    sFileName});
        return ((DownLoadFiieInfo)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginGetDownLoadFileInfo(string sFileName, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("GetDownLoadFileInfo", new object[] {
                    sFileName}, callback, asyncState);
    }
    
    /// <remarks/>
    public DownLoadFiieInfo EndGetDownLoadFileInfo(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((DownLoadFiieInfo)(results[0]));
    }
    
    /// <remarks/>
    public void GetDownLoadFileInfoAsync(string sFileName) {
        this.GetDownLoadFileInfoAsync(sFileName, null);
    }
    
    /// <remarks/>
    public void GetDownLoadFileInfoAsync(string sFileName, object userState) {
        if ((this.GetDownLoadFileInfoOperationCompleted == null)) {
            this.GetDownLoadFileInfoOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDownLoadFileInfoOperationCompleted);
        }
        this.InvokeAsync("GetDownLoadFileInfo", new object[] {
                    sFileName}, this.GetDownLoadFileInfoOperationCompleted, userState);
    }
    
    private void OnGetDownLoadFileInfoOperationCompleted(object arg) {
        if ((this.GetDownLoadFileInfoCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.GetDownLoadFileInfoCompleted(this, new GetDownLoadFileInfoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }

    /// <remarks/>
    [System.Web.Services.Protocols.SoapDocumentMethodAttribute("http://tempuri.org/GetDownLoadFile", RequestNamespace="http://tempuri.org/", ResponseNamespace="http://tempuri.org/", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
    public DownLoadFileBlock GetDownLoadFile(string sFileName, long lBlockIndex) {
        object[] results = this.Invoke("GetDownLoadFile", new object[] {
                    sFileName,
                    lBlockIndex});
        return ((DownLoadFileBlock)(results[0]));
    }
    
    /// <remarks/>
    public System.IAsyncResult BeginGetDownLoadFile(string sFileName, long lBlockIndex, System.AsyncCallback callback, object asyncState) {
        return this.BeginInvoke("GetDownLoadFile", new object[] {
                    sFileName,
                    lBlockIndex}, callback, asyncState);
    }
    
    /// <remarks/>
    public DownLoadFileBlock EndGetDownLoadFile(System.IAsyncResult asyncResult) {
        object[] results = this.EndInvoke(asyncResult);
        return ((DownLoadFileBlock)(results[0]));
    }
    
    /// <remarks/>
    public void GetDownLoadFileAsync(string sFileName, long lBlockIndex) {
        this.GetDownLoadFileAsync(sFileName, lBlockIndex, null);
    }
    
    /// <remarks/>
    public void GetDownLoadFileAsync(string sFileName, long lBlockIndex, object userState) {
        if ((this.GetDownLoadFileOperationCompleted == null)) {
            this.GetDownLoadFileOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetDownLoadFileOperationCompleted);
        }
        this.InvokeAsync("GetDownLoadFile", new object[] {
                    sFileName,
                    lBlockIndex}, this.GetDownLoadFileOperationCompleted, userState);
    }
    
    private void OnGetDownLoadFileOperationCompleted(object arg) {
        if ((this.GetDownLoadFileCompleted != null)) {
            System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = ((System.Web.Services.Protocols.InvokeCompletedEventArgs)(arg));
            this.GetDownLoadFileCompleted(this, new GetDownLoadFileCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
        }
    }
    
    /// <remarks/>
    public new void CancelAsync(object userState) {
        base.CancelAsync(userState);
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
public class DownLoadFiieInfo {
    
    private long blockCountField;
    
    private bool exsitsField;
    
    /// <remarks/>
    public long BlockCount {
        get {
            return this.blockCountField;
        }
        set {
            this.blockCountField = value;
        }
    }
    
    /// <remarks/>
    public bool Exsits {
        get {
            return this.exsitsField;
        }
        set {
            this.exsitsField = value;
        }
    }
}

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
public class DownLoadFileBlock {
    
    private long lBlockIndexField;
    
    private byte[] contentField;
    
    private long lBlockSizeField;
    
    /// <remarks/>
    public long LBlockIndex {
        get {
            return this.lBlockIndexField;
        }
        set {
            this.lBlockIndexField = value;
        }
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
    public byte[] Content {
        get {
            return this.contentField;
        }
        set {
            this.contentField = value;
        }
    }
    
    /// <remarks/>
    public long LBlockSize {
        get {
            return this.lBlockSizeField;
        }
        set {
            this.lBlockSizeField = value;
        }
    }
}

#pragma warning restore 1591
