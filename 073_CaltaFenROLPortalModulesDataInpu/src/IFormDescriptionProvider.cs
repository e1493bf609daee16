/*
 * Declares the form description control's provider interface, which the ModelProvider attribute
 * binds to FormDescriptionProvider. It has a single readable and writable description string and
 * no custom script getter or setter.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.Gather;
using CaltaFen.ROL.UI.Controls.Grid;




namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [ModelProvider(typeof(FormDescriptionProvider))]
    public interface IFormDescriptionProvider : IWebFormProvider
    {
       
       string FormDesc { get; set; }
    }
}
