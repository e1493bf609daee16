/*
 * Implements the task-link design controller by forwarding calls to the TaskLinkService proxy
 * field, with TaskLinkConvert translating TaskLinkDefine objects between definition and service
 * types. The single-call insert, update and delete methods return the service's integer or integer
 * array unchanged. Two deletes are built here from several service calls: deleting by task queries
 * that task's links and deletes them one by one, and deleting by a code array issues one delete
 * per code. Queries return null when the service returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TaskLinkService = CaltaFen.ROL.Client.Webservice.TaskLinkService;
using CaltaFen.ROL.Client.Webservice.Convent;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.Client.DefinitionWSImpl
{
    public class TaskLinkCtrlWSImpl : ITaskLinkDesignController
    {

        /// <summary>
        /// Inside the methods, the name TaskLinkService refers to this field, not to the namespace
        /// alias of the same name.
        /// </summary>
        private TaskLinkService.TaskLinkService TaskLinkService;

        public TaskLinkCtrlWSImpl()
        {
            TaskLinkService = new Client.Webservice.TaskLinkService.TaskLinkService();
        }

        public TaskLinkCtrlWSImpl(string url)
        {
            TaskLinkService = new Client.Webservice.TaskLinkService.TaskLinkService();
            // A null or empty url keeps the proxy's own Url.
            if (!string.IsNullOrEmpty(url))
            {
                TaskLinkService.Url = url;
            }
        }

        public int InsertLink(TaskLinkDefine taskLinkDefine)
        {
            return TaskLinkService.InsertLink(TaskLinkConvert.ToWSTaskLinkDefine(taskLinkDefine));
        }

        public int[] InsertLink(IList<TaskLinkDefine> taskLinkDefines)
        {
            // The list is copied to an array and converted as one batch, so a single InsertLinks
            // call carries every link.
            CaltaFen.ROL.Client.Webservice.TaskLinkService.TaskLinkDefine[] links = TaskLinkConvert.ToWSTaskLinkDefines(taskLinkDefines.ToArray());
            return TaskLinkService.InsertLinks(links);
        }
        
        public int UpdateLink(TaskLinkDefine taskLinkDefine)
        {
            return TaskLinkService.UpdateLink(TaskLinkConvert.ToWSTaskLinkDefine(taskLinkDefine));
        }

        public int[] UpdateLink(IList<TaskLinkDefine> taskLinkDefine)
        {
            // The list is copied to an array and sent as one UpdateLinks batch.
            TaskLinkDefine[] link = taskLinkDefine.ToArray();
            return TaskLinkService.UpdateLinks(TaskLinkConvert.ToWSTaskLinkDefines(link));
        }

        public int DeleteLink(TaskLinkDefine taskLinkDefine)
        {
            return TaskLinkService.DeleteLinkByDefine(TaskLinkConvert.ToWSTaskLinkDefine(taskLinkDefine));
        }
        public int DeleteLinkById(int linkId)
        {
            return TaskLinkService.DeleteLinkById(linkId);
        }

        public int DeleteLink(int taskId, int code)
        {
            return TaskLinkService.DeleteLink(taskId, code);
        }

        /// <summary>
        /// Queries the links of the task and deletes each one, returning the sum of the service results.
        /// </summary>
        public int DeleteLink(int taskId)
        {
            CaltaFen.ROL.Client.Webservice.TaskLinkService.TaskLinkDefine[] links = TaskLinkService.QueryLinksByTask(taskId);
            int result = 0;
            // A null query result deletes nothing and returns 0; each delete sends back the
            // service object from the query, without conversion.
            if (links != null)
            {
                foreach (CaltaFen.ROL.Client.Webservice.TaskLinkService.TaskLinkDefine link in links)
                {
                    result += TaskLinkService.DeleteLinkByDefine(link);
                }
            }
            return result;
        }

        public int DeleteLinkByLinkTask(int linkTaskId)
        {
            return TaskLinkService.DeleteLinkByLinkTask(linkTaskId);
        }

        public IList<TaskLinkDefine> QueryLinksByTask(int currentTaskId)
        {
            CaltaFen.ROL.Client.Webservice.TaskLinkService.TaskLinkDefine[] links = TaskLinkService.QueryLinksByTask(currentTaskId);
            // A null service result is passed on as null, not as an empty list, so callers must
            // check for null.
            if (links != null)
            {
                return TaskLinkConvert.ToDBTaskLinkDefines(links).ToList();
            }
            return null;
        }

        public CaltaFen.ROL.Definitions.TaskLinkDefine QueryOneLink(int currentTaskId, int code)
        {
            CaltaFen.ROL.Client.Webservice.TaskLinkService.TaskLinkDefine link = TaskLinkService.QueryOneLink(currentTaskId, code);
            // A missing link comes back as null and is returned as null without conversion.
            if (link == null)
                return null;
            return TaskLinkConvert.ToDBTaskLinkDefine(link);
        }

        public CaltaFen.ROL.Definitions.TaskLinkDefine QueryOneLinkById(int id)
        {
            CaltaFen.ROL.Client.Webservice.TaskLinkService.TaskLinkDefine link = TaskLinkService.QueryOneLinkById(id);
            if (link == null)
                return null;
            return TaskLinkConvert.ToDBTaskLinkDefine(link);
        }


        public int DeleteLink(int taskId, int[] code)
        {
            // Each code is deleted in its own service call, in array order; the per-call results
            // are not summed, and 0 is returned.
            foreach (int c in code)
            {
                TaskLinkService.DeleteLink(taskId, c);
            }
            return 0;
        }

        public int DeleteLinks(IList<TaskLinkDefine> taskLinkDefines)
        {
            throw new NotImplementedException();
        }
    }
}
