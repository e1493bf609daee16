/*
 * Code-behind for a user control bound to the ShowStyleWebForm model; it only exposes a settable
 * DomainId string and does nothing on load.
 */
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Types;
using CaltaFen.ROL.UI.Model;
using System;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
namespace CaltaFen.ROL.Portal.Modules.FormulaBuild
{
    [UsingModels(typeof(ShowStyleWebForm))]
    public partial class ShowDesStyleWebForm : ModelUserControl
    {
        public string DomainId
        {
            get;
            set;
        }

        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
