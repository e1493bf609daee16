/*
 * Decides whether a task period's data may still be uploaded, using a table of deadline days per
 * period type parsed from system options. One shared instance loads the on/off switch and the
 * table when it is created. UploadDeadlineOptionChangeListener refreshes either part when the
 * matching option in the upload data group changes. A deadline is the period's end date from the
 * task definition plus the days configured for its period type. When the switch is off or the type
 * has no entry, uploading is allowed.
 */
using System;
using System.Collections.Generic;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.SystemOption;
using CaltaFen.ROL.StaticNames;
using CaltaFen.ROL.DataAccess;
using com.miletra.period;
    
namespace CaltaFen.ROL.DataState
{
    /// <summary>
    /// 上报截止时间判定
    /// </summary>
    public class UpLoadDeadlineJudger
    {

        #region 单例

        private static UpLoadDeadlineJudger _default;
        /// <summary>
        /// 判定器缺省实例
        /// </summary>
        public static UpLoadDeadlineJudger Instance
        {
            // Built on first access, which is when the options are first read.
            get
            {
                if (_default == null)
                {
                    _default = new UpLoadDeadlineJudger();
                }
                return _default;
            }
        }

        #endregion

        private UpLoadDeadlineJudger()
        {
            _userDeadlineOption = false;
            _deadlineDays = new Dictionary<int, int>();

            // Loads the switch and the table right away, so the first CanUpload call already sees
            // the configured deadlines.
            UpdateDeadlineOptions();
        }

        #region 数据

        private bool _userDeadlineOption;
        private Dictionary<int, int> _deadlineDays;

        #endregion

        #region 方法


        /// <summary>
        /// 是否启用上报截止时间的可选项变更后刷新判定器缓存
        /// </summary>
        public void UpdateDeadlineClock()
        {
            // Refreshes only the switch; the days table stays as last parsed.
            _userDeadlineOption = DataOptions.UserUploadDeadline;
        }

        /// <summary>
        /// 上报截止时间可选项变更后刷新判定器缓存
        /// </summary>
        public void UpdateDeadlineOptions()
        {
            try
            {
                _userDeadlineOption = DataOptions.UserUploadDeadline;
                if (_deadlineDays == null)
                {
                    _deadlineDays = new Dictionary<int, int>();
                }
                else
                {
                    // Clears rather than replaces the table, so entries from an earlier option
                    // value never linger. If reading or splitting the option then fails, the outer
                    // catch leaves the table empty.
                    _deadlineDays.Clear();
                }
                String parameter= DataOptions.UploadDeadline;
                // The option text is a list of entries separated by commas or semicolons, each a
                // one-letter period code, a colon and a day count; e.g. the entry "X:10" maps the
                // period type of code X to 10 days.
                String[] partArr1 = parameter.Split(new char[] { ',',';' });
                foreach(String part1 in partArr1)
                {
                    try
                    {
                        String[] partArr2 = part1.Split(new char[] { ':' });
                        // An entry without exactly one colon, or with a code longer than one
                        // character, is skipped. The code letter is upper-cased before the type
                        // lookup. A non-numeric count or a repeated period type throws, and the
                        // inner catch drops just that entry, so the first occurrence wins.
                        if (partArr2.Length == 2 && partArr2[0].Length==1)
                        {
                            int PeriodType = PeriodConsts.codeToType((int)Char.ToUpper(partArr2[0].ToCharArray()[0]));
                            int PeriodSufix = Convert.ToInt32(partArr2[1]);

                            _deadlineDays.Add(PeriodType, PeriodSufix);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }


            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 判断是否在截止时间后上报数据
        /// </summary>
        /// <param name="taskId">任务标识</param>
        /// <param name="period">时期标识</param>
        /// <returns></returns>
        public bool CanUpload(int taskId,string period)
        {
            if(!_userDeadlineOption){
                return true;
            }
            // Fetched before the table lookup, so the period definition is read even when its type
            // has no deadline.
            DateTime periodEndDate = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period).EndDate;
            PeriodWrapper CurPeriod=new PeriodWrapper();
            CurPeriod.parseString(period);
            int PeriodSufix = 0;
            if (_deadlineDays.TryGetValue(CurPeriod.Type, out PeriodSufix))
            {
                // Allows uploads until end date plus days, inclusive; e.g. an end date of day 31
                // at 00:00 with 5 days allows uploads until day 5 of the next month at 00:00,
                // while a negative count sets the deadline before the end date.
                return (periodEndDate.AddDays(PeriodSufix).CompareTo(DateTime.Now) >= 0);
            }

            return true;
        }

        /// <summary>
        /// 得到指定期限终止的截止日期
        /// </summary>
        /// <param name="taskId">任务标识</param>
        /// <param name="period">时期标识</param>
        /// <param name="deadLineDate">截至日期</param>
        /// <returns>是否设置了截至日期</returns>
        public bool TryGetDeadLineDate(int taskId, string period, out DateTime deadLineDate)
        {
            // MaxValue is the out value whenever false is returned, matching the unlimited upload
            // that CanUpload allows in those cases.
            deadLineDate = DateTime.MaxValue;
            if (_userDeadlineOption)
            {
                DateTime periodEndDate = ViewDefinitionsManagerFactory.NewInstance().GetRuntimeViewController().GetTaskPeriodDurDefine(taskId, period).EndDate;
                PeriodWrapper CurPeriod = new PeriodWrapper();
                CurPeriod.parseString(period);
                int PeriodSufix = 0;
                if (_deadlineDays.TryGetValue(CurPeriod.Type, out PeriodSufix))
                {
                    deadLineDate = periodEndDate.AddDays(PeriodSufix);
                    return true;
                }

            }
            return false;
        }
        #endregion


    }

    /// <summary>
    /// 上报截止时间可选项响应者
    /// </summary>
    public class UploadDeadlineOptionChangeListener : ISetSystemOptionCallBack
    {
        public void SetSystemOptionCallBack(string code, string group, object value)
        {
            // Reacts only to the two deadline codes in the upload data group; all other options
            // are ignored.
            if (group.Equals("数据" + StaticName.Upload)){
                if (code.Equals("UserUploadDeadline"))
                {
                    UpLoadDeadlineJudger.Instance.UpdateDeadlineClock();
                }
                else if (code.Equals("UploadDeadline"))
                {
                    UpLoadDeadlineJudger.Instance.UpdateDeadlineOptions();
                }
            }
        }
    }
}
