/*
 * Field tree selector combining the data tree and multi-select controls. On every load it resolves
 * its stylesheet folder and the FieldTreeSelect.css path. It then forwards its Domain to both
 * children, whose own loads run afterwards and so see the value.
 */
using CaltaFen.ROL.FormulaBuild.Model.FieldChoose;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using System;

namespace CaltaFen.ROL.Portal.Modules.FieldChoose
{
    /// <summary>
    /// 字段树I
    /// </summary>
    public class FieldTreeSelect : ModelUserControl
    {
        protected FieldDataTree FieldDataTree1;
        protected MultiSelectWebForm MultiSelectWebForm1;

        /// <summary>
        /// 统计字段基础CSS
        /// </summary>
        public string BaseCssUrl { get; set; }
        /// <summary>
        /// 各方分析域
        /// </summary>
        public string Domain { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            BaseCssUrl = ResolveUrl("~/App_Themes/Default/Field/");
            FieldChooseCssUrl = ResolveUrl("~/App_Themes/Default/Field/FieldTreeSelect.css");
            MultiSelectWebForm1.Domain = Domain;
            FieldDataTree1.Domain = Domain;
        }

        public string FieldChooseCssUrl { get; set; }
    }
}
