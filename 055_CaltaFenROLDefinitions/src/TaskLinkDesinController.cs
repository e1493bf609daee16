/*
 * Design-time front end for task links that passes every request to a TaskLinkDao created for
 * ParamType.DESIGN. Single-item methods return the DAO result unchanged. The batch methods loop
 * over the input and call the single-row DAO methods one by one. Batch inserts and updates catch
 * any exception per item, skip that item and return only the ids that went through, while batch
 * deletes return the number of calls made.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;


namespace CaltaFen.ROL.Definitions
{
    public class TaskLinkDesinController : ITaskLinkDesignController
    {
        /// <summary>
        /// Created once in the constructor and bound to the design-time table for the life of the
        /// controller.
        /// </summary>
        ITaskLinkDao m_TaskLinkDao;
        //构造函数
        public TaskLinkDesinController()
        {
            m_TaskLinkDao = new TaskLinkDao(ParamType.DESIGN);//设计时控制器
        }
        #region ITaskLinkDesign 成员

        /// <summary>
        /// 新增关联关系
        /// </summary>
        /// <returns>关联关系的ID</returns>
        public int InsertLink(TaskLinkDefine TaskLinkDefine)
        {
            return m_TaskLinkDao.InsertLink(TaskLinkDefine);
        }


        /// <summary>
        /// 新增一组关联关系,返回实际成功的关联ID，如果在执行队列中发生异常可以跳出
        /// </summary>
        /// <param name="taskLinkDefines">关联关系集合</param>
        /// <returns>返回实际成功的关联ID</returns>
        public int[] InsertLink(IList<TaskLinkDefine> taskLinkDefines)
        {
            // Each item is inserted in its own call. A failure is caught and skipped, so the array
            // holds, in input order, the ids of the items that succeeded, and earlier inserts
            // remain in the table.
            List<int> ids = new List<int>();
            foreach (TaskLinkDefine linkDefine in taskLinkDefines)
            {
                try
                {
                    int id = m_TaskLinkDao.InsertLink(linkDefine);
                    ids.Add(id);
                }
                catch (Exception)
                {
                    continue;
                }
            }
            return ids.ToArray();
        }

        /// <summary>
        /// 更新关联关系
        /// </summary>
        /// <returns></returns>
        public int UpdateLink(TaskLinkDefine TaskLinkDefine)
        {
            return m_TaskLinkDao.UpdateLink(TaskLinkDefine);
        }

        /// <summary>
        /// 更新一组关联关系,返回实际成功的关联ID，如果在执行队列中发生异常可以跳出
        /// </summary>
        /// <param name="taskLinkDefines">关联关系的集合</param>
        /// <returns>返回实际成功的关联ID</returns>
        public int[] UpdateLink(IList<TaskLinkDefine> taskLinkDefines)
        {
            List<int> ids = new List<int>();
            foreach (TaskLinkDefine linkDefine in taskLinkDefines)
            {
                try
                {
                    m_TaskLinkDao.UpdateLink(linkDefine);
                    // The Id is recorded once UpdateLink returns without throwing, even if the
                    // update changed zero rows.
                    ids.Add(linkDefine.Id);
                }
                catch (Exception)
                {
                    continue;
                }
            }
            return ids.ToArray();
        }

        /// <summary>
        /// 删除一组关联关系
        /// </summary>
        /// <param name="taskLinkDefines">参照关系组</param>
        /// <returns>实际删除关联相关的个数</returns>
        public int DeleteLinks(IList<TaskLinkDefine> taskLinkDefines)
        {
            // n goes up by one per element after each DAO call returns, whatever that delete
            // affected. An exception from any delete ends the loop and propagates.
            int n = 0;
            foreach (TaskLinkDefine linkDefine in taskLinkDefines)
            {
                m_TaskLinkDao.DeleteLinkById(linkDefine.Id);
                n++;
            }
            return n;
        }

        /// <summary>
        /// 删除关联关系
        /// </summary>
        /// <param name="taskLinkDefine">被删除的关联关系</param>
        /// <returns>返回执行行为影响结果，一般情况返回1</returns>
        public int DeleteLink(TaskLinkDefine taskLinkDefine)
        {
            return m_TaskLinkDao.DeleteLinkById(taskLinkDefine.Id);
        }

        /// <summary>
        /// 根据关联ID删除关联关系
        /// </summary>
        /// <param name="relatiodId">关联关系的ID</param>
        /// <returns>执行成功后数据库中受影响的行数</returns>
        public int DeleteLinkById(int relatiodId)
        {
            return m_TaskLinkDao.DeleteLinkById(relatiodId);
        }

        /// <summary>
        /// 删除从一个任务到指定任务的指定code的关联关系
        /// </summary>
        /// <param name="taskId">指定任务ID</param>
        /// <param name="code">指定code</param>
        /// <returns>执行成功后数据库中受影响的行数</returns>
        public int DeleteLink(int taskId, int[] code)
        {
            // Deletes one code at a time for the same source task. When no call throws the result
            // is code.Length, however many rows actually matched.
            int n = 0;
            for (int i = 0; i < code.Length; i++)
            {
                m_TaskLinkDao.DeleteLinkByCode(taskId, code[i]);
                n++;
            }
            return n;
        }

        /// <summary>
        /// 删除指定任务相关的关联关系
        /// </summary>
        /// <param name="taskId">指定任务</param>
        /// <returns>执行成功后数据库中受影响的行数</returns>
        public int DeleteLink(int taskId)
        {
            // false selects the source-task column, so this removes the links that start at
            // taskId.
            return m_TaskLinkDao.DeleteLinksByTaskId(taskId, false);
        }

        /// <summary>
        /// 删除显示目标任务的指定关联的关联关系
        /// </summary>
        /// <param name="linkTaskId">指定的显示目标</param>
        /// <returns>执行成功后数据库中受影响的行数</returns>
        public int DeleteLinkByLinkTask(int linkTaskId)
        {
            // true selects the linked-task column, so this removes the links that point to
            // linkTaskId.
            return m_TaskLinkDao.DeleteLinksByTaskId(linkTaskId, true);
        }

        /// <summary>
        /// 得到任务关联的关联关系
        /// </summary>
        /// <param name="currentTaskId">source任务</param>
        /// <returns>注意，本方法值检索一级关联</returns>
        public IList<TaskLinkDefine> QueryLinksByTask(int currentTaskId)
        {
            return m_TaskLinkDao.QueryLinksByTask(currentTaskId);
        }

        /// <summary>
        /// 检索source任务指定code的关联关系
        /// </summary>
        /// <param name="currentTaskId">source任务</param>
        /// <param name="code">指定的code</param>
        /// <returns>对应的关联关系</returns>
        public TaskLinkDefine QueryOneLink(int currentTaskId, int code)
        {
            return m_TaskLinkDao.QueryOneLink(currentTaskId, code);
        }

        /// <summary>
        /// 根据主键查询关联关系
        /// </summary>
        /// <param name="id">关联关系的ID</param>
        /// <returns>取得的关联关系，如果没有返回空的关联关系</returns>
        public TaskLinkDefine QueryOneLinkById(int id)
        {
            return m_TaskLinkDao.QueryOneLinkById(id);
        }

        #endregion
    }
}
