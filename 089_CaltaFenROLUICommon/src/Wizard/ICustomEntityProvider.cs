/*
 * Step provider tied to CustomEntityProvider that adds EntityKeys, a string array whose getter
 * script returns OnGetEntitySelectKeys().
 */
using CaltaFen.ROL.UI.Controls;
using System.Web.UI;
using CaltaFen.Csweb.Base;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.UI.Common.Wizard
{
    [ModelProvider(typeof(CustomEntityProvider))]
    public interface ICustomEntityProvider : IStepProvider , IWebFormProvider
    {
    #region 属性
        [ModelScriptGetter("return this.OnGetEntitySelectKeys();")]
        string[] EntityKeys { get; }
    #endregion 属性
    }
}
