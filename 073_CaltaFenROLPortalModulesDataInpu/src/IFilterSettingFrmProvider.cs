/*
 * Declares the filter settings form's provider interface. InputValue, RegionId, FieldType and
 * TaskId are read from the client object's options, and SortField maps names to integers.
 */
using System.Collections.Generic;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [ModelProvider(typeof(FilterSettingFrmProvider))]
    public interface IFilterSettingFrmProvider : IWebFormProvider
    {
        [ModelScriptGetter("return this.options['InputValue'];")]
        string InputValue { get; }

        /// <summary>
        /// The getter script covers reads only, and the set accessor has no script attribute.
        /// </summary>
        [ModelScriptGetter("return this.options['RegionId'];")]
        int RegionId { get; set; }

        [ModelScriptGetter("return this.options['FieldType'];")]
        string FieldType { get; set; }

        [ModelScriptGetter("return this.options['TaskId'];")]
        int TaskId { get; set; }

        Dictionary<string, int> SortField { get; set; }
    }
}
