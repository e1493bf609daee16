/*
 * Offers runtime task link operations with the same members as the design-time controller in a
 * different order, so it also lacks the task-and-single-code delete. Neither this, the design-time
 * interface nor ITaskLinkController derives from another.
 */
using System.Collections.Generic;
using System.Collections;

namespace CaltaFen.ROL.Definitions
{
    public interface ITaskLinkRuntimeController
    {
        int InsertLink(TaskLinkDefine taskLinkDefine);
        int[] InsertLink(IList<TaskLinkDefine> taskLinkDefines);
        int UpdateLink(TaskLinkDefine taskLinkDefine);
        int[] UpdateLink(IList<TaskLinkDefine> taskLinkDefine);
        int DeleteLinkById(int linkId);
        int DeleteLink(int taskId, int[] code);
        int DeleteLink(int taskId);
        int DeleteLinkByLinkTask(int linkTaskId);
        int DeleteLinks(IList<TaskLinkDefine> taskLinkDefines);
        int DeleteLink(TaskLinkDefine taskLinkDefine);
        IList<TaskLinkDefine> QueryLinksByTask(int currentTaskId);
        TaskLinkDefine QueryOneLink(int currentTaskId, int code);
        TaskLinkDefine QueryOneLinkById(int id);
    }
}
