/*
 * Contract for the field filter page model, implemented by FieldFilterProvider as named in its
 * attribute. It holds the selected task, period, data area, form key, chosen filter field codes
 * and a modified flag. Three write-only properties send values to the page, where their script
 * setters call a handler only when the value is truthy.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.BasicBizServices.FieldFilter
{
    [ModelProvider(typeof(FieldFilterProvider))]
    public interface IFieldFilterProvider : IWebFormProvider
    {
        int TaskId
        {
            get;
            set;
        }

        string Period
        {
            get;
            set;
        }

        string DataArea
        {
            get;
            set;
        }

        string FormKey
        {
            get;
            set;
        }

        /// <summary>
        /// Write-only; an empty or null option skips the page handler because of the if(value)
        /// guard.
        /// </summary>
        [ModelScriptSetter("if(value) this.onInitTaskOption(value);")]
        string TaskOption
        {
            set;
        }

        [ModelScriptSetter("if(value) this.onInitPeriodOption(value);")]
        string PeriodOption
        {
            set;
        }

        IList<string> FilterFields
        {
            get;
            set;
        }

        bool DataModified
        {
            get;
            set;
        }

        [ModelScriptSetter("if(value) this.onSetAlertInfo(value);")]
        string AlertInfo
        {
            set;
        }
    }
}
