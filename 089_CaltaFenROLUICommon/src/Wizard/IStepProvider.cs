/*
 * Base provider for a single wizard step, tied to StepProvider and extended by
 * ICustomEntityProvider. StepNum and OtherInfo are read through getter scripts, while ReloadCtrl
 * and AlertMessage are pushed to the client. Their if(value) guards skip the call when the value
 * is null or empty.
 */
using CaltaFen.ROL.UI.Controls;
using System.Web.UI;
using CaltaFen.Csweb.Base;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    [ModelProvider(typeof(StepProvider))]
    public interface IStepProvider : IWebFormProvider
    {
    #region 属性
        [ModelScriptGetter("return this.OnGetStepNum();")]
        int StepNum { get; }

        [ModelScriptSetter("if(value) this.OnReloadCtr(value);")]
        string ReloadCtrl { set; }

        [ModelScriptGetter("return this.OnGetOtherInfo();")]
        string OtherInfo { get; }

        [ModelScriptSetter("if(value) this.OnWarning(value);")]
        string AlertMessage { set; }
    #endregion 属性
    }
}
