/*
 * Holds column names and lengths for period tables. It builds their default table names and the
 * sequence of period codes and titles for a span of years. Both methods rely on the period type
 * limits, per-type bounds and the code mapping in PeriodConsts.
 */
using System;
using System.Collections.Generic;
using CaltaFen.Library;
using com.miletra.period;

namespace CaltaFen.ROL.Definitions.Common
{
    /// <summary>
    /// 时期表相关常量
    /// </summary>
    public class PeriodTableConst
    {
        /// <summary>
        /// 时期代码字段
        /// </summary>
        public static string StrFdCode = "SQCODE";

        /// <summary>
        /// 时期显示名字段
        /// </summary>
        public static string StrFdTitle = "SQTITLE";

        /// <summary>
        /// 时期代码字段长度
        /// </summary>
        public static int LenFdCode = 9;

        /// <summary>
        /// 时期显示名字段长度
        /// </summary>
        public static int LenFdTitle = 255;

        /// <summary>
        /// 根据时期类型与表名头获得默认时期表个格式化后的表名
        /// </summary>
        /// <param name="TablePre">时期表名头</param>
        /// <param name="periodType">时期类型</param>
        /// <returns>格式化后的表名</returns>
        public static string GetDefPeriodTableName(string TablePre, int periodType)
        {
            //检查periodtype是否在预定范围内
            if (periodType < PeriodConsts.PERIOD_TYPE_MIN || periodType > PeriodConsts.PERIOD_TYPE_MAX)
            {
                // Types outside PERIOD_TYPE_MIN..PERIOD_TYPE_MAX are rejected here, before
                // typeToCode is ever called.
                throw new Exception("This peiod type is not supported");
            }


            return TablePre + "_SQ" + PeriodConsts.typeToCode (periodType );
        }

        /// <summary>
        /// 根据始末年度生成连续的时期值
        /// </summary>
        /// <param name="beginYear">开始年份</param>
        /// <param name="endYear">结束年份</param>
        /// <param name="periodType">时期类型</param>
        /// <param name="titleList">返回具体标题值的列表</param>
        /// <returns>时期值列表</returns>
        public static List<String> GetPeriodValues(int beginYear, int endYear, int periodType, out List<String> titleList)
        {
            List<String> codeList=new List<String>();
            
            // titleList is filled in step with codeList, so index k of both lists describes the
            // same period.
            titleList = new List < string > ();

            //获得该时期类型年内个高级时期个数
            int hightBound = PeriodConsts.PERIOD_TYPE_HIGH_BOUNDs[periodType];

            //依次生成始末年间的时期
            PeriodWrapper periodWrapper = new PeriodWrapper(beginYear, periodType, 1);

            // If beginYear is after endYear, both lists come back empty; otherwise the loop ends
            // only when nextPeriod moves Year past endYear.
            while (periodWrapper.Year <= endYear)
            {
                codeList.Add(periodWrapper.ToString());
                titleList.Add(periodWrapper.toTitleString());


                // One period is added before this loop and hightBound - 1 inside it, so a bound of
                // 4 adds four codes per year. The nextPeriod after the loop then moves past the
                // last one added.
                for (int i = 1; i < hightBound; i++)
                {
                    periodWrapper.nextPeriod();
                    codeList.Add(periodWrapper.ToString());
                    titleList.Add(periodWrapper.toTitleString());
                }
                periodWrapper.nextPeriod();
            }

            return codeList;
        }
    }

  
}
