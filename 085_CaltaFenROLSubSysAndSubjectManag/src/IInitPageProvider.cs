/*
 * Declares the page model for the start page. The selected province is read from client script,
 * the province list is pushed to it, and DefaultTask is a plain server-side value.
 */
using System;

using CaltaFen.Framework.Data.Linq;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Actions;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    [ModelProvider(typeof(InitPageProvider))]
    public interface IInitPageProvider : IWebFormProvider
    {
        /// <summary>
        /// The script runs onBindProvinceItems only when a non-empty value is assigned.
        /// </summary>
        [ModelScriptSetter("if(value) this.onBindProvinceItems(value);")]
        String BindProvinceItems { set; }

        [ModelScriptGetter("return this.onGetSelectedProvince();")]
        String GetSelectedProvince { get; }

        String DefaultTask { get; set; }
    }
}
