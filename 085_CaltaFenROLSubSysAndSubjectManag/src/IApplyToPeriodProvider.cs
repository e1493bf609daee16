/*
 * Declares the page model for the apply-to-period dialog; the ModelProvider attribute binds it to
 * ApplyToPeriodProvider, and GetPeriodItems is read from the page's onGetPeriod script.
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
    [ModelProvider(typeof(ApplyToPeriodProvider))]
    public interface IApplyToPeriodProvider : IWebFormProvider
    {
        [ModelScriptGetter("return this.onGetPeriod();")]
        String[] GetPeriodItems { get; }
    }
}
