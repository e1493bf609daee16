/*
 * Wraps each operation of the task SOAP service in a typed method. Each method passes its
 * arguments to Invoke, which posts them to Url under the attribute's action and namespace and
 * returns the response parts; the first part is cast to the declared type. Three groups share the
 * class: task definitions, whose writes report through ReturnObject; task period spans; and task
 * expand definitions, whose writes report only a bool. The proxy holds no state beyond the
 * inherited connection settings, so each call stands alone and any order works. Renaming a method
 * or parameter changes the action or element names on the wire and breaks the match with the
 * service.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Protocols;

namespace CaltaFen.ROL.Client.Webservice.TaskService
{
    /// <summary>
    /// 任务服务（webservice/TaskService.asmx）的客户端代理：任务定义、任务期间时段与任务扩展定义的增删改查。
    /// Callers point Url at their server: &lt;server&gt;/webservice/TaskService.asmx.
    /// </summary>
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [WebServiceBinding(Name = "TaskServiceSoap", Namespace = TaskService.ServiceNamespace)]
    public class TaskService : SoapHttpClientProtocol
    {
        /// <summary>
        /// 服务的 XML 命名空间
        /// </summary>
        public const string ServiceNamespace = "http://tempuri.org/";

        /// <summary>
        /// Starts from a default endpoint; every call posts to Url, so Url has to be set to the
        /// real server first.
        /// </summary>
        public TaskService()
        {
            Url = "http://localhost/webservice/TaskService.asmx";
        }

        /// <summary>
        /// 新建一个任务定义（取得新标识与默认值）
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "CreateTaskDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TaskDefine CreateTaskDefine()
        {
            // An empty argument array still sends a wrapped request element named after the
            // method, with no children.
            object[] results = Invoke("CreateTaskDefine", new object[0]);
            return (TaskDefine)results[0];
        }

        /// <summary>
        /// 保存新的任务定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertTaskDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject InsertTaskDefine(TaskDefine taskDefine)
        {
            // Callers check HasErr and ErrMessage on the returned object. They also catch
            // SoapException or WebException, which Invoke throws on a fault or a transport
            // failure.
            object[] results = Invoke("InsertTaskDefine", new object[] { taskDefine });
            // ExtInfo is typed object, so its runtime type depends on how the serializer resolved
            // it and must be checked before casting.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新任务定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateTaskDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateTaskDefine(TaskDefine taskDefine)
        {
            // Same as UpdateTaskDefineEx without the updateRelatedParam flag; both send the whole
            // TaskDefine, not just the changed fields.
            object[] results = Invoke("UpdateTaskDefine", new object[] { taskDefine });
            // Invoke throws before this line on a fault, so a returned ReturnObject means the call
            // itself completed.
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 更新任务定义，可同时更新关联参数
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateTaskDefineEx", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject UpdateTaskDefineEx(TaskDefine taskDefine, bool updateRelatedParam)
        {
            // Arguments are sent in declared order, taskDefine then updateRelatedParam, and each
            // travels as an element named after its parameter.
            object[] results = Invoke("UpdateTaskDefineEx", new object[] { taskDefine, updateRelatedParam });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 删除任务定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DeleteTaskDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public ReturnObject DeleteTaskDefine(int taskId, bool delLinkedEntity)
        {
            // delLinkedEntity is sent as given; the service decides what it deletes besides the
            // task.
            object[] results = Invoke("DeleteTaskDefine", new object[] { taskId, delLinkedEntity });
            return (ReturnObject)results[0];
        }

        /// <summary>
        /// 按标识取任务定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryTaskDefineById", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TaskDefine QueryTaskDefineById(int taskId)
        {
            // A null result passes the cast unchanged, so callers check for it before use.
            object[] results = Invoke("QueryTaskDefineById", new object[] { taskId });
            return (TaskDefine)results[0];
        }

        /// <summary>
        /// 按编码取任务定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryTaskDefineByCode", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TaskDefine QueryTaskDefineByCode(string taskCode)
        {
            // Looks up by the string code rather than by the numeric id that QueryTaskDefineById
            // takes.
            object[] results = Invoke("QueryTaskDefineByCode", new object[] { taskCode });
            return (TaskDefine)results[0];
        }

        /// <summary>
        /// 按文件前缀取任务定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryTaskDefineByFilefix", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TaskDefine QueryTaskDefineByFilefix(string filefix)
        {
            // Same lookup pattern, keyed by filefix; the method name's spelling must stay as it
            // is, because it is also the SOAP action and element name the service matches.
            object[] results = Invoke("QueryTaskDefineByFilefix", new object[] { filefix });
            return (TaskDefine)results[0];
        }

        /// <summary>
        /// 取全部任务定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllTaskDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TaskDefine[] GetAllTaskDefines()
        {
            // Returns every definition in one response, so the response grows with the number of
            // tasks.
            object[] results = Invoke("GetAllTaskDefines", new object[0]);
            return (TaskDefine[])results[0];
        }

        /// <summary>
        /// 新增任务期间时段
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "AddTaskPeriodDurDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool AddTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            // The period and expand operations return a bare bool: no error message travels back,
            // so a false carries no reason.
            object[] results = Invoke("AddTaskPeriodDurDefine", new object[] { taskPeriodDurDefine });
            return (bool)results[0];
        }

        /// <summary>
        /// 新增一组任务期间时段
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "InsertTaskPeriodDurDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool InsertTaskPeriodDurDefines(TaskPeriodDurDefine[] taskPeriodDurDefines)
        {
            // Sends the whole array in one request instead of calling AddTaskPeriodDurDefine per
            // item, and gets back one bool for all of them.
            object[] results = Invoke("InsertTaskPeriodDurDefines", new object[] { taskPeriodDurDefines });
            return (bool)results[0];
        }

        /// <summary>
        /// 删除任务期间时段
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DelTaskPeriodDurDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool DelTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            // Sends the full record, so unset DateTime fields go out as DateTime.MinValue rather
            // than being left off.
            object[] results = Invoke("DelTaskPeriodDurDefine", new object[] { taskPeriodDurDefine });
            return (bool)results[0];
        }

        /// <summary>
        /// 删除任务的全部期间时段
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DelTaskPeriodDurDefinesByTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool DelTaskPeriodDurDefinesByTaskId(int taskId)
        {
            // Removes by task id alone, so no TaskPeriodDurDefine has to be built first.
            object[] results = Invoke("DelTaskPeriodDurDefinesByTaskId", new object[] { taskId });
            return (bool)results[0];
        }

        /// <summary>
        /// 取任务某期间的时段
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetTaskPeriodDurDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TaskPeriodDurDefine GetTaskPeriodDurDefine(int taskId, string periodCode)
        {
            // taskId and periodCode pick the span; they go out in that order, matching the
            // parameter list Invoke reads.
            object[] results = Invoke("GetTaskPeriodDurDefine", new object[] { taskId, periodCode });
            return (TaskPeriodDurDefine)results[0];
        }

        /// <summary>
        /// 取全部任务期间时段
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllTaskPeriodDurDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TaskPeriodDurDefine[] GetAllTaskPeriodDurDefines()
        {
            // Fetches every period span of every task in one call.
            object[] results = Invoke("GetAllTaskPeriodDurDefines", new object[0]);
            return (TaskPeriodDurDefine[])results[0];
        }

        /// <summary>
        /// 取任务的全部期间时段
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetTaskPeriodDurDefinesByTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TaskPeriodDurDefine[] GetTaskPeriodDurDefinesByTaskId(int taskId)
        {
            // Narrows GetAllTaskPeriodDurDefines to one task by sending taskId, so less data
            // crosses the wire.
            object[] results = Invoke("GetTaskPeriodDurDefinesByTaskId", new object[] { taskId });
            // The cast accepts null as well as an empty array, so callers handle both.
            return (TaskPeriodDurDefine[])results[0];
        }

        /// <summary>
        /// 更新任务期间时段
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateTaskPeriodDurDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UpdateTaskPeriodDurDefine(TaskPeriodDurDefine taskPeriodDurDefine)
        {
            // Sends the record as a whole; each field, including nullable write dates left null,
            // goes out as it stands.
            object[] results = Invoke("UpdateTaskPeriodDurDefine", new object[] { taskPeriodDurDefine });
            return (bool)results[0];
        }

        /// <summary>
        /// 取全部任务扩展定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "GetAllTaskExpandDefines", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TaskExpandDefine[] GetAllTaskExpandDefines()
        {
            // Casts the response array; a null result stays null, so callers test for it as well
            // as for zero length.
            object[] results = Invoke("GetAllTaskExpandDefines", new object[0]);
            return (TaskExpandDefine[])results[0];
        }

        /// <summary>
        /// 取任务的扩展定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "QueryTaskExpandDefineByTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public TaskExpandDefine QueryTaskExpandDefineByTaskId(int taskId)
        {
            // Keyed by task id, this returns a single TaskExpandDefine, or null through the cast.
            object[] results = Invoke("QueryTaskExpandDefineByTaskId", new object[] { taskId });
            return (TaskExpandDefine)results[0];
        }

        /// <summary>
        /// 新增任务扩展定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "AddTaskExpandDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool AddTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {
            // Like the period-span writes, this gets only a bool back from the service.
            object[] results = Invoke("AddTaskExpandDefine", new object[] { taskExpandDefine });
            return (bool)results[0];
        }

        /// <summary>
        /// 删除任务扩展定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DelTaskExpandDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool DelTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {
            // Deletes by passing the full record, in contrast to DelTaskExpandDefineByTaskId,
            // which needs only the id.
            object[] results = Invoke("DelTaskExpandDefine", new object[] { taskExpandDefine });
            return (bool)results[0];
        }

        /// <summary>
        /// 删除任务的扩展定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "DelTaskExpandDefineByTaskId", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool DelTaskExpandDefineByTaskId(int taskId)
        {
            // Removes the task's expand definition given only its id.
            object[] results = Invoke("DelTaskExpandDefineByTaskId", new object[] { taskId });
            return (bool)results[0];
        }

        /// <summary>
        /// 更新任务扩展定义
        /// </summary>
        [SoapDocumentMethod(ServiceNamespace + "UpdateTaskExpandDefine", RequestNamespace = ServiceNamespace, ResponseNamespace = ServiceNamespace,
            Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public bool UpdateTaskExpandDefine(TaskExpandDefine taskExpandDefine)
        {
            // Unboxing the response to bool throws NullReferenceException if the service returns
            // no value, rather than yielding false.
            object[] results = Invoke("UpdateTaskExpandDefine", new object[] { taskExpandDefine });
            return (bool)results[0];
        }
    }
}
