/*
 * Manages task links for the storage chosen by the ParamType passed to the constructor, forwarding
 * each single operation to a TaskLinkDao. The batch insert and update call the DAO once per item,
 * skip items whose call throws, and return the ids of the items that succeeded. The batch and
 * multi-code deletes return a count of DAO calls made rather than the DAO's results, and let
 * exceptions escape partway through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.Library.DAO;

namespace CaltaFen.ROL.Definitions
{
    /// <summary>
    /// 任务关联的管理器
    /// </summary>
    public class TaskLinkController : ITaskLinkController
    {
        private ITaskLinkDao m_TaskLinkDao;


        public TaskLinkController(ParamType type)
        {
            m_TaskLinkDao = new TaskLinkDao(type);
        }
        #region 任务关联的增删改查方法一
        /// <summary>
        /// 关联新增
        /// </summary>
        /// <param name="taskLinkDefine"></param>
        /// <returns></returns>
        public int InsertLink(TaskLinkDefine taskLinkDefine)
        {
            // Returns the DAO's result directly for one link.
            return m_TaskLinkDao.InsertLink(taskLinkDefine);
        }

        /// <summary>
        /// 关联批量新增
        /// </summary>
        /// <param name="taskLinkDefines"></param>
        /// <returns></returns>
        public int[] InsertLink(IList<TaskLinkDefine> taskLinkDefines)
        {
            List<int> listId = new List<int>();
            int id;
            // Each insert is tried on its own. For three links where the second throws, the result
            // is {id1, id3}, so positions no longer match the input list.
            foreach (TaskLinkDefine define in taskLinkDefines)
            {
                try
                {
                    id = m_TaskLinkDao.InsertLink(define);
                    listId.Add(id);

                }
                catch (Exception)
                {

                }
            }
            return listId.ToArray<int>();
        }

        /// <summary>
        /// 批量更新
        /// </summary>
        /// <param name="taskLinkDefines"></param>
        /// <returns></returns>
        public int[] UpdateLink(IList<TaskLinkDefine> taskLinkDefines)
        {
            List<int> listId = new List<int>();
            foreach (TaskLinkDefine define in taskLinkDefines)
            {
                try
                {
                    m_TaskLinkDao.UpdateLink(define);
                    // The id comes from the define itself, not from the DAO's return value, which
                    // is ignored.
                    listId.Add(define.Id);
                }
                catch (Exception)
                {

                }
            }
            return listId.ToArray<int>();
        }

        /// <summary>
        /// 关联更新
        /// </summary>
        /// <param name="taskLinkDefine"></param>
        /// <returns></returns>
        public int UpdateLink(TaskLinkDefine taskLinkDefine)
        {
            // Returns the DAO's result directly, unlike the batch overload, which returns ids.
            return m_TaskLinkDao.UpdateLink(taskLinkDefine);
        }

        /// <summary>
        /// 根据ID删除关联
        /// </summary>
        /// <param name="linkId"></param>
        /// <returns></returns>
        public int DeleteLinkById(int linkId)
        {
            return m_TaskLinkDao.DeleteLinkById(linkId);
        }

        /// <summary>
        /// Deletes one link per code and counts the calls, ignoring what each returns. If one
        /// throws, earlier deletions stay done and no count is returned.
        /// </summary>
        public int DeleteLink(int taskId, int[] code)
        {
            int result = 0;

            for (int i = 0; i < code.Length; i++)
            {
                m_TaskLinkDao.DeleteLinkByCode(taskId, code[i]);
                result++;
            }
            return result;
        }

        public int DeleteLink(int taskId)
        {
            // Uses the same DAO method as DeleteLinkByLinkTask, with the flag false here and true
            // there.
            return m_TaskLinkDao.DeleteLinksByTaskId(taskId,false);
        }

        public int DeleteLinkByLinkTask(int linkTaskId)
        {
            return m_TaskLinkDao.DeleteLinksByTaskId(linkTaskId, true);
        }
        /// <summary>
        ///  批量删除
        /// </summary>
        /// <param name="taskLinkDefines"></param>
        /// <returns></returns>
        public int DeleteLinks(IList<TaskLinkDefine> taskLinkDefines)
        {
            // Counts the items processed, one delete by id each, whatever each DAO call reports.
            int result = 0;
            foreach (TaskLinkDefine define in taskLinkDefines)
            {
                m_TaskLinkDao.DeleteLinkById(define.Id);
                result++;
            }
            return result;
        }

        /// <summary>
        /// Removes by the define's Id only; the object's other fields are not used.
        /// </summary>
        public int DeleteLink(TaskLinkDefine taskLinkDefine)
        {
            return m_TaskLinkDao.DeleteLinkById(taskLinkDefine.Id);
        }


        /// <summary>
        /// Single-code variant; unlike the array overload, it returns the DAO's own result.
        /// </summary>
        public int DeleteLink(int taskId, int code)
        {
            return m_TaskLinkDao.DeleteLinkByCode(taskId, code);
        }
        /// <summary>
        /// 获得关联的序列
        /// </summary>
        /// <param name="currentTaskId"></param>
        /// <returns></returns>
        public IList<TaskLinkDefine> QueryLinksByTask(int currentTaskId)
        {
            return m_TaskLinkDao.QueryLinksByTask(currentTaskId);
        }   
        /// <summary>
        /// 获得关联对象
        /// </summary>
        /// <param name="currentTaskId"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public TaskLinkDefine QueryOneLink(int currentTaskId, int code)
        {
            return m_TaskLinkDao.QueryOneLink(currentTaskId, code);
        }
        /// <summary>
        /// 获得关联对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public TaskLinkDefine QueryOneLinkById(int id)
        {
            return m_TaskLinkDao.QueryOneLinkById(id);
        }
        #endregion

    }
}
