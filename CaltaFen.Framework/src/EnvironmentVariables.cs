using System;
using com.miletra.expression.common;
using com.miletra.expression.data;
using com.miletra.expression.var;
using com.miletra.period;

namespace CaltaFen.Framework
{
    /// <summary>
    /// The environment variables that formulas may name: the current unit, its title and the
    /// current period, and in month tasks the year, month and first and last date of the current
    /// period. Init* declares them (empty) in a variable manager, keeping a variable that is
    /// already there; BindPeriodValue fills the period ones from the master keys being computed.
    /// </summary>
    public static class EnvironmentVariables
    {
        /// <summary>当前单位（实体代码）</summary>
        public const string CurDw = "当前单位";

        /// <summary>当前时期（时期串，如 2024M0003）</summary>
        public const string CurSq = "当前时期";

        /// <summary>当前单位的名称</summary>
        public const string SYS_UNITTITLE = "SYS_UNITTITLE";

        /// <summary>当前时期所在的年</summary>
        public const string CurYear = "当前年";

        /// <summary>当前时期所在的月</summary>
        public const string CurMonth = "当前月";

        /// <summary>当前时期的第一天</summary>
        public const string PeriodBeginDate = "期初日期";

        /// <summary>当前时期的最后一天</summary>
        public const string PeriodEndDate = "期末日期";

        /// <summary>Declares the unit and period variables (empty) that every task has.</summary>
        public static void InitEmptyVariables(VariableManager variables)
        {
            Declare(variables, CurDw, DataType.STRING, "当前单位");
            Declare(variables, CurSq, DataType.STRING, "当前时期");
            Declare(variables, SYS_UNITTITLE, DataType.STRING, "当前单位名称");
        }

        /// <summary>Declares the date variables that only month tasks have.</summary>
        public static void InitMonthVariables(VariableManager variables)
        {
            Declare(variables, CurYear, DataType.INTEGER, "当前年");
            Declare(variables, CurMonth, DataType.INTEGER, "当前月");
            Declare(variables, PeriodBeginDate, DataType.DATE, "期初日期");
            Declare(variables, PeriodEndDate, DataType.DATE, "期末日期");
        }

        /// <summary>
        /// Sets the period variables that the manager declares from the first master key whose
        /// value is a period string; without one they stay as they are.
        /// </summary>
        public static void BindPeriodValue(VariableManager variables, INameValueProvider masterKeys)
        {
            if (variables == null || masterKeys == null)
            {
                return;
            }
            for (int i = 0; i < masterKeys.Count; i++)
            {
                string text = masterKeys[i] as string;
                PeriodWrapper period = TryParsePeriod(text);
                if (period == null)
                {
                    continue;
                }
                Set(variables, CurSq, text);
                Set(variables, CurYear, period.Year);
                Set(variables, CurMonth, period.GetFirstDate().Month);
                Set(variables, PeriodBeginDate, period.GetFirstDate());
                Set(variables, PeriodEndDate, period.GetLastestDate());
                return;
            }
        }

        private static PeriodWrapper TryParsePeriod(string text)
        {
            if (string.IsNullOrEmpty(text) || text.Length != 9 || !char.IsLetter(text[4]))
            {
                return null;
            }
            try
            {
                return new PeriodWrapper(text);
            }
            catch (FormatException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        private static void Declare(VariableManager variables, string name, int dataType, string title)
        {
            if (variables.find(name) == null)
            {
                variables.add(new Variable(name, dataType, title, false));
            }
        }

        private static void Set(VariableManager variables, string name, object value)
        {
            Variable variable = variables.find(name);
            if (variable != null)
            {
                variable.Value = value;
            }
        }
    }
}
