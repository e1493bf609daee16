/*
 * Timer provider tied to WizardTimerProvider that keeps two values on the client. Guid goes
 * through saveData and loadData, and TimeInterval through saveTimeInterval and loadTimeInterval. A
 * zero TimeInterval fails the if(value) guard, so it is never saved.
 */
using System;
using CaltaFen.ROL.UI.Controls;
using System.Web.UI;
using CaltaFen.Csweb.Base;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    [ModelProvider(typeof(WizardTimerProvider))]
    public interface IWizardTimerProvider : ITimerProvider 
    {
    #region 属性
        [ModelScriptSetter("if(value) this.saveData(value);")]
        [ModelScriptGetter("return this.loadData();")]
        string Guid { get; set; }
        [ModelScriptGetter("return this.loadTimeInterval();")]
        [ModelScriptSetter("if(value) this.saveTimeInterval(value);")]
        int TimeInterval { get; set; }
    #endregion 属性
    }
}
