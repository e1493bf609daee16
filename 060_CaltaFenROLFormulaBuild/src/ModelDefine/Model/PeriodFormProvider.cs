/*
 * Holds the period form's settings as string properties read and written through
 * IPeriodFormProvider on top of WebFromProvider; it only stores values and has no logic of its
 * own.
 */
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    public class PeriodFormProvider : WebFromProvider, IPeriodFormProvider
    {
        #region IPeriodFormProvider 成员

        public string AddUnit
        {
            get;
            set;
        }

        public string YearMode
        {
            get;
            set;
        }

        public string txtYearPeriod
        {
            get;
            set;
        }

        public string MonthMode
        {
            get;
            set;
        }

        public string txtMonthPeriod
        {
            get;
            set;
        }

        public string UnitSelect
        {
            get;
            set;
        }

        #endregion
    }
}
