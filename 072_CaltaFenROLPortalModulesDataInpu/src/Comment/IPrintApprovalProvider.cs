/*
 * Describes the state a print-approval web form keeps: task id, period, entity key and whether a
 * postback has occurred. The ModelProvider attribute names PrintApprovalProvider for it.
 */
using CaltaFen.ROL.UI.Model.Common;
using Portal.API;
using System.Data;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI2;
using CaltaFen.ROL.UI.Controls;
namespace CaltaFen.ROL.Portal.Modules.DataInput.FmlPlugin.Comment
{
    [ModelProvider(typeof(PrintApprovalProvider))]
    public interface IPrintApprovalProvider : IWebFormProvider
    {
        int TaskId { get; set; }
        string Period { get; set; }
        string EntityKey { get; set; }
        bool HadPostBack { get; set; }
    }
}
