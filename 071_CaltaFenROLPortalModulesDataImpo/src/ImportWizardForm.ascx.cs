/*
 * Code-behind for the import wizard control; it declares the period-task and entity-tree div
 * fields used by its markup, and Page_Load does nothing.
 */
using System;
using System.Web.UI;
using Portal.API;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Common.Encode;
using CaltaFen.ROL.UI.Controls;
using System.Web;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.DataTransfer.DataImportExport.Until;
using ModelDefineCheck = CaltaFen.ROL.ModelDefine.CheckCal;


namespace CaltaFen.ROL.Portal.Modules.DataImportExport
{
    public partial class ImportWizardForm : ModelUserControl
    {
        protected System.Web.UI.HtmlControls.HtmlGenericControl periodTaskDiv;
        protected System.Web.UI.HtmlControls.HtmlGenericControl entitytreeDiv;
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
