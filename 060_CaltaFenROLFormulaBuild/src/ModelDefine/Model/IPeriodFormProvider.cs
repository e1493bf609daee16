/*
 * Declares the period form model implemented by PeriodFormProvider: one scripted unit setter plus
 * plain year, month and unit values.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.FormulaBuild.ModelDefine.Model
{
    /// <summary>
    /// 数据模型接口类
    /// </summary> 
    [ModelProvider(typeof(PeriodFormProvider))]
    public interface IPeriodFormProvider : IWebFormProvider
    {
        /// <summary>
        /// An empty string is falsy, so it adds no items.
        /// </summary>
        [ModelScriptSetter("if(value) {this.onAddItems(value);}")]
        string AddUnit { get; set; }

        string YearMode { get; set; }
        string txtYearPeriod { get; set; }
        string MonthMode { get; set; }
        string txtMonthPeriod { get; set; }

        string UnitSelect { get; set; }
    }
}//endnamespace
