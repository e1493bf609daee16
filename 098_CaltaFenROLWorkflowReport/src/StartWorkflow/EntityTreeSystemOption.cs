/*
 * Provides entity-tree settings read through `SystemOptionManager`: a global month start day, a
 * period view mode and a per-task period offset. It uses them to derive a default period key from
 * a date. `GetDefaultPeriod` first moves the date back one month for month, season and year types
 * when its day is not past `MonthStartDay`. It then computes the period index within the year for
 * the period type and builds a `PeriodWrapper` key. `TransToInputPeriod` finally steps that key by
 * the task's `PeriodOffset`.
 */
using System;
using CaltaFen.ROL.SystemOption;

namespace CaltaFen.ROL.SystemOption
{
    public partial class EntityTreeSystemOption
    {
        /// <summary>
        /// Option group shared by all three settings; each lookup passes it along with the option
        /// name.
        /// </summary>
        private const string GroupName = "实体管理";
        private const string EntityTree_MonthStartDay = "EntityTree_MonthStartDay";
        public const string EntityTree_PeriodViewMode_LastDate = "LastDate";
        public const string EntityTree_PeriodViewMode_RememberLast = "RememberLast";
        private const string EntityTree_PeriodViewMode = "EntityTree_PeriodViewMode";
        private const string EntityTree_PeriodOffset = "EntityTree_PeriodOffset";
        /// <summary>
        /// Used as the extra key when reading `PeriodOffset`, which makes that offset per task.
        /// </summary>
        private int _taskId;

        public EntityTreeSystemOption(int taskId)
        {
            _taskId = taskId;
        }

        /// <summary>
        /// Read from the option store on each access, with no caching here; static, so it applies
        /// to every task.
        /// </summary>
        [SystemOption(EntityTree_MonthStartDay, "月开始日", GroupName, 0, 1)]
        public static int MonthStartDay
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>(EntityTree_MonthStartDay, GroupName); }
        }



        /// <summary>
        /// List items use the `value|caption` form, pairing each mode constant with its caption.
        /// </summary>
        [SystemOption(EntityTree_PeriodViewMode, "时期选中模式", GroupName, EntityTree_PeriodViewMode_LastDate, 2, ListItems = new string[] { EntityTree_PeriodViewMode_LastDate + "|最近时期", EntityTree_PeriodViewMode_RememberLast + "|记忆最近选择" })]
        public static string PeriodViewMode
        {
            get { return SystemOptionManager.GetSystemOptionValue<string>(EntityTree_PeriodViewMode, GroupName); }
        }

        /// <summary>
        /// Unlike the static options, this read is scoped by the instance's task id string.
        /// </summary>
        [SystemOption(EntityTree_PeriodOffset, "时期偏移量", GroupName, 0, 3, true, false)]
        public int PeriodOffset
        {
            get { return SystemOptionManager.GetSystemOptionValue<int>(EntityTree_PeriodOffset, GroupName, _taskId.ToString()); }
        }

        /// <summary>
        /// 根据原默认时期查询默认时期
        /// </summary>
        public static string GetDefaultPeriod(int type, string taskId, DateTime time)
        {
            if (type == com.miletra.period.PeriodType.MONTH || type == com.miletra.period.PeriodType.SEASON || type == com.miletra.period.PeriodType.YEAR)
            {
                if (time.Day <= MonthStartDay)
                {
                    time = time.AddMonths(-1);
                }
            }

            // Period types not handled by the switch keep index 1.
            var i = 1;
            switch (type)
            {
                case com.miletra.period.PeriodType.YEAR:
                    i = 0;
                    break;
                case com.miletra.period.PeriodType.HALF_YEAR:
                    // Months 1 to 6 give half 1, and from July on half 2.
                    i = time.Month <= 6 ? 1 : 2;
                    break;
                case com.miletra.period.PeriodType.SEASON:
                    // Month 5 gives ceil(5/3.0) = 2.
                    i = (int)Math.Ceiling(time.Month / 3.0);
                    break;
                case com.miletra.period.PeriodType.MONTH:
                    i = time.Month;
                    break;
                case com.miletra.period.PeriodType.TENDAY:
                    // Day 25 of the year becomes ten-day period 3; days after 360 stay in period 36.
                    i = Math.Min((int)Math.Ceiling(time.DayOfYear / 10.0), 36);
                    break;
                case com.miletra.period.PeriodType.DAY:
                    i = time.DayOfYear;
                    break;
                case com.miletra.period.PeriodType.WEEK:
                    // Day 15 gives ceil(15/7.0) = 3; there is no cap, so day 365 gives 53.
                    i = (int)Math.Ceiling(time.DayOfYear / 7.0);
                    break;
            }


            string periodString = new com.miletra.period.PeriodWrapper(time.Year,
                                                  type, i).ToString();
            return TransToInputPeriod(periodString, taskId);
        }

        /// <summary>
        /// Parses the key and moves it by `PeriodOffset` steps: forward when positive, backward
        /// when negative, unchanged at zero. Year keys move by whole years; other keys move by one
        /// period per step. `taskId` must parse as an int or `int.Parse` throws.
        /// </summary>
        public static string TransToInputPeriod(string periodKeyData, string taskId)
        {
            com.miletra.period.PeriodWrapper periodWrapper =
                new com.miletra.period.PeriodWrapper(periodKeyData);
            EntityTreeSystemOption entityTreeSystemOption = new EntityTreeSystemOption(int.Parse(taskId));
            if (entityTreeSystemOption.PeriodOffset > 0)
            {
                // The loop condition reads `PeriodOffset` from the option store again on every
                // iteration.
                for (int j = 0; j < entityTreeSystemOption.PeriodOffset; j++)
                {
                    if (periodWrapper.Type == com.miletra.period.PeriodType.YEAR)
                    {
                        periodWrapper.nextYear();
                    }
                    else
                    {
                        periodWrapper.nextPeriod();
                    }
                }
            }
            else if (entityTreeSystemOption.PeriodOffset < 0)
            {
                for (int j = 0; j < -entityTreeSystemOption.PeriodOffset; j++)
                {
                    if (periodWrapper.Type == com.miletra.period.PeriodType.YEAR)
                    {
                        periodWrapper.priorYear();
                    }
                    else
                    {
                        periodWrapper.priorPeriod();
                    }
                }
            }
            return periodWrapper.ToString();
        }
    }
}
