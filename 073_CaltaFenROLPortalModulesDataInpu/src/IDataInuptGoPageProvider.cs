/*
 * Declares the provider interface that DataInuptGoPageModel works through. It holds the requested
 * page and the page count as strings, with a write-only alert message.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Controls;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.BLL;
using CaltaFen.ROL.UI.Controls.Actions;
using CaltaFen.ROL.UI.Controls.Grid;
using CaltaFen.ROL.DataAccess;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;
using CaltaFen.ROL.Definitions;
using CaltaFen.ROL.UI.Model.Model;
using CaltaFen.ROL.UI.Common;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [ModelProvider(typeof(DataInuptGoPageProvider))]
    public interface IDataInuptGoPageProvider : IWebFormProvider
    {
        
        /// <summary>
        /// A truthy value opens a jAlert dialog with a fixed title, and null or an empty string
        /// shows nothing.
        /// </summary>
        [ModelScriptSetter("if(value){jAlert(value,'提示');}")]
        string AlertMessage { set; }


        string GoPage{ get; set; }

        string PageCount { get; set; }
    }
}
