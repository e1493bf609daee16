/*
 * Declares two provider contracts for a searchable form tree. IFormTreeWithSearchFormProvider is
 * bound to FormTreeWithSearchProvider; it reads the task, initial form, choice mode, prefix and
 * tree query, and writes back the chosen forms and a close-window flag. IMyTreeProvider is bound
 * to MyTreeProvider and adds Prefix and Tag to the multi-choice tree and self-event contracts.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Portal.API;
using Portal.API.UserControl;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Common;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Model.Providers;
using CaltaFen.ROL.UI.Common.FormSelect;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Application.UserFormulaManageControl.Model;
using CaltaFen.ROL.UI.Application.UserFormulaManageControl.Providers;
using CaltaFen.ROL.FmlRun.UserFormulaManager;
using CaltaFen.ROL.UI.MultiChoiceTree.Model;
using CaltaFen.ROL.UI.Model.Service;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Controls;

namespace CaltaFen.ROL.Portal.Modules.Common.FormSelect
{
    [ModelProvider(typeof(FormTreeWithSearchProvider))]
    public interface IFormTreeWithSearchFormProvider : IWebFormProvider
    {
        int TaskId { get; }
        string InitFormGuid { get; }
        /// <summary>
        /// Write-only and typed as one string, unlike the FormClientInfo array that the
        /// multi-select picker's FormInfos uses.
        /// </summary>
        string FormInfos { set; }
        bool CloseWindow { set; }
        bool IsMultipleChoice { get; }
        string Prefix { get; }
        string TreeQueryStr { get; }

    }
    [ModelProvider(typeof(MyTreeProvider))]
    public interface IMyTreeProvider : IMultiTreeProvider, CaltaFen.ROL.UI.MultiChoiceTree.ISelfEventProvider
    {
        string Prefix { get; }
        string Tag { get; }
    }
}
