/*
 * Shared helpers for a scheduled-task subsystem: they turn run-state codes into labels, read and
 * write a task's serialized type settings through the runtime controller, and work out a task's
 * next run time from its cycle type, start time and cycle settings string. ExecutePlanTask and
 * GetRunLog look up the registered implementation type for a task's type, create it from the
 * settings engine's current assembly version and call its GetParameter, Run or GetRunLog methods
 * by reflection. ManagePlanTaskHashtable, AddRetryTaskToHashtable and UpdatePlanTaskHashtable keep
 * ThreadManager's shared schedule tables in step with the stored task definitions, and
 * GetNextRunTime supplies every invoke time they set. WriteLogToFile appends timestamped entries
 * to one log file per day.
 */
namespace CaltaFen.ROL.TaskSetting
{
    using CaltaFen.Framework.Asm;
    using CaltaFen.Nep;
    using CaltaFen.ROL.Definitions;
    using CaltaFen.ROL.TaskSetting.Cancellation;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// 计划任务公共类
    /// </summary>
    public class CommonMethod
    {
        /// <summary>
        /// Serialises appends to the daily log file in WriteLogToFile, so entries written from
        /// several threads of this process do not interleave.
        /// </summary>
        private static readonly object LockFlag = new object();
        /// <summary>
        /// 执行状态
        /// </summary>
        public enum State
        {
            /// <summary>
            /// 失败 -1
            /// </summary>
            Failure = -1,
            /// <summary>
            /// 中断 0
            /// </summary>
            Abortion = 0,
            /// <summary>
            /// 成功 1
            /// </summary>
            Success = 1,
            /// <summary>
            /// 执行中 2
            /// </summary>
            Executing = 2
        }
        /// <summary>
        /// Guards writes into the caller's token dictionary in ExecutePlanTask, so two runs that
        /// register tokens at the same time do not corrupt it.
        /// </summary>
        private static object locksyn = new object();
        /// <summary>
        /// 获取运行状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static string GetRunState(int state)
        {
            // A code outside the four State values matches no case below, so the method returns
            // this empty string.
            string result = "";

            // The cases compare against the State enum cast to int, so the codes are -1 failure, 0
            // aborted, 1 success and 2 executing.
            switch (state)
            {
                case (int)State.Failure: result = "失败"; break;
                case (int)State.Abortion: result = "中断"; break;
                case (int)State.Success: result = "成功"; break;
                case (int)State.Executing: result = "执行中"; break;
            }

            return result;
        }
        /// <summary>
        /// 获取任务设置信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="planTaskId"></param>
        /// <returns></returns>
        public T GetTaskTypeSetInfo<T>(int planTaskId)
        {
            // Loads the task definition by id and deserializes its TaskTypeSetInfo string into T.
            // A value stored by SetTaskTypeSetInfo reads back correctly only when the same T is
            // used on both sides.
            ITaskSettingController iTaskSettingController = ManagerFactory.NewInstance().getRuntimeController();
            PlanTaskDefine planTaskDefine = iTaskSettingController.GetPlanTaskById(planTaskId);
            return new SerializeMethod<T>().Deserialize(planTaskDefine.TaskTypeSetInfo);
        }

        /// <summary>
        /// 设置任务设置信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="planTaskId"></param>
        /// <param name="taskTypeSetInfo"></param>
        public void SetTaskTypeSetInfo<T>(int planTaskId, T taskTypeSetInfo)
        {
            ITaskSettingController iTaskSettingController = ManagerFactory.NewInstance().getRuntimeController();
            PlanTaskDefine planTaskDefine = iTaskSettingController.GetPlanTaskById(planTaskId);
            // Only TaskTypeSetInfo is replaced. The whole definition is then written back, so its
            // other fields keep the values that were read just before.
            planTaskDefine.TaskTypeSetInfo = new SerializeMethod<T>().Serialize(taskTypeSetInfo);
            iTaskSettingController.UpdatePlanTaskDefine(planTaskDefine);
        }

