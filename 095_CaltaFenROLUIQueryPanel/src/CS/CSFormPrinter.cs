/*
 * Declares a printer class that adds no members of its own. Its behaviour comes entirely from the
 * inherited Printer base, so any members CSIFormPrinter requires must be supplied by that base
 * class.
 */
using CaltaFen.ROL.UI.Controls.New;
using System.Web;
using CaltaFen.ROL.UI.Plugin;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.BLL;
using CaltaFen.Nep;
using CaltaFen.ROL.FmlRun;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Core;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.Query;
using CaltaFen.ROL.Query.DataAccess.Caliber.Data;
using CaltaFen.ROL.Query.DataAccess.Cache;
namespace CaltaFen.ROL.UI.QueryPanel.CS
{
    public class CSFormPrinter : CaltaFen.ROL.UI.Controls.Printer, CSIFormPrinter
    {
    }
}
