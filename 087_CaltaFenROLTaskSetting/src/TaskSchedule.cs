/*
 * Binds one Schedule to a task group and a comma-separated list of plan task ids, and reacts when
 * that schedule fires. On construction it takes a new Guid and subscribes to the schedule's
 * OnTrigger, so every later trigger runs SheduleOnTrigger. Type selects the behaviour.
 * "ExecutingTask" runs the plan tasks and reschedules from the first plan task's definition.
 * "RetryTask" reruns them, counts RetryCount down, and then either reschedules RetryTime seconds
 * later or removes itself from the thread manager's retry table and the XML store. Any other Type
 * does nothing.
 */
using CaltaFen.Nep;
using CaltaFen.ROL.Definitions;
using System;

namespace CaltaFen.ROL.TaskSetting
{
    public class TaskSchedule
    {
        /// <summary>
        /// The key under which this entry is removed from RetryPlanTaskHashtable.
        /// </summary>
        public Guid Id;          // unique id
        public String Type;      // Task Type（Executing Task / Retry Task）
        public Schedule Schedule;// Schedule of this task

        public int TaskGroupId;
        public string PlanTaskIds;

        public int RetryCount;   // retry count
        public int RetryTime;    // retry time（ unit：seconds）

        public TaskSchedule(string type, Schedule schedule, int taskGroupId, string planTaskIds)
        {
            Id = Guid.NewGuid();
            Type = type;
            Schedule = schedule;
            TaskGroupId = taskGroupId;
            PlanTaskIds = planTaskIds;
            // A null schedule throws here, after the fields above have already been assigned.
            schedule.OnTrigger += SheduleOnTrigger;
        }

        public TaskSchedule(string type, Schedule schedule, int taskGroupId, string planTaskIds, int retryCount, int retryTime)
        {
            Id = Guid.NewGuid();
            Type = type;
            Schedule = schedule;
            TaskGroupId = taskGroupId;
            PlanTaskIds = planTaskIds;
            RetryCount = retryCount;
            RetryTime = retryTime;
            schedule.OnTrigger += SheduleOnTrigger;
        }
      
        /// <summary>
        /// 运行事件
        /// </summary>
        /// <param name="context"></param>
        private void SheduleOnTrigger(IContext context)
        {
            // An exact, case-sensitive string match decides which branch runs.
            if (Type == "ExecutingTask")
            {
                // 执行任务
                TaskSetting.ThreadManager.ExecutePlanTask(context, PlanTaskIds);
                // 为节点的下次运行时间赋值
                int planTaskId;
                if (PlanTaskIds.Split(',').Length > 0)
                {
                    // Only the first id drives the next run time; for example, "12,15" reads plan
                    // task 12. A non-numeric entry makes int.Parse throw.
                    planTaskId = int.Parse(PlanTaskIds.Split(',')[0]);
                }
                else
                {
                    planTaskId = int.Parse(PlanTaskIds);
                }
                Schedule.NextInvokeTime = GetNextRunTime(planTaskId);
            }

            if (Type == "RetryTask")
            {
                // 执行重试任务
                TaskSetting.ThreadManager.RetryPlanTask(context, PlanTaskIds);
                // Example: with RetryCount 3 and RetryTime 60, the first trigger leaves 2 and
                // reschedules 60 s later, the second leaves 1, and the third reaches 0 and removes
                // the entry.
                RetryCount--;
                // 更新节点的重试次数
                XmlOperateMethod.UpdateXmlRetryCount(PlanTaskIds);
                if (RetryCount == 0)
                {
                    lock (TaskSetting.ThreadManager.RetryPlanTaskHashtable)
                    {
                        // Only the final retry reaches this point, and the table is keyed by this
                        // instance's Id.
                        TaskSetting.ThreadManager.RetryPlanTaskHashtable.Remove(Id);//清除hashtable里的对应节点
                    }
                    XmlOperateMethod.DeleteXmlOption("RetryTask", PlanTaskIds);//删除Xml里的对应节点
                }
                else
                {
                    // 为节点的下次运行时间赋值
                    Schedule.NextInvokeTime = DateTime.Now.AddSeconds(RetryTime);
                }
            }            
        }

        /// <summary>
        /// 计算下次运行时间
        /// </summary>
        /// <param name="planTaskId"></param>
        /// <returns></returns>
        private static DateTime GetNextRunTime(int planTaskId)
        {
            // The plan task definition is read through the runtime controller's GetPlanTaskById on
            // every reschedule.
            ITaskSettingController taskSettingController = ManagerFactory.NewInstance().getRuntimeController();
            PlanTaskDefine planTaskDefine = taskSettingController.GetPlanTaskById(planTaskId);
            
            DateTime nextTime = CommonMethod.GetNextRunTime(planTaskDefine.CycleType, planTaskDefine.TaskStartTime, planTaskDefine.CycleTypeSetInfo);
            // DateTime.MinValue is the no-further-run result. For recurring cycle types it applies
            // when the next time falls after TaskStopTime; for the one-time type 一次性运行 it applies
            // when the computed time has already passed.
            if (planTaskDefine.CycleType != "一次性运行" && nextTime > planTaskDefine.TaskStopTime)
            {
                nextTime = DateTime.MinValue;
            }
            else if (planTaskDefine.CycleType == "一次性运行" && nextTime < DateTime.Now)
            {
                nextTime = DateTime.MinValue;
            }
            return nextTime;
        }
    }
}