        /// <summary>
        /// 获取下次运行时间
        /// </summary>
        /// <param name="cycleType"></param>
        /// <param name="startTime"></param>
        /// <param name="cycleTypeSetInfo"></param>
        /// <returns></returns>
        public static DateTime GetNextRunTime(string cycleType, DateTime startTime, string cycleTypeSetInfo)
        {
            // The hourly, daily and weekly cycles step time forward from startTime until it is no
            // longer earlier than now. The ten-day, monthly, quarterly, half-year and yearly
            // cycles rebuild the date from the settings string. Any other cycle type, such as the
            // one-time cycle that UpdatePlanTaskHashtable tests for, matches no case and gets
            // startTime back unchanged.
            DateTime time = startTime;
            DateTime dtNow = DateTime.Now;
            // Only the hour and minute of the start time carry over into dates rebuilt from
            // settings, and the seconds there are always set to zero.
            int startHour = startTime.Hour;
            int startMin = startTime.Minute;

            switch (cycleType)
            {
                case "每小时运行":
                    // Hourly: a setting of "0" means one hour. Any other setting is parsed as the
                    // number of hours to step. Example: start 08:00, interval "2", now 10:30 gives
                    // 10:00, which is still earlier than now, and then 12:00.
                    if (cycleTypeSetInfo == "0")
                    {
                        while (time < dtNow)
                        {
                            time = time.AddHours(1);
                        }
                        break;
                    }
                    while (time < dtNow)
                    {
                        time = time.AddHours(int.Parse(cycleTypeSetInfo));
                    }
                    break;

                case "每天运行":
                    // Daily: a setting of "0" steps one day at a time until the time is not
                    // earlier than now.
                    if (cycleTypeSetInfo == "0")
                    {
                        while (time < dtNow)
                        {
                            time = time.AddDays(1);
                        }
                        break;
                    }
                    // The setting "1000" means weekdays only. It steps by days as above and then
                    // moves past Saturday and Sunday. Example: start Friday 09:00 and now Saturday
                    // 10:00 gives Saturday 09:00, then Sunday 09:00, which the weekend loop moves
                    // on to Monday 09:00.
                    if (cycleTypeSetInfo == "1000")
                    {
                        while (time < dtNow)
                        {
                            time = time.AddDays(1);
                        }
                        while (time.DayOfWeek == DayOfWeek.Saturday || time.DayOfWeek == DayOfWeek.Sunday)
                        {
                            time = time.AddDays(1);
                        }
                        break;
                    }

                    // Any other daily setting is parsed as the number of days between runs.
                    while (time < dtNow)
                    {
                        time = time.AddDays(int.Parse(cycleTypeSetInfo));
                    }

                    break;

                case "每周运行":

                    // Weekly settings take the form "N|d1-d2-...". N is the number of weeks
                    // between cycles. Each d is a weekday numbered 1 for Monday through 7 for
                    // Sunday.
                    string addWeeks = cycleTypeSetInfo.Split('|')[0];
                    string strWeek = cycleTypeSetInfo.Split('|')[1];
                    string[] weeks = strWeek.Split('-');
                    int countWeek = weeks.Length;
                    // DayOfWeek gives Sunday as 0, so it is mapped to 7 to match the 1-7 numbering
                    // used in the settings list.
                    int dayOfWeek = (int)(startTime.DayOfWeek == 0 ? (DayOfWeek)7 : startTime.DayOfWeek);
                    int count = 0;

                    //从日期时间的开始日期到下个周期日
                    for (count = 0; count < countWeek; count++)
                    {
                        // Within the start week, takes the first listed day, in list order, that
                        // is not before the start day and whose date is not before now. Example:
                        // start Wednesday (3) 09:00, list "2-4-6", now Wednesday 12:00. Day 2
                        // gives a negative offset and is skipped; day 4 gives Thursday 09:00,
                        // which is chosen.
                        if (int.Parse(weeks[count]) - dayOfWeek >= 0 && dtNow <= time.AddDays(int.Parse(weeks[count]) - dayOfWeek))
                        {
                            time = time.AddDays(int.Parse(weeks[count]) - dayOfWeek);
                            break;
                        }
                    }
                    // If the start week had no usable day, time moves to the next Sunday and then
                    // on by N-1 more weeks. Adding day d to that Sunday lands on weekday d of the
                    // following week (Sunday + 1 is Monday), so with N=2 the cycle skips one week.
                    while (time < dtNow)
                    {
                        //获取下周星期天的日期
                        while ((int)time.DayOfWeek != 0)
                        {
                            time = time.AddDays(1);
                        }

                        //添加几周
                        time = time.AddDays(7 * (int.Parse(addWeeks) - 1));
                        // Records whether any listed day in the target week was usable. When none
                        // was, time is left on the last listed day and the outer loop runs again
                        // from the following Sunday.
                        bool boolTime = false;

                        //查找该周中，最小满足条件星期
                        for (int i = 0; i < countWeek; i++)
                        {
                            // Days are checked in list order, so the first listed day whose date
                            // is not before now is the one used.
                            if (dtNow <= time.AddDays(int.Parse(weeks[i])))
                            {
                                time = time.AddDays(int.Parse(weeks[i]));
                                boolTime = true;
                                break;
                            }
                        }
                        //该周的周期日均小于当前时间
                        if (boolTime == false)
                        {
                            time = time.AddDays(int.Parse(weeks[countWeek - 1]));
                        }
                    }
                    break;

                case "每旬运行":
                    // Ten-day settings take the form "a|b|c": three days of the month, with c used
                    // as the last one. The days a and b must exist in the current month, or the
                    // DateTime constructor throws.
                    string day = cycleTypeSetInfo.Split('|')[0];
                    string lastDay = cycleTypeSetInfo.Split('|')[1];
                    string date = cycleTypeSetInfo.Split('|')[2];

                    //获取当前月的周旬日
                    time = new DateTime(dtNow.Year, dtNow.Month, int.Parse(day), startHour, startMin, 0);

                    // Tries the days in order: day a of this month, then day b, then day c clamped
                    // to the month's length, and otherwise day a of next month. Example: "1|11|21"
                    // with now on the 15th after the start time skips 1 and 11 and gives the 21st.
                    while (time < dtNow)
                    {
                        //当前日期小于周期日期（中旬设置）
                        if (dtNow <= new DateTime(dtNow.Year, dtNow.Month, int.Parse(lastDay), startHour, startMin, 0))
                        {
                            time = new DateTime(dtNow.Year, dtNow.Month, int.Parse(lastDay), startHour, startMin, 0);
                        }
                        else
                        {
                            //下旬判断
                            //获取当前月最大日期
                            int monthMaxDay = DateTime.DaysInMonth(dtNow.Year, dtNow.Month);

                            //判断设置日期是否小于当前月最大日期
                            int day1 = int.Parse(date) < monthMaxDay ? int.Parse(date) : monthMaxDay;
                            if (dtNow <= new DateTime(dtNow.Year, dtNow.Month, day1, startHour, startMin, 0))
                            {
                                time = new DateTime(dtNow.Year, dtNow.Month, day1, startHour, startMin, 0);
                            }
                            else
                            {
                                time = new DateTime(dtNow.Year, dtNow.Month, int.Parse(day), startHour, startMin, 0);
                                time = time.AddMonths(1);
                            }
                        }
                    }

                    break;

                case "每月运行":
                    // Monthly settings take the form "X-Y|m1-m2-...". When X is "0", Y is a fixed
                    // day of the month. Otherwise X is which occurrence (1st, 2nd and so on) of
                    // weekday Y, numbered 1 for Monday through 7 for Sunday. The month list is
                    // read in order, and its last entry is treated as the year's final run.
                    string addMonths = cycleTypeSetInfo.Split('|')[0];
                    string strMonth = cycleTypeSetInfo.Split('|')[1];
                    string[] months = strMonth.Split('-');
                    int countMonth = months.Length;

                    if (addMonths.Split('-')[0] == "0")
                    {
                        int day1 = int.Parse(addMonths.Split('-')[1]);
                        // The day is clamped to the last listed month's length. If even that date
                        // is not before now, some listed month this year must still qualify, and
                        // the loop below finds it.
                        int monthMaxDay = DateTime.DaysInMonth(dtNow.Year, int.Parse(months[countMonth - 1])) < day1 ? DateTime.DaysInMonth(dtNow.Year, int.Parse(months[countMonth - 1])) : day1;
                        if (dtNow <= new DateTime(dtNow.Year, int.Parse(months[countMonth - 1]), monthMaxDay, startHour, startMin, 0))
                        {
                            for (int count1 = 0; count1 < countMonth; count1++)
                            {
                                monthMaxDay = DateTime.DaysInMonth(dtNow.Year, int.Parse(months[count1])) < day1 ? DateTime.DaysInMonth(dtNow.Year, int.Parse(months[count1])) : day1;
                                // Example: "0-31|1-4-7-10" with now on 2 May. January 31 and April
                                // 30 have passed, so July 31 at the start time is chosen.
                                if (dtNow <= new DateTime(dtNow.Year, int.Parse(months[count1]), monthMaxDay, startHour, startMin, 0))
                                {
                                    time = new DateTime(dtNow.Year, int.Parse(months[count1]), monthMaxDay, startHour, startMin, 0);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Every listed month has passed, so the first listed month is used,
                            // moved on by one year. Its day is clamped using this year's calendar
                            // before AddYears is applied.
                            monthMaxDay = DateTime.DaysInMonth(dtNow.Year, int.Parse(months[0])) < day1 ? DateTime.DaysInMonth(dtNow.Year, int.Parse(months[0])) : day1;
                            time = new DateTime(dtNow.Year, int.Parse(months[0]), monthMaxDay, startHour, startMin, 0).AddYears(1);
                        }
                    }
                    else
                    {
                        int weekNum = int.Parse(addMonths.Split('-')[0]);
                        int week = int.Parse(addMonths.Split('-')[1]);
                        int dayOfMonth = 0;//某月中的号数
                        //计算某月中的号数
                        if (week > ((int)new DateTime(dtNow.Year, int.Parse(months[countMonth - 1]), 1).DayOfWeek + 6) % 7)
                        {
                            dayOfMonth = (weekNum - 1) * 7 + week - (((int)new DateTime(dtNow.Year, int.Parse(months[countMonth - 1]), 1).DayOfWeek + 6) % 7);
                        }
                        else
                        {
                            dayOfMonth = weekNum * 7 + week - (((int)new DateTime(dtNow.Year, int.Parse(months[countMonth - 1]), 1).DayOfWeek + 6) % 7);
                        }
                        //判断星期出现次数号数是否小于等于当前号数
                        if (dtNow <= new DateTime(dtNow.Year, int.Parse(months[countMonth - 1]), dayOfMonth, startHour, startMin, 0))
                        {
                            // Recomputes the day for each listed month in order and keeps the
                            // first date that is not before now.
                            for (int count1 = 0; count1 < countMonth; count1++)
                            {
                                if (week > ((int)new DateTime(dtNow.Year, int.Parse(months[count1]), 1).DayOfWeek + 6) % 7)
                                {
                                    dayOfMonth = (weekNum - 1) * 7 + week - (((int)new DateTime(dtNow.Year, int.Parse(months[count1]), 1).DayOfWeek + 6) % 7);
                                }
                                else
                                {
                                    dayOfMonth = weekNum * 7 + week - (((int)new DateTime(dtNow.Year, int.Parse(months[count1]), 1).DayOfWeek + 6) % 7);
                                }
                                if (dtNow <= new DateTime(dtNow.Year, int.Parse(months[count1]), dayOfMonth, startHour, startMin, 0))
                                {
                                    time = new DateTime(dtNow.Year, int.Parse(months[count1]), dayOfMonth, startHour, startMin, 0);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Uses the first listed month next year, with the day worked out from
                            // next year's calendar.
                            int firstDayOffset = ((int)new DateTime(dtNow.Year + 1, int.Parse(months[0]), 1).DayOfWeek + 6) % 7;
                            // Same formula as above, using next year's first listed month.
                            // Example: offset 6 (the month starts on Sunday) with weekNum 1 and
                            // Y=1 gives 1*7+1-6 = the 2nd, a Monday.
                            dayOfMonth = (week > firstDayOffset ? weekNum - 1 : weekNum) * 7 + week - firstDayOffset;
                            time = new DateTime(dtNow.Year + 1, int.Parse(months[0]), dayOfMonth, startHour, startMin, 0);
                        }
                    }
                    break;

                case "每季运行":
                    // Quarterly settings are four "MM-dd" dates separated by '|'. DateTime.Parse
                    // fills in the current year at midnight, and the start hour and minute are
                    // then added.
                    string firstQuarter = cycleTypeSetInfo.Split('|')[0];
                    string secondQuarter = cycleTypeSetInfo.Split('|')[1];
                    string thirdQuarter = cycleTypeSetInfo.Split('|')[2];
                    string fourthQuarter = cycleTypeSetInfo.Split('|')[3];

                    // A first-quarter date of "02-29" falls back to 02-28 in years not divisible
                    // by 4. Only the first quarter gets this check.
                    if (firstQuarter == "02-29" && DateTime.Now.Year % 4 != 0)
                    {
                        time = DateTime.Parse("02-28");
                        time = time.AddHours(startHour);
                        time = time.AddMinutes(startMin);
                    }
                    else
                    {
                        time = DateTime.Parse(firstQuarter);
                        time = time.AddHours(startHour);
                        time = time.AddMinutes(startMin);
                    }

                    // If the first quarter has passed, takes the first of quarters two to four
                    // whose date is not before now, otherwise the first quarter of next year.
                    // Example: "01-15|04-15|07-15|10-15", start 09:00, now 1 May gives 15 July
                    // 09:00.
                    while (time < dtNow)
                    {
                        //当前日期小于等于第二季度
                        if (dtNow <= DateTime.Parse(secondQuarter).AddHours(startHour).AddMinutes(startMin))
                        {
                            time = DateTime.Parse(secondQuarter);
                            time = time.AddHours(startHour);
                            time = time.AddMinutes(startMin);
                        }
                        //当前日期小于等于第三季度
                        else if (dtNow <= DateTime.Parse(thirdQuarter).AddHours(startHour).AddMinutes(startMin))
                        {
                            time = DateTime.Parse(thirdQuarter);
                            time = time.AddHours(startHour);
                            time = time.AddMinutes(startMin);
                        }
                        //当前日期小于等于第四季度
                        else if (dtNow <= DateTime.Parse(fourthQuarter).AddHours(startHour).AddMinutes(startMin))
                        {
                            time = DateTime.Parse(fourthQuarter);
                            time = time.AddHours(startHour);
                            time = time.AddMinutes(startMin);
                        }
                        //当前日期大于第四季度
                        else
                        {
                            // The leap-year test here is on next year, because AddYears(1) below
                            // moves the parsed date into that year.
                            if (firstQuarter == "02-29" && time.AddYears(1).Year % 4 != 0)
                            {
                                time = DateTime.Parse("02-28");
                                time = time.AddHours(startHour);
                                time = time.AddMinutes(startMin);
                                time = time.AddYears(1);
                            }
                            else
                            {
                                time = DateTime.Parse(firstQuarter);
                                time = time.AddHours(startHour);
                                time = time.AddMinutes(startMin);
                                time = time.AddYears(1);
                            }
                        }
                    }
                    break;

                case "每半年运行":
                    // Half-year settings are two "MM-dd" dates separated by '|', read the same way
                    // as the quarterly dates: current year, then the start hour and minute added.
                    string FirstHalfYear = cycleTypeSetInfo.Split('|')[0];
                    string SecondHalfYear = cycleTypeSetInfo.Split('|')[1];

                    if (FirstHalfYear == "02-29" && DateTime.Now.Year % 4 != 0)
                    {
                        time = DateTime.Parse("02-28");
                        time = time.AddHours(startHour);
                        time = time.AddMinutes(startMin);
                    }
                    else
                    {
                        time = DateTime.Parse(FirstHalfYear);
                        time = time.AddHours(startHour);
                        time = time.AddMinutes(startMin);
                    }
                    // If the first date has passed, the second is used if it has not passed,
                    // otherwise the first date next year. A "02-29" first date becomes 02-28 when
                    // next year is not divisible by 4.
                    while (time < dtNow)
                    {
                        //当前日期小于等于第二个半年
                        if (dtNow <= DateTime.Parse(SecondHalfYear).AddHours(startHour).AddMinutes(startMin))
                        {
                            time = DateTime.Parse(SecondHalfYear);
                            time = time.AddHours(startHour);
                            time = time.AddMinutes(startMin);
                        }
                        //当前日期大于第二个半年
                        else
                        {
                            if (FirstHalfYear == "02-29" && DateTime.Now.AddYears(1).Year % 4 != 0)
                            {
                                time = DateTime.Parse("02-28");
                                time = time.AddHours(startHour);
                                time = time.AddMinutes(startMin);
                                time = time.AddYears(1);
                            }
                            else
                            {
                                time = DateTime.Parse(FirstHalfYear);
                                time = time.AddHours(startHour);
                                time = time.AddMinutes(startMin);
                                time = time.AddYears(1);
                            }
                        }
                    }
                    break;

                case "每年运行":
                    // Yearly settings are a single "MM-dd" date. The same 02-29 fallback applies
                    // as in the other calendar cycles.
                    string yearDay = cycleTypeSetInfo;
                    if (yearDay == "02-29" && DateTime.Now.Year % 4 != 0)
                    {
                        time = DateTime.Parse("02-28");
                        time = time.AddHours(startHour);
                        time = time.AddMinutes(startMin);
                    }
                    else
                    {
                        time = DateTime.Parse(yearDay);
                        time = time.AddHours(startHour);
                        time = time.AddMinutes(startMin);
                    }
                    // The date parsed into the current year plus one year always lies after now,
                    // so this loop makes at most one pass.
                    while (time < dtNow)
                    {
                        if (yearDay == "02-29" && DateTime.Now.AddYears(1).Year % 4 != 0)
                        {
                            time = DateTime.Parse("02-28");
                            time = time.AddHours(startHour);
                            time = time.AddMinutes(startMin);
                            time = time.AddYears(1);
                        }
                        else
                        {
                            time = DateTime.Parse(yearDay);
                            time = time.AddHours(startHour);
                            time = time.AddMinutes(startMin);
                            time = time.AddYears(1);
                        }
                    }
                    break;
            }

            return time;
        }

        /// <summary>
        /// 执行计划任务
        /// </summary>
        /// <param name="params"></param>
        public static int ExecutePlanTask(int planTaskId, int runId, object privateParam, ref Dictionary<int, CancelTokenSource> tokens, IContext context)
        {
            // Starts as the Failure code (-1), and the method still returns it when the settings
            // engine has no entry for the assembly or CreateInstance returns null. Only a Run call
            // that returns normally changes it to Success (1).
            int result = -1;
            ITaskSettingController iTaskSettingController = ManagerFactory.NewInstance().getRuntimeController();

            PlanTaskDefine planTask = iTaskSettingController.GetPlanTaskById(planTaskId);
            TaskTypeDefine taskType = iTaskSettingController.GetTaskTypeById(planTask.TaskTypeID);
            bool boolExists = false;
            string assemblyName = "";
            string typeName = "";

            System.Collections.Generic.Dictionary<string, TaskImpInstanceTypeRegister> HashtableType = TaskImpInstanceTypeManager.DictionaryTaskImpInstanceTypes;
            // Checks every registration and has no break, so if several match the task type's DLL
            // id, the last one visited wins. The assembly's short name is the part of its full
            // name before the first comma.
            foreach (TaskImpInstanceTypeRegister r in HashtableType.Values)
            {
                if (taskType.TaskTypeDllId == r.Key && r.OptionType.Assembly.FullName != null)
                {
                    boolExists = true;
                    assemblyName = r.OptionType.Assembly.FullName.Split(',')[0];
                    typeName = r.OptionType.FullName;
                }
            }
            if (!boolExists)
            {
                // Thrown before the try block, so this case is not logged through the context
                // below.
                throw new Exception("调用的程序集不存在，请到【任务类型管理】页面检查该任务类型及其所调用的实现类是否存在！");
            }
            try
            {
                if (SettingsEngine.Current[assemblyName] != null)
                {
                    //执行实现类
                    object TaskTypeDll = SettingsEngine.Current[assemblyName].CurrentVersionAssembly.CreateInstance(typeName);
                    if (TaskTypeDll != null)
                    {
                        //生成对应的token
                        CancelTokenSource token = new CancelTokenSource();
                        // Stores a new token under the task id, replacing any token left from an
                        // earlier run. Because the dictionary is passed by ref, the caller's
                        // dictionary is updated. Run receives this same token below, so cancelling
                        // it through the dictionary reaches the run that is in progress.
                        lock (locksyn)
                        {
                            tokens[planTaskId] = token;
                        }

                        //设置执行参数
                        MethodInfo miGetParameter = CaltaFen.ROL.UI.Model.Util.TypeUtil.GetMethod(TaskTypeDll.GetType(), "GetParameter");
                        // GetParameter is called with the task id, and whatever it returns is
                        // handed to Run as the first element of its argument array.
                        object objParameter = miGetParameter.Invoke(TaskTypeDll, new object[] { planTaskId });

                        //执行实现类的Run方法
                        MethodInfo miRun = CaltaFen.ROL.UI.Model.Util.TypeUtil.GetMethod(TaskTypeDll.GetType(), "Run");
                        //增加取消时的参数
                        object[] objParams = { objParameter, runId, privateParam,context,token.Token };
                        miRun.Invoke(TaskTypeDll, new object[] { objParams });

                        result = (int)CommonMethod.State.Success;
                    }
                }
            }
            catch (Exception ex)
            {
                // MethodInfo.Invoke wraps exceptions thrown inside the called method in
                // TargetInvocationException, so the inner exception is logged first when there is
                // one.
                StringBuilder sb = new StringBuilder();
                if (ex.InnerException != null)
                {
                    sb.Append("----------------");
                    sb.Append("\r\n内部错误:").Append(ex.InnerException.ToString());
                }
                sb.Append("----------------")
                    .Append("\r\n内容:").Append(ex.Message)
                    .Append("\r\n来源:").Append(ex.Source)
                    .Append("\r\n堆栈:").Append(ex.StackTrace)
                    .Append("\r\n");

                // The log title names the task by code and title when the definition was loaded,
                // and uses a generic title otherwise.
                string title = (planTask == null ? "计划任务执行异常" : string.Format("计划任务【{0}_{1}】执行异常", planTask.TaskCode, planTask.Title));

                // The entry is written through LogOutsideTransaction as a failure, with the user
                // id from the ROL context and the category label as its last argument.
                context.LogOutsideTransaction(LogUtils.NewLogInfo(LogKind.Failure, title, sb.ToString(), Nep.Context.GetRolContext(context).UserID, "计划任务异常"));


                // Rethrows the inner exception when there is one, so callers see the
                // implementation's own exception rather than the reflection wrapper.
                throw ex.InnerException ?? ex;
            }

            return result;
        }

        /// <summary>
        /// 获取日志记录
        /// </summary>
        /// <param name="params"></param>
        /// <returns></returns>
        public static string GetRunLog(int planTaskId, int runId)
        {
            // Stays empty when the settings engine has no entry for the assembly or the instance
            // cannot be created.
            string result = string.Empty;
            ITaskSettingController iTaskSettingController = ManagerFactory.NewInstance().getRuntimeController();

            PlanTaskDefine planTask = iTaskSettingController.GetPlanTaskById(planTaskId);
            TaskTypeDefine taskType = iTaskSettingController.GetTaskTypeById(planTask.TaskTypeID);
            bool boolExists = false;
            string assemblyName = "";
            string typeName = "";

            System.Collections.Generic.Dictionary<string, TaskImpInstanceTypeRegister> HashtableType = TaskImpInstanceTypeManager.DictionaryTaskImpInstanceTypes;
            // Same lookup as in ExecutePlanTask: the last matching registration supplies the
            // assembly short name and the type name.
            foreach (TaskImpInstanceTypeRegister r in HashtableType.Values)
            {
                if (taskType.TaskTypeDllId == r.Key && r.OptionType.Assembly.FullName != null)
                {
                    boolExists = true;
                    assemblyName = r.OptionType.Assembly.FullName.Split(',')[0];
                    typeName = r.OptionType.FullName;
                }
            }
            if (!boolExists)
            {
                // Raised outside the try block, so a missing registration reaches the caller as an
                // exception instead of being returned as text.
                throw new Exception("调用的程序集不存在！");
            }
            try
            {
                if (SettingsEngine.Current[assemblyName] != null)
                {
                    //执行实现类
                    object TaskTypeDll = SettingsEngine.Current[assemblyName].CurrentVersionAssembly.CreateInstance(typeName);
                    if (TaskTypeDll != null)
                    {
                        //执行实现类的RunLog方法
                        MethodInfo miRunLog = CaltaFen.ROL.UI.Model.Util.TypeUtil.GetMethod(TaskTypeDll.GetType(), "GetRunLog");
                        object[] objParams = { planTaskId, runId };
                        // The implementation's GetRunLog receives one object[] holding planTaskId
                        // and runId. A null return makes ToString throw, and the catch below turns
                        // that into returned text.
                        result = miRunLog.Invoke(TaskTypeDll, new object[] { objParams }).ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are returned as readable text rather than rethrown, so callers always get
                // a string once the registration is found.
                result = "日志获取出现异常，原因如下：\r\n\r\n";
                string strException = "InnerException:" + (ex.InnerException == null ? "" : ex.InnerException.ToString()) + 
                    "\r\nStackTrace:" + ex.StackTrace + "\r\nMessage:" + ex.Message + "\r\nSource:" + ex.Source;
                return result = result + strException;
            }

            return result;
        }

        /// <summary>
        /// 任务组中的计划任务
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, List<PlanTaskDefine>> GetAutoExecutePlanTasks()
        {
            // Keys have the form "groupId-label", where the label is "同时执行" when GroupRunOrder is
            // 0 and "顺序执行" otherwise. Example: group 5 with order 1 gives "5-顺序执行". Groups with no
            // in-use tasks are left out.
            Dictionary<string, List<PlanTaskDefine>> result = new Dictionary<string, List<PlanTaskDefine>>();
            ITaskSettingController iTaskSettingController = ManagerFactory.NewInstance().getRuntimeController();

            List<TaskGroupDefine> groups = iTaskSettingController.GetAllTaskGroups();
            foreach (TaskGroupDefine group in groups)
            {
                string strGroup = group.GroupRunOrder == 0 ? "同时执行" : "顺序执行";
                string strKey = group.ID + "-" + strGroup;
                List<PlanTaskDefine> planTasks = iTaskSettingController.GetAllInUsePlanTaskInGroup(group.ID);
                if (planTasks.Count != 0)
                {
                    result.Add(strKey, planTasks);
                }
            }

            return result;
        }

        /// <summary>
        /// 管理计划任务Hashtable
        /// </summary>
        public static void ManagePlanTaskHashtable(string operateType, PlanTaskDefine planTask)
        {
            // operateType selects one of "Add", "Edit", "Delete", "Exchange" or "ManageUse", and
            // any other value does nothing. For groups with GroupRunOrder 0, the table holds one
            // schedule per task, with PlanTaskIds set to that task's id. For other groups, it
            // holds one schedule per group, with PlanTaskIds listing the group's in-use task ids
            // and the next run time taken from the first of them.
            ITaskSettingController iTaskSettingController = ManagerFactory.NewInstance().getRuntimeController();

            TaskGroupDefine taskGroup = iTaskSettingController.GetTaskGroupById(planTask.TaskGroupID);
            string strRunOrder = taskGroup.GroupRunOrder == 0 ? "同时执行" : "顺序执行";

            // This is the table that UpdatePlanTaskHashtable also rewrites. Entries are added here
            // only while holding a lock on it.
            Hashtable ht = CaltaFen.ROL.TaskSetting.ThreadManager.PlanTaskHashtable;

            switch (operateType)
            {
                case "Add":
                    if (strRunOrder == "同时执行")
                    {
                        //计算下次运行时间
                        DateTime DTNextInvokeTime = CommonMethod.GetNextRunTime(planTask.CycleType, planTask.TaskStartTime, planTask.CycleTypeSetInfo);
                        Schedule schedule = new Schedule();
                        schedule.NextInvokeTime = DTNextInvokeTime;
                        TaskSchedule taskSchedule = new TaskSchedule("ExecutingTask", schedule, planTask.TaskGroupID, planTask.ID.ToString());
                        lock (ht)
                        {
                            // The Contains check leaves any existing entry with the same Id
                            // unchanged, so repeating an Add does not replace it.
                            if (!ht.Contains(taskSchedule.Id))
                            {
                                ht.Add(taskSchedule.Id, taskSchedule);
                            }
                        }
                    }
                    else
                    {
                        bool bolAdd = true;
                        List<PlanTaskDefine> allPlanTasks = iTaskSettingController.GetAllInUsePlanTaskInGroup(taskGroup.ID);
                        // Builds a comma list such as "3,7,9" from the ids in the order the
                        // controller returns them, then trims the trailing comma.
                        string strTaskIds = "";
                        foreach (PlanTaskDefine singleTask in allPlanTasks)
                        {
                            strTaskIds += singleTask.ID + ",";
                        }
                        strTaskIds = strTaskIds.TrimEnd(new char[] { ',' });
                        //判断在哈希表是否存在任务组
                        foreach (string strKey in ht.Keys)
                        {
                            TaskSchedule singleTask = (TaskSchedule)ht[strKey];
                            if (planTask.TaskGroupID == singleTask.TaskGroupId)
                            {
                                bolAdd = false;
                                ((TaskSchedule)ht[strKey]).PlanTaskIds = strTaskIds;
                                break;
                            }
                        }
                        if (bolAdd)
                        {
                            Schedule schedule = new Schedule();
                            // The next run time comes from the first in-use task, so the group
                            // must have at least one in-use task at this point.
                            schedule.NextInvokeTime = CommonMethod.GetNextRunTime(allPlanTasks[0].CycleType, allPlanTasks[0].TaskStartTime, allPlanTasks[0].CycleTypeSetInfo);
                            TaskSchedule taskSchedule = new TaskSchedule("ExecutingTask", schedule, allPlanTasks[0].TaskGroupID, strTaskIds);
                            lock (ht)
                            {
                                if (!ht.Contains(taskSchedule.Id))
                                {
                                    ht.Add(taskSchedule.Id, taskSchedule);
                                }
                            }
                        }
                    }
                    break;

                case "Edit":
                    if (strRunOrder == "同时执行")
                    {
                        //循环查找计划任务
                        foreach (string singleTask in ht.Keys)
                        {
                            TaskSchedule taskSchedule = (TaskSchedule)ht[singleTask];
                            // Matches on the whole PlanTaskIds string, which for these entries is
                            // the single task id.
                            if (planTask.ID.ToString() == taskSchedule.PlanTaskIds)
                            {
                                //计算下次运行时间
                                DateTime DTnextInvokeTime = CommonMethod.GetNextRunTime(planTask.CycleType, planTask.TaskStartTime, planTask.CycleTypeSetInfo);
                                ((TaskSchedule)ht[singleTask]).Schedule.NextInvokeTime = DTnextInvokeTime;
                                // Stopping after the first match also ends the enumeration of
                                // ht.Keys.
                                break;
                            }
                        }
                    }
                    else
                    {
                        List<PlanTaskDefine> allPlanTasks;

                        // Only the group's first matching entry is refreshed: its id list is
                        // rebuilt and its next run time recomputed from the first in-use task.
                        foreach (string singleTask in ht.Keys)
                        {
                            TaskSchedule taskSchedule = (TaskSchedule)ht[singleTask];
                            //循环查找计划任务
                            if (planTask.TaskGroupID == taskSchedule.TaskGroupId)
                            {
                                allPlanTasks = iTaskSettingController.GetAllInUsePlanTaskInGroup(taskGroup.ID);
                                string strTaskIds = "";
                                foreach (PlanTaskDefine singleT in allPlanTasks)
                                {
                                    strTaskIds += singleT.ID + ",";
                                }
                                strTaskIds = strTaskIds.TrimEnd(new char[] { ',' });
                                ((TaskSchedule)ht[singleTask]).PlanTaskIds = strTaskIds;
                                DateTime DTnextInvokeTime = CommonMethod.GetNextRunTime(allPlanTasks[0].CycleType, allPlanTasks[0].TaskStartTime, allPlanTasks[0].CycleTypeSetInfo);
                                ((TaskSchedule)ht[singleTask]).Schedule.NextInvokeTime = DTnextInvokeTime;
                                break;
                            }
                        }
                    }
                    break;

                case "Delete":
                    if (strRunOrder == "同时执行")
                    {
                        foreach (string singleTask in ht.Keys)
                        {
                            // The entry's timer is disposed before the entry is removed. The break
                            // right after Remove matters because continuing to enumerate a
                            // Hashtable after changing it throws InvalidOperationException.
                            TaskSchedule taskSchedule = (TaskSchedule)ht[singleTask];
                            if (planTask.ID.ToString() == taskSchedule.PlanTaskIds)
                            {
                                ((TaskSchedule)ht[singleTask]).Schedule.ScheduledTimer.Dispose();
                                ht.Remove(taskSchedule.Id);
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (string singleTask in ht.Keys)
                        {
                            TaskSchedule taskSchedule = (TaskSchedule)ht[singleTask];
                            if (planTask.TaskGroupID == taskSchedule.TaskGroupId)
                            {
                                // The list comes from the controller, so it reflects the task only
                                // as it is stored there. When no in-use tasks remain, the group's
                                // entry is disposed and removed; otherwise its ids and next run
                                // time are refreshed.
                                List<PlanTaskDefine> allPlanTasks = iTaskSettingController.GetAllInUsePlanTaskInGroup(taskGroup.ID);
                                if (allPlanTasks.Count == 0)
                                {
                                    taskSchedule.Schedule.ScheduledTimer.Dispose();
                                    ht.Remove(taskSchedule.Id);
                                    break;
                                }
                                string strTaskIds = "";
                                foreach (PlanTaskDefine singleT in allPlanTasks)
                                {
                                    strTaskIds += singleT.ID + ",";
                                }
                                strTaskIds = strTaskIds.TrimEnd(new char[] { ',' });
                                ((TaskSchedule)ht[singleTask]).PlanTaskIds = strTaskIds;
                                DateTime DTnextInvokeTime = CommonMethod.GetNextRunTime(allPlanTasks[0].CycleType, allPlanTasks[0].TaskStartTime, allPlanTasks[0].CycleTypeSetInfo);
                                ((TaskSchedule)ht[singleTask]).Schedule.NextInvokeTime = DTnextInvokeTime;
                                break;
                            }
                        }
                    }
                    break;

                case "Exchange":
                    // Reordering only changes anything for sequential groups, so concurrent groups
                    // leave the table as it is.
                    if (strRunOrder != "顺序执行")
                    {
                        break;
                    }
                    foreach (string singleTask in ht.Keys)
                    {
                        TaskSchedule taskSchedule = (TaskSchedule)ht[singleTask];
                        if (planTask.TaskGroupID == taskSchedule.TaskGroupId)
                        {
                            // After a reorder the first in-use task may be a different one, so
                            // both the id list and the next run time, which is based on that first
                            // task, are rebuilt.
                            List<PlanTaskDefine> allPlanTasks = iTaskSettingController.GetAllInUsePlanTaskInGroup(taskGroup.ID);
                            string strTaskIds = "";
                            foreach (PlanTaskDefine singleT in allPlanTasks)
                            {
                                strTaskIds += singleT.ID + ",";
                            }
                            strTaskIds = strTaskIds.TrimEnd(new char[] { ',' });
                            ((TaskSchedule)ht[singleTask]).PlanTaskIds = strTaskIds;
                            DateTime DTnextInvokeTime = CommonMethod.GetNextRunTime(allPlanTasks[0].CycleType, allPlanTasks[0].TaskStartTime, allPlanTasks[0].CycleTypeSetInfo);
                            ((TaskSchedule)ht[singleTask]).Schedule.NextInvokeTime = DTnextInvokeTime;
                            break;
                        }
                    }
                    break;

                case "ManageUse":
                    if (strRunOrder == "同时执行")
                    {
                        // When IsUse is 1 the task is scheduled as in "Add"; any other value
                        // removes its entry and disposes the entry's timer.
                        if (planTask.IsUse == 1)
                        {
                            //计算下次运行时间
                            DateTime DTNextInvokeTime = CommonMethod.GetNextRunTime(planTask.CycleType, planTask.TaskStartTime, planTask.CycleTypeSetInfo);
                            Schedule schedule = new Schedule();
                            schedule.NextInvokeTime = DTNextInvokeTime;
                            TaskSchedule taskSchedule = new TaskSchedule("ExecutingTask", schedule, planTask.TaskGroupID, planTask.ID.ToString());
                            lock (ht)
                            {
                                if (!ht.Contains(taskSchedule.Id))
                                {
                                    ht.Add(taskSchedule.Id, taskSchedule);
                                }
                            }
                        }
                        else
                        {
                            //循环查找计划任务
                            foreach (string singleTask in ht.Keys)
                            {
                                TaskSchedule taskSchedule = (TaskSchedule)ht[singleTask];
                                if (planTask.ID.ToString() == taskSchedule.PlanTaskIds)
                                {
                                    ((TaskSchedule)ht[singleTask]).Schedule.ScheduledTimer.Dispose();
                                    ht.Remove(taskSchedule.Id);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        List<PlanTaskDefine> allPlanTasks;
                        bool bolAdd = true;
                        // The in-use list is read before the table is scanned, so the same list
                        // serves both refreshing an existing group entry and creating a new one.
                        allPlanTasks = iTaskSettingController.GetAllInUsePlanTaskInGroup(taskGroup.ID);
                        foreach (string singleTask in ht.Keys)
                        {
                            TaskSchedule taskSchedule = (TaskSchedule)ht[singleTask];
                            //循环查找计划任务
                            if (planTask.TaskGroupID == taskSchedule.TaskGroupId)
                            {
                                bolAdd = false;
                                // An existing entry for a group that has no in-use tasks left is
                                // disposed and removed, and the later add step is skipped because
                                // bolAdd is already false.
                                if (allPlanTasks.Count == 0)
                                {
                                    ((TaskSchedule)ht[singleTask]).Schedule.ScheduledTimer.Dispose();
                                    ht.Remove(taskSchedule.Id);
                                    break;
                                }
                                string strTaskIds = "";
                                foreach (PlanTaskDefine singleT in allPlanTasks)
                                {
                                    strTaskIds += singleT.ID + ",";
                                }
                                strTaskIds = strTaskIds.TrimEnd(new char[] { ',' });
                                ((TaskSchedule)ht[singleTask]).PlanTaskIds = strTaskIds;
                                DateTime DTnextInvokeTime = CommonMethod.GetNextRunTime(allPlanTasks[0].CycleType, allPlanTasks[0].TaskStartTime, allPlanTasks[0].CycleTypeSetInfo);
                                ((TaskSchedule)ht[singleTask]).Schedule.NextInvokeTime = DTnextInvokeTime;
                                break;
                            }
                        }
                        if (bolAdd)
                        {
                            // A group that had no entry gets one only if it has at least one
                            // in-use task, since the next run time and TaskGroupID are read from
                            // the first of them.
                            if (allPlanTasks.Count != 0)
                            {
                                string strTaskIds = "";
                                foreach (PlanTaskDefine singleT in allPlanTasks)
                                {
                                    strTaskIds += singleT.ID + ",";
                                }
                                strTaskIds = strTaskIds.TrimEnd(new char[] { ',' });
                                Schedule schedule = new Schedule();
                                schedule.NextInvokeTime = CommonMethod.GetNextRunTime(allPlanTasks[0].CycleType, allPlanTasks[0].TaskStartTime, allPlanTasks[0].CycleTypeSetInfo);
                                TaskSchedule taskSchedule = new TaskSchedule("ExecutingTask", schedule, allPlanTasks[0].TaskGroupID, strTaskIds);
                                lock (ht)
                                {
                                    if (!ht.Contains(taskSchedule.Id))
                                    {
                                        ht.Add(taskSchedule.Id, taskSchedule);
                                    }
                                }
                            }
                        }
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 添加失败重试到计划任务中
        /// </summary>
        /// <param name="taskIds">计划任务ID，多个任务id用‘,’隔开</param>
        /// <param name="retryCount">执行次数</param>
        public static void AddRetryTaskToHashtable(string taskIds, int retryCount)
        {
            // taskIds is a comma-separated list. Only the first id is used to load the retry
            // settings, but the whole list is stored on the retry entry.
            string[] arrTaskIds = taskIds.Split(',');
            int taskId = int.Parse(arrTaskIds[0]);
            ITaskSettingController iTaskSettingController = ManagerFactory.NewInstance().getRuntimeController();
            PlanTaskDefine planTask = iTaskSettingController.GetPlanTaskById(taskId);

            //开启重试
            if (planTask != null && planTask.IsRetry == (int)YesOrNo.Yes)
            {
                //计算下次运行时间
                DateTime DTNextInvokeTime = DateTime.Now.AddSeconds(planTask.RetryTime);
                Schedule schedule = new Schedule();
                schedule.NextInvokeTime = DTNextInvokeTime;
                TaskSchedule taskSchedule = new TaskSchedule("RetryTask", schedule, planTask.TaskGroupID, taskIds, retryCount, planTask.RetryTime);
                lock (CaltaFen.ROL.TaskSetting.ThreadManager.RetryPlanTaskHashtable)
                {
                    // An existing retry entry with the same Id is left in place. Nothing is added
                    // when the task is missing or IsRetry is not Yes.
                    if (!CaltaFen.ROL.TaskSetting.ThreadManager.RetryPlanTaskHashtable.Contains(taskSchedule.Id))
                    {
                        CaltaFen.ROL.TaskSetting.ThreadManager.RetryPlanTaskHashtable.Add(taskSchedule.Id, taskSchedule);
                    }
                }
            }
        }

        /// <summary>
        /// 将日志写入文件
        /// </summary>
        /// <param name="logInfo"></param>
        public static void WriteLogToFile(string logInfo)
        {
            // Log files go to a "/Modules/TaskSetting/Log/" folder under the settings engine's
            // root path, and the folder is created when it does not exist.
            string filePath = SettingsEngine.Current.RootPath;
            filePath += "/Modules/TaskSetting/Log/";
            if (!Directory.Exists(filePath))
            {
                Directory.CreateDirectory(filePath);
            }
            // A new file starts each day: today's date formatted as yyyy-MM-dd, followed by "
            // ExceptionLog.txt".
            string fileName = filePath + DateTime.Now.Date.ToString("yyyy-MM-dd") + " ExceptionLog.txt";
            if (!File.Exists(fileName))
            {
                // The empty file is created and closed at once, so the append stream below opens
                // an existing file.
                FileStream filestr = File.Create(fileName);
                filestr.Close();
                filestr.Dispose();
            }
            lock (LockFlag)
            {
                using (FileStream LogFile = new FileStream(fileName, FileMode.Append))
                {
                    // Text is written with Encoding.Default, the encoding the platform treats as
                    // its default.
                    using (StreamWriter streamWriteObj = new StreamWriter(LogFile, Encoding.Default))
                    {
                        // Writes a separator of 50 full-width dashes with the current time
                        // inserted after the 25th dash, followed by the log text between blank
                        // lines.
                        for (int i = 0; i < 50; i++)
                        {
                            streamWriteObj.Write("－");
                            if (i == 24)
                            {
                                streamWriteObj.Write(DateTime.Now.ToString());
                            }
                        }
                        streamWriteObj.WriteLine("");//写一行空行
                        streamWriteObj.WriteLine(logInfo);
                        streamWriteObj.WriteLine("");//写一行空行
                    }
                }
            }
        }

        /// <summary>
        /// 更新计划任务哈希表
        /// </summary>
        public static void UpdatePlanTaskHashtable()
        {
            // For each table entry, reloads the task named by the first id in its PlanTaskIds and
            // recomputes the next run time from it. In sequential groups that first task's cycle
            // therefore drives the whole group.
            ITaskSettingController iTaskSettingController = ManagerFactory.NewInstance().getRuntimeController();
            //循环执行计划任务
            foreach (object task in CaltaFen.ROL.TaskSetting.ThreadManager.PlanTaskHashtable.Values)
            {
                // Each entry is expected to hold at least one numeric id, since int.Parse runs on
                // the first element after the split.
                PlanTaskDefine taskPlan = iTaskSettingController.GetPlanTaskById(int.Parse(((TaskSchedule)task).PlanTaskIds.Split(',')[0]));
                //计算下次运行时间       
                DateTime DTNextInvokeTime = CommonMethod.GetNextRunTime(taskPlan.CycleType, taskPlan.TaskStartTime, taskPlan.CycleTypeSetInfo);
                //判断是否停止运行
                if (taskPlan.CycleType != "一次性运行" && DTNextInvokeTime > taskPlan.TaskStopTime)
                {
                    DTNextInvokeTime = DateTime.MinValue;
                }
                else if (taskPlan.CycleType == "一次性运行" && DTNextInvokeTime < DateTime.Now)
                {//判断是否已经过了一次性运行时间
                    DTNextInvokeTime = DateTime.MinValue;
                }
                //重新设置下次运行时间
                ((TaskSchedule)task).Schedule.NextInvokeTime = DTNextInvokeTime;
            }
        }
    }
}
