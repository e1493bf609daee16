/*
 * Declares the provider contract for an entity formula dialog, bound to EntityFormulaProvider,
 * whose attributes tie properties to client script. Each setter calls its alert, formula or close
 * handler only when the value is truthy, and each getter reads from a client handler. TaskId and
 * IsOverWrite are read-only inputs, while PeriodInfo is write-only.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Portal.API;
using CaltaFen.ROL.Profile;
using CaltaFen.ROL.QueryImpl;
using CaltaFen.Framework.DOActiveX;
using CaltaFen.Framework.Common;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.Authority;
using CaltaFen.ROL.BLL;
using Portal.API.UserControl;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.SystemOption.Common;
using CaltaFen.ROL.SystemOption.Providers;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Providers;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Common.Navigate.Model;

namespace CaltaFen.ROL.Portal.Modules.Common.Mapping
{
    [ModelProvider(typeof(EntityFormulaProvider))]
    public interface IEntityFormulaProvider : IWebFormProvider
    {
        [ModelScriptSetter("if(value) this.AlertMsg(value);")]
        string AlertMessage { set; }
        /// <summary>
        /// Reading calls OnGetSchemeFormula and writing calls OnSetTaltalixSchemeFormula, so the
        /// formula moves both ways through two different client handlers.
        /// </summary>
        [ModelScriptGetter("return this.OnGetSchemeFormula();")]
        [ModelScriptSetter("if(value) this.OnSetTaltalixSchemeFormula(value);")]
        string TaltalixSchemeFormula { get; set; }
        int TaskId { get; }
        bool IsOverWrite { get; }
        [ModelScriptSetter("if(value) this.OnCloseWindow(value);")]
        string CloseWindow { set; }
        [ModelScriptGetter("return this.OnGetPeriod();")]
        string Period { get; }
        string PeriodInfo { set; }
    }
}
