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
        private readonly ITaskLinkDesignController _controller = new TaskLinkDesinController();

        /// <summary>
        /// 保存新的任务关联，返回服务的结果
        /// </summary>
        [WebMethod]
        public int InsertLink(Ws.TaskLinkDefine taskLinkDefine)
        {
            return Run(() => _controller.InsertLink(TaskLinkConvert.ToDBTaskLinkDefine(taskLinkDefine)));
        }

        /// <summary>
        /// 保存一组新的任务关联
        /// </summary>
        [WebMethod]
        public int[] InsertLinks(Ws.TaskLinkDefine[] taskLinkDefines)
        {
            return Run(() => _controller.InsertLink(TaskLinkConvert.ToDBTaskLinkDefines(taskLinkDefines).ToList()));
        }

        /// <summary>
        /// 更新任务关联
        /// </summary>
        [WebMethod]
        public int UpdateLink(Ws.TaskLinkDefine taskLinkDefine)
        {
            return Run(() => _controller.UpdateLink(TaskLinkConvert.ToDBTaskLinkDefine(taskLinkDefine)));
        }

        /// <summary>
        /// 更新一组任务关联
        /// </summary>
        [WebMethod]
        public int[] UpdateLinks(Ws.TaskLinkDefine[] taskLinkDefines)
        {
            return Run(() => _controller.UpdateLink(TaskLinkConvert.ToDBTaskLinkDefines(taskLinkDefines).ToList()));
        }

        /// <summary>
        /// 按定义删除任务关联
        /// </summary>
        [WebMethod]
        public int DeleteLinkByDefine(Ws.TaskLinkDefine taskLinkDefine)
        {
            return Run(() => _controller.DeleteLink(TaskLinkConvert.ToDBTaskLinkDefine(taskLinkDefine)));
        }

        /// <summary>
        /// 按ID删除任务关联
        /// </summary>
        [WebMethod]
        public int DeleteLinkById(int linkId)
        {
            return Run(() => _controller.DeleteLinkById(linkId));
        }

        /// <summary>
        /// 按任务ID与关联关系码删除任务关联
        /// </summary>
        [WebMethod]
        public int DeleteLink(int taskId, int code)
        {
            return Run(() => _controller.DeleteLink(taskId, new[] { code }));
        }

        /// <summary>
        /// 删除关联到该任务的全部关联
        /// </summary>
        [WebMethod]
        public int DeleteLinkByLinkTask(int linkTaskId)
        {
            return Run(() => _controller.DeleteLinkByLinkTask(linkTaskId));
        }

        /// <summary>
        /// 取任务的全部关联
        /// </summary>
        [WebMethod]
        public Ws.TaskLinkDefine[] QueryLinksByTask(int currentTaskId)
        {
            return Run(() => TaskLinkConvert.ToWSTaskLinkDefines(_controller.QueryLinksByTask(currentTaskId).ToArray()));
        }

        /// <summary>
        /// 按任务ID与关联关系码取一个关联
        /// </summary>
        [WebMethod]
        public Ws.TaskLinkDefine QueryOneLink(int currentTaskId, int code)
        {
            return Run(() => TaskLinkConvert.ToWSTaskLinkDefine(_controller.QueryOneLink(currentTaskId, code)));
        }

        /// <summary>
        /// 按ID取一个关联
        /// </summary>
        [WebMethod]
        public Ws.TaskLinkDefine QueryOneLinkById(int id)
        {
            return Run(() => TaskLinkConvert.ToWSTaskLinkDefine(_controller.QueryOneLinkById(id)));
        }
        private T Run<T>(Func<T> call)
        {
            return Do(c => call());
        }
    }
}
