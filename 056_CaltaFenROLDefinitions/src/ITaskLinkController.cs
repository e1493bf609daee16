/*
 * Inserts, updates, deletes and queries task link definitions; list overloads of insert and update
 * return an int array. Deletion runs by object, by list, by link id, by task, by task with one
 * code or a code array, or by linked task.
 */
using System.Collections.Generic;
using System.Collections;

namespace CaltaFen.ROL.Definitions
{
    public interface ITaskLinkController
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
        int DeleteLink(int taskId, int code);
        int DeleteLinkByLinkTask(int linkTaskId);
        IList<TaskLinkDefine> QueryLinksByTask(int currentTaskId);
        TaskLinkDefine QueryOneLink(int currentTaskId, int code);
        TaskLinkDefine QueryOneLinkById(int id);
    }
}
