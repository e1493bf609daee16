/*
 * Code-behind for the SetInsertCount user control. Its Page_Load handler is empty, so it adds
 * nothing beyond UserControl.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    public class SetInsertCount : System.Web.UI.UserControl
    {
        protected void Page_Load(object sender, EventArgs e)
        {
           
        }

      
    }
}
