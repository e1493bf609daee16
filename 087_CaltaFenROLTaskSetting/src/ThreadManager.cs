/*
 * Schedules, runs, retries and cancels plan tasks, keeping shared static tables of scheduled,
 * running and retry entries. StartThread turns each group of auto-run tasks into TaskSchedule
 * entries in PlanTaskHashtable: one entry for a sequential group, or one per task in a concurrent
 * group. StopThread disposes their timers and empties every table. ExecutePlanTask, RetryPlanTask
 * and ExecutePlanTaskManual each register a run under a random key, write a state row per task
 * through the controller, run tasks through CommonMethod.ExecutePlanTask and unregister in
 * finally. A failed scheduled run may add a retry entry, and AbortPlanTask cancels the token that
 * CommonMethod keeps in _tokes for a task still running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using CaltaFen.Nep;
using CaltaFen.Nep.Special;
using CaltaFen.ROL.TaskSetting.Cancellation;

namespace CaltaFen.ROL.TaskSetting
{
    /// <summary>
    /// All members are static, so every caller shares one set of tables. Adds and removes on
    /// PlanTaskHashtable, RetryPlanTaskHashtable and RuningPlanTaskHashtable are wrapped in a lock
    /// on the table itself.
    /// </summary>
    public class ThreadManager
    {
        /// <summary>
        /// Whether the automatic start thread is running.
        /// </summary>
        public static bool StartThreadFlag;

        /// <summary>
        /// Created by StartThread and read by StopThread, which disposes its
        /// SystemTimeListenerTimer. StopThread therefore expects StartThread to have run first,
        /// since the field starts out null.
        /// </summary>
        private static UpdateTimer _updateTimer;

        /// <summary>
        /// Store the cancel tokens that can abort the plantask.
        /// </summary>
        private static Dictionary<int, CancelTokenSource> _tokes = new Dictionary<int, CancelTokenSource>();
        /// <summary>
        /// Store the info of plantask that listed in autoexcutetasks defined by user. The structure is PlanTaskId-CycleTypeId.
        /// </summary>
        public static Hashtable PlanTaskHashtable = new Hashtable(100);

        /// <summary>
        /// Store the info of plantask that is running.The structure is TaskGroupId-PlanTaskIds.
        /// </summary>
        public static Hashtable RuningPlanTaskHashtable = new Hashtable(100);
        /// <summary>
        /// Store the info of plantask that need to retry. The structure is TaskGroupId-PlanTaskIds.
        /// </summary>
        public static Hashtable RetryPlanTaskHashtable = new Hashtable(100);

        /// <summary>
        /// Start the thread that start plantask automatically according to the time which user set.
        /// </summary>
        /// <param name="groupAutoExecutePlanTasks"></param>
        public static void StartThread(Dictionary<string, List<PlanTaskDefine>> groupAutoExecutePlanTasks)
        {
            // Set before any schedule is built. AbortCallBack reads it to decide whether an
            // aborted task is also removed from the schedule table.
            StartThreadFlag = true;
            _updateTimer = new UpdateTimer(1000, 60000);
            // Each key holds the group id and an execution option separated by '-', so
            // Split('-')[0] is parsed as the group id and [1] picks the mode. A key with no '-'
            // throws at index 1, and an option matching neither value adds nothing for that group.
            foreach (KeyValuePair<string, List<PlanTaskDefine>> i in groupAutoExecutePlanTasks)
            {
                string executeOption = i.Key.Split('-')[1];//Sequential or Concurrent
                if (executeOption == "顺序执行")//Sequential
                {
                    // Joins the ids in list order, so tasks 12, 15 and 20 give "12,15,20," and the
                    // trim below leaves "12,15,20". This is the id list that ExecutePlanTask later
                    // splits on commas.
                    string planTaskIds = i.Value.Aggregate("", (current, planTask) => current + (planTask.ID + ","));
                    planTaskIds = planTaskIds.TrimEnd(',');

                    // Only the first task's cycle type, start time and cycle settings decide when
                    // the whole sequence runs. An empty task list throws here.
                    DateTime nextRunTime = CommonMethod.GetNextRunTime(i.Value.ToList()[0].CycleType, i.Value.ToList()[0].TaskStartTime, i.Value.ToList()[0].CycleTypeSetInfo);
                    Schedule schedule = new Schedule { NextInvokeTime = nextRunTime };

                    // The whole sequence shares one schedule, so its tasks start as a single run
                    // and execute one after another inside it.
                    TaskSchedule taskSchedule = new TaskSchedule("ExecutingTask", schedule, Int32.Parse(i.Key.Split('-')[0]), planTaskIds);
                    lock (PlanTaskHashtable)
                    {
                        // If an entry with the same Id is already present, that entry is kept and
                        // the new TaskSchedule is discarded.
                        if (!PlanTaskHashtable.Contains(taskSchedule.Id))
                        {
                            PlanTaskHashtable.Add(taskSchedule.Id, taskSchedule);
                        }
                    }
                }
                else if (executeOption == "同时执行")//Concurrent
                {
                    // A concurrent group gets one schedule per task, each with its own next run
                    // time and a single-id list, so its tasks run as separate runs.
                    foreach (PlanTaskDefine pt in i.Value)
                    {
                        DateTime nextRunTime = CommonMethod.GetNextRunTime(pt.CycleType, pt.TaskStartTime, pt.CycleTypeSetInfo);
                        Schedule schedule = new Schedule { NextInvokeTime = nextRunTime };

                        TaskSchedule taskSchedule = new TaskSchedule("ExecutingTask", schedule, Int32.Parse(i.Key.Split('-')[0]), pt.ID.ToString());
                        lock (PlanTaskHashtable)
                        {
                            if (!PlanTaskHashtable.Contains(taskSchedule.Id))
                            {
                                PlanTaskHashtable.Add(taskSchedule.Id, taskSchedule);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stop thread that start plantask automatically according to the time which user set.
        /// </summary>
        public static void StopThread()
        {
            // Cleared first so that AbortCallBack no longer deletes from the schedule table while
            // teardown is in progress.
            StartThreadFlag = false;
            // Each entry's timer is disposed before the table is cleared, because clearing drops
            // the only references this class holds to them.
            foreach (object i in PlanTaskHashtable.Values)
            {
                ((TaskSchedule)i).Schedule.ScheduledTimer.Dispose();
            }
            PlanTaskHashtable.Clear();

            foreach (object i in RetryPlanTaskHashtable.Values)
            {
                ((TaskSchedule)i).Schedule.ScheduledTimer.Dispose();
            }
            RetryPlanTaskHashtable.Clear();

            // Running entries are only forgotten, not cancelled. Runs already in progress
            // continue, and their finally blocks later remove keys that are no longer present,
            // which Hashtable.Remove ignores.
            RuningPlanTaskHashtable.Clear();

            // Empties both XML option sections: ExecutingTask, written per run, and RetryTask,
            // written by the failure paths.
            XmlOperateMethod.ClearXmlOption("ExecutingTask");
            XmlOperateMethod.ClearXmlOption("RetryTask");
            _updateTimer.SystemTimeListenerTimer.Dispose();
            // The tokens are dropped without being cancelled.
            _tokes.Clear();
        }

        #region ExecutePlanTask

        /// <summary>
        /// Execute plantask for cancellation
        /// </summary>
        /// <param name="planTaskId"></param>
        /// <param name="privateParam"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        static int DoPlanTask(IContext context, int planTaskId, int runId, object privateParam)
        {
            // Passed as the delegate to Context.UsingAnotherUserDoFunc, so it runs with the
            // context that call supplies. _tokes goes by reference, letting CommonMethod add to,
            // or even replace, the shared token dictionary.
            return CommonMethod.ExecutePlanTask(planTaskId, runId, privateParam, ref _tokes,context);
        }

        /// <summary>
        /// Inline Function:In sequential mode, one of the plantasks not succeed,the remained unexecuted plantasks should be cancel.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="args"></param>
        /// <param name="i"></param>
        /// <param name="errorFlag"></param>
        private static void DoOnePlanTaskInSequence(IContext context, PlanTasksArgs args, int i, ErrorFlag errorFlag)
        {
            // A state row with state 2 and the start time is written before the task runs. State 2
            // is later overwritten by the task's result code, or by -1 on failure.
            DateTime dtNow = DateTime.Now;
            TaskStateDefine taskState = new TaskStateDefine
            {
                PlanTaskID = int.Parse(args.PlanTaskIds[i]),
                TaskBeginTime = dtNow,
                TaskState = 2
            };
            int runId = 0;
            // The insert runs inside a DoStep lambda that captures the returned id into runId.
            // That id is handed to the task so its run can refer to this row.
            context.ForStepByStep().DoStep(at => runId = args.TaskSettingController.InsertTaskStateDefine(taskState));

            try
            {
                // A fresh runtime controller is fetched to read the task definition. It is
                // separate from the controller in args, which writes the state rows.
                ITaskSettingController runtimeController = ManagerFactory.NewInstance().getRuntimeController();
                PlanTaskDefine planTask = runtimeController.GetPlanTaskById(int.Parse(args.PlanTaskIds[i]));
                // Runs the task as its configured TaskAccount through DoPlanTask, with the current
                // time as the private parameter. Any exception from here on marks this step as
                // failed.
                int result = Context.UsingAnotherUserDoFunc<int, int, object, int>(context,
                                                                                   planTask.TaskAccount, DoPlanTask, int.Parse(args.PlanTaskIds[i]), runId,
                                                                                   DateTime.Now);
                // The result code is stored as the row's state without being checked. Only an
                // exception sets HasError, so a negative or unusual result does not stop the
                // sequence.
                taskState.TaskState = result;
                taskState.TaskEndTime = DateTime.Now;
                context.ForStepByStep().DoStep(at => args.TaskSettingController.UpdateTaskStateDefine(taskState));
                // Reset on success because the same ErrorFlag object is passed to every step of
                // the loop in ExecutePlanTask.
                errorFlag.HasError = false;
            }
            catch (Exception e)
            {
                // The caller's loop checks this after the call and breaks on it.
                errorFlag.HasError = true;

                taskState.TaskState = -1;
                taskState.TaskEndTime = DateTime.Now;
                //Error message too long, it will cause "The data is too long" exception to the database.
                var message = e.Message.Length <= 2000 ? e.Message : e.Message.Substring(0, 1990) + "……";
                taskState.TaskDetail = message;
                context.ForStepByStep().DoStep(at => args.TaskSettingController.UpdateTaskStateDefine(taskState));

                // i is this method's own copy, so advancing it here only walks the remaining ids.
                // The caller's loop index is untouched, and it is the caller's break that ends the
                // loop.
                i++;
                // Every id after the failed one gets an inserted row with state 0, equal begin and
                // end times, and empty detail. With ids "3,5,9" and a failure at 3, rows are
                // inserted for 5 and 9.
                for (; i < args.PlanTaskIds.Length; i++)
                {
                    TaskStateDefine taskStateAbortion = new TaskStateDefine();
                    taskStateAbortion.PlanTaskID = int.Parse(args.PlanTaskIds[i]);
                    taskStateAbortion.TaskState = 0;
                    taskStateAbortion.TaskBeginTime = DateTime.Now;
                    taskStateAbortion.TaskEndTime = DateTime.Now;
                    taskStateAbortion.TaskDetail = "";
                    context.ForStepByStep().DoStep(at => args.TaskSettingController.InsertTaskStateDefine(taskStateAbortion));
                }

                //Get retry config
                PlanTaskDefine planTask = args.TaskSettingController.GetPlanTaskById(int.Parse(args.PlanTaskIds[0]));
                // Retry settings come from the first id in the list, not from the one that failed.
                // For "3,5,9" failing at 5, task 3's IsRetry, RetryCount and RetryTime apply.
                if (planTask.IsRetry == 1)
                {
                    //If plantask include sequantial plantasks that will be retried,only the first plantask add to retry list.
                    bool flag = false;
                    // An existing retry entry matches only on the exact id string. When one is
                    // found, its RetryCount is reset to the configured count, the XML option is
                    // rewritten, and no second entry is created.
                    foreach (object obj in RetryPlanTaskHashtable.Values)
                    {
                        if (((TaskSchedule)obj).PlanTaskIds == args.PlanTaskIdsInString.ToString())
                        {
                            flag = true;
                            ((TaskSchedule)obj).RetryCount = planTask.RetryCount;
                            XmlOperateMethod.AddXmlOption("RetryTask", args.PlanTaskIdsInString.ToString(),
                                                          planTask.RetryCount.ToString());
                        }
                    }

                    if (!flag)
                    {
                        // The first retry is due RetryTime seconds from now. For example,
                        // RetryTime 300 puts it five minutes ahead.
                        DateTime nextRunTime = DateTime.Now.AddSeconds(planTask.RetryTime);
                        Schedule schedule = new Schedule { NextInvokeTime = nextRunTime };
                        // The whole id list goes into the retry entry, not only the failed id, so
                        // a retry runs the sequence again from its first task.
                        TaskSchedule taskSchedule = new TaskSchedule("RetryTask", schedule,
                                                                     planTask.TaskGroupID, args.PlanTaskIdsInString.ToString(),
                                                                     planTask.RetryCount, planTask.RetryTime);
                        lock (RetryPlanTaskHashtable)
                        {
                            // The entry is added only if no entry with the same Id already exists.
                            if (!RetryPlanTaskHashtable.Contains(taskSchedule.Id))
                            {
                                RetryPlanTaskHashtable.Add(taskSchedule.Id, taskSchedule);
                            }
                        }

                        // Keyed by the id string with the retry count as the value. This is the
                        // same key that RetryPlanTask and AbortCallBack delete.
                        XmlOperateMethod.AddXmlOption("RetryTask",
                                                      args.PlanTaskIdsInString.ToString(),
                                                      planTask.RetryCount.ToString());
                    }
                }
            }
        }



        /// <summary>
        /// Inline Function:Execute single plantask
        /// </summary>
        /// <param name="context"></param>
        /// <param name="args"></param>
        private static void DoSinglePlanTask(IContext context, PlanTasksArgs args)
        {
            // Follows the same steps as a sequence step, for a run with a single id. It writes a
            // state 2 row first, then runs the task under its TaskAccount, then stores the result
            // or -1.
            DateTime dtNow = DateTime.Now;
            TaskStateDefine taskState = new TaskStateDefine
            {
                PlanTaskID = int.Parse(args.PlanTaskIds[0]),
                TaskBeginTime = dtNow,
                TaskState = 2
            };
            int runId = 0;
            context.ForStepByStep().DoStep(i => runId = args.TaskSettingController.InsertTaskStateDefine(taskState));

            try
            {
                ITaskSettingController runtimeController = ManagerFactory.NewInstance().getRuntimeController();

                PlanTaskDefine planTask = runtimeController.GetPlanTaskById(int.Parse(args.PlanTaskIds[0]));
                // The current time is passed as the private parameter, as in the sequential path.
                int result = Context.UsingAnotherUserDoFunc<int, int, object, int>(context, planTask.TaskAccount, DoPlanTask, int.Parse(args.PlanTaskIds[0]), runId, DateTime.Now);
                taskState.TaskState = result;
                taskState.TaskEndTime = DateTime.Now;
                context.ForStepByStep().DoStep(i => args.TaskSettingController.UpdateTaskStateDefine(taskState));
            }
            catch (Exception ex)
            {
                // No state 0 rows follow here, because a single-id run has no later tasks to skip.
                taskState.TaskState = -1;
                taskState.TaskEndTime = DateTime.Now;
                //Error message too long, it will cause "The data is too long" exception to the database.
                var message = ex.Message.Length <= 2000 ? ex.Message : ex.Message.Substring(0, 1990) + "……";
                taskState.TaskDetail = message;
                context.ForStepByStep().DoStep(i => args.TaskSettingController.UpdateTaskStateDefine(taskState));

                // Here the first id is also the failed id, so the task's own retry settings apply.
                PlanTaskDefine planTask = args.TaskSettingController.GetPlanTaskById(int.Parse(args.PlanTaskIds[0]));
                //Add retry thread
                if (planTask.IsRetry == 1)
                {
                    //If plantask include sequantial plantasks that will be retried,only the first plantask add to retry list.
                    bool flag = false;
                    // Matches the same way as the sequential path: an existing entry with this
                    // exact id string has its count reset, instead of a new entry being made.
                    foreach (object obj in RetryPlanTaskHashtable.Values)
                    {
                        if (((TaskSchedule)obj).PlanTaskIds == args.PlanTaskIdsInString.ToString())
                        {
                            flag = true;
                            ((TaskSchedule)obj).RetryCount = planTask.RetryCount;
                            XmlOperateMethod.AddXmlOption("RetryTask", args.PlanTaskIdsInString.ToString(),
                                                          planTask.RetryCount.ToString());
                        }
                    }

                    if (!flag)
                    {
                        DateTime nextRunTime = DateTime.Now.AddSeconds(planTask.RetryTime);
                        Schedule schedule = new Schedule { NextInvokeTime = nextRunTime };
                        // The retry entry carries the group id, id string, retry count and
                        // interval. It is added only when its Id is new, and the XML option is
                        // written either way.
                        TaskSchedule taskSchedule = new TaskSchedule("RetryTask", schedule,
                                                                     planTask.TaskGroupID, args.PlanTaskIdsInString.ToString(),
                                                                     planTask.RetryCount, planTask.RetryTime);
                        lock (RetryPlanTaskHashtable)
                        {
                            if (!RetryPlanTaskHashtable.Contains(taskSchedule.Id))
                            {
                                RetryPlanTaskHashtable.Add(taskSchedule.Id, taskSchedule);
                            }
                        }

                        XmlOperateMethod.AddXmlOption("RetryTask",
                                                      args.PlanTaskIdsInString.ToString(),
                                                      planTask.RetryCount.ToString());
                    }
                }
            }
        }


        /// <summary>
        /// The main process of executing plantask.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="planTaskIds"></param>
        internal static void ExecutePlanTask(IContext context, object planTaskIds)
        {
            // Convert task id to string array to check the length.
            string[] planTaskIdArray = planTaskIds.ToString().Split(',');
            // Each run gets a random non-negative key. RuningPlanTaskHashtable therefore maps run
            // keys to id strings, and the same id list can be registered under several keys at
            // once.
            int key = Math.Abs(Guid.NewGuid().GetHashCode());

            lock (RuningPlanTaskHashtable)
            {
                if (!RuningPlanTaskHashtable.Contains(key))
                {
                    RuningPlanTaskHashtable.Add(key, planTaskIds.ToString());
                }
            }
            try
            {
                // The run is also recorded in the ExecutingTask XML section under its id string,
                // with the key as the value. The finally block deletes it by key.
                XmlOperateMethod.AddXmlOption("ExecutingTask", planTaskIds.ToString(), key.ToString());

                #region Execute the task.

                //Get controller.
                ITaskSettingController runtimeController = ManagerFactory.NewInstance().getRuntimeController();

                // planTaskIds is kept as the original object, because its ToString() is later
                // compared with retry entries and used as the XML key.
                PlanTasksArgs taskArgs = new PlanTasksArgs(runtimeController, planTaskIds, planTaskIdArray);
                //If there are more than one task then it is "sequential"
                if (planTaskIdArray.Length > 1)
                {
                    // One flag object is shared across all steps, so DoOnePlanTaskInSequence can
                    // report a failure back through it.
                    var errorFlag = new ErrorFlag();
                    for (int i = 0; i < planTaskIdArray.Length; i++)
                    {
                        // Steps run in id order. On the first failure the step itself writes state
                        // 0 rows for the remaining ids, and this loop then breaks.
                        DoOnePlanTaskInSequence(context, taskArgs, i, errorFlag);
                        if (errorFlag.HasError)
                            break;
                    }
                }
                else
                {
                    // A single id, or any string without commas, takes this path. An empty string
                    // yields one empty id, and int.Parse throws before any state row is written;
                    // the catch below then logs it.
                    DoSinglePlanTask(context, taskArgs);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Failures that escape the per-task handlers, such as an id that cannot be parsed,
                // arrive here. They are written to the log file and not rethrown.
                string error = "InnerException:" + (ex.InnerException != null ? ex.InnerException.ToString() : "") + "\r\nStackTrace:" + ex.StackTrace + "\r\nMessage:" + ex.Message + "\r\nSource:" + ex.Source;
                CommonMethod.WriteLogToFile(error);
            }
            finally
            {
                // Runs on every outcome, so the run key always leaves both the running table and
                // the ExecutingTask XML section.
                lock (RuningPlanTaskHashtable)
                {
                    RuningPlanTaskHashtable.Remove(key);
                }
                XmlOperateMethod.DeleteXmlOption("ExecutingTask", key.ToString());
            }
        }


        /// <summary>
        /// Retry plantask.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="planTaskIds"></param>
        internal static void RetryPlanTask(IContext context, object planTaskIds)
        {
            // Receives a retry entry's id list. Unlike ExecutePlanTask, it calls
            // CommonMethod.ExecutePlanTask directly in the given context rather than under each
            // task's TaskAccount, passing the current time as the private parameter.
            string[] planTaskIdArray = planTaskIds.ToString().Split(',');
            // Registered under a random key just as in ExecutePlanTask, so a retry counts as a
            // running group when tokens are synced.
            int key = Math.Abs(Guid.NewGuid().GetHashCode());
            lock (RuningPlanTaskHashtable)
            {
                if (!RuningPlanTaskHashtable.Contains(key))
                {
                    RuningPlanTaskHashtable.Add(key, planTaskIds.ToString());
                }
            }

            try
            {
                XmlOperateMethod.AddXmlOption("ExecutingTask", planTaskIds.ToString(), key.ToString());

                #region Execute the task.
                if (planTaskIdArray.Length > 1)
                {
                    // Counts the tasks that returned without throwing. Their result codes are not
                    // checked.
                    int executedCount = 0;
                    for (int i = 0; i < planTaskIdArray.Length; i++)
                    {
                        DateTime dtNow = DateTime.Now;
                        // A new runtime controller is fetched for each task in the loop.
                        ITaskSettingController runtimeController = ManagerFactory.NewInstance().getRuntimeController();
                        TaskStateDefine taskState = new TaskStateDefine { PlanTaskID = int.Parse(planTaskIdArray[i]), TaskBeginTime = dtNow, TaskState = 2 };
                        int runId = 0;
                        context.ForStepByStep()
                            .DoStep(i1 => runId = runtimeController.InsertTaskStateDefine(taskState));
                        try
                        {
                            int result = CommonMethod.ExecutePlanTask(int.Parse(planTaskIdArray[i]), runId, DateTime.Now, ref _tokes, context);

                            taskState.TaskState = result;
                            taskState.TaskEndTime = DateTime.Now;
                            context.ForStepByStep().DoStep(i12 => runtimeController.UpdateTaskStateDefine(taskState));
                            executedCount++;
                        }
                        catch (Exception ex)
                        {
                            taskState.TaskState = -1;
                            taskState.TaskEndTime = DateTime.Now;

                            var message = ex.Message.Length <= 2000 ? ex.Message : ex.Message.Substring(0, 1990) + "……";
                            taskState.TaskDetail = message;

                            context.ForStepByStep().DoStep(i13 => runtimeController.UpdateTaskStateDefine(taskState));

                            // Advances the loop's own index to write state 0 rows for the
                            // remaining ids, then breaks. This leaves executedCount below the
                            // array length.
                            i++;
                            for (; i < planTaskIdArray.Length; i++)
                            {
                                TaskStateDefine taskStateAbortion = new TaskStateDefine
                                {
                                    PlanTaskID = int.Parse(planTaskIdArray[i]),
                                    TaskState = 0,
                                    TaskBeginTime = DateTime.Now,
                                    TaskEndTime = DateTime.Now,
                                    TaskDetail = ""
                                };
                                context.ForStepByStep().DoStep(i14 => runtimeController.InsertTaskStateDefine(taskStateAbortion));
                            }
                            break;
                        }
                    }
                    // The retry entry is removed only when every task in the sequence finished
                    // without an exception. After a failure, the entry and its XML option stay as
                    // they are.
                    if (executedCount == planTaskIdArray.Length)
                    {
                        // Iterates over a copy, because removing from the Hashtable while
                        // enumerating it directly would throw InvalidOperationException.
                        foreach (object obj in new ArrayList(RetryPlanTaskHashtable.Values))
                        {
                            // Entries match on the exact id string. Each match's timer is disposed
                            // before the entry is removed.
                            if (((TaskSchedule)obj).PlanTaskIds == planTaskIds.ToString())
                            {
                                ((TaskSchedule)obj).Schedule.ScheduledTimer.Dispose();
                                lock (RetryPlanTaskHashtable)
                                {
                                    RetryPlanTaskHashtable.Remove(((TaskSchedule)obj).Id);
                                }
                            }
                        }
                        // Deletes the retry option under the same id string that the failure paths
                        // use when adding it.
                        XmlOperateMethod.DeleteXmlOption("RetryTask", planTaskIds.ToString());
                    }
                }
                else
                {
                    DateTime dtNow = DateTime.Now;
                    ITaskSettingController runtimeController = ManagerFactory.NewInstance().getRuntimeController();
                    TaskStateDefine taskState = new TaskStateDefine
                    {
                        PlanTaskID = int.Parse(planTaskIdArray[0]),
                        TaskBeginTime = dtNow,
                        TaskState = 2
                    };
                    int runId = 0;
                    context.ForStepByStep()
                        .DoStep(i => runId = runtimeController.InsertTaskStateDefine(taskState));
                    try
                    {
                        // The retry entry is dropped only after this call and the state update
                        // below both complete without an exception.
                        int result = CommonMethod.ExecutePlanTask(int.Parse(planTaskIdArray[0]), runId, DateTime.Now, ref _tokes, context);
                        taskState.TaskState = result;
                        taskState.TaskEndTime = DateTime.Now;
                        context.ForStepByStep().DoStep(i => runtimeController.UpdateTaskStateDefine(taskState));

                        foreach (object obj in new ArrayList(RetryPlanTaskHashtable.Values))
                        {
                            if (((TaskSchedule)obj).PlanTaskIds == planTaskIds.ToString())
                            {
                                ((TaskSchedule)obj).Schedule.ScheduledTimer.Dispose();
                                lock (RetryPlanTaskHashtable)
                                {
                                    RetryPlanTaskHashtable.Remove(((TaskSchedule)obj).Id);
                                }
                            }
                        }
                        XmlOperateMethod.DeleteXmlOption("RetryTask", planTaskIds.ToString());

                    }
                    catch (Exception ex)
                    {
                        // On failure, only the state row is updated. The retry entry and its XML
                        // option are left in place.
                        taskState.TaskState = -1;
                        taskState.TaskEndTime = DateTime.Now;

                        var message = ex.Message.Length <= 2000 ? ex.Message : ex.Message.Substring(0, 1990) + "……";
                        taskState.TaskDetail = message;

                        context.ForStepByStep().DoStep(i => runtimeController.UpdateTaskStateDefine(taskState));
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Errors outside the per-task handlers are logged here and not rethrown.
                String error = "InnerException:" + (ex.InnerException != null ? ex.InnerException.ToString() : "") + "\r\nStackTrace:" + ex.StackTrace + "\r\nMessage:" + ex.Message + "\r\nSource:" + ex.Source;
                CommonMethod.WriteLogToFile(error);
            }
            finally
            {
                // Always unregisters the run key from the running table and the ExecutingTask XML
                // section.
                lock (RuningPlanTaskHashtable)
                {
                    RuningPlanTaskHashtable.Remove(key);
                }
                XmlOperateMethod.DeleteXmlOption("ExecutingTask", key.ToString());
            }
        }

        /// <summary>
        /// Manually execute plantask
        /// </summary>
        /// <param name="param"></param>
        public static void ExecutePlanTaskManual(object param)
        {
            // param must be an IList whose item 0 is the id list and whose item 1 is the private
            // parameter handed to each task. A non-list, or fewer than two items, throws before
            // any key is registered.
            string planTaskIdsInString = ((IList)param)[0].ToString();
            string[] planTaskIdArray = planTaskIdsInString.Split(',');
            object privateParam = ((IList)param)[1];
            // Registration and cleanup follow ExecutePlanTask, but this method creates no retry
            // entries when a task fails.
            int key = Math.Abs(Guid.NewGuid().GetHashCode());
            lock (RuningPlanTaskHashtable)
            {
                if (!RuningPlanTaskHashtable.Contains(key))
                {
                    RuningPlanTaskHashtable.Add(key, planTaskIdsInString.ToString());
                }
            }
            try
            {
                XmlOperateMethod.AddXmlOption("ExecutingTask", planTaskIdsInString, key.ToString());
                #region Execute the task.
                if (planTaskIdArray.Length > 1)
                {
                    for (int i = 0; i < planTaskIdArray.Length; i++)
                    {
                        DateTime dtNow = DateTime.Now;
                        ITaskSettingController runtimeController = ManagerFactory.NewInstance().getRuntimeController();
                        TaskStateDefine taskState = new TaskStateDefine
                        {
                            PlanTaskID = int.Parse(planTaskIdArray[i]),
                            TaskBeginTime = dtNow,
                            TaskState = 2
                        };
                        int runId = 0;
                        // Uses AppUtils.CurrentContext, not a passed-in context, both for the
                        // state rows and for running the tasks.
                        AppUtils.CurrentContext.ForStepByStep()
                            .DoStep(i1 => runId = runtimeController.InsertTaskStateDefine(taskState));
                        try
                        {
                            runtimeController.GetPlanTaskById(int.Parse(planTaskIdArray[i]));
                            // Runs as the current login name rather than the task's TaskAccount,
                            // through ExecutePlanTaskProx with the caller's private parameter.
                            int result = Context.UsingAnotherUserDoFunc<int, int, object, int>(AppUtils.CurrentContext,               Context.GetLoginName(AppUtils.CurrentContext),
                                 ExecutePlanTaskProx, int.Parse(planTaskIdArray[i]), runId, privateParam);
                            taskState.TaskState = result;
                            taskState.TaskEndTime = DateTime.Now;
                            AppUtils.CurrentContext.ForStepByStep()
                                .DoStep(i12 => runtimeController.UpdateTaskStateDefine(taskState));
                        }
                        catch (Exception ex)
                        {
                            taskState.TaskState = -1;
                            taskState.TaskEndTime = DateTime.Now;
                            var message = ex.Message.Length <= 2000 ? ex.Message : ex.Message.Substring(0, 1990) + "……";
                            taskState.TaskDetail = message;
                            AppUtils.CurrentContext.ForStepByStep()
                                .DoStep(i13 => runtimeController.UpdateTaskStateDefine(taskState));

                            // Writes state 0 rows for the remaining ids and breaks, as in the
                            // scheduled sequential path.
                            i++;
                            for (; i < planTaskIdArray.Length; i++)
                            {
                                TaskStateDefine taskStateAbortion = new TaskStateDefine
                                {
                                    PlanTaskID = int.Parse(planTaskIdArray[i]),
                                    TaskState = 0,
                                    TaskBeginTime = DateTime.Now,
                                    TaskEndTime = DateTime.Now,
                                    TaskDetail = ""
                                };
                                AppUtils.CurrentContext.ForStepByStep().DoStep(delegate
                                                                                   {
                                                                                       runtimeController
                                                                                         .InsertTaskStateDefine(
                                                                                             taskStateAbortion);
                                                                                   });
                            }
                            break;
                        }
                    }
                }
                else
                {
                    DateTime dtNow = DateTime.Now;
                    ITaskSettingController runtimeController = ManagerFactory.NewInstance().getRuntimeController();
                    TaskStateDefine taskState = new TaskStateDefine
                    {
                        PlanTaskID = int.Parse(planTaskIdArray[0]),
                        TaskBeginTime = dtNow,
                        TaskState = 2
                    };
                    int runId = 0;
                    AppUtils.CurrentContext.ForStepByStep()
                        .DoStep(i => runId = runtimeController.InsertTaskStateDefine(taskState));
                    try
                    {
                        runtimeController.GetPlanTaskById(int.Parse(planTaskIdArray[0]));

                        // Same user and private-parameter choice as the sequential branch.
                        int result = Context.UsingAnotherUserDoFunc<int, int, object, int>(AppUtils.CurrentContext,
                               Context.GetLoginName(AppUtils.CurrentContext), ExecutePlanTaskProx, int.Parse(planTaskIdArray[0]), runId, privateParam);
                        taskState.TaskState = result;
                        taskState.TaskEndTime = DateTime.Now;
                        AppUtils.CurrentContext.ForStepByStep()
                            .DoStep(i => runtimeController.UpdateTaskStateDefine(taskState));
                    }
                    catch (Exception ex)
                    {
                        // A failed manual run only records state -1 with the truncated message.
                        taskState.TaskState = -1;
                        taskState.TaskEndTime = DateTime.Now;
                        var message = ex.Message.Length <= 2000 ? ex.Message : ex.Message.Substring(0, 1990) + "……";
                        taskState.TaskDetail = message;
                        AppUtils.CurrentContext.ForStepByStep()
                            .DoStep(i => runtimeController.UpdateTaskStateDefine(taskState));
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                string error = "InnerException:" + (ex.InnerException != null ? ex.InnerException.ToString() : "") + "\r\nStackTrace:" + ex.StackTrace + "\r\nMessage:" + ex.Message + "\r\nSource:" + ex.Source;
                CommonMethod.WriteLogToFile(error);
            }
            finally
            {
                // Always unregisters the run key, as in the other run methods.
                lock (RuningPlanTaskHashtable)
                {
                    RuningPlanTaskHashtable.Remove(key);
                }
                XmlOperateMethod.DeleteXmlOption("ExecutingTask", key.ToString());
            }
        }

        #endregion

        #region cancel plantask
        /// <summary>
        /// Abort Plan Task. Result code: 1-a cancel token was found and cancelled; 0-no cancel token was found.
        /// </summary>
        /// <param name="planTaskId"></param>
        /// <returns></returns>
        public static int AbortPlanTask(int planTaskId)
        {
            // Prunes tokens of tasks that are no longer running first. A leftover token for a
            // finished task is therefore dropped and 0 is returned, instead of cancelling it.
            SynRefleshTokens();
            CancelTokenSource token;
            // TryGetValue leaves token null when the id is absent, and that decides between the 1
            // and 0 results. A found token stays in _tokes after it is cancelled.
            _tokes.TryGetValue(planTaskId, out token);
            if (token != null)
                token.Cancel();
            if (token != null) return 1;
            return 0;
        }

        /// <summary>
        /// 根据延迟时间终止Plantask，取消令牌并未删除，内部还是使用Timespan回调实现
        /// </summary>
        /// <param name="plantask"></param>
        /// <param name="delayTime"></param>
        /// <returns></returns>
        public static int AbortPlanTask(int plantask, int delayTime)
        {
            // Same pruning and lookup as the other overload. delayTime is passed to the token's
            // CancelAfter unchanged.
            SynRefleshTokens();
            CancelTokenSource token;
            _tokes.TryGetValue(plantask, out token);
            if (token != null)
                token.CancelAfter(delayTime);
            if (token != null) return 1;
            return 0;
        }

        /// <summary>
        /// Synchronize the tokens according to the running plantask.
        /// </summary>
        private static void SynRefleshTokens()
        {
            // Index-based so entries can be removed during the walk; after a removal, i-- makes
            // the entry that moves into position i get checked next. With running values "3,5,9"
            // and "12", and tokens for 5, 7 and 12, only 7 is removed.
            for (int i = 0; i < _tokes.Count; i++)
            {
                int ID = int.Parse(_tokes.Keys.ElementAt(i).ToString());
                // A token survives only if its id is one of the ids of a running group.
                bool running;
                lock (RuningPlanTaskHashtable)
                {
                    // Ids are compared as whole comma-separated items, so a token for task 1 does
                    // not match a running list "12,15".
                    running = RuningPlanTaskHashtable.Values.Cast<object>().Any(v => v.ToString().Split(',').Contains(ID.ToString()));
                }
                if (!running)
                {
                    _tokes.Remove(ID);
                    i--;
                }
            }
        }

        /// <summary>
        /// Callback function used in aborting plantask.
        /// </summary>
        /// <param name="planTaskId"></param>
        /// <param name="taskStateId"></param>
        public static void AbortCallBack(int planTaskId, int taskStateId)
        {

            // Takes the aborted task's id and its state row id. It drops related retry entries,
            // removes the task from scheduling when scheduling is on and the task is in use, and
            // marks the state row as 0.
            ITaskSettingController runtimeController = ManagerFactory.NewInstance().getRuntimeController();
            PlanTaskDefine planTask = runtimeController.GetPlanTaskById(planTaskId);
            // A retry entry is removed when its id list contains the aborted id. The entry's timer
            // is not disposed here.
            foreach (object obj in new ArrayList(RetryPlanTaskHashtable.Values))
            {
                if (((TaskSchedule)obj).PlanTaskIds.Split(',').Contains(planTaskId.ToString()))
                {
                    RetryPlanTaskHashtable.Remove(((TaskSchedule)obj).Id);
                    XmlOperateMethod.DeleteXmlOption("RetryTask", ((TaskSchedule)obj).PlanTaskIds);
                }
            }
            // Only while StartThread is active and the task's IsUse is 1 is CommonMethod asked to
            // delete the task from the schedule table.
            if (StartThreadFlag && planTask.IsUse == 1)
            {
                CommonMethod.ManagePlanTaskHashtable("Delete", planTask);
            }
            // The state row named by taskStateId is rewritten with state 0 and the current end
            // time, the same state used for tasks skipped after a failure.
            TaskStateDefine ts = runtimeController.GetTaskStateById(taskStateId);
            ts.TaskState = 0;
            ts.TaskEndTime = DateTime.Now;
            runtimeController.UpdateTaskStateDefine(ts);
        }

        #endregion

        /// <summary>
        /// Forwards exactly as DoPlanTask does. The manual path hands it to
        /// Context.UsingAnotherUserDoFunc, so the task runs in the context for the current login
        /// name.
        /// </summary>
        private static int ExecutePlanTaskProx(IContext context, int planTaskId, int runId, object privateParam)
        {
            return CommonMethod.ExecutePlanTask(planTaskId, runId, privateParam, ref _tokes, context);
        }

        /// <summary>
        /// Groups what a sequence step needs: the controller for state rows, the original id object
        /// whose ToString() keys retry entries and XML options, and the split id array indexed by
        /// step.
        /// </summary>
        private class PlanTasksArgs
        {
            internal readonly ITaskSettingController TaskSettingController;

            internal readonly object PlanTaskIdsInString;

            internal readonly string[] PlanTaskIds;

            internal PlanTasksArgs(ITaskSettingController taskSettingController, object planTaskIdsInString, string[] planTaskIds)
            {
                TaskSettingController = taskSettingController;
                PlanTaskIdsInString = planTaskIdsInString;
                PlanTaskIds = planTaskIds;
            }
        }



        /// <summary>
        /// A class rather than a bool, so each sequence step can set it and the loop in
        /// ExecutePlanTask sees the change without a ref parameter or return value.
        /// </summary>
        private class ErrorFlag
        {
            internal bool HasError;
        }
    }
}
