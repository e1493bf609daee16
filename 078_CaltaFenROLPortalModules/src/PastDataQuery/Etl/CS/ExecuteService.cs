using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.Portal.Modules.PastDataQuery.Etl.CS
{
    /// <remarks/>
    [GeneratedCode("wsdl", "2.0.50727.3038")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "ExecuteServiceHttpBinding", Namespace = "http://service.etl.miletra.com")]
    public class ExecuteService : SoapHttpClientProtocol
    {
        /// <remarks/>
        private SendOrPostCallback executeOperationCompleted;
        private SendOrPostCallback getTaskStateOperationCompleted;
        private SendOrPostCallback executeExOperationCompleted;
        private SendOrPostCallback cancelOperationCompleted;
        private SendOrPostCallback getAllTaskOperationCompleted;
        private SendOrPostCallback getTaskLogOperationCompleted;
        private SendOrPostCallback findTaskByNameOperationCompleted;
        private SendOrPostCallback execute1OperationCompleted;

        public ExecuteService()
        {
            Url = EfdcSysOption.EtlServiceUrl;
        }

        public ExecuteService(bool isDataExport)
        {
            Url = isDataExport
                      ? EfdcSysOption.EtlDataExportServiceUrl
                      : EfdcSysOption.EtlServiceUrl;
        }

        /// <remarks/>
        public event executeCompletedEventHandler executeCompleted;

        /// <remarks/>
        public event getTaskStateCompletedEventHandler getTaskStateCompleted;

        /// <remarks/>
        public event executeExCompletedEventHandler executeExCompleted;

        /// <remarks/>
        public event cancelCompletedEventHandler cancelCompleted;

        /// <remarks/>
        public event getAllTaskCompletedEventHandler getAllTaskCompleted;

        /// <remarks/>
        public event getTaskLogCompletedEventHandler getTaskLogCompleted;

        /// <remarks/>
        public event findTaskByNameCompletedEventHandler findTaskByNameCompleted;

        /// <remarks/>
        public event execute1CompletedEventHandler execute1Completed;

        /// <remarks/>
        [SoapDocumentMethod("", RequestNamespace = "http://service.etl.miletra.com",
            ResponseNamespace = "http://service.etl.miletra.com", Use = SoapBindingUse.Literal,
            ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("out", IsNullable = true)]
        public string execute([XmlElement(IsNullable = true)] string in0)
        {
            object[] results = Invoke("execute", new object[] {
                in0});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult Beginexecute(string in0, System.AsyncCallback callback, object asyncState)
        {
            return BeginInvoke("execute", new object[] {
                in0}, callback, asyncState);
        }

        /// <remarks/>
        public string Endexecute(System.IAsyncResult asyncResult)
        {
            object[] results = EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        /// <remarks/>
        public void executeAsync(string in0)
        {
            executeAsync(in0, null);
        }

        /// <remarks/>
        public void executeAsync(string in0, object userState)
        {
            if ((executeOperationCompleted == null))
            {
                executeOperationCompleted = new SendOrPostCallback(OnexecuteOperationCompleted);
            }
            InvokeAsync("execute", new object[] {
                in0}, executeOperationCompleted, userState);
        }

        private void OnexecuteOperationCompleted(object arg)
        {
            if ((executeCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                executeCompleted(this, new executeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error,
                                                                     invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [SoapDocumentMethod("", RequestNamespace = "http://service.etl.miletra.com",
            ResponseNamespace = "http://service.etl.miletra.com", Use = SoapBindingUse.Literal,
            ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("out")]
        public int getTaskState([XmlElement(IsNullable = true)] string in0)
        {
            object[] results = Invoke("getTaskState", new object[] {
                in0});
            return ((int)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BegingetTaskState(string in0, System.AsyncCallback callback, object asyncState)
        {
            return BeginInvoke("getTaskState", new object[] {
                in0}, callback, asyncState);
        }

        /// <remarks/>
        public int EndgetTaskState(System.IAsyncResult asyncResult)
        {
            object[] results = EndInvoke(asyncResult);
            return ((int)(results[0]));
        }

        /// <remarks/>
        public void getTaskStateAsync(string in0)
        {
            getTaskStateAsync(in0, null);
        }

        /// <remarks/>
        public void getTaskStateAsync(string in0, object userState)
        {
            if ((getTaskStateOperationCompleted == null))
            {
                getTaskStateOperationCompleted = new SendOrPostCallback(OngetTaskStateOperationCompleted);
            }
            InvokeAsync("getTaskState", new object[] {
                in0}, getTaskStateOperationCompleted, userState);
        }

        private void OngetTaskStateOperationCompleted(object arg)
        {
            if ((getTaskStateCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                getTaskStateCompleted(this, new getTaskStateCompletedEventArgs(invokeArgs.Results, invokeArgs.Error,
                                                                               invokeArgs.Cancelled,
                                                                               invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [SoapDocumentMethod("", RequestNamespace = "http://service.etl.miletra.com",
            ResponseNamespace = "http://service.etl.miletra.com", Use = SoapBindingUse.Literal,
            ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("out", IsNullable = true)]
        public string executeEx([XmlElement(IsNullable = true)] string in0,[XmlElement(IsNullable = true)] string in1)
        {
            object[] results = Invoke("executeEx", new object[] {
                in0,
                in1});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginexecuteEx(string in0, string in1, System.AsyncCallback callback,
                                                  object asyncState)
        {
            return BeginInvoke("executeEx", new object[] {
                in0,
                in1}, callback, asyncState);
        }

        /// <remarks/>
        public string EndexecuteEx(System.IAsyncResult asyncResult)
        {
            object[] results = EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        /// <remarks/>
        public void executeExAsync(string in0, string in1)
        {
            executeExAsync(in0, in1, null);
        }

        /// <remarks/>
        public void executeExAsync(string in0, string in1, object userState)
        {
            if ((executeExOperationCompleted == null))
            {
                executeExOperationCompleted = new SendOrPostCallback(OnexecuteExOperationCompleted);
            }
            InvokeAsync("executeEx", new object[] {
                in0,
                in1}, executeExOperationCompleted, userState);
        }

        private void OnexecuteExOperationCompleted(object arg)
        {
            if ((executeExCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                executeExCompleted(this, new executeExCompletedEventArgs(invokeArgs.Results, invokeArgs.Error,
                                                                         invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [SoapDocumentMethod("", RequestNamespace = "http://service.etl.miletra.com",
            ResponseNamespace = "http://service.etl.miletra.com", Use = SoapBindingUse.Literal,
            ParameterStyle = SoapParameterStyle.Wrapped)]
        public void cancel([XmlElement(IsNullable = true)] string in0)
        {
            Invoke("cancel", new object[] {
                in0});
        }

        /// <remarks/>
        public System.IAsyncResult Begincancel(string in0, System.AsyncCallback callback, object asyncState)
        {
            return BeginInvoke("cancel", new object[] {
                in0}, callback, asyncState);
        }

        /// <remarks/>
        public void Endcancel(System.IAsyncResult asyncResult)
        {
            EndInvoke(asyncResult);
        }

        /// <remarks/>
        public void cancelAsync(string in0)
        {
            cancelAsync(in0, null);
        }

        /// <remarks/>
        public void cancelAsync(string in0, object userState)
        {
            if ((cancelOperationCompleted == null))
            {
                cancelOperationCompleted = new SendOrPostCallback(OncancelOperationCompleted);
            }
            InvokeAsync("cancel", new object[] {
                in0}, cancelOperationCompleted, userState);
        }

        private void OncancelOperationCompleted(object arg)
        {
            if ((cancelCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                cancelCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(invokeArgs.Error,
                                                                                        invokeArgs.Cancelled,
                                                                                        invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [SoapDocumentMethod("", RequestNamespace = "http://service.etl.miletra.com",
            ResponseNamespace = "http://service.etl.miletra.com", Use = SoapBindingUse.Literal,
            ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("out", IsNullable = true)]
        [return: XmlArrayItem(Namespace = "http://service.server.etl.miletra.com")]
        public Task[] getAllTask()
        {
            object[] results = Invoke("getAllTask", new object[0]);
            return ((Task[])(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BegingetAllTask(System.AsyncCallback callback, object asyncState)
        {
            return BeginInvoke("getAllTask", new object[0], callback, asyncState);
        }

        /// <remarks/>
        public Task[] EndgetAllTask(System.IAsyncResult asyncResult)
        {
            object[] results = EndInvoke(asyncResult);
            return ((Task[])(results[0]));
        }

        /// <remarks/>
        public void getAllTaskAsync()
        {
            getAllTaskAsync(null);
        }

        /// <remarks/>
        public void getAllTaskAsync(object userState)
        {
            if ((getAllTaskOperationCompleted == null))
            {
                getAllTaskOperationCompleted = new SendOrPostCallback(OngetAllTaskOperationCompleted);
            }
            InvokeAsync("getAllTask", new object[0], getAllTaskOperationCompleted, userState);
        }

        private void OngetAllTaskOperationCompleted(object arg)
        {
            if ((getAllTaskCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                getAllTaskCompleted(this, new getAllTaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error,
                                                                           invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [SoapDocumentMethod("", RequestNamespace = "http://service.etl.miletra.com",
            ResponseNamespace = "http://service.etl.miletra.com", Use = SoapBindingUse.Literal,
            ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("out", IsNullable = true)]
        public TaskLog getTaskLog([XmlElement(IsNullable = true)] string in0)
        {
            object[] results = Invoke("getTaskLog", new object[] {
                in0});
            return ((TaskLog)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BegingetTaskLog(string in0, System.AsyncCallback callback, object asyncState)
        {
            return BeginInvoke("getTaskLog", new object[] {
                in0}, callback, asyncState);
        }

        /// <remarks/>
        public TaskLog EndgetTaskLog(System.IAsyncResult asyncResult)
        {
            object[] results = EndInvoke(asyncResult);
            return ((TaskLog)(results[0]));
        }

        /// <remarks/>
        public void getTaskLogAsync(string in0)
        {
            getTaskLogAsync(in0, null);
        }

        /// <remarks/>
        public void getTaskLogAsync(string in0, object userState)
        {
            if ((getTaskLogOperationCompleted == null))
            {
                getTaskLogOperationCompleted = new SendOrPostCallback(OngetTaskLogOperationCompleted);
            }
            InvokeAsync("getTaskLog", new object[] {
                in0}, getTaskLogOperationCompleted, userState);
        }

        private void OngetTaskLogOperationCompleted(object arg)
        {
            if ((getTaskLogCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                getTaskLogCompleted(this, new getTaskLogCompletedEventArgs(invokeArgs.Results, invokeArgs.Error,
                                                                           invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [SoapDocumentMethod("", RequestNamespace = "http://service.etl.miletra.com",
            ResponseNamespace = "http://service.etl.miletra.com", Use = SoapBindingUse.Literal,
            ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("out", IsNullable = true)]
        [return: XmlArrayItem(Namespace = "http://service.server.etl.miletra.com")]
        public Task[] findTaskByName([XmlElement(IsNullable = true)] string in0)
        {
            object[] results = Invoke("findTaskByName", new object[] {
                in0});
            return ((Task[])(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult BeginfindTaskByName(string in0, System.AsyncCallback callback, object asyncState)
        {
            return BeginInvoke("findTaskByName", new object[] {
                in0}, callback, asyncState);
        }

        /// <remarks/>
        public Task[] EndfindTaskByName(System.IAsyncResult asyncResult)
        {
            object[] results = EndInvoke(asyncResult);
            return ((Task[])(results[0]));
        }

        /// <remarks/>
        public void findTaskByNameAsync(string in0)
        {
            findTaskByNameAsync(in0, null);
        }

        /// <remarks/>
        public void findTaskByNameAsync(string in0, object userState)
        {
            if ((findTaskByNameOperationCompleted == null))
            {
                findTaskByNameOperationCompleted = new SendOrPostCallback(OnfindTaskByNameOperationCompleted);
            }
            InvokeAsync("findTaskByName", new object[] {
                in0}, findTaskByNameOperationCompleted, userState);
        }

        private void OnfindTaskByNameOperationCompleted(object arg)
        {
            if ((findTaskByNameCompleted != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                findTaskByNameCompleted(this, new findTaskByNameCompletedEventArgs(invokeArgs.Results, invokeArgs.Error,
                                                                                   invokeArgs.Cancelled,
                                                                                   invokeArgs.UserState));
            }
        }

        /// <remarks/>
        [SoapDocumentMethod("", RequestNamespace = "http://service.etl.miletra.com",
            ResponseNamespace = "http://service.etl.miletra.com", Use = SoapBindingUse.Literal,
            ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlElement("out", IsNullable = true)]
        public string execute1([XmlElement(IsNullable = true)] string in0,
                               [XmlArray(IsNullable = true)] [XmlArrayItem("entry", IsNullable = false)] anyType2anyTypeMapEntry[] in1)
        {
            object[] results = Invoke("execute1", new object[] {
                in0,
                in1});
            return ((string)(results[0]));
        }

        /// <remarks/>
        public System.IAsyncResult Beginexecute1(string in0, anyType2anyTypeMapEntry[] in1, System.AsyncCallback callback,
                                                 object asyncState)
        {
            return BeginInvoke("execute1", new object[] {
                in0,
                in1}, callback, asyncState);
        }

        /// <remarks/>
        public string Endexecute1(System.IAsyncResult asyncResult)
        {
            object[] results = EndInvoke(asyncResult);
            return ((string)(results[0]));
        }

        /// <remarks/>
        public void execute1Async(string in0, anyType2anyTypeMapEntry[] in1)
        {
            execute1Async(in0, in1, null);
        }

        /// <remarks/>
        public void execute1Async(string in0, anyType2anyTypeMapEntry[] in1, object userState)
        {
            if ((execute1OperationCompleted == null))
            {
                execute1OperationCompleted = new SendOrPostCallback(Onexecute1OperationCompleted);
            }
            InvokeAsync("execute1", new object[] {
                in0,
                in1}, execute1OperationCompleted, userState);
        }

        private void Onexecute1OperationCompleted(object arg)
        {
            if ((execute1Completed != null))
            {
                InvokeCompletedEventArgs invokeArgs = ((InvokeCompletedEventArgs)(arg));
                execute1Completed(this, new execute1CompletedEventArgs(invokeArgs.Results, invokeArgs.Error,
                                                                       invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }

        new public void CancelAsync(object userState)
        {
            base.CancelAsync(userState);
        }
    }

    /// <remarks/>
    [GeneratedCode("wsdl", "2.0.50727.3038")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://service.server.etl.miletra.com")]
    public class Task
    {
        /// <remarks/>
        private string taskDescriptionField;
        private string taskGuidField;
        private string taskNameField;

        /// <remarks/>
        [XmlElement(IsNullable = true)]
        public string taskDescription
        {
            get { return taskDescriptionField; }
            set { taskDescriptionField = value; }
        }

        /// <remarks/>
        [XmlElement(IsNullable = true)]
        public string taskGuid
        {
            get { return taskGuidField; }
            set { taskGuidField = value; }
        }

        /// <remarks/>
        [XmlElement(IsNullable = true)]
        public string taskName
        {
            get { return taskNameField; }
            set { taskNameField = value; }
        }
    }
}
