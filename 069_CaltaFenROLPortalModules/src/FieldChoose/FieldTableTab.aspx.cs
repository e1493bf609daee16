/*
 * Code-behind for the tab strip that shows field groups. Each load resolves the field stylesheet
 * and script folders into properties for the markup, and a parent control fills Domain.
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;

namespace CaltaFen.ROL.Portal.Modules.FieldChoose
{
    /// <summary>
    /// 显示分组的Tab页
    /// </summary>
    [UsingModels(typeof(FieldTableItemTab),
        typeof(FieldTableGroupTab),
        typeof(ROL.FormulaBuild.ModelDefine.Model.FieldChoose.SelectFormGroup))]
    public class FieldTableTab : ModelUserControl
    {
        public string BaseCssUrl { get; set; }

        public string BaseJsUrl { get; set; }

        /// <summary>
        /// 各方分析域
        /// </summary>
        public string Domain { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            BaseCssUrl = ResolveUrl("~/App_Themes/Default/Field/");
            BaseJsUrl = ResolveUrl("~/Modules/Common/FieldChoose/js/");
        }
    }
}
