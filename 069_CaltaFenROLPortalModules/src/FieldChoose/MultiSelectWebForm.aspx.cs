/*
 * Code-behind for the multi-select control that builds field expressions from several drop-down
 * lists. Every load resolves the field script and stylesheet folders for the markup, and
 * FieldTreeSelect sets Domain.
 */
using System;
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;

namespace CaltaFen.ROL.Portal.Modules.FieldChoose
{
    /// <summary>
    /// 多个下拉列表的统计字段表达式
    /// </summary>
    [UsingModels(typeof(ROL.FormulaBuild.ModelDefine.Model.MultiSelectWebForm))]
    public class MultiSelectWebForm : ModelUserControl
    {
        /// <summary>
        /// 统计字段基础URL
        /// </summary>
        public string BaseUrl { get; set; }
        /// <summary>
        /// css路径
        /// </summary>
        public string BaseCssUrl { get; set; }
        /// <summary>
        /// 各方分析域
        /// </summary>
        public string Domain { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            BaseUrl = ResolveUrl("~/Modules/Common/FieldChoose/js/");
            BaseCssUrl = ResolveUrl("~/App_Themes/Default/Field/");
        }
    }
}
