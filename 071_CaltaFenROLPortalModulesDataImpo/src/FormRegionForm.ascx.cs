/*
 * Code-behind for the form region control; it declares its WebFormControl field, and Page_Load
 * does nothing.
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

namespace CaltaFen.ROL.Portal.Modules.DataImportExport
{
    public partial class FormRegionForm : ModelUserControl
    {
        protected CaltaFen.ROL.UI.Controls.View.WebFormControl FormRegionForm1;
        protected void Page_Load(object sender, EventArgs e)
        {
        }
    }
}
