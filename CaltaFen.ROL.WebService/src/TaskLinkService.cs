/*
 * Serves task-link operations over ASMX. Each web method converts its wire-type arguments with
 * TaskLinkConvert, runs one call on a freshly made task-link design controller, and converts any
 * result back to wire types. Every body goes through Run, so the conversions and the controller
 * call all happen inside the lambda handed to the base class's Do. Nothing is kept between calls.
 * Each access to Controller builds a new instance, so two accesses in one method would use two
 * controllers.
 */
using System;
using System.Linq;
using System.Web.Services;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.Definitions;
using Ws = CaltaFen.ROL.Client.Webservice.TaskLinkService;

namespace CaltaFen.ROL.WebService
{
    /// <summary>
    /// 任务关联服务（webservice/TaskLinkService.asmx）：客户端 TaskLinkService 代理所调用的服务端，
    /// 各操作在一次调用的上下文中交给设计期的任务关联控制器，传输类型按 TaskLinkConvert 与本地定义互转。
    /// </summary>
    [System.Web.Services.WebService(Namespace = Ws.TaskLinkService.ServiceNamespace)]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class TaskLinkService : CaltaFen.Nep.Web.Services.WebService
    {
        /// <summary>
        /// Made anew in each call, inside its context: the DAOs take the current context when made.
        /// </summary>
        private static ITaskLinkDesignController Controller
        {
            get { return new TaskLinkDesinController(); }
        }

        /// <summary>
        /// 保存新的任务关联，返回服务的结果
        /// </summary>
        [WebMethod]
        public int InsertLink(Ws.TaskLinkDefine taskLinkDefine)
        {
            return Run(() => Controller.InsertLink(TaskLinkConvert.ToDBTaskLinkDefine(taskLinkDefine)));
        }

        /// <summary>
        /// 保存一组新的任务关联
        /// </summary>
        [WebMethod]
        public int[] InsertLinks(Ws.TaskLinkDefine[] taskLinkDefines)
        {
            // ToList selects the controller's list overload of InsertLink rather than the
            // single-define one, and hands it a fully built list.
            return Run(() => Controller.InsertLink(TaskLinkConvert.ToDBTaskLinkDefines(taskLinkDefines).ToList()));
        }

        /// <summary>
        /// 更新任务关联
        /// </summary>
        [WebMethod]
        public int UpdateLink(Ws.TaskLinkDefine taskLinkDefine)
        {
            return Run(() => Controller.UpdateLink(TaskLinkConvert.ToDBTaskLinkDefine(taskLinkDefine)));
        }

        /// <summary>
        /// 更新一组任务关联
        /// </summary>
        [WebMethod]
        public int[] UpdateLinks(Ws.TaskLinkDefine[] taskLinkDefines)
        {
            return Run(() => Controller.UpdateLink(TaskLinkConvert.ToDBTaskLinkDefines(taskLinkDefines).ToList()));
        }

        /// <summary>
        /// 按定义删除任务关联
        /// </summary>
        [WebMethod]
        public int DeleteLinkByDefine(Ws.TaskLinkDefine taskLinkDefine)
        {
            return Run(() => Controller.DeleteLink(TaskLinkConvert.ToDBTaskLinkDefine(taskLinkDefine)));
        }

        /// <summary>
        /// 按ID删除任务关联
        /// </summary>
        [WebMethod]
        public int DeleteLinkById(int linkId)
        {
            return Run(() => Controller.DeleteLinkById(linkId));
        }

        /// <summary>
        /// 按任务ID与关联关系码删除任务关联
        /// </summary>
        [WebMethod]
        public int DeleteLink(int taskId, int code)
        {
            // The single relation code is wrapped in a one-element array because this DeleteLink
            // overload takes several codes. For example, taskId 7 with code 3 deletes with codes {
            // 3 }.
            return Run(() => Controller.DeleteLink(taskId, new[] { code }));
        }

        /// <summary>
        /// 删除关联到该任务的全部关联
        /// </summary>
        [WebMethod]
        public int DeleteLinkByLinkTask(int linkTaskId)
        {
            return Run(() => Controller.DeleteLinkByLinkTask(linkTaskId));
        }

        /// <summary>
        /// 取任务的全部关联
        /// </summary>
        [WebMethod]
        public Ws.TaskLinkDefine[] QueryLinksByTask(int currentTaskId)
        {
            // The controller's result is copied to an array with ToArray, and that array is what
            // ToWSTaskLinkDefines converts.
            return Run(() => TaskLinkConvert.ToWSTaskLinkDefines(Controller.QueryLinksByTask(currentTaskId).ToArray()));
        }

        /// <summary>
        /// 按任务ID与关联关系码取一个关联
        /// </summary>
        [WebMethod]
        public Ws.TaskLinkDefine QueryOneLink(int currentTaskId, int code)
        {
            return Run(() => TaskLinkConvert.ToWSTaskLinkDefine(Controller.QueryOneLink(currentTaskId, code)));
        }

        /// <summary>
        /// 按ID取一个关联
        /// </summary>
        [WebMethod]
        public Ws.TaskLinkDefine QueryOneLinkById(int id)
        {
            return Run(() => TaskLinkConvert.ToWSTaskLinkDefine(Controller.QueryOneLinkById(id)));
        }

        /// <summary>
        /// Runs the call through Do and ignores the context Do passes to its delegate, since the
        /// controllers reach the context on their own when made. Run adds no exception handling of
        /// its own, so whatever escapes Do reaches the web method.
        /// </summary>
        private T Run<T>(Func<T> call)
        {
            return Do(c => call());
        }
    }
}
