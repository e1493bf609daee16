/*
 * Declares shared scheduling operations: reading and saving each plan task's parameter object by
 * task id, computing the next run time from a cycle rule, executing a plan task for a given run
 * record, fetching run logs, and maintaining a table of plan tasks and retry entries.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;

namespace CaltaFen.ROL.TaskSetting
{
    public interface ICommonMethod
    {
        /// <summary>
        /// Maps an int state code to a string.
        /// </summary>
        string GetRunState(int state);
        //根据任务类型获取对应的参数设定界面对象，并转化成T类型返回
        T GetTaskTypeSetInfo<T>(int planTaskId);
        //根据任务类型把传入的参数设定界面对象，转化成序列化对象，并保存到数据库
        void SetTaskTypeSetInfo<T>(int planTaskId, T taskTypeSetInfo);
        //根据计划时间设定规则获取下一次任务执行时间
        DateTime GetNextRunTime(string cycleType, DateTime startTime, string cycleTypeSetInfo);
        ///<summary>
        /// 执行任务计划
        /// </summary>
        /// <param name="planTaskId">任务计划id </param>
        /// <param name="runId">任务运行表id </param>
        /// <param name="privateParam">执行任务所需的私有参数包</param>
        /// <returns>返回执行结果： 1：成功,0：失败</returns>
        int ExecutePlanTask(int planTaskId, int runId, Object privateParam);
        string GetRunLog(int planTaskId, int runId);
        //获取需要定时执行的任务计划
        Dictionary<string, List<PlanTaskDefine>> GetAutoExecutePlanTasks();
        /// <summary>
        /// operateType chooses what is done with planTask in the table; the accepted values are set
        /// by the implementation.
        /// </summary>
        void ManagePlanTaskHashtable(string operateType, PlanTaskDefine planTask);
        void AddRetryTaskToHashtable(string taskIds, int retryCount);
        void WriteLogToFile(string logInfo);
        void UpdatePlanTaskHashtable();
    }
}
