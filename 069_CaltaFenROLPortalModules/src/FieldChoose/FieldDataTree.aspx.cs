/*
 * Code-behind for the field data tree control. Each load resolves the field stylesheet and script
 * folders into properties for the markup, and FieldTreeSelect assigns Domain, which this code does
 * not read.
 */
using CaltaFen.ROL.FormulaBuild.ModelDefine.Model;
using CaltaFen.ROL.UI.Controls.View;
using CaltaFen.ROL.UI.Model;
using CaltaFen.ROL.UI.Model.Common;
using CaltaFen.ROL.UI.Model.Util;
using System;

namespace CaltaFen.ROL.Portal.Modules.FieldChoose
{
    /// <summary>
    /// 加载下级数据关系模块
    /// </summary>
    [UsingModels(typeof(ROL.FormulaBuild.ModelDefine.Model.FieldDataTree))]
    public class FieldDataTree : ModelUserControl
    {
        public string BaseCssUrl { get; set; }

        public string BaseUrl { get; set; }
        /// <summary>
        /// 各方分析的域名
        /// </summary>
        public string Domain { get; set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            BaseCssUrl = ResolveUrl("~/App_Themes/Default/Field/");
            BaseUrl = ResolveUrl("~/Modules/Common/FieldChoose/js/");
        }
    }
}
