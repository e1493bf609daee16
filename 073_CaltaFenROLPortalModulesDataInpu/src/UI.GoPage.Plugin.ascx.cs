/*
 * User control for the go-to-page plugin, which declares DataInuptGoPageModel through UsingModels.
 * On every load it resolves the plugin folder to an application URL stored in CurPath.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.DataInput.Plugin;
using CaltaFen.ROL.UI.DataInput.Plugin.MSG;

namespace CaltaFen.ROL.Portal.Modules.DataInput.Plugin
{
    [UsingModels(typeof(DataInuptGoPageModel))]
    public class DataInuptGoPage : CaltaFen.ROL.UI.Model.ModelUserControl
    {
        protected string CurPath { get; set; }

        protected void Page_Load(object sender, EventArgs e) {
            CurPath = ResolveUrl("~/Modules/DataInput/UI.DataInput.Plugin/GoPage");
        }
    }
}
