/*
 * Stores task link definitions: single insert and update, deletion by id, by task and code, or by
 * task id with a bool flag, and queries by task, by task and code, by id or across a server list.
 */
using System.Collections.Generic;
namespace CaltaFen.ROL.Definitions
{
    public interface ITaskLinkDao
    {
        int InsertLink(TaskLinkDefine TaskLinkDefine);
        int UpdateLink(TaskLinkDefine TaskLinkDefine);
        int DeleteLinkById(int relatiodId);
        int DeleteLinkByCode(int taskId, int code);
        int DeleteLinksByTaskId(int taskId, bool isLinkTask);
        IList<TaskLinkDefine> QueryLinksByTask(int currentTaskId);
        TaskLinkDefine QueryOneLink(int currentTaskId, int code);
        TaskLinkDefine QueryOneLinkById(int id);
        /// <summary>
        /// 得到所有服务器关系
        /// </summary>
        /// <param name="servers"></param>
        /// <returns></returns>
        IList<TaskLinkDefine> GetAllTaskLinkByServer(List<Server> servers);
    }
}
