/*
 * Code-behind for the field-choose confirm button control. Each load resolves the script and
 * stylesheet folders into BaseUrl and BaseCssUrl for the markup, while FieldChooseCtrl assigns
 * Domain.
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;

namespace CaltaFen.ROL.Portal.Modules.FieldChoose
{
    /// <summary>
    /// 统计字段确定按钮
    /// </summary>
    [UsingModels(typeof(ROL.FormulaBuild.ModelDefine.Model.FieldBtnWebForm))]
    public class FieldBtnWebForm : ModelUserControl
    {
        /// <summary>
        /// 基础Url
        /// </summary>
        public string BaseUrl { get; set; }
        /// <summary>
        /// 基础Css Url
        /// </summary>
        public string BaseCssUrl { get; set; }

        /// <summary>
        /// 共享域
        /// </summary>
        public string Domain { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on postbacks too, since these auto-properties are not kept in view state.
            BaseUrl = ResolveUrl("~/Modules/Common/FieldChoose/js/");
            BaseCssUrl = ResolveUrl("~/App_Themes/Default/Field/");
        }
    }
}
