/*
 * Declares the values the subsystem dialog exchanges with its page: owning province and form,
 * code, title, and the business mode, which is read through the onGetBusinessModel script.
 */
using System;

using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.SubSysAndSubjectManager
{
    [ModelProvider(typeof(SubSystemProvider))]
    public interface ISubSystemProvider : IWebFormProvider
    {
        String OwnProvince { get; set; }

        String OwnForm { get; set; }

        String SubSysCode { get; set; }

        String SubSysTitle { get; set; }

        [ModelScriptGetter("return this.onGetBusinessModel();")]
        Int32 GetBusinessModel { get; }
    }
}
