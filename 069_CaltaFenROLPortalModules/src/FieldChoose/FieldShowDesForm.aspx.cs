/*
 * Code-behind for the form that shows a chosen field expression's description. Every load resolves
 * the stylesheet folder, the script folder and the FieldShowDesForm.js path for the markup. The
 * hosting page sets Domain.
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;

namespace CaltaFen.ROL.Portal.Modules.FieldChoose
{
    /// <summary>
    /// 展示表达式窗体
    /// </summary>
    [UsingModels(typeof(FieldTableShowForm))]
    public class FieldShowDesForm : ModelUserControl
    {
        public string BaseCssUrl { get; set; }

        public string BaseJsUrl { get; set; }

        public string ShowDesJsUrl { get; set; }

        /// <summary>
        /// 各方分析域
        /// </summary>
        public string Domain { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            BaseCssUrl = ResolveUrl("~/App_Themes/Default/Field/");
            BaseJsUrl = ResolveUrl("~/Modules/Common/FieldChoose/js/");
            ShowDesJsUrl = ResolveUrl("~/Modules/Common/FieldChoose/js/FieldShowDesForm.js");
        }
    }
}
