/*
 * Serves task definitions, task period durations and task expand definitions over ASMX. Each web
 * method converts between wire and database types and makes one call on a new design-time view
 * controller. Two wrappers carry the calls into the base class's Do. Run returns the converted
 * value directly and handles no failures, while Result folds the outcome into a ReturnObject and
 * turns any exception into HasErr with its message. Insert, update and delete of task definitions
 * use Result and everything else uses Run. Conversions sit inside the lambdas, so they also run
 * within Do, and under Result their failures come back as HasErr too.
 */
using System;
using System.Linq;
using System.Web.Services;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.Definitions;
using Ws = CaltaFen.ROL.Client.Webservice.TaskService;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 任务服务（webservice/TaskService.asmx）：客户端 TaskService 代理所调用的服务端，任务定义、任务期间时段与
    /// 任务扩展定义的各操作交给设计期的视图定义控制器。
    /// </summary>
    [System.Web.Services.WebService(Namespace = Ws.TaskService.ServiceNamespace)]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class TaskService : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Made anew in each call, inside its context: the DAOs take the current context when made.
        /// </summary>
        private static IDesignTimeViewController Controller
        {
            get { return new DesignTimeViewController(); }
        }

        /// <summary>
        /// 新建一个任务定义（取得新标识与默认值）
        /// </summary>
        [WebMethod]
        public Ws.TaskDefine CreateTaskDefine()
        {
            return Run(() => Controller.CreateTaskDefine().ToWSTaskDefine());
        }

        /// <summary>
        /// 保存新的任务定义
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject InsertTaskDefine(Ws.TaskDefine taskDefine)
        {
            // When the controller method returns a value, the lambda binds to Result(Func<object>)
            // and that value comes back as text in ErrMessage. A void controller method can only
            // bind to Result(Action), which leaves ErrMessage null.
            return Result(() => Controller.InsertTaskDefine(taskDefine.ToDBTaskDefine()));
        }

        /// <summary>
        /// 更新任务定义
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateTaskDefine(Ws.TaskDefine taskDefine)
        {
            return Result(() => Controller.UpdateTaskDefine(taskDefine.ToDBTaskDefine()));
        }

        /// <summary>
        /// 更新任务定义，可同时更新关联参数
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject UpdateTaskDefineEx(Ws.TaskDefine taskDefine, bool updateRelatedParam)
        {
            // updateRelatedParam is passed straight to the controller's two-argument
            // UpdateTaskDefine, while UpdateTaskDefine above uses the one-argument overload.
            return Result(() => Controller.UpdateTaskDefine(taskDefine.ToDBTaskDefine(), updateRelatedParam));
        }

        /// <summary>
        /// 删除任务定义
        /// </summary>
        [WebMethod]
        public Ws.ReturnObject DeleteTaskDefine(int taskId, bool delLinkedEntity)
        {
            // delLinkedEntity goes to the controller unchanged, and a failure comes back as HasErr
            // rather than being thrown to the caller.
            return Result(() => Controller.DeleteTaskDefine(taskId, delLinkedEntity));
        }

        /// <summary>
        /// 按标识取任务定义
        /// </summary>
        [WebMethod]
        public Ws.TaskDefine QueryTaskDefineById(int taskId)
        {
            return Run(() => Controller.QueryTaskDefine(taskId).ToWSTaskDefine());
        }

        /// <summary>
        /// 按编码取任务定义
        /// </summary>
        [WebMethod]
        public Ws.TaskDefine QueryTaskDefineByCode(string taskCode)
        {
            return Run(() => Controller.QueryTaskDefineByCode(taskCode).ToWSTaskDefine());
        }

        /// <summary>
        /// 按文件前缀取任务定义
        /// </summary>
        [WebMethod]
        public Ws.TaskDefine QueryTaskDefineByFilefix(string filefix)
        {
            return Run(() => Controller.QueryTaskDefineByFilefix(filefix).ToWSTaskDefine());
        }

        /// <summary>
        /// 取全部任务定义
        /// </summary>
        [WebMethod]
        public Ws.TaskDefine[] GetAllTaskDefines()
        {
            // Each definition is converted and gathered with ToArray inside the lambda, so the
            // whole array is built before Do returns. An empty controller result gives an empty
            // array.
            return Run(() => Controller.GetAllTaskDefines().Select(d => d.ToWSTaskDefine()).ToArray());
        }

        /// <summary>
        /// 新增任务期间时段
        /// </summary>
        [WebMethod]
        public bool AddTaskPeriodDurDefine(Ws.TaskPeriodDurDefine taskPeriodDurDefine)
        {
            return Run(() => Controller.AddTaskPeriodDurDefine(taskPeriodDurDefine.ToDBTaskPeriodDurDefine()));
        }

        /// <summary>
        /// 新增一组任务期间时段
        /// </summary>
        [WebMethod]
        public bool InsertTaskPeriodDurDefines(Ws.TaskPeriodDurDefine[] taskPeriodDurDefines)
        {
            return Run(() => Controller.InsertTaskPeriodDurDefines(taskPeriodDurDefines.Select(d => d.ToDBTaskPeriodDurDefine()).ToArray()));
        }

        /// <summary>
        /// 删除任务期间时段
        /// </summary>
        [WebMethod]
        public bool DelTaskPeriodDurDefine(Ws.TaskPeriodDurDefine taskPeriodDurDefine)
        {
            return Run(() => Controller.DelTaskPeriodDurDefine(taskPeriodDurDefine.ToDBTaskPeriodDurDefine()));
        }

        /// <summary>
        /// 删除任务的全部期间时段
        /// </summary>
        [WebMethod]
        public bool DelTaskPeriodDurDefinesByTaskId(int taskId)
        {
            return Run(() => Controller.DelTaskPeriodDurDefinesByTaskId(taskId));
        }

        /// <summary>
        /// 取任务某期间的时段
        /// </summary>
        [WebMethod]
        public Ws.TaskPeriodDurDefine GetTaskPeriodDurDefine(int taskId, string periodCode)
        {
            // The result is converted back to the wire type inside the lambda, so a conversion
            // failure travels through Do the same way a controller failure does.
            return Run(() => Controller.GetTaskPeriodDurDefine(taskId, periodCode).ToWSTaskPeriodDurationDefine());
        }

        /// <summary>
        /// 取全部任务期间时段
        /// </summary>
        [WebMethod]
        public Ws.TaskPeriodDurDefine[] GetAllTaskPeriodDurDefines()
        {
            return Run(() => Controller.GetAllTaskPeriodDurDefines().Select(d => d.ToWSTaskPeriodDurationDefine()).ToArray());
        }

        /// <summary>
        /// 取任务的全部期间时段
        /// </summary>
        [WebMethod]
        public Ws.TaskPeriodDurDefine[] GetTaskPeriodDurDefinesByTaskId(int taskId)
        {
            return Run(() => Controller.GetTaskPeriodDurDefinesByTaskId(taskId).Select(d => d.ToWSTaskPeriodDurationDefine()).ToArray());
        }

        /// <summary>
        /// 更新任务期间时段
        /// </summary>
        [WebMethod]
        public bool UpdateTaskPeriodDurDefine(Ws.TaskPeriodDurDefine taskPeriodDurDefine)
        {
            return Run(() => Controller.UpdateTaskPeriodDurDefine(taskPeriodDurDefine.ToDBTaskPeriodDurDefine()));
        }

        /// <summary>
        /// 取全部任务扩展定义
        /// </summary>
        [WebMethod]
        public Ws.TaskExpandDefine[] GetAllTaskExpandDefines()
        {
            return Run(() => Controller.GetAllTaskExpandDefines().Select(d => d.ToWSTaskExpandDefine()).ToArray());
        }

        /// <summary>
        /// 取任务的扩展定义
        /// </summary>
        [WebMethod]
        public Ws.TaskExpandDefine QueryTaskExpandDefineByTaskId(int taskId)
        {
            return Run(() => Controller.QueryTaskExpandDefineByTaskId(taskId).ToWSTaskExpandDefine());
        }

        /// <summary>
        /// 新增任务扩展定义
        /// </summary>
        [WebMethod]
        public bool AddTaskExpandDefine(Ws.TaskExpandDefine taskExpandDefine)
        {
            return Run(() => Controller.AddTaskExpandDefine(taskExpandDefine.ToDBTaskExpandDefine()));
        }

        /// <summary>
        /// 删除任务扩展定义
        /// </summary>
        [WebMethod]
        public bool DelTaskExpandDefine(Ws.TaskExpandDefine taskExpandDefine)
        {
            return Run(() => Controller.DelTaskExpandDefine(taskExpandDefine.ToDBTaskExpandDefine()));
        }

        /// <summary>
        /// 删除任务的扩展定义
        /// </summary>
        [WebMethod]
        public bool DelTaskExpandDefineByTaskId(int taskId)
        {
            return Run(() => Controller.DelTaskExpandDefineByTaskId(taskId));
        }

        /// <summary>
        /// 更新任务扩展定义
        /// </summary>
        [WebMethod]
        public bool UpdateTaskExpandDefine(Ws.TaskExpandDefine taskExpandDefine)
        {
            return Run(() => Controller.UpdateTaskExpandDefine(taskExpandDefine.ToDBTaskExpandDefine()));
        }

        /// <summary>
        /// Unlike Result, Run catches nothing, so whatever escapes Do reaches the ASMX caller as a
        /// SOAP fault.
        /// </summary>
        private T Run<T>(Func<T> call)
        {
            return Do(c => call());
        }

        /// <summary>
        /// A failure comes back as HasErr with its message (the context of the call has seen it);
        /// what the call gives (an identifier, a count), when any, comes back as ErrMessage.
        /// </summary>
        private Ws.ReturnObject Result(Func<object> call)
        {
            try
            {
                // Do runs inside the try, so exceptions from the conversion, the controller or Do
                // itself all land in the catch. For example, a controller returning the int 42
                // gives ErrMessage "42", and a null return gives a null ErrMessage.
                object value = Do(c => call());
                return new Ws.ReturnObject { ErrMessage = value == null ? null : value.ToString() };
            }
            catch (Exception e)
            {
                // Only the exception's Message is kept; its type, stack trace and inner exceptions
                // are dropped, so the caller sees just the text.
                return new Ws.ReturnObject { HasErr = true, ErrMessage = e.Message };
            }
        }

        private Ws.ReturnObject Result(Action call)
        {
            // Adapts a void call to the Func<object> overload by returning null afterwards.
            // Success then yields a null ErrMessage, and failure takes the same catch path.
            return Result(() =>
            {
                call();
                return null;
            });
        }
    }
}
