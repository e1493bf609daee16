/*
 * Holds only a protected WebFormControl field, WebFormControl1, and defines no methods.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.Controls.View;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    public class SetInsertNum
    {
        protected WebFormControl WebFormControl1;
    }
}
