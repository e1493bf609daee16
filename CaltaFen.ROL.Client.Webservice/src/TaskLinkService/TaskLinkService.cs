/*
 * Wraps each operation of the task link SOAP service in a typed method. The method hands its
 * arguments to Invoke, which serializes them under the SOAP action and namespace in its attribute
 * and posts them to Url. Invoke returns the response parts as an object array, and the first
 * element is cast back to the declared type. Inserts and updates come in single and array forms,
 * deletes work by record, id, task and code, or linked task, and queries return records. The class
 * keeps no state beyond the inherited connection settings, so calls need no particular order.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Client.Webservice.TaskLinkService
{
    /// <summary>
    /// 任务关联服务（webservice/TaskLinkService.asmx）的客户端代理：任务关联定义的增删改查。
    /// Callers point Url at their server: &lt;server&gt;/webservice/TaskLinkService.asmx.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "TaskLinkServiceSoap", Namespace = TaskLinkService.ServiceNamespace)]
    public class TaskLinkService : SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务的 XML 命名空间
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        /// <summary>
        /// Sets a default endpoint; every call goes to Url, so an instance used against a real
        /// server needs Url replaced before the first call.
        /// </summary>
        public TaskLinkService()
        {
            Url = "http://localhost/webservice/TaskLinkService.asmx";
        }

        /// <summary>
        /// 保存新的任务关联，返回服务的结果
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertLink", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int InsertLink(TaskLinkDefine taskLinkDefine)
        {
            // Invoke finds this method's SOAP metadata by the name passed here, so the string must
            // match the C# method name. With the wrapped style, the parameter name taskLinkDefine
            // also becomes the element name on the wire. A SOAP fault from the service surfaces as
            // SoapException, and a transport failure as WebException.
            object[] results = Invoke("InsertLink", new object[] { taskLinkDefine });
            // Unboxing assumes the response holds an int; a null result here would throw
            // NullReferenceException instead of returning a value.
            return (int)results[0];
        }

        /// <summary>
        /// 保存一组新的任务关联
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertLinks", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int[] InsertLinks(TaskLinkDefine[] taskLinkDefines)
        {
            // The whole array travels as one parameter, so one request covers every record in it.
            object[] results = Invoke("InsertLinks", new object[] { taskLinkDefines });
            return (int[])results[0];
        }

        /// <summary>
        /// 更新任务关联
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateLink", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int UpdateLink(TaskLinkDefine taskLinkDefine)
        {
            // Returns the service's int unchanged; this client gives it no meaning of its own.
            object[] results = Invoke("UpdateLink", new object[] { taskLinkDefine });
            return (int)results[0];
        }

        /// <summary>
        /// 更新一组任务关联
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateLinks", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int[] UpdateLinks(TaskLinkDefine[] taskLinkDefines)
        {
            object[] results = Invoke("UpdateLinks", new object[] { taskLinkDefines });
            return (int[])results[0];
        }

        /// <summary>
        /// 按定义删除任务关联
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteLinkByDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int DeleteLinkByDefine(TaskLinkDefine taskLinkDefine)
        {
            object[] results = Invoke("DeleteLinkByDefine", new object[] { taskLinkDefine });
            return (int)results[0];
        }

        /// <summary>
        /// 按ID删除任务关联
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteLinkById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int DeleteLinkById(int linkId)
        {
            // Only the int is sent, so this needs no TaskLinkDefine, unlike DeleteLinkByDefine.
            object[] results = Invoke("DeleteLinkById", new object[] { linkId });
            return (int)results[0];
        }

        /// <summary>
        /// 按任务ID与关联关系码删除任务关联
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteLink", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int DeleteLink(int taskId, int code)
        {
            // The array must follow the declared parameter order, taskId then code, because Invoke
            // pairs array positions with the method's parameters.
            object[] results = Invoke("DeleteLink", new object[] { taskId, code });
            return (int)results[0];
        }

        /// <summary>
        /// 删除关联到该任务的全部关联
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteLinkByLinkTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public int DeleteLinkByLinkTask(int linkTaskId)
        {
            object[] results = Invoke("DeleteLinkByLinkTask", new object[] { linkTaskId });
            return (int)results[0];
        }

        /// <summary>
        /// 取任务的全部关联
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryLinksByTask", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TaskLinkDefine[] QueryLinksByTask(int currentTaskId)
        {
            object[] results = Invoke("QueryLinksByTask", new object[] { currentTaskId });
            // The cast passes a null result through, so callers must allow for a null array as
            // well as an empty one.
            return (TaskLinkDefine[])results[0];
        }

        /// <summary>
        /// 按任务ID与关联关系码取一个关联
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryOneLink", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TaskLinkDefine QueryOneLink(int currentTaskId, int code)
        {
            object[] results = Invoke("QueryOneLink", new object[] { currentTaskId, code });
            // As with the other single-record queries, a null result casts to null, so callers
            // check it before use.
            return (TaskLinkDefine)results[0];
        }

        /// <summary>
        /// 按ID取一个关联
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryOneLinkById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TaskLinkDefine QueryOneLinkById(int id)
        {
            object[] results = Invoke("QueryOneLinkById", new object[] { id });
            // Looks up by the record's Id rather than by TaskId and Code as QueryOneLink does.
            return (TaskLinkDefine)results[0];
        }
    }
}
