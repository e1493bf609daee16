/*
 * Offers design-time task link operations with the same members as ITaskLinkController except
 * deleting by a task id and a single code. Holders of this interface delete by code only through
 * the code array overload.
 */
using System.Collections.Generic;
using System.Collections;

namespace CaltaFen.ROL.Definitions
{
    public interface ITaskLinkDesignController
    {
        int InsertLink(TaskLinkDefine taskLinkDefine);
        int[] InsertLink(IList<TaskLinkDefine> taskLinkDefines);
        int UpdateLink(TaskLinkDefine taskLinkDefine);
        int[] UpdateLink(IList<TaskLinkDefine> taskLinkDefine);
        int DeleteLinks(IList<TaskLinkDefine> taskLinkDefines);
        int DeleteLink(TaskLinkDefine taskLinkDefine);
        int DeleteLinkById(int linkId);
        int DeleteLink(int taskId, int[] code);
        int DeleteLink(int taskId);
        int DeleteLinkByLinkTask(int linkTaskId);
        IList<TaskLinkDefine> QueryLinksByTask(int currentTaskId);
        TaskLinkDefine QueryOneLink(int currentTaskId, int code);
        TaskLinkDefine QueryOneLinkById(int id);
    }
}
